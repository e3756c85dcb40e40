/*
 * While the weapon's aimed flag is set, hides the listed renderers and draws a full-height scope
 * texture over the screen; when not aimed, shows them again.
 */
using UnityEngine;

[AddComponentMenu("FPS system/Weapon System/SniperScope")]

public class SniperScope : MonoBehaviour {
	public Texture2D scopeTexture;
	
	public Renderer[] renderersToDeactivate;
	
	private WeaponScript weapScript;
	
	public void Awake () {
		weapScript = gameObject.GetComponent<WeaponScript>();
	}
	
	void Update() {
		if(renderersToDeactivate.Length > 0) {
			
			if (weapScript.aimed == true)
			{
				// Only the first renderer is checked, so the whole array is switched just once per
				// change.
				if(renderersToDeactivate[0].enabled == true)
				{
					foreach(Renderer obj in renderersToDeactivate)
					{
						obj.enabled = false;
					}
				}
			}
			else
			{
			    if(renderersToDeactivate[0].enabled == false)
				{
					foreach(Renderer obj in renderersToDeactivate)
					{
						obj.enabled = true;
					}
				}
			}
		}
	}

	public void OnGUI (){
		
		if (Time.timeScale <= 0.001f)
			return;

		if (weapScript.aimed == true) {
			// The texture is 1.8 times the screen height wide and centred horizontally.
			GUI.DrawTexture (new Rect ((Screen.width / 2) - ((Screen.height * 1.8f) / 2), (Screen.height / 2) - (Screen.height / 2), (Screen.height * 1.8f), Screen.height), scopeTexture);
		}
	}
}
