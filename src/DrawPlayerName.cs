using UnityEngine;

/// <summary>
/// Draws the object's name above it while enabled.
/// </summary>
public class DrawPlayerName : MonoBehaviour
{
	/// <summary>
	/// Height of the label above the object's position.
	/// </summary>
	public float height = 2.3f;

	void OnGUI()
	{
		if(Camera.main == null)
			return;

		Vector3 pos = Camera.main.WorldToScreenPoint(transform.position + Vector3.up * height);
		// Behind the camera nothing is drawn.
		if(pos.z > 0f)
			GUI.Label(new Rect(pos.x - 50f, Screen.height - pos.y - 10f, 100f, 20f), gameObject.name);
	}
}
