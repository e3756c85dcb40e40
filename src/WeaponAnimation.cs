/*
 * Plays a weapon's Animation clips and moves the weapon a short way when it is drawn or put away.
 * Fire, Reloading, takeIn and takeOut start clips; takeIn and takeOut also call SetState. Update
 * then slides the weapon between its resting pose and the resting pose plus TakeInOutDelta over
 * m_animSwitchTimer seconds. Every offset is relative to the position captured in Awake, so Awake
 * must run before any state change.
 */
using UnityEngine;

[AddComponentMenu("FPS system/Weapon System/WeaponAnimation")]
public class WeaponAnimation : MonoBehaviour 
{
	public enum WeapAnimState
	{
		IDLE,
		TAKE_IN,
		TAKE_OUT,
	};

	public string Idle = "Idle";
	public string Reload = "Reload";
	public string Shoot = "Fire";
	public string TakeIn = "TakeIn";
	public string TakeOut = "TakeOut";
	public float FireAnimationSpeed = 1f;
	public float TakeInOutSpeed = 1f;
	/// <summary>
	/// Offset of the lowered pose from the resting local position: the default drops the weapon
	/// 0.14 down and 0.14 back.
	/// </summary>
	public Vector3 TakeInOutDelta = new Vector3(0f, -0.14f, -0.14f);
	private string PlayThis;
	private FPScontroller motor;
	private GameObject player;
	private Animation animationComp; 
	private WeapAnimState m_state;
	private Vector3 m_localStartPosition;
	private float m_animSwitchTimer = 0.2f;
	private float m_stateAnimTimer = 0f;

	public void Awake ()
	{
		animationComp = GetComponent<Animation>();
		if(Idle.Length > 0)
		{
			animationComp.Play(Idle);
			animationComp.wrapMode = WrapMode.Once;
		}
		m_localStartPosition = transform.localPosition;
	}

	public void SetState(WeapAnimState state)
	{
		m_state = state;

		switch(m_state)
		{
			case WeapAnimState.IDLE:
				transform.localPosition = m_localStartPosition;
				m_stateAnimTimer = 0f;
				break;
			case WeapAnimState.TAKE_IN:
				transform.localPosition = m_localStartPosition + TakeInOutDelta;
				m_stateAnimTimer = m_animSwitchTimer;
				break;
			case WeapAnimState.TAKE_OUT:
				transform.localPosition = m_localStartPosition;
				m_stateAnimTimer = m_animSwitchTimer;
				break;
		}
	}

	public void Update()
	{
		switch(m_state)
		{
			case WeapAnimState.TAKE_IN:
				if(m_stateAnimTimer > 0f)
				{
					m_stateAnimTimer -= Time.deltaTime;
					m_stateAnimTimer = Mathf.Clamp(m_stateAnimTimer, 0f, m_animSwitchTimer);
				}

				// Turns the remaining timer into progress from 0 to 1. With 0.2 seconds and 0.05
				// second frames, the timer is 0.1 after two frames, so lerpIn is 0.5, halfway up
				// from the lowered pose.
				float lerpIn = 1f - m_stateAnimTimer/m_animSwitchTimer;
				transform.localPosition = Vector3.Lerp(m_localStartPosition + TakeInOutDelta, m_localStartPosition, lerpIn);

				// Once the weapon is fully raised, IDLE snaps it exactly to the start position and
				// ends further movement.
				if(lerpIn >= 1f)
					SetState(WeapAnimState.IDLE);
				break;
			case WeapAnimState.TAKE_OUT:
				if(m_stateAnimTimer > 0f)
				{
					m_stateAnimTimer -= Time.deltaTime;
					m_stateAnimTimer = Mathf.Clamp(m_stateAnimTimer, 0f, 1f);
				}

				// Unlike TAKE_IN, this state never ends on its own: the weapon stays at the
				// lowered pose until SetState or takeIn is called.
				float lerpOut = 1f - m_stateAnimTimer/m_animSwitchTimer;
				transform.localPosition = Vector3.Lerp(m_localStartPosition, m_localStartPosition + TakeInOutDelta, lerpOut);
				break;
		}
	}

	public void Fire()
	{
		if(Shoot.Length > 0)
		{
			animationComp.Rewind(Shoot);
			animationComp[Shoot].speed = FireAnimationSpeed;
			animationComp.Play(Shoot);
		}
	}
	
	public void Reloading( float reloadTime )
	{	
		if(Reload.Length > 0)
		{
			animationComp.Stop(Reload);
			// Scales playback so the clip lasts reloadTime seconds: a 2 second clip with a
			// reloadTime of 1 plays at speed 2.
			animationComp[Reload].speed = (( animationComp[Reload].clip.length ) / reloadTime) ;
			animationComp.Rewind(Reload);
			animationComp.Play(Reload);
		}
	}

	public void takeIn()
	{
		if(TakeIn.Length > 0)
		{
			animationComp.Rewind(TakeIn);
			animationComp[TakeIn].speed = TakeInOutSpeed;
			animationComp[TakeIn].time = 0f;
			animationComp.Play(TakeIn);
		}

		SetState(WeapAnimState.TAKE_IN);
	}

	public void takeOut()
	{
		if(TakeOut.Length > 0)
		{
			animationComp.Rewind(TakeOut);
			animationComp[TakeOut].speed = TakeInOutSpeed;
			animationComp[TakeOut].time = 0f;
			animationComp.Play(TakeOut);
		}

		SetState(WeapAnimState.TAKE_OUT);
	}
}
