/*
 * Walks a chain of AiWaypoint objects by keeping one GoalMoveToPosition sub-goal aimed at the
 * current waypoint. Update first lets the sub-goal steer, then checks the horizontal distance to
 * the waypoint. On arrival it can send a Jump message, waits for the waypoint's WaitTimer with the
 * sub-goal cleared, and then moves on to a random next waypoint. When a waypoint has no successor,
 * the goal marks itself for removal.
 */
using UnityEngine;

namespace GalraTix
{
  public class GoalMoveOnPath : Goal
  {
    AiWaypoint m_startWaypoint = null;
    float m_speed = 0;
    float m_acceleration = 0;
    float m_arriveDist = 0;
    float m_stoppingDist = 0;

    public GoalMoveOnPath( GameObject startWaypoint, float speed, float acceleration, float arriveDist = 0.1f, float stoppingDist = 0.0f )
    {
      m_startWaypoint = startWaypoint.GetComponent<AiWaypoint>();
      m_speed = speed;
      m_acceleration = acceleration;
      m_arriveDist = arriveDist;
      m_stoppingDist = stoppingDist;
      m_type = eGoalType.MOVE_ON_PATH;
    }

    public override void OnEnter( Brain brain )
    {
      base.OnEnter(brain);
      SetWaypoint(m_startWaypoint);
    }

    private AiWaypoint m_waypoint = null;
    private float m_waitTimer = 0;

    public override void Update()
    {
      base.Update();

      // While waiting, the arrival check is skipped, so standing at the waypoint cannot restart
      // the wait or repeat the jump.
      if(m_waitTimer > 0)
      {
        m_waitTimer -= Time.deltaTime;
        if (m_waitTimer <= 0) {
            AiWaypoint nextWaypoint = m_waypoint.GetRandomNext();
            if (nextWaypoint == null) {
                MarkToRemove();
            } else {
              SetWaypoint(nextWaypoint);
            }
        }
      }
      else
      {
        // calc distance
        Vector3 dir = m_waypoint.transform.position - m_gameObject.transform.position;
        dir.y = 0; // vertical axis should not change distance.
        float dist = dir.magnitude;
        if (dist < m_arriveDist)
        {
          // gonna change waypoint
          m_waitTimer = m_waypoint.WaitTimer;
            if (m_waypoint.Jump) {
                // SendMessage calls a Jump method on the components of this GameObject; Unity logs
                // an error when no component has one.
                m_gameObject.SendMessage("Jump");
            }
          if(m_waitTimer <= 0)
          {
            AiWaypoint nextWaypoint = m_waypoint.GetRandomNext();
            if(nextWaypoint == null) {
                MarkToRemove();
            } else {
              SetWaypoint(nextWaypoint);
            }
          }
          else
          {
            // Dropping the sub-goal stops further acceleration while the wait runs down.
            ClearSubGoals();
          }
        }
      }

    }

    public override void OnExit()
    {
      base.OnExit();
    }

    private void SetWaypoint( AiWaypoint waypoint )
    {
      m_waypoint = waypoint;
      // Passes 0 as arriveDist, so the sub-goal never removes itself because dist < 0 cannot hold;
      // this goal's own m_arriveDist check decides arrival and replaces the sub-goal.
      SetSubGoalAndActivate(new GoalMoveToPosition(m_waypoint.transform.position, m_speed, m_acceleration, 0.0f, m_stoppingDist));
    }
  }
}
