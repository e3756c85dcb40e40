/*
 * Tests the online room list, room creation and quick play. Each starts from `OnlinePanel`, which
 * opens the main menu, clicks Play Online and waits through "Connecting..." until the online panel
 * is shown. "room" command lines add listed rooms by name, map, mode, players and maximum. Each
 * test ends when the chosen map's scene has loaded and checks the joined room.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineMenuTests
{
	public OnlineMenuTests() => TestHost.Fresh();

	static void OnlinePanel()
	{
		TestHost.Load("MainMenuNGUI");
		TestHost.Opened("UpBar, MainPanel");
		TestHost.Play("click MainPanel/PlayOnlineButton");
		TestHost.Shows("SearchMatchPanel/ConnectingLabel: Connecting...");
		TestHost.Opened("UpBar, OnlinePanel");
	}

	[Fact]
	public void ListedRoomIsJoinedAndItsMapLoaded()
	{
		OnlinePanel();
		TestHost.Play("room Bobs Snow TDM 3 8", "room Full Ship DM 4 4");
		// Waiting on the second row means both rows are listed.
		string shown = TestHost.Shows("OnlinePanel/1/Players: 4 / 4");
		Assert.Contains("OnlinePanel/0/Room Name: Bobs", shown);
		// A room listed with map Snow shows as Barricade here, while the scene that loads is Snow.
		Assert.Contains("OnlinePanel/0/Map: Barricade", shown);
		Assert.Contains("OnlinePanel/0/Mode: TDM", shown);
		Assert.Contains("OnlinePanel/0/Players: 3 / 8", shown);
		Assert.Contains("OnlinePanel/1/Players: 4 / 4", shown);
		Assert.True(GameObject.Find("OnlinePanel/0/JoinButton"));
		// A full room, 4 of 4, gets no join button.
		Assert.False(GameObject.Find("OnlinePanel/1/JoinButton"));
		TestHost.Play("click OnlinePanel/0/JoinButton");
		TestHost.Until(() => Application.loadedLevelName == "Snow");
		Assert.Equal("Bobs", PhotonNetwork.room.name);
		// The 3 listed players plus me.
		Assert.Equal(4, PhotonNetwork.room.playerCount);
		Assert.Equal("Snow", Application.loadedLevelName);
	}

	[Fact]
	public void CreatedRoomTakesTheChosenModeAndMap()
	{
		OnlinePanel();
		TestHost.Play("click OnlinePanel/CreateButton");
		TestHost.Opened("UpBar, CreatePanel");
		TestHost.Play("click CreatePanel/TeamDeathMatch", "click CreatePanel/Maze", "click CreatePanel/StartButton");
		TestHost.Until(() => Application.loadedLevelName == "Maze");
		Assert.Equal("TDM", PhotonNetwork.room.customProperties["GameMode"]);
		Assert.Equal("Maze", PhotonNetwork.room.customProperties["MapName"]);
		Assert.Equal("Maze", Application.loadedLevelName);
	}

	[Fact]
	public void QuickPlayWithNoRoomCreatesOne()
	{
		OnlinePanel();
		TestHost.Play("click OnlinePanel/QuickPlayButton");
		TestHost.Until(() => Application.loadedLevelName != "MainMenuNGUI");
		Assert.NotNull(PhotonNetwork.room);
		// With no rooms listed, quick play creates one whose map is the scene that loads.
		Assert.Equal(PhotonNetwork.room.customProperties["MapName"], Application.loadedLevelName);
	}
}
