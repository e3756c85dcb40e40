/*
 * Latches a press of the AimButton from EasyButton's down event. GetPressed reports it once and
 * clears it, and Update clears it when no touches remain, so an unread press is dropped once every
 * finger lifts.
 */
using UnityEngine;

public class AimButton : MonoBehaviour {
	private bool Pressed;

	void OnEnable(){
		EasyButton.On_ButtonDown += new EasyButton.ButtonDownHandler (On_ButtonDown);
	}
	
	void OnDisable(){
		EasyButton.On_ButtonDown -= new EasyButton.ButtonDownHandler (On_ButtonDown);
	}
	
	void OnDestroy(){
		EasyButton.On_ButtonDown -= new EasyButton.ButtonDownHandler (On_ButtonDown);
	}
	
	void Update(){
		if( EasyTouch.GetTouchCount()== 0){
			this.Pressed = false;
		}
	}
	
	void On_ButtonDown (string buttonName){
		if (buttonName == "AimButton" ) {
			this.Pressed = true;
		}
	}

	public bool GetPressed(){
		bool retBool = Pressed;
		this.Pressed = false;
		return retBool;
	}
}
