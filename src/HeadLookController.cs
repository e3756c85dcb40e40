using UnityEngine;

/// <summary>
/// Head turning of other players' bodies; our own player has it removed.
/// </summary>
public class HeadLookController : MonoBehaviour
{
}
