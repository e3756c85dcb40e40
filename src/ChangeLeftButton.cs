/*
 * Holds the state of the on-screen ChangeLeftButton from EasyButton's static down and up events:
 * Pressed while held, and Down as a press that GameInput.GetChangeLeftDown consumes. GameInput
 * toggles this object together with the weapon background texture.
 */
using UnityEngine;

public class ChangeLeftButton : MonoBehaviour {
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
	
	void Update(){
		if (this.ResetDown) {
			this.ResetDown = false;
			this.Down = false;
		}
		
		// With no touches left, both flags clear even without an up event.
		if( EasyTouch.GetTouchCount()== 0){
			this.Pressed = false;
			this.Down = false;
		}
	}
	
	void On_ButtonDown (string buttonName){
		if (buttonName == "ChangeLeftButton" ) {
			this.Pressed = true;
			this.Down = true;
		}
	}
	
	void On_ButtonUp (string buttonName){
		if (buttonName == "ChangeLeftButton" ) {
			this.Pressed = false;
			this.Down = false;
		}
	}

	public bool GetPressed(){
		return Pressed;
	}
	
	/// <summary>
	/// A true read sets ResetDown, and the next Update then clears Down, so the press is reported
	/// until that Update runs.
	/// </summary>
	public bool GetDown(){
		bool retBool = Down;
		if( retBool ){
			this.ResetDown = true;
		}
		return retBool;
	}
}
