// Stand-in for EasyTouch 3.x's Gesture: what a swipe event carries (positions in screen pixels, origin at the bottom left).
using UnityEngine;

public class Gesture
{
	public int fingerIndex;
	public Vector2 position, deltaPosition;
	public GameObject pickObject;

	/// guiRect: the rect is in GUI coordinates (origin at the top left).
	public bool IsInRect(Rect rect, bool guiRect = false)
	{
		if (guiRect) rect.y = Screen.height - rect.y - rect.height;
		return rect.Contains(position);
	}
}
