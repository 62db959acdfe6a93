/*
 * Polls a touch keyboard every frame while keyboardGame is set, holding the typed game name to 10
 * characters. Finishing stores the name in static textGameName. Cancelling restores the last
 * stored name. Either way keyboardGame is cleared, so polling stops.
 */
using UnityEngine;

public class EnterGameName : MonoBehaviour
	{
	public static string  textGameName =string.Empty;


	
	private  const int countText=10;





	public TouchScreenKeyboard keyboardGame;
	string s;




	void Update(){
		if (keyboardGame!=null){
			 Debug.Log("Keyboard is active");
			// Typing an 11th character puts the keyboard text back to s, the last accepted value,
			// so the name never grows past 10.
			if (keyboardGame.text.Length>countText) {
				keyboardGame.text=s;
			} else {
				s=keyboardGame.text;
			 transform.FindChild("name").GetComponent<TextMesh>().text=s;
			}
		}
		if (keyboardGame!=null && keyboardGame.done) {
			textGameName=s;
			keyboardGame = null;
			transform.FindChild("name").GetComponent<TextMesh>().text=s;
			// An empty name shows the "symbols" child again.
			if (s.Length==0){transform.FindChild("symbols").gameObject.SetActive(true);}
		}
		if (keyboardGame!=null && keyboardGame.wasCanceled) {
			transform.FindChild("name").GetComponent<TextMesh>().text=textGameName;
			if (textGameName.Length==0){transform.FindChild("symbols").gameObject.SetActive(true);}

			keyboardGame = null;
		}
	}
}
