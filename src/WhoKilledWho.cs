using UnityEngine;

/// <summary>
/// Kill messages of the room menu's object.
/// </summary>
public class WhoKilledWho : MonoBehaviour
{
}
