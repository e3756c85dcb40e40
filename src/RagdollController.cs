using UnityEngine;

/// <summary>
/// Marks a dead soldier's body; restarting a round removes every one.
/// </summary>
public class RagdollController : MonoBehaviour
{
}
