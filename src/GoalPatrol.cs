/*
 * An AI goal that patrols between waypoints. It walks to a random free waypoint within 10 units
 * and marks it occupied. On arrival it waits 1–30 s, glancing at random waypoints within 20 units,
 * and then picks the next one. Gunfire from a remote player during the wait turns its gaze toward
 * the shot. ChangeWaypoint keeps at most one waypoint occupied, and OnExit releases it.
 */
using UnityEngine;
using GalraTix;

public class GoalPatrol : Goal
{
    AIController m_AIController;
    AiWaypoint[] m_arrWaypoints;

    AiWaypoint m_currentWaypoint;

    float m_waitTimer;

    float m_lookAtTimer;

    AiWaypoint m_lookAtWaypoint;

    public GoalPatrol(AIController controller)
    {
        m_AIController = controller;
        m_arrWaypoints = controller.GetWaypoints();
        m_type = eGoalType.PATROL;
    }

    public override void OnEnter(Brain brain)
    {
        base.OnEnter(brain);

        m_AIController.CancelLookAt();

        ChangeWaypoint(m_AIController.GetRandomWaypoint(10f, true)); // find random waypoint that close to AI but not occupied
        m_AIController.MoveTo(m_currentWaypoint.transform.position, false); // tell AiController to move to the waypoint

        m_waitTimer = 0;
        m_lookAtTimer = 0;
        m_lookAtWaypoint = null;
    }

    public override void Update()
    {
        base.Update();

        // While walking, m_waitTimer is 0 and Update does nothing; OnTargetReached starts the
        // wait.
        if (m_waitTimer > 0)
        { // if AI arrived at waypoint, he will wait (do nothing) for some time.
            
            m_waitTimer -= Time.deltaTime;
            if (m_lookAtWaypoint!=null)
            {
                m_AIController.SetLookAt(m_lookAtWaypoint.transform.position);
            }

            // The gaze target changes only while more than 5 s of waiting remain, so the last 5 s
            // keep the same gaze.
            if(m_lookAtTimer > 0 && m_waitTimer>5)
            {
                m_lookAtTimer -= Time.deltaTime;
                if(m_lookAtTimer<=0)
                {
                    m_lookAtTimer = Random.Range(2f,6f);
                    m_lookAtWaypoint = m_AIController.GetRandomWaypoint(20f,false);
                }
            }

            if (m_waitTimer <= 0) // after waiting some time, he will find new waypoint to navigate
            {

                m_AIController.CancelLookAt();
                ChangeWaypoint(m_AIController.GetRandomWaypoint(10f, true));

                m_AIController.MoveTo(m_currentWaypoint.transform.position, false);
            }
        }
    }

    void ChangeWaypoint(AiWaypoint nextWaypoint)
    {
        // The old waypoint is freed before the new one is occupied; passing null only frees.
        if (m_currentWaypoint != null) m_currentWaypoint.Free();
        m_currentWaypoint = nextWaypoint;
        if (m_currentWaypoint != null) m_currentWaypoint.Occupy();
    }

    public override void OnExit()
    {
        ChangeWaypoint(null);

        base.OnExit();
    }

    public override void OnEvent(AIGenericEvent ev)
    {
        if (ev.eventName == "OnTargetReached")
        {
            m_AIController.Stay();

            m_waitTimer = Random.Range(1f, 30f);
            m_lookAtTimer = Random.Range(2f, 6f);
            m_lookAtWaypoint = m_AIController.GetRandomWaypoint(20f, false);
            
        }
        else if (ev.eventName == "OnFireRemote")
        {
            var p = ev.dataVector;
            // The AI reacts only while waiting and looking at a waypoint. Clearing
            // m_lookAtWaypoint stops Update from overriding the new look-at, and further shots are
            // ignored until the glance timer picks a waypoint again.
            if(m_waitTimer> 0 && m_lookAtWaypoint!=null)
            {
                m_lookAtWaypoint = null;
                m_lookAtTimer = Random.Range(2f, 6f);
                m_AIController.SetLookAt(p);
            }
        }
    }
}
