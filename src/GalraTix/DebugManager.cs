using UnityEngine;

namespace GalraTix
{
  /// <summary>
  /// Added by Engine.Create when Engine.AddDebugManager is true; every callback is empty.
  /// </summary>
  public class DebugManager : MonoBehaviour
  {
    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void OnDestroy()
    {
    }

    void Awake ()
    {
    }
	
    // Use this for initialization
    void Start ()
    {
    }
	
    // Update is called once per frame
    void Update ()
    {
    }

    private void FixedUpdate() {
    }

  }
}
