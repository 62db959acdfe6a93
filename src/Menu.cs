/*
 * Turns off multitouch at start and goes back to the Home scene when Escape is pressed.
 */
using UnityEngine;

public class Menu : MonoBehaviour {

	public GameObject[] messages;

	void Start () 
	{
		Input.multiTouchEnabled = false;
	}

	void Update () 
	{
		if (Input.GetKeyDown (KeyCode.Escape))
			Application.LoadLevel ("Home");
   	}
}
