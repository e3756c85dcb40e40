// Stand-in for EasyTouch 3.x's EasyButton: an on-screen button (nothing drawn) that EasyTouch's host calls press and release by its object's name.
using UnityEngine;

public class EasyButton : MonoBehaviour
{
	public enum ButtonAnchor { LowerLeft = 6, LowerRight = 8 }
	public delegate void ButtonDownHandler(string buttonName);
	public delegate void ButtonUpHandler(string buttonName);
	public static event ButtonDownHandler On_ButtonDown;
	public static event ButtonUpHandler On_ButtonUp;

	public ButtonAnchor Anchor = ButtonAnchor.LowerRight;
	public Vector2 Offset;
	public Texture2D NormalTexture, ActiveTexture;

	/// In GUI coordinates: the normal texture's size placed at the anchor, moved by Offset.
	public Rect GetButtonRect()
	{
		float w = NormalTexture ? NormalTexture.width : 0, h = NormalTexture ? NormalTexture.height : 0;
		int a = (int)Anchor;
		return new Rect((Screen.width - w) * (a % 3) / 2 + Offset.x, (Screen.height - h) * (a / 3) / 2 + Offset.y, w, h);
	}

	internal void Press(bool down)
	{
		if (down) On_ButtonDown?.Invoke(name);
		else On_ButtonUp?.Invoke(name);
	}
}
