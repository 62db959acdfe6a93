/*
 * Confirmation dialog that hides hideObject every frame while it is shown. Back or Escape clears
 * StaticClass.yesOrNo, restores hideObject and closes the dialog; Apply sets yesOrNo for another
 * script to act on, reactivates resumeObject if set, and closes.
 */
using UnityEngine;

public class Message : MonoBehaviour {

	public GameObject hideObject;
    public GameObject resumeObject;

	public string title;
	TextMesh titleText;

	void Start () {
		titleText = transform.FindChild ("plashca").FindChild ("name").GetComponent<TextMesh> ();
	}
	
	void Update () {
		hideObject.SetActive (false);
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ButtonBack();
        }
    }

	public void ButtonBack()
	{
		StaticClass.yesOrNo = false;
		hideObject.SetActive (true);
		gameObject.SetActive (false);
	}
	
	public void ButtonApply()
	{
		StaticClass.yesOrNo = true;
        if (resumeObject != null)
            resumeObject.SetActive(true);
        gameObject.SetActive (false);
	}
}
