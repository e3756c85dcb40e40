using UnityEngine;

/// <summary>
/// Has no behaviour of its own; GameInput finds it by name to toggle the joystick object.
/// </summary>
public class MoveJoystick : MonoBehaviour {

	public MoveJoystick() {

	}
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
