/*
 * Plays a sniper weapon's legacy Animation clips by configurable state names: fire, take-in,
 * take-out and a three-part reload whose middle clip repeats. Awake starts the idle clip and sets
 * every clip to play once, so each named state must exist on the Animation component.
 */
using UnityEngine;

[AddComponentMenu("FPS system/Weapon System/SniperAnimation")]

public class SniperAnimation : MonoBehaviour {
	
	public string Idle = "Idle";
	public string ReloadBegin = "Reload_1_3";
	public string ReloadMiddle = "Reload_2_3";
	public string ReloadEnd = "Reload_3_3";
	public string Shoot = "Fire";
	public string TakeIn = "TakeIn";
	public string TakeOut = "TakeOut";
	public float FireAnimationSpeed = 1f;
	public float TakeInOutSpeed = 1f;
	public float ReloadMiddleRepeat = 4;
	private string PlayThis;
	
	private FPScontroller motor;

	private GameObject player;
	
	public void Awake()
	{

		GetComponent<Animation>().Play(Idle);

		GetComponent<Animation>()[Idle].wrapMode = WrapMode.Once;
		GetComponent<Animation>()[ReloadBegin].wrapMode = WrapMode.Once;
		GetComponent<Animation>()[ReloadMiddle].wrapMode = WrapMode.Once;
		GetComponent<Animation>()[ReloadEnd].wrapMode = WrapMode.Once;
		GetComponent<Animation>()[Shoot].wrapMode = WrapMode.Once;
		GetComponent<Animation>()[TakeIn].wrapMode = WrapMode.Once;
		GetComponent<Animation>()[TakeOut].wrapMode = WrapMode.Once;
	}
	
	public void Fire()
	{
		GetComponent<Animation>().Rewind (Shoot);
		GetComponent<Animation>()[Shoot].speed = FireAnimationSpeed;
		GetComponent<Animation>().Play (Shoot);
	}
	
	public void Reloading (float reloadTime)
	{
		// This is the length of one full reload sequence, with the middle clip counted
		// ReloadMiddleRepeat times.
		float RetracktAnimation = 
			GetComponent<Animation>()[ReloadBegin].clip.length + 
			GetComponent<Animation>()[ReloadMiddle].clip.length*ReloadMiddleRepeat + 
			GetComponent<Animation>()[ReloadEnd].clip.length;
			
		var state = GetComponent<Animation>().CrossFadeQueued(ReloadBegin);
		// Speeds scale the total clip length against reloadTime. If the clips sum to 6 seconds and
		// reloadTime is 3, the begin and end parts play at 6 / 3 / 2 = 1 and each middle part at 6
		// / 3 / 1.4 ≈ 1.43.
		state.speed = RetracktAnimation / (reloadTime) / 2;
		
		// ReloadMiddleRepeat is a float, so a value of 2.5 queues three middle clips while the
		// length sum counts only 2.5.
		for(int i = 0; i < ReloadMiddleRepeat; i++) {
			var state1 = GetComponent<Animation>().CrossFadeQueued(ReloadMiddle);
			state1.speed = RetracktAnimation/(reloadTime)/1.4f;
		}
		
		var state2 = GetComponent<Animation>().CrossFadeQueued(ReloadEnd);
		state2.speed = RetracktAnimation/(reloadTime)/2;
	}

	
	public void takeIn ()
	{
		GetComponent<Animation>().Rewind (TakeIn);
		GetComponent<Animation>()[TakeIn].speed = TakeInOutSpeed;
		GetComponent<Animation>()[TakeIn].time = 0f;
		GetComponent<Animation>().Play (TakeIn);
	}
	
	public void takeOut ()
	{
		GetComponent<Animation>().Rewind (TakeOut);
		GetComponent<Animation>()[TakeOut].speed = TakeInOutSpeed;
		GetComponent<Animation>()[TakeOut].time = 0f;
		GetComponent<Animation>().Play (TakeOut);
	}
}
