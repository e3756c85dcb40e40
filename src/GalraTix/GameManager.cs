/*
 * Scene singleton holding the shared LOD settings that FadeLod reads in Start. Awake registers the
 * first instance, and any later one only logs an error.
 */
using UnityEngine;

namespace GalraTix
{
  [AddComponentMenu("GalraTix/Managers/GameManager")]
  public class GameManager : MonoBehaviour
  {
    public static GameManager Instance = null;

    public bool ObjectsLodEnableFade;
    public bool ObjectsLodEnableScale;
    public float ObjectsLodStart = 25;
    public float ObjectsLodEnd = 50;


    void Awake()
    {
      if (Instance == null) {
        Instance = this;
      }
      else {
        Debug.LogError("Error GameManager has more then one instance.");
      }
    }
      
  }
}
