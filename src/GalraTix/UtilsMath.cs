/*
 * Static float helpers for clamping, signed angles between directions, angle wrapping and mapping
 * values across a range.
 */
using UnityEngine;

namespace GalraTix
{
  public class UtilsMath {

    public static float ClampValue(float val, float min, float max)
    {
      if (val < min) {
        return min;
      }
      if (val > max) {
        return max;
      }
      return val;
    }

    /// <summary>
    /// Lifts both vectors into the XY plane and uses +Z as up, so a target counterclockwise from
    /// fwd gives 1.
    /// </summary>
    public static float AngleDir( Vector2 fwd, Vector2 targetDir ) {
      Vector3 fwdv = new Vector3(fwd.x, fwd.y, 0);
      Vector3 trgt = new Vector3(targetDir.x, targetDir.y, 0);
      return AngleDir(fwdv, trgt, Vector3.forward);
    }

    public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
      Vector3 perp = Vector3.Cross(fwd, targetDir);
      float dir = Vector3.Dot(perp, up);

      // A zero product, for parallel or opposite vectors, falls into this first branch and returns
      // 1.
      if (dir >= 0.0f) {
        return 1.0f;
      }
      else if (dir < 0.0f) {
        return -1.0f;
      }
      else {
        return 0.0f;
      }
    }

    /// <summary>
    /// Vector3.Angle gives 0 to 180; multiplying by the side sign makes it signed, so 90 degrees
    /// toward the negative side becomes -90.
    /// </summary>
    public static float AngleDiff(Vector3 fwd, Vector3 targetDir, Vector3 upDir)
    {
        float angle = Vector3.Angle (fwd, targetDir);
        return angle * AngleDir (fwd, targetDir, upDir);
    }

    public static float AngleDiff(Vector2 fwd, Vector2 targetDir) {
      float angle = Vector2.Angle(fwd, targetDir);
      return angle * AngleDir(fwd, targetDir);
    }

    /// <summary>
    /// Adjusts only once, so inputs between -540 and 540 land in -180 to 180; 270 becomes -90.
    /// </summary>
    public static float NormalizeAngle(float angle) {
      if (angle > 180.0f) {
        angle -= 360.0f;
      }
      if (angle < -180.0f) {
        angle += 360.0f;
      }
      return angle;
    }

    public static float CalculateAngle(Vector3 from, Vector3 to)
    {
      // eulerAngles.z lies between 0 and 360.
      return Quaternion.FromToRotation(Vector3.up, to - from).eulerAngles.z;
    }

    /// <summary>
    /// From 350 to 10 the raw difference is -340, which wraps to +20.
    /// </summary>
    public static float SmallestDiffBetweenAngles(float from, float to)
    {
      float diff = to - from;
      if (diff > 180.0f) {
        diff -= 360.0f;
      }
      if (diff < -180.0f) {
        diff += 360.0f;
      }
      return diff;
    }

    /// <summary>
    /// Maps x from [x1, x2] onto [y1, y2]: with x1 0, x2 10, y1 0, y2 100 and x 2.5 it gives 25.
    /// Outside that range, or when x1 is not below x2, it logs a warning and returns 0.
    /// </summary>
    public static float LinearFunc(float x1, float x2, float y1, float y2, float x)
    {
      if (x1 < x2 && x >= x1 && x <= x2) {
        float diff = (x - x1) / (x2 - x1);
        return (diff * (y2 - y1)) + y1;
      }

      Debug.LogWarning("Error linear function!");
      return 0;
  }

    /// <summary>
    /// Works like LinearFunc with the fraction raised to sqPower; at sqPower 2 the same inputs give
    /// 0.0625 times 100, which is 6.25.
    /// </summary>
    public static float LinearFuncPow(float x1, float x2, float y1, float y2, float x, float sqPower)
    {
      if (x1 < x2 && x >= x1 && x <= x2) {
        float diff = (x - x1) / (x2 - x1);
        return (Mathf.Pow(diff, sqPower) * (y2 - y1)) + y1;
      }

      Debug.LogWarning("Error linear function!");
      return 0;
  }
  }
}
