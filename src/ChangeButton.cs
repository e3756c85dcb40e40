/*
 * Holds the state of the on-screen ChangeButton from EasyButton's static down and up events:
 * Pressed while held, and Down as a press that GameInput.GetChangeDown consumes.
 */
using UnityEngine;

public class ChangeButton : MonoBehaviour {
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
	/// ResetDown is handled before the touch check, and with no touches left both flags clear.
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
	
	/// <summary>
	/// The name filter keeps other buttons' events from changing this state.
	/// </summary>
	void On_ButtonDown (string buttonName){
		if (buttonName == "ChangeButton" ) {
			this.Pressed = true;
			this.Down = true;
		}
	}
	
	void On_ButtonUp (string buttonName){
		if (buttonName == "ChangeButton" ) {
			this.Pressed = false;
			this.Down = false;
		}
	}

	public bool GetPressed(){
		return Pressed;
	}
	
	/// <summary>
	/// Reporting true sets ResetDown, so this component's next Update drops Down.
	/// </summary>
	public bool GetDown(){
		bool retBool = Down;
		if( retBool ){
			this.ResetDown = true;
		}
		return retBool;
	}
}
