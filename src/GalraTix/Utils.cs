/*
 * Static helpers that collect the children of a GameObject, search a hierarchy by name, and test a
 * position against a list of objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalraTix
{
  public class Utils {

  /// <summary>
  /// Depth-first and pre-order: each child is appended before its own descendants. The list is
  /// appended to, not cleared, and the root itself is not added.
  /// </summary>
  public static void GetGameObjectChildrenRecursively(GameObject obj, List<GameObject> children){

          foreach (Transform item in obj.transform)//ForEach ChildObj in This GameObj
          {
              children.Add(item.gameObject);//Add Child to List
              GetGameObjectChildrenRecursively(item.gameObject, children);//Get Child in actual Child
          }
      }


    /// <summary>
    /// Collects direct children only, in transform order, appending to the given list.
    /// </summary>
    public static void GetGameObjectChildren(GameObject obj, List<GameObject> children){

       foreach (Transform item in obj.transform)//ForEach ChildObj in This GameObj
       {
           children.Add(item.gameObject);//Add Child to List
       }
    }

    /// <summary>
    /// Checks the node itself first, then its subtree depth-first, and returns the first exact name
    /// match or null.
    /// </summary>
    public static GameObject FindGameObjectChildrenRecursively(GameObject node, string name) {
      GameObject result = null;

      if (node.name.CompareTo(name) == 0) {
        result = node;
      }
      else {
        foreach (Transform item in node.transform) {//ForEach ChildObj in This GameObj
          GameObject child = FindGameObjectChildrenRecursively(item.gameObject, name);
          if (child) {
              result = child;
              break;
          }
        }
      }

      return result;
    }

    public static GameObject FindGameObjectChildrenRecursivelyContainsString(GameObject node, string str) {
      GameObject result = null;

      // Case-sensitive substring match; the first node in depth-first order whose name contains
      // str is returned.
      if (node.name.Contains(str)) {
        result = node;
      }
      else {
        foreach (Transform item in node.transform) {//ForEach ChildObj in This GameObj
          GameObject child = FindGameObjectChildrenRecursivelyContainsString(item.gameObject, str);
          if (child) {
            result = child;
            break;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Returns true only when obj is at least dist from every item; an empty list gives true.
    /// </summary>
    public static bool CheckDistanceToList(GameObject obj, List<GameObject> list, float dist) {
      foreach( GameObject item in list ) {
          if( Vector3.Distance(item.transform.position, obj.transform.position) < dist )
          {
              return false;
          }
      }

      return true;
    }

  }
}
