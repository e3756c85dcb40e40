/*
 * Carries a named AI event plus optional float, int, vector, object and string payload slots,
 * passed through Brain and Goal OnEvent.
 */
using UnityEngine;

namespace GalraTix
{
  public class AIGenericEvent
  {
    public string eventName = string.Empty;
    public float dataFloat = 0;
    public int dataInt = 0;
    public Vector3 dataVector = Vector3.zero;
    public GameObject dataGameObj = null;
    public string dataStr = string.Empty;

    public AIGenericEvent(string name)
    {
      eventName = name;
    }
  }
}
