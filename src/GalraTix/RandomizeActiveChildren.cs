/*
 * On Awake it deactivates every direct child and then reactivates ActiveChildren randomly picked
 * ones. Picks can repeat, so fewer distinct children may end up active.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalraTix
{
  [AddComponentMenu("GalraTix/Utils/RandomizeActiveChildren")]
  public class RandomizeActiveChildren : MonoBehaviour
  {
    public int ActiveChildren = 1;

    void Awake()
    {
      List<GameObject> children = new List<GameObject>();
      Utils.GetGameObjectChildren(gameObject, children);

      for(int i=0; i<children.Count; ++i) {
        children[i].SetActive(false);
      }

      for(int i=0; i<ActiveChildren; ++i) {
        children[Random.Range(0, children.Count)].SetActive(true);
      }
    }
  }
}
