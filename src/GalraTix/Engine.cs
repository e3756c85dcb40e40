/*
 * Builds a bare engine GameObject from a cube primitive by destroying its renderer, collider and
 * mesh filter, optionally adds a DebugManager, and keeps it in the static EngineInstance.
 */
using UnityEngine;

namespace GalraTix
{
  public class Engine
  {
    public static GameObject EngineInstance = null;
    public static bool AddDebugManager = true;

    public static void Create()
    {
      // create a cube and delete renderers
      GameObject engine = GameObject.CreatePrimitive(PrimitiveType.Cube);
      engine.name = "TalriViaEngine";
      Object.Destroy(engine.GetComponent<Renderer>());
      Object.Destroy(engine.GetComponent<Collider>());
      Object.Destroy(engine.GetComponent<MeshFilter>());

      if(AddDebugManager) {
        engine.AddComponent<DebugManager>();
      }

      // The new object is created before the old one is destroyed, so calling Create twice
      // replaces the instance and logs a warning.
      if (EngineInstance != null) {
          Debug.LogWarning("Engine already initialized!");
          Object.Destroy(EngineInstance);
      }
      EngineInstance = engine;
    }

    public static void Destroy() {
      Object.Destroy(EngineInstance);
      EngineInstance = null;
    }
  }
}
