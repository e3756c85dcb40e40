/*
 * Destroys its object lifeTime seconds after it wakes.
 */
using UnityEngine;

public class WaitForDestroy : MonoBehaviour
{
	public float lifeTime = 2f;
	         
	public void Awake ()
	{
		Destroy (gameObject, lifeTime);
	}     
}
