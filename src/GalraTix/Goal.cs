/*
 * Defines the goal types and the Goal base class, a node in a goal tree run by Brain. Each goal
 * holds its own sub-goal list and runs it in Update by the same rules Brain uses for top-level
 * goals: removal with OnExit, entry with OnEnter and Active(true), then per-frame Update. OnEnter
 * must run before anything that needs m_brain or m_gameObject, and OnExit tears down all sub-goals
 * recursively.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalraTix
{
  public enum eGoalType
  {
    PATROL,
    MOVE_ON_PATH,
    MOVE_TO_POSITION,
    ATTACK,
    FAST_ATTACK,
  }

  public class Goal
  {
    public bool m_active = false;
    public bool m_remove = false;
    public eGoalType m_type;

    public bool m_enabled = true;

    protected Brain m_brain = null;
    protected GameObject m_gameObject = null;
    protected List<Goal> m_subGoals = new List<Goal>();

    /// <summary>
    /// Binds the goal to the brain and its GameObject. Subclasses call base first so that
    /// m_gameObject is set before they use it.
    /// </summary>
    public virtual void OnEnter( Brain brain ) {
        m_brain = brain;
        m_gameObject = brain.gameObject;
    }

    public virtual void Update()
    {
      for(int i=0; i<m_subGoals.Count; ++i)
      {
        if(m_subGoals[i].m_remove)
        {
          m_subGoals[i].OnExit();
          m_subGoals.RemoveAt(i);
          i--;
        }
        else if(m_subGoals[i].m_enabled)
        {
          if(!m_subGoals[i].m_active)
          {
            // Sub-goals receive the parent's brain, so the whole tree acts on one GameObject.
            m_subGoals[i].OnEnter(m_brain);
            m_subGoals[i].Active(true);
          }
          else
          {
            m_subGoals[i].Update();
          }
        }
      }

    }

    public virtual void OnExit()
    {
      ClearSubGoals();
    }

    public void Active( bool active ) {
      if (m_active != active) {
          m_active = active;
      }
    }

    /// <summary>
    /// The hooks fire only on a real change, so calling Enable(true) twice runs OnEnable once. A
    /// disabled goal keeps m_active but is skipped by Update and OnEvent.
    /// </summary>
    public void Enable( bool enable ) {
      if(m_enabled != enable) {
        m_enabled = enable;
        if (m_enabled) {
          OnEnable();
        } else {
          OnDisable();
        }
      }
    }

    /// <summary>
    /// Removal is deferred: the owner, a Brain or a parent goal, calls OnExit and drops this goal
    /// on its next Update pass.
    /// </summary>
    public void MarkToRemove()
    {
      m_remove = true;
    }

    public void AddSubGoal(Goal goal)
    {
      m_subGoals.Add(goal);
    }

    /// <summary>
    /// Uses m_brain, so OnEnter must already have run on this goal before sub-goals are activated
    /// here.
    /// </summary>
    public void AddSubGoalAndActivate(Goal goal)
    {
      m_subGoals.Add(goal);
      goal.OnEnter(m_brain);
      goal.Active(true);
    }

    public void SetSubGoal(Goal goal)
    {
      ClearSubGoals();
      AddSubGoal(goal);
    }

    public void SetSubGoalAndActivate(Goal goal)
    {
      ClearSubGoals();
      AddSubGoalAndActivate(goal);
    }

    public void RemoveSubGoal(Goal goal)
    {
      goal.OnExit();
      m_subGoals.Remove(goal);
    }

    public void ClearSubGoals()
    {
      for(int i=0; i < m_subGoals.Count; ++i)
      {
        m_subGoals[i].OnExit();
      }
      m_subGoals.Clear();
    }

    public bool HasSubGoal(Goal goal)
    {
      return m_subGoals.Contains(goal);
    }

    protected virtual void OnEnable() { }
    protected virtual void OnDisable() { }

    public virtual void OnEvent( AIGenericEvent ev )
    {
      for(int i=0; i< m_subGoals.Count; ++i) {
        if(m_subGoals[i].m_enabled && m_subGoals[i].m_active) {
          m_subGoals[i].OnEvent(ev);
        }
      }
    }

  }
}
