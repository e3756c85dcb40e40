/*
 * Exercises the NGUI main menu through TestHost: Menu loads MainMenuNGUI and waits for the up bar
 * and main panel, and Open checks whether GameObject.Find returns an object for a name or path.
 * Profile values are seeded through ZPlayerPrefs, which keeps them in PlayerPrefs here.
 * TestHost.Restart between steps checks what survives a restart. Menus are driven with click, set
 * and key steps and read through TestHost.Shown.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	public MainMenuTests() => TestHost.Fresh();

	static void Menu()
	{
		TestHost.Load("MainMenuNGUI");
		TestHost.Opened("UpBar, MainPanel");
	}

	static PlayerProfile Profile => GlobalManager.Instance.profile;

	static bool Open(string panel) => GameObject.Find(panel) != null;

	[Fact]
	public void NewPlayerSeesLoadingThenMainPanelWithUpBar()
	{
		TestHost.Load("MainMenuNGUI");
		// 0.3 s after loading, the loading panel is up and the main panel is not yet.
		TestHost.Play("wait 0.3");
		Assert.True(Open("LoadingPanel"));
		Assert.False(Open("MainPanel"));
		TestHost.Opened("UpBar, MainPanel");
		string shown = TestHost.Shown();
		Assert.Contains("UpBar/LevelLabel: Lvl. 1", shown);
		// A new player gets a default name of Shooter plus four digits, level 1 and no cash.
		Assert.Matches("UpBar/NameLabel: Shooter[0-9]{4}", shown);
		Assert.Contains("UpBar/CashLabel: 0", shown);
	}

	[Fact]
	public void OptionsComeBackAfterRestart()
	{
		Menu();
		TestHost.Play("click UpBar/SettingsButton");
		TestHost.Opened("UpBar, OptionsPanel");
		TestHost.Play("set OptionsPanel/VolumeSlider 0.3", "click OptionsPanel/LowQuality", "set OptionsPanel/InvertYAxisToggle on",
			"click OptionsPanel/JoystickLeft", "set OptionsPanel/ChatToggle off", "click OptionsPanel/RussianButton",
			"set OptionsPanel/PlayerNameInput Johnny");
		// The Russian button switches the language at once. After Restart it is set to English
		// before the menu loads, so Russian coming back proves the choice was saved.
		Assert.Equal("Назад", I2.Loc.ScriptLocalization.Get("Back"));
		TestHost.Restart();
		I2.Loc.LocalizationManager.CurrentLanguage = "English";
		Menu();
		TestHost.Play("click UpBar/SettingsButton");
		TestHost.Opened("UpBar, OptionsPanel");
		string shown = TestHost.Shown();
		// Each option is matched with its trailing line break, so a value such as 0.35 would not
		// pass for 0.3.
		foreach (var option in new[] { "VolumeSlider: 0.3", "LowQuality: on", "HighQuality: off", "InvertYAxisToggle: on", "JoystickLeft: on", "ChatToggle: off" })
			Assert.Contains("OptionsPanel/" + option + "\n", shown);
		Assert.Equal(0.3f, AudioListener.volume, 3);
		Assert.Equal("Russian", I2.Loc.LocalizationManager.CurrentLanguage);
		Assert.Contains("UpBar/NameLabel: Johnny", shown);
	}

	[Fact]
	public void NameUnderTwoCharactersIsRefused()
	{
		Menu();
		TestHost.Play("click UpBar/NameLabel");
		TestHost.Opened("UpBar, ChangeUsernamePanel");
		// A one-letter name is refused, so after 0.7 s the label still does not read X. A
		// five-letter name is taken and saved under Username.
		TestHost.Play("set ChangeUsernamePanel/NameInput X", "click ChangeUsernamePanel/ChangeButton", "wait 0.7");
		Assert.DoesNotContain("NameLabel: X", TestHost.Shown());
		TestHost.Play("set ChangeUsernamePanel/NameInput Bobby", "click ChangeUsernamePanel/ChangeButton");
		TestHost.Shows("UpBar/NameLabel: Bobby");
		Assert.Equal("Bobby", PlayerPrefs.GetString("Username"));
	}

	[Fact]
	public void WeaponIsBoughtUpgradedEquippedAndUnequipped()
	{
		Menu();
		TestHost.Play("click MainPanel/WeaponsButton");
		TestHost.Opened("UpBar, WeaponsPanel");
		TestHost.Play("click WeaponsPanel/Grenade");
		Assert.Contains("WeaponsPanel/damageSlider: 1\nWeaponsPanel/upgradeDamageSlider: 1\nWeaponsPanel/fireRateSlider: 0.05\n", TestHost.Shown());
		TestHost.Play("click WeaponsPanel/UpgradeButton");
		Assert.Contains("PopupBox/Message: You need more money for that.", TestHost.Shown());
		TestHost.Play("click PopupBox/ConfirmMsgButton");

		// The cash is written before a Restart and menu reload, and the costs follow from it: the
		// Grenade upgrade takes 10000, leaving 2000, and the Smg upgrade takes 1000, leaving 1000.
		ZPlayerPrefs.SetInt("Cash", 12000);
		TestHost.Restart();
		Menu();
		TestHost.Play("click MainPanel/WeaponsButton");
		TestHost.Opened("UpBar, WeaponsPanel");
		TestHost.Play("click WeaponsPanel/Grenade", "click WeaponsPanel/UpgradeButton");
		var grenade = Profile.GetProfileWeaponByName("Grenade");
		Assert.Equal(1, grenade.upgrade);
		Assert.Equal(2000, Profile.Cash);
		TestHost.Play("click WeaponsPanel/Smg", "click WeaponsPanel/UpgradeButton");
		Assert.Equal(2, Profile.GetProfileWeaponByName("Smg").upgrade);
		Assert.Contains("UpBar/CashLabel: 1000", TestHost.Shown());
		TestHost.Play("click WeaponsPanel/Grenade", "click WeaponsPanel/EquipButton");
		TestHost.Opened("UpBar, WeaponEquipPanel");
		TestHost.Play("click WeaponEquipPanel/SlotOneButton");
		// Putting the Grenade in slot one leaves the Smg unequipped. Both the equip and the
		// upgrade level survive the next Restart, and unequipping costs nothing.
		TestHost.Until(() => grenade.equipped == 1);
		Assert.Equal(1, grenade.equipped);
		Assert.Equal(0, Profile.GetProfileWeaponByName("Smg").equipped);

		TestHost.Restart();
		Menu();
		Assert.Equal(1, Profile.GetProfileWeaponByName("Grenade").equipped);
		Assert.Equal(2, Profile.GetProfileWeaponByName("Smg").upgrade);
		TestHost.Play("click MainPanel/WeaponsButton");
		TestHost.Opened("UpBar, WeaponsPanel");
		TestHost.Play("click WeaponsPanel/Grenade", "click WeaponsPanel/UnequipButton");
		Assert.Equal(0, Profile.GetProfileWeaponByName("Grenade").equipped);
		Assert.Equal(1000, Profile.Cash);
	}

	[Fact]
	public void ArmourIsBoughtAndEquippedAndTheMarineChanges()
	{
		// 1500 cash buys Mask2 for 1000, leaving 500, too little for Armor2. Equipping Mask2 swaps
		// the avatar from Mask3 to Mask2 and the marine's head from head_05 to head_03.
		ZPlayerPrefs.SetInt("Cash", 1500);
		Menu();
		string shown = TestHost.Shown();
		Assert.Contains("UpBar/Avatar: Mask3\n", shown);
		Assert.Contains("MenuMarine: ammo_01, body_01, hand_01, head_05, pants_01, shoes_01", shown);
		TestHost.Play("click MainPanel/ArmorButton");
		TestHost.Opened("UpBar, ArmorPanel");
		TestHost.Play("click ArmorPanel/Mask2", "click ArmorPanel/BuyButton", "click ArmorPanel/EquipButton");
		var mask = Profile.GetProfileArmorByName("Mask2");
		Assert.Equal(1, mask.upgrade);
		Assert.Equal(1, mask.equipped);
		Assert.Equal(0, Profile.GetProfileArmorByName("Mask3").equipped);
		Assert.Equal(500, Profile.Cash);
		shown = TestHost.Shown();
		Assert.Contains("UpBar/Avatar: Mask2\n", shown);
		Assert.Contains("MenuMarine: ammo_01, body_01, hand_01, head_03, pants_01, shoes_01", shown);
		TestHost.Play("click ArmorPanel/Armor2", "click ArmorPanel/BuyButton");
		Assert.Contains("PopupBox/Message: You need more money for that.", TestHost.Shown());
	}

	[Fact]
	public void DailyGiftIsCollectedIntoCashAndXp()
	{
		Menu();
		int day = System.DateTime.Now.DayOfYear;
		Assert.Contains("UpBar/ExpSlider: 0\n", TestHost.Shown());
		TestHost.Play("click MainPanel/GiftBox");
		TestHost.Opened("UpBar, GiftPanel");
		TestHost.Play("click GiftPanel/CollectButton");
		TestHost.Until(() => !TestHost.Shown().Contains("UpBar/ExpSlider: 0\n"));
		Assert.Matches("UpBar/ExpSlider: 0\\.[0-9]+\n", TestHost.Shown());
		// The gift depends on the day of the year: day 100 gives 100 % 3 = 1, so 400 cash and 250
		// XP.
		Assert.Equal(300 + day % 3 * 100, Profile.Cash);
		Assert.Equal(200 + day % 3 * 50, Profile.Xp);
		// Collecting stores the day and the cash, and the gift box is gone from the main panel.
		Assert.Equal(day, ZPlayerPrefs.GetInt("DailyGiftDayOfYear"));
		Assert.Equal(Profile.Cash, ZPlayerPrefs.GetInt("Cash"));
		Assert.False(Open("MainPanel/GiftBox"));
	}

	[Fact]
	public void MissionsAreListedAndPlayIsLockedInTheDemo()
	{
		Menu();
		TestHost.Play("click MainPanel/PlayCampaignButton");
		TestHost.Opened("UpBar, MissionsPanel");
		string shown = TestHost.Shown();
		foreach (var m in new[] { "MissionOne", "MissionTwo", "MissionThree" })
		{
			// Every mission shows some text, then Mission level: 1, and a 250 cash reward.
			Assert.Matches("MissionsPanel/" + m + "/MissionText: [^\\n]+\\nMission level: 1", shown);
			Assert.Contains("MissionsPanel/" + m + "/RewardCashLabel: 250", shown);
		}
		TestHost.Play("click MissionsPanel/MissionOne/PlayButton");
		// The demo refuses to start a mission, so the scene stays MainMenuNGUI, and Escape closes
		// only the popup.
		Assert.Contains("PopupBox/Message: Single-player missions are not available in demo version.", TestHost.Shown());
		Assert.Equal("MainMenuNGUI", Application.loadedLevelName);
		TestHost.Play("key Escape");
		Assert.False(Open("PopupBox"));
		TestHost.Shows("Panels: UpBar, MissionsPanel");
	}

	[Fact]
	public void EscapeGoesBackThenAsksToQuit()
	{
		Menu();
		TestHost.Play("click MainPanel/ProfileButton");
		TestHost.Opened("UpBar, ProfilePanel");
		TestHost.Play("key Escape");
		TestHost.Opened("UpBar, MainPanel");
		Assert.True(Open("MainPanel"));
		TestHost.Play("key Escape");
		// Escape on the main panel asks to quit; Cancel leaves QuitRequested false, and Confirm
		// sets it.
		Assert.Contains("PopupBox/Message: Are you sure you want to quit ?", TestHost.Shown());
		TestHost.Play("click PopupBox/CancelButton");
		Assert.False(EngineHost.QuitRequested);
		TestHost.Play("key Escape", "click PopupBox/ConfirmButton");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void ChatTogglesAndAnAdShowsAtMostOnceAMinute()
	{
		Menu();
		Assert.False(Open("Chat"));
		TestHost.Play("click MainPanel/ChatButton");
		Assert.True(Open("Chat"));
		TestHost.Play("set Chat/Input hello");
		// The chat input is empty again after text is set into it.
		Assert.Equal("", Object.FindObjectOfType<NGUIMainMenu>().chatInput.value);
		TestHost.Play("click MainPanel/ChatButton");
		Assert.False(Open("Chat"));

		// The first ad waits for 10 s of game time (LastAdTime starts at -50); game time runs on across tests.
		TestHost.Until(() => Time.time - GlobalManager.Instance.LastAdTime > 60);
		TestHost.Play("click MainPanel/PlayOnlineButton");
		TestHost.Opened("UpBar, OnlinePanel");
		TestHost.Play("key Escape");
		TestHost.Opened("UpBar, MainPanel");
		TestHost.Play("click MainPanel/PlayOnlineButton");
		TestHost.Opened("UpBar, OnlinePanel");
		// With over 60 s since the last ad, two visits to the online panel show only one
		// interstitial.
		Assert.Single(EngineHost.Logs, l => l.Contains("interstitial shown"));
	}
}
