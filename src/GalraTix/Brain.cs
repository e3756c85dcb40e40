/*
 * Owns a list of Goal objects on a GameObject and drives their lifecycle each frame. Goals flagged
 * for removal get OnExit and leave the list. Enabled goals that are not yet active get OnEnter and
 * then Active(true), and active ones get Update. Goals can be added lazily, to be entered on the
 * next Update, or entered at once. Replacing or clearing goals calls OnExit on each of them first.
 * Events arrive through OnEvent and reach only enabled, active goals, which pass them on to their
 * sub-goals.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalraTix
{
  [AddComponentMenu("GalraTix/Ai/Brain")]
  public class Brain : MonoBehaviour
  {
    private List<Goal> m_goals = new List<Goal>();

    void Awake()
    {
    }

    // Use this for initialization
    void Start ()
    {
    }
	
    // Update is called once per frame
    void Update ()
    {
      for(int i=0; i<m_goals.Count; ++i)
      {
        if(m_goals[i].m_remove)
        {
          m_goals[i].OnExit();
          // Stepping i back after RemoveAt keeps the element that slid into slot i from being
          // skipped.
          m_goals.RemoveAt(i);
          i--;
        }
        else if (m_goals[i].m_enabled) {
            if (!m_goals[i].m_active) {
                // Entry and the first Update happen on separate frames: a goal entered here gets
                // its first Update on the next frame.
                m_goals[i].OnEnter(this);
                m_goals[i].Active(true);
            }
            else {
                m_goals[i].Update();
            }
        }
      }
    }

    /// <summary>
    /// Calls OnExit on every remaining goal when the component is destroyed.
    /// </summary>
    public void OnDestroy()
    {
      ClearGoals();
    }

    public void SetGoal(Goal goal)
    {
      ClearGoals();
      AddGoal(goal);
    }

    public void SetGoalAndActivate(Goal goal)
    {
      ClearGoals();
      AddGoalAndActivate(goal);
    }

    public void AddGoal(Goal goal)
    {
      m_goals.Add(goal);
    }

    public void AddGoalAndActivate(Goal goal)
    {
      m_goals.Add(goal);
      goal.OnEnter(this);
      goal.Active(true);
    }

    public void RemoveGoal(Goal goal)
    {
      goal.OnExit();
      m_goals.Remove(goal);
    }

    public void ClearGoals()
    {
      for(int i=0; i<m_goals.Count; ++i) {
        m_goals[i].OnExit();
      }
      m_goals.Clear();
    }

    public bool HasGoal(Goal goal)
    {
      return m_goals.Contains(goal);
    }

    public bool HasGoal( eGoalType goalType )
    {
      bool result = false;
      for(int i=0; i<m_goals.Count; ++i)
      {
        if (m_goals[i].m_type == goalType)
        {
          result = true;
          break;
        }
      }
      return result;
    }

    public bool IsGoalActive( eGoalType goalType )
    {
        for (int i = 0; i < m_goals.Count; ++i)
        {
            if (m_goals[i].m_type == goalType)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first goal of the given type in list order, or null when none matches.
    /// </summary>
    public Goal GetGoalByType( eGoalType goalType )
    {
      for(int i=0; i<m_goals.Count; ++i)
      {
        if (m_goals[i].m_type == goalType)
        {
          return m_goals[i];
        }
      }
      return null;
    }

    public bool HasGoals()
    {
      return m_goals.Count > 0;
    }

    /// <summary>
    /// Goals that are disabled or not yet entered miss the event; it is not queued for them.
    /// </summary>
    protected void SendEventToGoals( AIGenericEvent ev)
    {
      for(int i=0; i< m_goals.Count; ++i) {
        if(m_goals[i].m_enabled && m_goals[i].m_active) {
          m_goals[i].OnEvent(ev);
        }
      }
    }

    public virtual void OnEvent( AIGenericEvent ev )
    {
      SendEventToGoals(ev);
    }

  }
}
