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
		TestHost.Play("type Bob the very long name indeed", "gui Play online", "wait 1.5");
		string shown = TestHost.Shown();
		Assert.Contains("label: Welcome, Bob the very lon\n", shown);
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
		TestHost.Play("type Alice", "gui Play online", "wait 1.5", "gui Create room", "type Arena", "wait 0.1",
			"gui 4", "gui Deathmatch", "gui Snow", "gui Continue", "wait 1");
		Assert.Equal("Arena", PhotonNetwork.room.name);
		Assert.Equal(4, PhotonNetwork.room.maxPlayers);
		Assert.Equal("DM", PhotonNetwork.room.customProperties["GameMode"]);
		Assert.Equal("Snow", Application.loadedLevelName);
	}

	[Fact]
	public void SecondListedRoomIsJoined()
	{
		TestHost.Play("room First Factory DM 1 8", "room Second Ship TDM 2 8", "type Alice", "gui Play online", "wait 1.5", "gui Join Room 2", "wait 1");
		Assert.Equal("Second", PhotonNetwork.room.name);
		Assert.Equal("Ship", Application.loadedLevelName);
	}

	[Fact]
	public void PlayOfflineContinueLoadsTheChosenMap()
	{
		TestHost.Play("gui Play offline", "wait 1.5");
		Assert.Contains("label: Offline battle", TestHost.Shown());
		Assert.False(GlobalManager.Instance.OnlineGame);
		TestHost.Play("gui 6", "gui TeamDeathmatch", "gui Ship", "gui Continue", "wait 1");
		Assert.Equal(6, GameManager.maxPlayers);
		Assert.Equal("TDM", GameManager.gameMode);
		Assert.Equal("Ship", GameManager.mapName);
		Assert.Equal("Ship", Application.loadedLevelName);
		Assert.Null(PhotonNetwork.room);
	}
}
