/*
 * End-of-game dialog that hides hideObject every frame, reloads the Game scene on Again and
 * returns Home on Escape.
 */
using UnityEngine;

public class MessageAgain: MonoBehaviour {

	public GameObject hideObject;
	
	void Update () {
		hideObject.SetActive (false);
		if (Input.GetKeyDown (KeyCode.Escape))
			Application.LoadLevel ("Home");
	}

	public void ButtonAgain()
	{
		Application.LoadLevel ("Game");
		gameObject.SetActive (false);
	}
}
