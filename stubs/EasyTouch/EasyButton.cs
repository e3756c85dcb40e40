// Stand-in for EasyTouch 3.x's EasyButton: an on-screen button (nothing drawn) that EasyTouch's host calls press and release by its object's name.
using UnityEngine;

public class EasyButton : MonoBehaviour
{
	public enum ButtonAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum ButtonState { Down, Up, None }
	public delegate void ButtonDownHandler(string buttonName);
	public delegate void ButtonUpHandler(string buttonName);
	public static event ButtonDownHandler On_ButtonDown;
	public static event ButtonUpHandler On_ButtonUp;

	public ButtonAnchor Anchor = ButtonAnchor.LowerRight;
	public Vector2 Offset;
	public Texture2D NormalTexture, ActiveTexture;
	public ButtonState buttonState = ButtonState.None;

	/// In GUI coordinates: the normal texture's size placed at the anchor, moved by Offset.
	public Rect GetButtonRect()
	{
		float w = NormalTexture ? NormalTexture.width : 0, h = NormalTexture ? NormalTexture.height : 0;
		int a = (int)Anchor;
		return new Rect((Screen.width - w) * (a % 3) / 2 + Offset.x, (Screen.height - h) * (a / 3) / 2 + Offset.y, w, h);
	}

	internal void Press(bool down)
	{
		buttonState = down ? ButtonState.Down : ButtonState.Up;
		if (down) On_ButtonDown?.Invoke(name);
		else On_ButtonUp?.Invoke(name);
	}
}
