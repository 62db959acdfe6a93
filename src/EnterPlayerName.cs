/*
 * Shares one StaticClass.keyBoard between two name labels, mirroring its text into this TextMesh
 * and capping it at 10 characters. Done saves the text as the player 1 or 2 name. Cancel restores
 * the saved name.
 */
using UnityEngine;

public class EnterPlayerName : MonoBehaviour {

	private  const int countText=10;

	TextMesh textMesh;

	void Start(){ 
		textMesh=GetComponent<TextMesh>();
	}

	string s;



	void Update(){
		
		// Only the label whose parent tag matches Buttons.leftTextMesh reacts, so the
		// "playername1" label handles the left side and the other handles the right.
		if (StaticClass.keyBoard!=null && Buttons.leftTextMesh==(transform.parent.tag=="playername1")) {
			Debug.Log("Keyboard is active");
			if (StaticClass.keyBoard.text.Length>countText) {
				StaticClass.keyBoard.text=s;
			} else
				s=StaticClass.keyBoard.text;
			// This runs after any rollback, so the label never shows more than 10 characters.
			textMesh.text=StaticClass.keyBoard.text;
		if (StaticClass.keyBoard.done) {
			if (Buttons.leftTextMesh) {StaticClass.player1Name=StaticClass.keyBoard.text;}
			else {StaticClass.player2Name=StaticClass.keyBoard.text;}
			StaticClass.keyBoard=null;
		
		}
		if (StaticClass.keyBoard!=null && StaticClass.keyBoard.wasCanceled) {
			if (Buttons.leftTextMesh) {textMesh.text=StaticClass.player1Name;}
			else{ textMesh.text=StaticClass.player2Name;}
			StaticClass.keyBoard=null;
		}
		}

	}
}
