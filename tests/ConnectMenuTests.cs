/*
 * Starts each test in the ConnectMenu scene, drives its GUI with type, gui and room steps, then
 * checks shown labels, PhotonNetwork.room, the loaded level and GameManager's settings. The online
 * tests end once the chosen room's map is loaded; the offline test plays a round through to its
 * end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ConnectMenuTests
{
	public ConnectMenuTests()
	{
		TestHost.Fresh();
		TestHost.Load("ConnectMenu");
		TestHost.Play("wait 0.2");
	}

	[Fact]
	public void OnlineProfileScreenLeaderboardAndLogOut()
	{
		// The name is cut to its first 16 characters, "Bob the very lon", and the line break in
		// the expected text proves nothing follows it.
		TestHost.Play("type Bob the very long name indeed", "gui Play online");
		string shown = TestHost.Shows("label: Welcome, Bob the very lon\n");
		Assert.Contains("label: your score: 0", shown);
		TestHost.Play("gui Leaderboard");
		Assert.Contains("label: 1. Bob the very lon", TestHost.Shown());
		TestHost.Play("gui Back");
		Assert.DoesNotContain("box: Leaderboard", TestHost.Shown());
		TestHost.Play("gui Log out");
		Assert.Contains("button: Play offline", TestHost.Shown());
	}

	[Fact]
	public void CreatedRoomLoadsItsMap()
	{
		TestHost.Play("type Alice", "gui Play online");
		TestHost.Shows("button: Create room");
		// After the room name, the buttons pick 4 players, Deathmatch (stored as GameMode DM) and
		// the Snow map.
		TestHost.Play("gui Create room", "type Arena", "wait 0.1", "gui 4", "gui Deathmatch", "gui Snow", "gui Continue");
		TestHost.Until(() => Application.loadedLevelName == "Snow");
		Assert.Equal("Arena", PhotonNetwork.room.name);
		Assert.Equal(4, PhotonNetwork.room.maxPlayers);
		Assert.Equal("DM", PhotonNetwork.room.customProperties["GameMode"]);
		Assert.Equal("Snow", Application.loadedLevelName);
	}

	[Fact]
	public void SecondListedRoomIsJoined()
	{
		// The room steps list two rooms before going online, and Join Room 2 picks the second, so
		// Ship loads.
		TestHost.Play("room First Factory DM 1 8", "room Second Ship TDM 2 8", "type Alice", "gui Play online");
		TestHost.Shows("button: Join Room");
		TestHost.Play("gui Join Room 2");
		TestHost.Until(() => Application.loadedLevelName == "Ship");
		Assert.Equal("Second", PhotonNetwork.room.name);
		Assert.Equal("Ship", Application.loadedLevelName);
	}

	// From this menu the map makes its own VOManager: my kill and the round end run through it.
	[Fact]
	public void PlayOfflineContinueLoadsTheChosenMapWhereTheTableListsAllAndTheRoundEndPaysOnce()
	{
		TestHost.Play("gui Play offline");
		TestHost.Shows("label: Offline battle");
		Assert.False(GlobalManager.Instance.OnlineGame);
		TestHost.Play("gui 12", "gui TeamDeathmatch", "gui Ship", "gui Continue");
		TestHost.Shows("Scene: Ship");
		Assert.Equal(12, GameManager.maxPlayers);
		Assert.Equal("TDM", GameManager.gameMode);
		Assert.Equal("Ship", GameManager.mapName);
		Assert.Null(PhotonNetwork.room);
		var gm = GameManager.Instance;
		string shown = TestHost.Shows("PausedPanel/Join/Label: Join");
		Assert.Equal(12, gm.players.Count);
		// The first player is skipped; each other name must sit in a row numbered 0 to 19, which
		// Row1?[0-9] allows.
		Assert.All(gm.players.Skip(1), p => Assert.Matches("PausedPanel/PlayersTable/Row1?[0-9]/Name: " + p.name + "\n", shown));

		TestHost.Play("click PausedPanel/Join");
		TestHost.Opened("HUD");
		var foe = gm.players.First(p => p.shooter && p.teamName != gm.myPlayer.teamName);
		// The kill counts at once, with no wait. Twenty-five kills for the foe then end the round
		// as a loss, paying 5 $ and 10 XP for my one kill.
		foe.shooter.GetComponent<PlayerDamage>().TotalDamage(1000, gm.myPlayer.name, "Smg", "Body", Vector3.zero);
		Assert.Equal(1, gm.myPlayer.kills);
		for (int i = 0; i < 25; i++) TestHost.Kill(foe.name);
		TestHost.Shows("EndPanelSPLose/Label: Kills: 1\nReward: 5 $\n+10 XP");
		TestHost.Until(() => Time.timeScale < 0.01f);
		Assert.True(Time.timeScale < 0.01f);
		// A kill after the round has ended and the game is paused must not pay again, so cash
		// stays at 5.
		TestHost.Kill(foe.name);
		TestHost.Play("wait 0.1");
		Assert.Equal(5, GlobalManager.Instance.profile.Cash);
	}
}
