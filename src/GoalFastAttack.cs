/*
 * An AI goal that fights one target. On entry it stops and picks a first-shot delay from the
 * difficulty. Each Update it steps toward the target every 1–3 s, aims half a unit below the
 * target's position, refreshes a line-of-sight test every 0.5 s, and fires once the aim lines up.
 * The goal removes itself when the target is gone or sight has been lost for 60 s.
 */
using UnityEngine;
using GalraTix;

public class GoalFastAttack : Goal
{
	AIController m_AIController;
	GameObject m_target;

	float m_attackTimer;

	float m_fireDelay;

	/// <summary>
	/// This offset is used both for the look-at point and for the IsLookingAtPoint check in
	/// TryShoot.
	/// </summary>
	Vector3 m_height = new Vector3(0, -0.5f, 0);

	bool m_testRayToObject;

	float m_testRayToObjectTimer;

	float m_notInRangeTimer = 10;

	float m_getCloseTime = 5;

	public GoalFastAttack(AIController controller, GameObject target)
	{
		m_AIController = controller;
		m_target = target;
		m_type = eGoalType.FAST_ATTACK;
	}

	public override void OnEnter(Brain brain)
	{
		base.OnEnter(brain);

		m_AIController.Stay();

		m_notInRangeTimer = 0;
		m_attackTimer = 0;

		m_getCloseTime = Random.Range(1f, 3f);

		// Difficulty sets only the first shot's delay; later shots wait 0.01–0.1 s. Any other
		// value keeps the previous m_fireDelay.
		switch (m_AIController.difficulty)
		{
			case AIController.AiDifficulty.EASY:
				m_fireDelay = Random.Range(0.25f, 1.5f);
				break;

			case AIController.AiDifficulty.NORMAL:
				m_fireDelay = Random.Range(0.15f, 0.5f);
				break;

			case AIController.AiDifficulty.HARD:
				m_fireDelay = Random.Range(0.1f, 0.2f);
				break;
		}
	}

	public override void Update()
	{
		base.Update();

		if (m_target == null)
		{
			MarkToRemove();
			return;
		}

		m_attackTimer += Time.deltaTime;

		var mag = (m_target.transform.position - m_gameObject.transform.position).magnitude;
		// Example: with m_attackTimer 2.4 and m_getCloseTime 2, the AI moves and the next move is
		// scheduled for 3.4–5.4 s.
		if (mag > 1f && m_attackTimer > m_getCloseTime)
		{
			m_getCloseTime = m_attackTimer + Random.Range(1f, 3f);
			m_AIController.MoveTo(m_target.transform.position, true);
		}

		m_AIController.SetLookAt(m_target.transform.position + m_height);

		if (m_testRayToObjectTimer > 0)
		{
			m_testRayToObjectTimer -= Time.deltaTime;
		}
		else
		{
			// Because the timer starts at 0, the first Update runs the ray test immediately.
			m_testRayToObjectTimer = 0.5f;
			m_testRayToObject = m_AIController.TestRayToObject(m_target);
		}

		if (!m_testRayToObject)
		{
			if (m_notInRangeTimer < 60)
			{
				// Without sight, only the first 0.1 s after losing it may still shoot.
				if (m_notInRangeTimer < 0.1f) TryShoot();

				m_notInRangeTimer += Time.deltaTime;
			}
			else MarkToRemove();
		}
		else
		{
			TryShoot();

			m_notInRangeTimer = 0f;
		}
	}

	private void TryShoot()
	{
		if (m_AIController.IsLookingAtPoint(m_target.transform.position + m_height))
		{
			// The delay counts down only while the aim is on the point.
			if (m_fireDelay > 0)
			{
				m_fireDelay -= Time.deltaTime;
			}
			else
			{
				m_AIController.Fire();

				m_fireDelay = Random.Range(0.01f, 0.1f);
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
		if (ev.eventName == "OnTargetReached")
		{
			m_AIController.Stay();
		}
		else if (ev.eventName == "OnHit")
		{
			// The goal switches to the attacker only after more than 1 s of attack and more than 1
			// s without sight of the current target.
			if (m_attackTimer > 1f && m_notInRangeTimer > 1f)
			{
				m_target = ev.dataGameObj;
			}
		}
	}
}
