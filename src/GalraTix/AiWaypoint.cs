/*
 * Marks a patrol point that links to follow-up waypoints. It hides its mesh at runtime and keeps
 * an occupied flag that Occupy and Free switch.
 */
using UnityEngine;

namespace GalraTix
{
  [AddComponentMenu("GalraTix/Ai/Waypoint")]
  public class AiWaypoint : MonoBehaviour
  {
    private bool IsFree = true;

    public AiWaypoint[]	Next;
	  public float	WaitTimer;
    public bool Jump = false;

	  void Awake()
	  {
		  if (GetComponent<MeshRenderer>()) {
			  GetComponent<MeshRenderer>().enabled = false;
		  }
	  }

	  /// <summary>
	  /// Picks uniformly among Next, since Random.Range's int max is exclusive. An empty array
	  /// yields null, which GoalMoveOnPath treats as the end of the path.
	  /// </summary>
	  public AiWaypoint GetRandomNext()
	  {
		  if (Next.Length == 0) {
			  return null;
		  }
		  int index = Random.Range(0, Next.Length);
		  return Next[index];
	  }

    public void Occupy()
    {
      IsFree = false;
	  }

    public void Free()
    {
      IsFree = true;
    }

    public bool GetIsFree()
    {
      return IsFree;
    }
	}
}
