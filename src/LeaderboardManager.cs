using UnityEngine;

/// <summary>
/// Leaderboard of the old menu: while shown, a board with the player's name and kill score from
/// the profile is drawn each GUI pass.
/// </summary>
public class LeaderboardManager : MonoBehaviour
{
	bool isShown;
	
	public void ShowLeaderboard()
	{
		isShown = true;
	}
	
	public void HideLeaderboard()
	{
		isShown = false;
	}
	
	void OnGUI()
	{
		if (isShown == false)
		{
			return;
		}
		
		PlayerProfile profile = GlobalManager.Instance.profile;
		
		GUI.Box(new Rect(Screen.width * 0.3f, Screen.height * 0.3f, Screen.width * 0.4f, Screen.height * 0.4f), "Leaderboard");
		GUI.Label(new Rect(Screen.width * 0.32f, Screen.height * 0.4f, Screen.width * 0.2f, Screen.height * 0.05f), "1. " + profile.PlayerName);
		GUI.Label(new Rect(Screen.width * 0.52f, Screen.height * 0.4f, Screen.width * 0.16f, Screen.height * 0.05f), "Kills: " + profile.TotalKills);
	}
}
