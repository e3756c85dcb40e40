/*
 * EasyButton's global down and up events, filtered by the button name, set and clear Down while
 * the object is enabled; GetDown is the only reader.
 */
using UnityEngine;

/// <summary>
/// Tracks "StandupButton"; Down is a press edge cleared the Update after it is read as true.
/// </summary>
public class StandupButton : MonoBehaviour {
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
	
	void Update(){
		if (this.ResetDown) {
			this.ResetDown = false;
			this.Down = false;
		}
		
		// With no touches left, Down is cleared even if the up event never came.
		if( EasyTouch.GetTouchCount()== 0){
			this.Down = false;
		}
	}
	
	void On_ButtonDown (string buttonName){
		if (buttonName == "StandupButton" ) {
			this.Down = true;
		}
	}
	
	void On_ButtonUp (string buttonName){
		if (buttonName == "StandupButton" ) {
			this.Down = false;
		}
	}

	public bool GetDown(){
		bool retBool = Down;
		// A true read schedules the clear for the next Update, so each press reads true only until
		// that Update runs.
		if( retBool ){
			this.ResetDown = true;
		}
		return retBool;
	}
}
