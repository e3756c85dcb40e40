// Stand-in for EasyTouch 3.x's EasyJoystick: a virtual stick (nothing drawn) whose value EasyTouch's host call Stick sets.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
	public enum JoystickAnchor { LowerLeft = 6, LowerRight = 8 }

	public JoystickAnchor JoyAnchor = JoystickAnchor.LowerLeft;
	public Vector2 JoystickPositionOffset;
	public float ZoneRadius = 100;
	public Vector2 JoystickValue { get; internal set; }

	/// Whether a screen position (origin at the bottom left) falls in the joystick's zone.
	public bool TestPoint(Vector2 position)
	{
		int a = (int)JoyAnchor;
		float d = 2 * ZoneRadius;
		var centre = new Vector2((Screen.width - d) * (a % 3) / 2 + ZoneRadius + JoystickPositionOffset.x,
			Screen.height - ((Screen.height - d) * (a / 3) / 2 + ZoneRadius + JoystickPositionOffset.y));
		return (position - centre).magnitude <= ZoneRadius;
	}
}
