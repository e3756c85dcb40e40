/*
 * Tracks the on-screen ActivateButton from EasyButton's static down and up events. Pressed stays
 * true while the button is held. Down reports the press until a GetDown read returns true, after
 * which Update clears it. GameInput reads both through its static getters.
 */
using UnityEngine;

public class ActivateButton : MonoBehaviour {
	private bool Pressed;
	private bool Down;
	private bool ResetDown;

	void OnEnable(){
		EasyButton.On_ButtonDown += new EasyButton.ButtonDownHandler (On_ButtonDown);
		EasyButton.On_ButtonUp += new EasyButton.ButtonUpHandler (On_ButtonUp);
	}
	
	void OnDisable(){
		EasyButton.On_ButtonDown -= new EasyButton.ButtonDownHandler (On_ButtonDown);
		EasyButton.On_ButtonUp -= new EasyButton.ButtonUpHandler (On_ButtonUp);
	}
	
	void OnDestroy(){
		EasyButton.On_ButtonDown -= new EasyButton.ButtonDownHandler (On_ButtonDown);
		EasyButton.On_ButtonUp -= new EasyButton.ButtonUpHandler (On_ButtonUp);
	}

	/// <summary>
	/// With no touches on screen, both flags drop whatever the button events said.
	/// </summary>
	void Update(){
		if (this.ResetDown) {
			this.ResetDown = false;
			this.Down = false;
		}

		if( EasyTouch.GetTouchCount()== 0){
			this.Pressed = false;
			this.Down = false;
		}
	}

	void On_ButtonDown (string buttonName){
		// Every EasyButton raises the same static events, so this name check keeps other buttons
		// from setting this state.
		if (buttonName == "ActivateButton" ) {
			this.Pressed = true;
			this.Down = true;
		}
	}
	
	void On_ButtonUp (string buttonName){
		if (buttonName == "ActivateButton" ) {
			this.Pressed = false;
			this.Down = false;
		}
	}

	public bool GetPressed(){
		return Pressed;
	}

	/// <summary>
	/// Reading true arms ResetDown, so Update clears Down one frame later.
	/// </summary>
	public bool GetDown(){
		bool retBool = Down;
		if( retBool ){
			this.ResetDown = true;
		}
		return retBool;
	}
}
