using UnityEngine;

/// <summary>
/// Keeps onlineObj active in an online game and offlineObj offline, the other one inactive.
/// </summary>
public class OnlineOfflineGOSelect : MonoBehaviour
{
	public GameObject onlineObj;
	public GameObject offlineObj;

	void Awake()
	{
		bool online = GlobalManager.Instance.OnlineGame;
		onlineObj.SetActive(online);
		offlineObj.SetActive(!online);
	}
}
