/*
 * Frees and shows the cursor on start; GoToEndGameScreen loads the "_EndGame" level.
 */
using UnityEngine;

public class C_MenuCredits : MonoBehaviour {
	void Start () {
		Screen.showCursor = true;
		Screen.lockCursor = false;
	}
	
	public void GoToEndGameScreen() {
		Application.LoadLevel( "_EndGame" );
	}
}
