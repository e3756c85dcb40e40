using UnityEngine;

public class WPickupController : MonoBehaviour {
	
	// Use this for initialization
	void Start () 
	{	
		// A local-only pickup that removes itself 60 s after Start.
		Invoke("DestroyDelayed", 60f);
	}
	
	// Update is called once per frame
	void Update () {}
	
	void DestroyDelayed() {
		Destroy(gameObject);
	}
}
