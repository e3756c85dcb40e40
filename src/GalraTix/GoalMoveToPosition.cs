/*
 * Steers a Rigidbody toward a fixed point on the horizontal plane. Each frame it adds acceleration
 * along the flat direction and caps velocity at a speed that shrinks linearly inside the stopping
 * distance. The goal marks itself for removal once it is within arriveDist horizontally.
 */
using UnityEngine;

namespace GalraTix
{
  public class GoalMoveToPosition : Goal
  {
    Vector3 m_position;
    float m_speed = 0;
    float m_acceleration = 0;
    float m_arriveDist = 0;
    float m_stoppingDist = 0;
    bool m_canFly = false;
    float m_inAirAcceleration = 0;

    public GoalMoveToPosition( Vector3 position, float speed, float acceleration, float arriveDist = 0.1f, float stoppingDist = 0.0f, bool canFly = false, float inAirAcceleration = 1.0f )
    {
      m_position = position;
      m_speed = speed;
      m_acceleration = acceleration;
      m_arriveDist = arriveDist;
      m_stoppingDist = stoppingDist;
      m_canFly = canFly;
      m_inAirAcceleration = inAirAcceleration;
      m_type = eGoalType.MOVE_TO_POSITION;
    }

    public override void OnEnter( Brain brain )
    {
      base.OnEnter(brain);
    }

    public override void Update()
    {
      base.Update();

      // Height is ignored, so a target directly above or below counts as reached.
      Vector3 dir = m_position - m_gameObject.transform.position;
      dir.y = 0;
      float dist = dir.magnitude;

      if (dist < m_arriveDist) {
        MarkToRemove();
        return;
      }

      bool isGrounded = true;
      if (m_canFly || isGrounded) {
        float speed = m_speed;
        float acceleration = isGrounded ? m_acceleration : m_inAirAcceleration;
        // Linear slow-down: with stoppingDist 2 and dist 0.5 the speed drops to a quarter. A
        // stoppingDist of 0 never enters this branch.
        if (dist < m_stoppingDist) {
          float lerp = dist / m_stoppingDist;
          speed *= lerp;
        }

        Vector3 normDir = dir.normalized;
        m_gameObject.GetComponent<Rigidbody>().velocity += normDir * (acceleration * Time.deltaTime);
        // The cap applies to the whole velocity, including its vertical part, so falling speed
        // also counts toward the limit.
        if (m_gameObject.GetComponent<Rigidbody>().velocity.sqrMagnitude > (speed * speed)) {
          m_gameObject.GetComponent<Rigidbody>().velocity = m_gameObject.GetComponent<Rigidbody>().velocity.normalized * speed;
        }
      }

    }

    public override void OnExit()
    {
      base.OnExit();
    }
  }
}
