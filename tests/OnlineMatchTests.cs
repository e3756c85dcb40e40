/*
 * Takes an online deathmatch from the main menu to its end and back, with Photon reset before each
 * test. `Kill` makes a body and damages it in the local player's name, so each call counts as one
 * of my kills. The test creates and joins the room, scores one kill, checks the pause table, then
 * kills up to the target. It then leaves through the win panel and restarts to check that the cash
 * reward was saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineMatchTests
{
	public OnlineMatchTests()
	{
		TestHost.Fresh();
		PhotonCloud.Reset();
	}

	// A body nobody plays, killed by the local player through PlayerDamage.
	static void Kill()
	{
		var victim = new GameObject("Target");
		victim.AddComponent<PhotonView>();
		// 1000 damage credited to my player name, so the kill counts for me.
		victim.AddComponent<PlayerDamage>().TotalDamage(1000, PhotonNetwork.playerName, "Pistol", "Body", Vector3.zero);
	}

	[Fact]
	public void DeathmatchRoomCountsKillsEndsAtTheTargetAndLeavesToTheMenu()
	{
		TestHost.Load("MainMenuNGUI");
		TestHost.Opened("UpBar, MainPanel");
		TestHost.Play("click MainPanel/PlayOnlineButton");
		TestHost.Opened("UpBar, OnlinePanel");
		TestHost.Play("click OnlinePanel/CreateButton");
		TestHost.Opened("UpBar, CreatePanel");
		TestHost.Play("click CreatePanel/StartButton");
		// Waits for the Join label, then reads the room and player names.
		string shown = TestHost.Shows("PausedPanel/Join/Label: Join"), room = PhotonNetwork.room.name, me = PhotonNetwork.playerName;
		Assert.Contains("Scene: Factory", shown);
		// A new room's target is 25 kills.
		Assert.Contains("PausedPanel/RoomLabel: " + room + "\nVictory at 25 kills", shown);
		Assert.Contains("PausedPanel/Join/Label: Join", shown);

		TestHost.Play("click PausedPanel/Join");
		var rm = Object.FindObjectOfType<RoomMultiplayerMenu>();
		TestHost.Until(() => rm.joinedBattle && !rm.isPaused);
		Assert.True(rm.joinedBattle);
		Assert.False(rm.isPaused);
		Assert.Equal("Team A", PhotonNetwork.player.customProperties["TeamName"]);
		Assert.Single(Object.FindObjectsOfType<PlayerSPController>());

		Kill();
		Assert.Equal(1, PhotonNetwork.player.customProperties["Kills"]);
		TestHost.Play("key Escape");
		TestHost.Opened("PausedPanel");
		Assert.True(rm.isPaused);
		shown = TestHost.Shown();
		Assert.Contains("PausedPanel/PlayersTable/Row0/Name: " + me, shown);
		Assert.Contains("PausedPanel/PlayersTable/Row0/Kills: 1", shown);
		Assert.Contains("PausedPanel/PlayersTable/Row0/Deaths: 0", shown);

		TestHost.Play("click PausedPanel/Resume");
		TestHost.Until(() => !rm.isPaused);
		Assert.False(rm.isPaused);
		int cash = GlobalManager.Instance.profile.Cash;
		// Starts at 1 because one kill is already counted; with 25 needed, 24 more are added.
		for (int i = 1; i < rm.GetWinNeededKills(); i++) Kill();
		TestHost.Shows("EndPanelMPWin/Label: Kills: 25\nReward: 125 $\n+250 XP");
		Assert.True(rm.roundEnded);
		// The 125 shown on the win panel is also added to the profile's cash.
		Assert.Equal(cash + 125, GlobalManager.Instance.profile.Cash);

		TestHost.Play("click EndPanelMPWin/LeaveButton");
		TestHost.Shows("Scene: MainMenuNGUI");
		TestHost.Until(() => PhotonNetwork.insideLobby);
		Assert.Null(PhotonNetwork.room);
		Assert.True(PhotonNetwork.insideLobby);
		Assert.DoesNotContain(PhotonNetwork.GetRoomList(), r => r.name == room);

		// The restart keeps the prefs file, so the reloaded profile shows the reward was saved.
		TestHost.Restart();
		var profile = TestHost.Global().profile;
		profile.LoadData(false);
		Assert.Equal(cash + 125, profile.Cash);
	}
}
