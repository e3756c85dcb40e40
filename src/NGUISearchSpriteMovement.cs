/*
 * Circles the object in the XY plane around its starting local position, advancing angle by speed
 * degrees per second.
 */
using UnityEngine;
using GalraTix;

public class NGUISearchSpriteMovement : MonoBehaviour {
	public float radius = 1f;
	public float speed = 5f;
	Vector3 center;

	float angle;
	
	void Start () {
		center = transform.localPosition;
		angle=0.0f;
	}
	
	void Update () 
	{
		angle += Time.deltaTime * speed;
		angle = UtilsMath.NormalizeAngle(angle);
		// With sine for x and cosine for y, angle 0 is the top and 90 is the right, so motion is
		// clockwise.
		float x = Mathf.Sin(angle*Mathf.Deg2Rad);
		float y = Mathf.Cos(angle*Mathf.Deg2Rad);
		
		transform.localPosition = center + new Vector3(x * radius, y * radius, 0);
	}
}
