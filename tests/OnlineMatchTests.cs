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
		victim.AddComponent<PlayerDamage>().TotalDamage(1000, PhotonNetwork.playerName, "Pistol", "Body", Vector3.zero);
	}

	[Fact]
	public void DeathmatchRoomCountsKillsEndsAtTheTargetAndLeavesToTheMenu()
	{
		TestHost.Load("MainMenuNGUI");
		TestHost.Play("wait 3", "click MainPanel/PlayOnlineButton", "wait 1.5", "click OnlinePanel/CreateButton", "wait 1",
			"click CreatePanel/StartButton", "wait 2.5");
		string shown = TestHost.Shown(), room = PhotonNetwork.room.name, me = PhotonNetwork.playerName;
		Assert.Contains("Scene: Factory", shown);
		Assert.Contains("PausedPanel/RoomLabel: " + room + "\nVictory at 25 kills", shown);
		Assert.Contains("PausedPanel/Join/Label: Join", shown);

		TestHost.Play("click PausedPanel/Join", "wait 0.5");
		var rm = Object.FindObjectOfType<RoomMultiplayerMenu>();
		Assert.True(rm.joinedBattle);
		Assert.False(rm.isPaused);
		Assert.Equal("Team A", PhotonNetwork.player.customProperties["TeamName"]);
		Assert.Single(Object.FindObjectsOfType<PlayerSPController>());

		Kill();
		Assert.Equal(1, PhotonNetwork.player.customProperties["Kills"]);
		TestHost.Play("key Escape", "wait 0.5");
		Assert.True(rm.isPaused);
		shown = TestHost.Shown();
		Assert.Contains("PausedPanel/PlayersTable/Row0/Name: " + me, shown);
		Assert.Contains("PausedPanel/PlayersTable/Row0/Kills: 1", shown);
		Assert.Contains("PausedPanel/PlayersTable/Row0/Deaths: 0", shown);

		TestHost.Play("click PausedPanel/Resume", "wait 0.5");
		Assert.False(rm.isPaused);
		int cash = GlobalManager.Instance.profile.Cash;
		for (int i = 1; i < rm.GetWinNeededKills(); i++) Kill();
		TestHost.Play("wait 1");
		Assert.True(rm.roundEnded);
		Assert.Contains("EndPanelMPWin/Label: Kills: 25\nReward: 125 $\n+250 XP", TestHost.Shown());
		Assert.Equal(cash + 125, GlobalManager.Instance.profile.Cash);

		TestHost.Play("click EndPanelMPWin/LeaveButton", "wait 1.5");
		Assert.Contains("Scene: MainMenuNGUI", TestHost.Shown());
		Assert.Null(PhotonNetwork.room);
		Assert.True(PhotonNetwork.insideLobby);
		Assert.DoesNotContain(PhotonNetwork.GetRoomList(), r => r.name == room);

		TestHost.Restart();
		var profile = TestHost.Global().profile;
		profile.LoadData(false);
		Assert.Equal(cash + 125, profile.Cash);
	}
}
