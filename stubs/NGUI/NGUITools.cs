// Stand-in for NGUI's NGUITools and TweenScale (NGUI is not available here).
using UnityEngine;

public static class NGUITools
{
	// As NGUI for scenes built in the older scheme: an activated object whose children are all inactive activates them too, down the tree.
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		go.SetActive(state);
		if (!state) return;
		foreach (Transform child in go.transform)
		{
			if (child.gameObject.activeSelf) return;
		}
		foreach (Transform child in go.transform) SetActive(child.gameObject, true);
	}
}

// Scales its object's localScale from 'from' to 'to' over the duration in real time (ignoring timeScale), then disables itself.
public class TweenScale : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;
	float duration;
	float startTime;

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = go.GetComponent<TweenScale>();
		if (tween == null) tween = go.AddComponent<TweenScale>();
		tween.from = go.transform.localScale;
		tween.to = scale;
		tween.duration = duration;
		tween.startTime = Time.realtimeSinceStartup;
		tween.enabled = true;
		return tween;
	}

	void Update()
	{
		float t = duration > 0f ? (Time.realtimeSinceStartup - startTime) / duration : 1f;
		transform.localScale = Vector3.Lerp(from, to, t);
		if (t >= 1f) enabled = false;
	}
}
