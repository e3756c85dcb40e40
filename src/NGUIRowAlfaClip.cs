/*
 * Sets a UISprite's alpha each frame from its world Y: 1 between boundDown and boundUp, otherwise
 * from UtilsMath.LinearFunc over the d-wide strip past the crossed bound, with Y clamped to that
 * strip.
 */
using UnityEngine;
using GalraTix;

public class NGUIRowAlfaClip : MonoBehaviour
{
	public UIScrollView scrollView;
	UISprite sprite;
	public float boundUp = 0.1308762f;
	public float boundDown = -0.64f;
	public float d = 0.15f;

	void Awake()
	{
		sprite = GetComponent<UISprite>();
	}
	
	void Start () {
	}
	
	void Update () {

		float alpha = 1.0f;
		if(transform.position.y > boundUp)
		{
			float y = Mathf.Clamp(transform.position.y, boundUp, boundUp+d);
			alpha = UtilsMath.LinearFunc(boundUp, boundUp+d, 1.0f, 0.0f, y);
		}
		else if(transform.position.y < boundDown)
		{
			float y = Mathf.Clamp(transform.position.y, boundDown-d, boundDown);
			alpha = UtilsMath.LinearFunc(boundDown-d, boundDown, 0.0f, 1.0f, y);
		}
		// Only alpha changes; the sprite's RGB is kept.
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
	}
}
