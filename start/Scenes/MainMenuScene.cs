/*
 * Builds the NGUI main menu scene in code. An NGUIMainMenu is created first, given prefabs from
 * Prefabs, and then each panel's object tree is built and its pieces stored in the menu's fields.
 * Buttons, sliders, inputs and toggles are given the name of the menu method they call. The weapon
 * and armour lists come from the PlayerProfile on the global manager prefab, so the grid items and
 * the weapon models line up index for index. The [Show] method reports the marine's parts while
 * the marine is active.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static SceneKit;

// The NGUI main menu: the objects NGUIMainMenu finds and binds, buttons wired to its handlers.
public static class MainMenuScene
{
	/// <summary>
	/// The menu component being built. The local functions and lambdas in Build write their results
	/// into its fields.
	/// </summary>
	static NGUIMainMenu m;

	/// <summary>
	/// Returns the button's GameObject, not the UIButton. Without a handler argument, the button
	/// passes the name "OnClick".
	/// </summary>
	static GameObject Button(GameObject parent, string name, string handler = "OnClick") => Add<UIButton>(parent, name, handler).gameObject;

	// A shop grid item: a button named after the item, with the frame parts the panels recolour.
	static GameObject Item(GameObject parent, string name, string handler)
	{
		var i = Button(parent, name, handler);
		Add<UITexture>(i, "Border");
		Add<UISprite>(i, "Background");
		return i;
	}

	/// <summary>
	/// Program loads this scene when it is given no scene argument, so this is the default first
	/// scene.
	/// </summary>
	[Scene("MainMenuNGUI")]
	public static void Build()
	{
		// Target and the static field are given the same component in one assignment, before any
		// part of the menu is created.
		Target = m = Go("MainMenu").AddComponent<NGUIMainMenu>();
		m.globalManagerPrefab = Prefabs.Global();
		m.adsManagerPrefab = Prefabs.Ads();
		m.voManagerPrefab = Prefabs.VO();
		m.antihackPrefab = Prefabs.Antihack();
		// These five names match the five scenes registered in MapScene and the five level toggles
		// on the create panel.
		m.allMaps = new List<string> { "Factory", "Ship", "Snow", "Maze", "Map" };
		// The profile is the component on the prefab, not on an instance. Its weapons and armors
		// lists decide which shop items are built below.
		var profile = m.globalManagerPrefab.GetComponent<PlayerProfile>();

		var marine = m.menuMarine = Go("MenuMarine");
		// SelectMany flattens the six armour-part name arrays into one sequence, so the marine
		// gets one child per part name. Marine later lists these children.
		foreach (var part in new[] { GlobalDefines.g_ArmorAmmo, GlobalDefines.g_ArmorBody, GlobalDefines.g_ArmorHand, GlobalDefines.g_ArmorMasks, GlobalDefines.g_ArmorPants, GlobalDefines.g_ArmorShoes }.SelectMany(p => p))
			Go(part, marine);
		var cam = Go("Main Camera");
		// With the MainCamera tag, Camera.main returns this camera, and Program.Show prints its
		// position and rotation.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 1.5f, -4);
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraLookTo>().lookTo = marine.transform;
		// A separate camera for the weapon models. It is handed to MenuWeaponRotate below.
		m.weaponsCamera = Go("WeaponsCamera").AddComponent<Camera>();

		// Panel stores the window in the out field and returns the panel object. g is reused as
		// the parent for each panel's contents in turn.
		var g = Panel("UpBar", out m.upBarPanel);
		m.upBarSettingsButton = Button(g, "SettingsButton");
		m.upBarBackButton = Button(g, "BackButton");
		// The name label is a button with its own handler, and the UILabel sits on that same
		// object, so clicking the name calls OnNameLabelClicked.
		m.upBarPlayerNameLabel = Button(g, "NameLabel", "OnNameLabelClicked").AddComponent<UILabel>();
		m.upBarPlayerLevelLabel = Label(g, "LevelLabel");
		m.upBarExpSlider = Add<UISlider>(g, "ExpSlider");
		m.upBarCashLabel = Label(g, "CashLabel");
		m.upBarAvatarTexture = Add<UITexture>(g, "Avatar");

		g = Panel("MainPanel", out m.mainPanel);
		// These buttons are kept in no field. Each passes only the default "OnClick" handler name.
		foreach (var b in new[] { "PlayCampaignButton", "PlayOnlineButton", "WeaponsButton", "ArmorButton", "ProfileButton", "ChatButton", "GalraTix" })
			Button(g, b);
		m.giftElements = Button(g, "GiftBox");
		m.chatElements = Go("Chat");
		m.chatInput = Add<UIInput>(m.chatElements, "Input", "OnChatSendMessage");

		g = Panel("OptionsPanel", out m.optionsPanel);
		Button(g, "CreditsButton");
		Button(g, "EnglishButton");
		m.optionsRussianLangObj = Button(g, "RussianButton");
		m.optionsVolumeSlider = Add<UISlider>(g, "VolumeSlider", "OnVolumeSliderValueChange");
		m.optionsSensitivitySlider = Add<UISlider>(g, "SensitivitySlider", "OnSensitivitySliderValueChange");
		// The three quality toggles all pass 1, as the two joystick toggles pass 2, the game modes
		// 3 and the levels 4. Toggles without a fourth argument pass none.
		m.optionsLowQualityButton = Toggle(g, "LowQuality", "OnQualityToggleChange", 1);
		m.optionsMediumQualityButton = Toggle(g, "MediumQuality", "OnQualityToggleChange", 1);
		m.optionsHighQualityButton = Toggle(g, "HighQuality", "OnQualityToggleChange", 1);
		m.optionsChatToggle = Toggle(g, "ChatToggle", "OnChatToggleChange");
		m.invertYAxisToggle = Toggle(g, "InvertYAxisToggle", "OnInvertYAxisToggleChange");
		m.antialisingToggle = Toggle(g, "AntialiasingToggle", "OnAntialisingToggleChange");
		m.joystickLeftToggle = Toggle(g, "JoystickLeft", "OnJoystickToggleChange", 2);
		m.joystickRightToggle = Toggle(g, "JoystickRight", "OnJoystickToggleChange", 2);
		m.optionsPlayerNameInput = Add<UIInput>(g, "PlayerNameInput", "OnOptionsPlayerNameChange");
		Panel("CreditsPanel", out m.creditsPanel);
		Panel("LoadingPanel", out m.loadingPanel);

		// Weapons without stats in GlobalDefines (PDR, Pulser) have no shop item: the panel reads each item's stats.
		var weapons = profile.weapons.Select(w => w.weaponName).Where(n => GlobalDefines.GetWeaponInfo(n) != null).ToArray();
		g = Panel("WeaponsPanel", out m.weaponsPanel);
		// This list and modelWeaponsList are both built from the same filtered weapons array, so
		// grid item i and model i refer to the same weapon.
		m.guiWeaponsList = weapons.Select(n =>
		{
			var i = Item(g, n, "WeaponsPanel_OnWeaponClick");
			Label(i, "Label");
			Go("Locked", i);
			return i;
		}).ToArray();
		var models = Go("WeaponModels");
		// MenuWeaponRotate is given the same camera the menu holds in weaponsCamera.
		models.AddComponent<MenuWeaponRotate>().weaponsCamera = m.weaponsCamera;
		m.modelWeaponsList = weapons.Select(n =>
		{
			var w = Go(n, models);
			Go("Mesh", w);
			return w;
		}).ToArray();
		m.selectedWeaponLabel = Label(g, "WeaponName");
		m.selectedWeaponInfoLabel = Label(g, "WeaponInfo");
		m.weaponUpgradeButton = Button(g, "UpgradeButton");
		Label(m.weaponUpgradeButton, "Label");
		Label(m.weaponUpgradeButton, "CashLabel");
		m.weaponLockedSprite = Go("LockedSprite", g);
		m.weaponEquipButton = Button(g, "EquipButton");
		m.weaponUnequipButton = Button(g, "UnequipButton");
		// Builds eight sliders, one stat slider and one upgrade slider for each stat. For example,
		// "fireRate" gives fireRateSlider and upgradeFireRateSlider. Each field is found by name,
		// so if a field is renamed, GetField returns null and SetValue throws.
		foreach (var s in new[] { "damage", "fireRate", "accuracy", "ammo" })
			foreach (var f in new[] { s, "upgrade" + char.ToUpper(s[0]) + s.Substring(1) })
				typeof(NGUIMainMenu).GetField(f + "Slider").SetValue(m, Add<UISlider>(g, f + "Slider"));

		g = Panel("WeaponEquipPanel", out m.weaponsEquipPanel);
		// Slot captures the variable g, not its current value. It is only called while g still
		// holds the WeaponEquipPanel object.
		GameObject Slot(string name)
		{
			var b = Button(g, name);
			Add<UITexture>(Go("Weapon", b), "Texture");
			return b;
		}
		m.equipSlotOneButton = Slot("SlotOneButton");
		m.equipSlotTwoButton = Slot("SlotTwoButton");
		m.equipSlotThreeButton = Slot("SlotThreeButton");

		g = Panel("ArmorPanel", out m.armorPanel);
		// Builds one item per profile armour. Each item's Texture child shows a texture named
		// after that armour.
		m.guiArmorList = profile.armors.Select(a =>
		{
			var i = Item(g, a.armorName, "ArmorPanel_OnArmorClick");
			Add<UITexture>(i, "Texture").mainTexture = Prefabs.Tex(a.armorName);
			return i;
		}).ToArray();
		m.armorBuyButton = Button(g, "BuyButton");
		m.selectedArmorPriceLabel = Label(m.armorBuyButton, "PriceLabel");
		m.armorEquipButton = Button(g, "EquipButton");
		m.selectedArmorLabel = Label(g, "ArmorName");
		m.selectedArmorInfoLabel = Label(g, "ArmorInfo");
		m.selectedArmorEquippedLabel = Label(g, "EquippedLabel");
		m.selectedArmorTexture = Add<UITexture>(g, "ArmorTexture");

		m.profileLabel = Label(Panel("ProfilePanel", out m.profilePanel), "ProfileLabel");

		g = Panel("GiftPanel", out m.giftPanel);
		Button(g, "CollectButton");
		m.giftMessageLabel = Label(g, "MessageLabel");
		// The Cash and Xp objects are created and stored in their fields inside the argument list,
		// and each label goes under its object.
		m.giftCashLabel = Label(m.giftCashObj = Go("Cash", g), "CashLabel");
		m.giftXpLabel = Label(m.giftXpObj = Go("Xp", g), "XpLabel");

		g = Panel("MissionsPanel", out m.missionsPanel);
		// Like Slot, Mission captures g. It is called three times while g is the MissionsPanel
		// object.
		GameObject Mission(string name, string handler)
		{
			var o = Go(name, g);
			Label(o, "MissionText");
			Label(o, "RewardCashLabel");
			Label(o, "RewardXpLabel");
			var b = Button(o, "PlayButton", handler);
			Go("Label", b);
			Go("Locked", b);
			return o;
		}
		m.missionOneObj = Mission("MissionOne", "OnPlayMissionOneClick");
		m.missionTwoObj = Mission("MissionTwo", "OnPlayMissionTwoClick");
		m.missionThreeObj = Mission("MissionThree", "OnPlayMissionThreeClick");

		// Arguments are evaluated left to right, so g already holds the ChangeUsernamePanel object
		// when the next line adds the ChangeButton to it.
		m.namePopupInput = Add<UIInput>(g = Panel("ChangeUsernamePanel", out m.changeUsernamePanel), "NameInput");
		Button(g, "ChangeButton", "OnChangeUsername");

		g = Panel("OnlinePanel", out m.onlinePanel);
		Button(g, "CreateButton");
		Button(g, "QuickPlayButton");
		// Only one room row is built. Add returns the UISprite, so .gameObject is what gets
		// stored.
		var row = m.roomListRow = Add<UISprite>(g, "Row").gameObject;
		row.AddComponent<NGUIRowAlfaClip>();
		foreach (var l in new[] { "Room Name", "Map", "Mode", "Players" })
			Label(row, l);
		Button(row, "JoinButton", "OnJoinRoomClick");

		g = Panel("CreatePanel", out m.createPanel);
		Button(g, "StartButton");
		m.Toggles_GameModes = new NGUIMainMenu.MenuGameModes
		{
			DeathMatch = Toggle(g, "DeathMatch", "OnGameModeToggle", 3),
			TeamDeathMatch = Toggle(g, "TeamDeathMatch", "OnGameModeToggle", 3),
			DoomsdayMatch = Toggle(g, "DoomsdayMatch", "OnGameModeToggle", 3),
		};
		m.Toggles_GameLevels = new NGUIMainMenu.MenuGameLevels
		{
			factoryMap = Toggle(g, "Factory", "OnGameLevelToggle", 4),
			shipMap = Toggle(g, "Ship", "OnGameLevelToggle", 4),
			snowMap = Toggle(g, "Snow", "OnGameLevelToggle", 4),
			mazeMap = Toggle(g, "Maze", "OnGameLevelToggle", 4),
			mapMap = Toggle(g, "Map", "OnGameLevelToggle", 4),
		};
		// The chained assignment turns on both DeathMatch and Factory. It runs after every toggle
		// in both sets exists.
		m.Toggles_GameModes.DeathMatch.value = m.Toggles_GameLevels.factoryMap.value = true;

		g = Panel("SearchMatchPanel", out m.searchMatchPanel);
		m.connectingOnlineLabel = Label(g, "ConnectingLabel");
		Go("SearchSprite", g).AddComponent<NGUISearchSpriteMovement>();

		// The popup box is not a Panel and gets no window field. All three of its buttons call
		// OnPopupBoxClick.
		g = m.popupBoxRoot = Go("PopupBox");
		Label(g, "Message");
		foreach (var b in new[] { "CancelButton", "ConfirmButton", "ConfirmMsgButton" })
			Button(g, b, "OnPopupBoxClick");
	}

	// For show: the menu marine's active parts, which follow the equipped armour.
	[Show]
	static IEnumerable<string> Marine()
	{
		// The menu is found by search rather than through the static field. In any other scene the
		// search returns null, the check fails and nothing is shown.
		var menu = Object.FindObjectOfType<NGUIMainMenu>();
		// GetComponentsInChildren lists the root's own Transform first, and Skip(1) drops it.
		// Inactive children are left out, so only the active parts are named.
		if (menu && menu.menuMarine.activeInHierarchy)
			yield return "MenuMarine: " + string.Join(", ", menu.menuMarine.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
	}
}
