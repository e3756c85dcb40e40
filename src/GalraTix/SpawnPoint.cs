/*
 * Marks a spawn location and hides its mesh renderer once play starts.
 */
using UnityEngine;

namespace GalraTix
{
  [AddComponentMenu("GalraTix/Ai/SpawnPoint")]
  public class SpawnPoint : MonoBehaviour
  {
    void Awake()
    {
      if (GetComponent<MeshRenderer>()) {
        GetComponent<MeshRenderer>().enabled = false;
      }
    }
  }
}
