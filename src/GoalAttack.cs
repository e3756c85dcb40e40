/*
 * Attacks one target. While the target exists it looks half a metre below the target's origin,
 * rechecks the line of fire every 0.5 s, and fires when aimed after a delay set by difficulty.
 * When more than 10 m away and idle, it runs to the target or to the waypoint nearest it. The goal
 * removes itself once the target is destroyed or out of sight for 10 s.
 */
using GalraTix;
using UnityEngine;

public class GoalAttack : Goal {
	
	private AIController	m_AIController;	
	private GameObject		m_target;
	
	private float			m_attackTimer;	
		
	private float			m_fireDelay;
	
	private bool			m_testRayToObject;
	private float			m_testRayToObjectTimer;
		
	private Vector3			m_height = new Vector3(0.0f, -0.5f,0.0f);
	
	/// <summary>
	/// Seconds without a clear ray; each clear test resets it, and 10 ends the goal.
	/// </summary>
	private float			m_notInRangeTimer = 10.0f;
	
	private float			m_getCloseTime = 5.0f;
	
	public GoalAttack(AIController controller, GameObject target)
	{
		m_AIController = controller;
		m_target = target;		
		m_type = eGoalType.ATTACK;
	}
	
	public override void OnEnter(Brain brain)
	{
		base.OnEnter(brain);
				
		m_AIController.Stay();
		
		m_notInRangeTimer = 0.0f;
		
		m_attackTimer = 0.0f;
		// Values 76 to 99 of 0 to 99 (24%) make the bot close in at once; otherwise it waits 4 to
		// 6 s.
		m_getCloseTime = UnityEngine.Random.Range(0,100) > 75 ? 0.0f : UnityEngine.Random.Range(4.0f,6.0f);

		switch(m_AIController.difficulty)
		{
			case AIController.AiDifficulty.EASY:
				m_fireDelay = UnityEngine.Random.Range(0.25f,1.5f);
				break;
			case AIController.AiDifficulty.NORMAL:
				m_fireDelay = UnityEngine.Random.Range(0.25f,0.7f);
				break;
			case AIController.AiDifficulty.HARD:
				m_fireDelay = UnityEngine.Random.Range(0.1f,0.2f);
				break;
		}
	}
	
	public override void Update()
	{
		base.Update();
		
		// check if there is a target
		if(m_target == null)
		{
			// target destroyed, goal is done
			MarkToRemove();
			return;
		}
		

		// update timer
		m_attackTimer += Time.deltaTime;

		// Move if far away
		
		float distToTarget = (m_target.transform.position - m_gameObject.transform.position).magnitude;
		if(distToTarget > 10.0f && !m_AIController.IsMoving())
		{
			
			if(m_attackTimer > m_getCloseTime || m_notInRangeTimer > 5.0f)
			{	
				m_getCloseTime = m_attackTimer + UnityEngine.Random.Range(10.0f,15.0f);

				if(UnityEngine.Random.Range(0,100) > 70)
				{
					AiWaypoint point = m_AIController.GetClosestWaypointToPos(m_target.transform.position);
					m_AIController.MoveTo(point.transform.position, true);	
				}
				else
				{
					m_AIController.MoveTo(m_target.transform.position, true);
				}
				
			}
		}
		
		// look at target
		m_AIController.SetLookAt(m_target.transform.position + m_height);
		
		if(m_testRayToObjectTimer > 0.0f)		
		{
			m_testRayToObjectTimer -= Time.deltaTime;
		}
		else
		{
			m_testRayToObjectTimer = 0.5f;
			m_testRayToObject = m_AIController.TestRayToObject(m_target);
		}
		
		// shoot
		
		if(!m_testRayToObject)
		{
			if(m_notInRangeTimer < 10.0f)
			{
				// Keeps shooting only in the first 0.1 s after losing sight.
				if(m_notInRangeTimer < 0.1f)
				{
					TryShoot();
				}
				m_notInRangeTimer += Time.deltaTime;
			}
			else
			{
				// Target ran away, done.
				MarkToRemove();
			}
		}
		else
		{
			TryShoot();
			m_notInRangeTimer = 0.0f;
		}		
	}
	
	private void TryShoot()
	{		
		if(m_AIController.IsLookingAtPoint(m_target.transform.position + m_height))
		{
			if(m_fireDelay > 0.0f)
			{
				m_fireDelay -= Time.deltaTime;
			}
			else
			{
				m_AIController.Fire();
				m_fireDelay = UnityEngine.Random.Range(0.01f,0.1f);
			}		
		}
	}
	
	public override void OnExit()		
	{
		base.OnExit();		
		m_AIController.CancelLookAt();
		m_AIController.Stay();
	}
	
	public override void OnEvent(AIGenericEvent ev)
	{
		if(ev.eventName == "OnTargetReached")
		{
			m_AIController.Stay();
		}
		// Save the target if hit by another faction
		else if(ev.eventName == "OnHit" && m_attackTimer > 1.0f && m_notInRangeTimer > 1.0f)
		{
			// A switch happens only after 1 s of attacking and 1 s without a clear ray.
			m_target = ev.dataGameObj;
		}
	}
}
