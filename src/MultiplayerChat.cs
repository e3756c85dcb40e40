using UnityEngine;

/// <summary>
/// The in-game chat, enabled as the "ChatEnable" option says (on when it was never set).
/// </summary>
public class MultiplayerChat : MonoBehaviour
{
	private static MultiplayerChat instance;

	void Awake()
	{
		instance = this;
		UpdateChatEnable();
	}

	public static void UpdateChatEnable()
	{
		if(instance != null)
			instance.enabled = PlayerPrefs.GetInt("ChatEnable", 1) > 0;
	}
}
