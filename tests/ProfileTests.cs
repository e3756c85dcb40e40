/*
 * Tests profile saving and loading, level math, mission choice, gifts and event delivery on a
 * GlobalManager made from its prefab. Each test starts from empty prefs through `TestHost.Fresh`.
 * `TestHost.Restart` keeps the prefs file, so data saved before it can be loaded back after it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ProfileTests
{
	public ProfileTests() => TestHost.Fresh();

	[Fact]
	public void SavedProfileLoadsBackWritingOnlyChangedKeys()
	{
		var profile = TestHost.Global().profile;
		profile.LoadData(false);
		profile.AddCash(700);
		profile.MissionProgressTwo = 4;
		profile.weapons[3].unlocked = true;
		profile.SaveData();
		Assert.True(PlayerPrefs.HasKey("Cash"));
		Assert.True(PlayerPrefs.HasKey("WeaponShop_Unlocked_3"));
		// Untouched values such as XP and weapon 0 get no key at all.
		Assert.False(PlayerPrefs.HasKey("PlayerXp"));
		Assert.False(PlayerPrefs.HasKey("WeaponShop_Unlocked_0"));
		string name = profile.PlayerName;

		TestHost.Restart();
		profile = TestHost.Global().profile;
		// Set before loading and still 6 afterwards, so the 4 set before saving is not what loads
		// back.
		profile.MissionProgressTwo = 6;
		profile.LoadData(false);
		Assert.Equal(name, profile.PlayerName);
		Assert.Equal(700, profile.Cash);
		Assert.True(profile.weapons[3].unlocked);
		Assert.Equal(6, profile.MissionProgressTwo);
		Assert.Equal(1, profile.MissionProgressOne);
	}

	[Fact]
	public void ShortNameGetsShooterName()
	{
		PlayerPrefs.SetString("Username", "A");
		var profile = TestHost.Global().profile;
		profile.LoadData(false);
		// A one-letter name is replaced by Shooter plus four digits.
		Assert.Matches("^Shooter[0-9]{4}$", profile.PlayerName);
	}

	[Fact]
	public void XpGivesLevelAndLevelGivesXp()
	{
		var profile = TestHost.Global().profile;
		profile.LoadData(false);
		Assert.Equal(1, profile.Level);
		profile.AddXp(999);
		Assert.Equal(1, profile.Level);
		Assert.False(profile.hasJustLeveledUp);
		// 999 XP stays level 1; the thousandth point reaches level 2 and raises the flag.
		profile.AddXp(1);
		Assert.Equal(2, profile.Level);
		Assert.True(profile.hasJustLeveledUp);
		for (int level = 1; level < 30; level++)
		{
			// GetXpForLevel(n) is where level n+1 begins: for level 1, 1000 XP gives 2 and 999
			// gives 1.
			Assert.Equal(level + 1, profile.GetLevelForXp(profile.GetXpForLevel(level)));
			Assert.Equal(level, profile.GetLevelForXp(profile.GetXpForLevel(level) - 1));
		}
	}

	[Fact]
	public void ThreeMissionsAreDrawnFromTheSavedProgress()
	{
		var global = TestHost.Global();
		global.LoadData(false);
		var missions = global.missions;
		var first = new[] { missions.MissionOne, missions.MissionTwo, missions.MissionThree };
		Assert.Equal(new[] { 10001, 20001, 30001 }, first.Select(m => m.missionId));
		Assert.All(first, m => Assert.NotEqual("", m.GetDescriptionText()));
		Assert.All(first, m => Assert.InRange((int)m.missionType, 1, 4));

		missions.LoadMissions();
		// Reloading with unchanged progress gives the same mission types.
		Assert.Equal(first.Select(m => m.missionType), new[] { missions.MissionOne, missions.MissionTwo, missions.MissionThree }.Select(m => m.missionType));

		global.profile.MissionProgressTwo = 2;
		missions.LoadMissions();
		// Only the second slot advances, to 20002.
		Assert.Equal(new[] { 10001, 20002, 30001 }, new[] { missions.MissionOne, missions.MissionTwo, missions.MissionThree }.Select(m => m.missionId));
	}

	[Fact]
	public void GiftsAreUniqueByIdAndCollectedOldestFirst()
	{
		var gifts = TestHost.Global().gifts;
		int collected = 0;
		gifts.AddGift(1, "level", 10, 100, g => collected += g.cashReward);
		// A second gift with id 1 is dropped, so its 900 is never collected.
		gifts.AddGift(1, "again", 10, 900, g => collected += g.cashReward);
		gifts.AddGift(2, "daily", 0, 50, g => collected += g.cashReward);
		Assert.Equal("level", gifts.GetGift().message);
		gifts.CollectGift(gifts.GetGift());
		Assert.Equal("daily", gifts.GetGift().message);
		gifts.CollectGift(gifts.GetGift());
		Assert.Null(gifts.GetGift());
		// 100 + 50 from the two gifts kept.
		Assert.Equal(150, collected);
	}

	[Fact]
	public void DeferredEventsArriveOnTheNextUpdate()
	{
		TestHost.Global();
		var got = new System.Collections.Generic.List<eEventType>();
		EventsManager.Register((s, e) => got.Add(e.nType));
		EventsManager.SendEventDeferred(new GameEventArgs(eEventType.PLAYER_DEAD));
		Assert.Empty(got);
		// A deferred event arrives on the next frame, once only.
		EngineHost.Frame();
		Assert.Equal(new[] { eEventType.PLAYER_DEAD }, got);
		EngineHost.Frame();
		Assert.Single(got);
		EventsManager.SendEvent(new GameEventArgs(eEventType.PLAYER_HIT));
		// A direct send arrives at once.
		Assert.Equal(eEventType.PLAYER_HIT, got[1]);

		// A second manager takes over; the first one going away leaves it in place.
		var first = EventsManager.Instance;
		new GameObject("Events").AddComponent<EventsManager>();
		Object.Destroy(first);
		// Unity destroys at the end of a frame, so a frame runs before the new manager is used.
		EngineHost.Frame();
		EventsManager.Register((s, e) => got.Add(e.nType));
		EventsManager.SendEvent(new GameEventArgs(eEventType.PLAYER_DEAD));
		Assert.Equal(eEventType.PLAYER_DEAD, got[2]);
	}
}
