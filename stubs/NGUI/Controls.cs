// Stand-in for NGUI's EventDelegate and input controls (UIButton, UIToggle, UISlider, UIInput) (NGUI is not available here).
// Controls react to the "OnClick" message as UICamera sends it; value changes notify only while the control is active and enabled.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public void Execute()
	{
		if (target != null && !EngineHost.Call(target, methodName)) Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName);
	}

	public static void Execute(List<EventDelegate> list)
	{
		for (int i = 0; i < list.Count; i++) list[i].Execute();
	}
}

public class UIButton : MonoBehaviour
{
	public static UIButton current;
	public GameObject tweenTarget;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (!enabled) return;
		UIButton previous = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = previous;
	}
}

// Toggles sharing a non-zero group are exclusive: turning one on turns the others off, and clicking the one that is on keeps it on.
public class UIToggle : MonoBehaviour
{
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool isOn;

	public bool value
	{
		get { return isOn; }
		set
		{
			if (isOn == value) return;
			isOn = value;
			if (value && group != 0)
			{
				foreach (UIToggle other in FindObjectsOfType<UIToggle>())
				{
					if (other != this && other.group == group) other.value = false;
				}
			}
			if (isActiveAndEnabled) EventDelegate.Execute(onChange);
		}
	}

	void OnClick()
	{
		if (enabled && !(isOn && group != 0)) value = !isOn;
	}
}

public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float amount = 1f;

	public float value
	{
		get { return amount; }
		set
		{
			value = Mathf.Clamp01(value);
			if (amount == value) return;
			amount = value;
			if (isActiveAndEnabled) EventDelegate.Execute(onChange);
		}
	}
}

public class UIInput : MonoBehaviour
{
	public string value = "";
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
}
