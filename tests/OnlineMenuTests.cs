using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineMenuTests
{
	public OnlineMenuTests() => TestHost.Fresh();

	static void OnlinePanel()
	{
		TestHost.Load("MainMenuNGUI");
		TestHost.Play("wait 1.6", "click MainPanel/PlayOnlineButton", "wait 0.4");
		Assert.Contains("SearchMatchPanel/ConnectingLabel: Connecting...", TestHost.Shown());
		TestHost.Play("wait 1.2");
		Assert.Contains("Panels: UpBar, OnlinePanel", TestHost.Shown());
	}

	[Fact]
	public void ListedRoomIsJoinedAndItsMapLoaded()
	{
		OnlinePanel();
		TestHost.Play("room Bobs Snow TDM 3 8", "room Full Ship DM 4 4", "wait 3.2");
		string shown = TestHost.Shown();
		Assert.Contains("OnlinePanel/0/Room Name: Bobs", shown);
		Assert.Contains("OnlinePanel/0/Map: Barricade", shown);
		Assert.Contains("OnlinePanel/0/Mode: TDM", shown);
		Assert.Contains("OnlinePanel/0/Players: 3 / 8", shown);
		Assert.Contains("OnlinePanel/1/Players: 4 / 4", shown);
		Assert.True(GameObject.Find("OnlinePanel/0/JoinButton"));
		Assert.False(GameObject.Find("OnlinePanel/1/JoinButton"));
		TestHost.Play("click OnlinePanel/0/JoinButton", "wait 1");
		Assert.Equal("Bobs", PhotonNetwork.room.name);
		Assert.Equal(4, PhotonNetwork.room.playerCount);
		Assert.Equal("Snow", Application.loadedLevelName);
	}

	[Fact]
	public void CreatedRoomTakesTheChosenModeAndMap()
	{
		OnlinePanel();
		TestHost.Play("click OnlinePanel/CreateButton", "wait 0.7", "click CreatePanel/TeamDeathMatch", "click CreatePanel/Maze", "click CreatePanel/StartButton", "wait 1");
		Assert.Equal("TDM", PhotonNetwork.room.customProperties["GameMode"]);
		Assert.Equal("Maze", PhotonNetwork.room.customProperties["MapName"]);
		Assert.Equal("Maze", Application.loadedLevelName);
	}

	[Fact]
	public void QuickPlayWithNoRoomCreatesOne()
	{
		OnlinePanel();
		TestHost.Play("click OnlinePanel/QuickPlayButton", "wait 3");
		Assert.NotNull(PhotonNetwork.room);
		Assert.Equal(PhotonNetwork.room.customProperties["MapName"], Application.loadedLevelName);
	}
}
