/*
 * Toggles a light with the G key and plays the on/off clip on the object's AudioSource each time;
 * Start only syncs the light to turnOn, without sound.
 */
using UnityEngine;

public class Flashlight : MonoBehaviour
{
	public bool turnOn = false;
	public Light flashLight;
	public AudioClip OnOffAudio;
	
	// Use this for initialization
	public void Start ()
	{
		if(turnOn == true) {
			flashLight.enabled = true;
		} else flashLight.enabled = false;
	}
	
	// Update is called once per frame
	public void Update () {
		if(Input.GetKeyDown(KeyCode.G))
		{
			turnOn = !turnOn;
			flashLightOnOff();
		}
	}
	
	public void flashLightOnOff()
	{
		GetComponent<AudioSource>().clip = OnOffAudio;
		GetComponent<AudioSource>().Play();
		
		if(turnOn == true) {
			flashLight.enabled = true;
		} else flashLight.enabled = false;
	}
}
