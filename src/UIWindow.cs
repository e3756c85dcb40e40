using UnityEngine;

/// <summary>
/// A menu panel. Show activates it and fades its UIPanel in, Hide fades it out and deactivates it.
/// Fades take fadeDuration seconds of real time, so they also run while Time.timeScale is 0.
/// </summary>
public class UIWindow : MonoBehaviour
{
	public float fadeDuration = 0.25f;

	private UIPanel panel;
	private float fadeStart;
	private float fadeFrom = 1.0f;
	private float fadeTo = 1.0f;

	public void Show(bool instant = false)
	{
		// A hidden panel fades in from transparent.
		if (!gameObject.activeSelf)
		{
			Panel.alpha = 0.0f;
		}

		gameObject.SetActive(true);
		Fade(1.0f, instant);
	}

	public void Hide(bool instant = false)
	{
		Fade(0.0f, instant);
	}

	private UIPanel Panel
	{
		get
		{
			if (panel == null)
			{
				panel = GetComponent<UIPanel>();
			}

			return panel;
		}
	}

	private void Fade(float alpha, bool instant)
	{
		fadeFrom = instant ? alpha : Panel.alpha;
		fadeTo = alpha;
		fadeStart = Time.realtimeSinceStartup;
		Update();
	}

	void Update()
	{
		// A fade with nothing left to change (such as an instant one) is complete at once.
		float t = (fadeDuration > 0.0f && fadeFrom != fadeTo) ? (Time.realtimeSinceStartup - fadeStart) / fadeDuration : 1.0f;
		Panel.alpha = Mathf.Lerp(fadeFrom, fadeTo, t);

		// A finished hide leaves the panel inactive.
		if (t >= 1.0f && fadeTo == 0.0f)
		{
			gameObject.SetActive(false);
		}
	}
}
