/*
 * Builds each of the five map scenes through one shared Build. It first makes the bullet, rocket,
 * ragdoll and pickup prefabs, because the soldier builder reads them from static fields. It then
 * builds the player and AI prefabs, spawn points with pickups, the online and offline room
 * objects, the in-game NGUI menu, the touch input objects, a projectile pool and simple level
 * geometry. When the scene is entered without the menus, the global managers are created and
 * loaded first. Match reports lit lights and living soldiers for show.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static SceneKit;

// A map (the five share one layout): the online and offline rooms, the game menu, the touch controls,
// ground and cover, AI waypoints, weapon pickups, the projectile pool and the player and AI prefabs.
public static class MapScene
{
	/// <summary>
	/// Each map scene name calls the same Build, so the maps differ only in the name they were
	/// loaded under.
	/// </summary>
	[Scene("Factory")] static void Factory() => Build();
	[Scene("Ship")] static void Ship() => Build();
	[Scene("Snow")] static void Snow() => Build();
	[Scene("Maze")] static void Maze() => Build();
	[Scene("Map")] static void Map() => Build();

	// Weapon, gun type (Machine gun, Shotgun, Grenade launcher, Knife), magazine.
	static readonly string[] rig = { "Pistol M 12", "Shotgun S 8", "Minigun M 100", "Smg M 30", "Sniper M 5", "RPG G", "Knife K",
		"PDR M 30", "Pulser M 20", "Revolver M 6", "Slugger S 6", "Smg2 M 30", "HMG M 60", "Grenade G" };

	/// <summary>
	/// The in-game menu being built. Build writes its parts into its fields.
	/// </summary>
	static NGUIGameMenu m;
	/// <summary>
	/// These are set at the start of Build and read by Soldier, so they must be assigned before
	/// Player or Ai runs.
	/// </summary>
	static GameObject bullet, rocket, ragdoll;
	/// <summary>
	/// Keyed by weapon name. Soldier looks weapons up here to fill each WeaponManager's pickup
	/// list.
	/// </summary>
	static Dictionary<string, GameObject> pickups;
	/// <summary>
	/// One skin, shared by PlayerTargetManager and RoomSingleplayerMenu.
	/// </summary>
	static readonly GUISkin skin = new GUISkin();

	/// <summary>
	/// Adds each component type to the new prefab in the order given.
	/// </summary>
	static GameObject Prefab(string name, params System.Type[] components)
	{
		var g = EngineHost.Prefab(name);
		foreach (var t in components) g.AddComponent(t);
		return g;
	}

	static BoxCollider Box(string name, GameObject parent, Vector3 at, Vector3 size)
	{
		var b = Go(name, parent, at).AddComponent<BoxCollider>();
		b.size = size;
		return b;
	}

	/// <summary>
	/// Every button on an end panel calls "OnClick". The method returns the panel's Label.
	/// </summary>
	static UILabel EndPanel(string name, out UIWindow w, params string[] buttons)
	{
		var g = Panel(name, out w);
		foreach (var b in buttons) Add<UIButton>(g, b, "OnClick");
		return Label(g, "Label");
	}

	/// <summary>
	/// Each space-separated name becomes a 0.5-second clip added under that name. For example,
	/// "Idle Fire" adds two clips.
	/// </summary>
	static void Clips(Animation a, string names)
	{
		foreach (var n in names.Split(' ')) a.AddClip(new AnimationClip { name = n, length = 0.5f }, n);
	}

	/// <summary>
	/// Wraps the list without copying it, so both room menus share the same spawn point list for
	/// each team.
	/// </summary>
	static RoomSingleplayerMenu.AllTeams Team(List<Transform> points) => new RoomSingleplayerMenu.AllTeams { spawnPoints = points };

	// A soldier both prefabs share: controller, health with head and body boxes, the look object
	// with every weapon of the rig, and the animation driver; the root is on the Ignore Raycast layer
	// so bullets hit the boxes.
	static GameObject Soldier(string name, bool mine, out GameObject look, out WeaponManager wm)
	{
		var g = Prefab(name, typeof(FPScontroller), typeof(PlayerDamage), typeof(DrawPlayerName), typeof(Animator));
		g.layer = 2;
		g.GetComponent<CharacterController>().center = Vector3.up;
		var damage = g.GetComponent<PlayerDamage>();
		damage.ragdoll = ragdoll;
		// Each tuple adds one child box with a HitBox pointing at the same PlayerDamage. The head
		// box sits higher, is smaller and has the larger maxDamage.
		foreach (var (box, y, size, max) in new[] { ("Head", 1.7f, 0.4f, 20f), ("Body", 1.1f, 0.8f, 10f) })
		{
			var h = Box(box, g, new Vector3(0, y, 0), Vector3.one * size).gameObject.AddComponent<HitBox>();
			h.hitBoxName = box;
			h.playerDamage = damage;
			h.maxDamage = max;
		}
		look = Go("LookObject", g, new Vector3(0, 1.6f, 0));
		wm = Go("Weapons", look, new Vector3(0.2f, -0.2f, 0.6f)).AddComponent<WeaponManager>();
		wm.isMine = mine;
		wm.allWeapons = new List<WeaponScript>();
		wm.pickupWeapons = new List<WeaponManager.WeaponPickupData>();
		// Each rig entry is split on spaces. "Pistol M 12" gives the name Pistol, the letter M and
		// the magazine 12. "RPG G" has only two parts, so its clip size is left unchanged.
		foreach (var s in rig.Select(r => r.Split(' ')))
		{
			var o = Go(s[0], wm.gameObject);
			var w = o.AddComponent<WeaponScript>();
			w.weaponName = s[0];
			w.firePoint = o.transform;
			// The gun type is the letter's index in "MSGK": M is 0, S is 1, G is 2, K is 3. A
			// letter not in that string would give -1.
			w.GunType = (WeaponScript.gunType)"MSGK".IndexOf(s[1]);
			// Every weapon gets the bullet, the pellet count and the rocket, whatever its type.
			w.machineGun.bullet = w.ShotGun.bullet = bullet;
			w.ShotGun.pellets = 8;
			w.grenadeLauncher.projectile = rocket;
			// The magazine size sets the clip size of both the machine-gun and the shotgun
			// settings.
			if (s.Length > 2) w.machineGun.bulletsPerClip = w.ShotGun.bulletsPerClip = int.Parse(s[2]);
			var anim = o.AddComponent<Animation>();
			// The sniper gets three reload clips instead of one, plus a scope that hides the
			// MeshRenderer added here.
			if (s[0] == "Sniper")
			{
				Clips(anim, "Idle Reload_1_3 Reload_2_3 Reload_3_3 Fire TakeIn TakeOut");
				o.AddComponent<SniperAnimation>();
				var scope = o.AddComponent<SniperScope>();
				scope.scopeTexture = Prefabs.Tex("Scope");
				scope.renderersToDeactivate = new Renderer[] { o.AddComponent<MeshRenderer>() };
			}
			else
			{
				Clips(anim, "Idle Reload Fire TakeIn TakeOut");
				o.AddComponent<WeaponAnimation>();
			}
			// The RPG's Rocket child is the object its AmmoDeactivator switches off.
			if (s[0] == "RPG") o.AddComponent<AmmoDeactivator>().objectsToDeactivate = new List<GameObject> { Go("Rocket", o) };
			wm.allWeapons.Add(w);
			// Knife has no entry in pickups, so it is the only rig weapon without pickup data.
			if (pickups.TryGetValue(s[0], out var p)) wm.pickupWeapons.Add(new WeaponManager.WeaponPickupData { weaponName = s[0], weaponPrefab = p });
		}
		var ca = g.AddComponent<CharacterAnimation>();
		ca.isMine = mine;
		ca.weaponManager = wm;
		// The same ActiveWeapon object serves as both activeWeapon and animationForHands.
		ca.activeWeapon = ca.animationForHands = Go("ActiveWeapon", g);
		return g;
	}

	static GameObject Player()
	{
		var g = Soldier("Player", true, out var look, out var wm);
		// The look object becomes the player's MainCamera-tagged camera, so Camera.main can return
		// it in place of the room camera.
		look.tag = "MainCamera";
		look.AddComponent<Camera>();
		look.AddComponent<AudioSource>();
		look.AddComponent<Flashlight>().flashLight = look.AddComponent<Light>();
		var pc = g.AddComponent<PlayerSPController>();
		pc.playerDamage = g.GetComponent<PlayerDamage>();
		pc.drawPlayerName = g.GetComponent<DrawPlayerName>();
		pc.characterAnimation = g.GetComponent<CharacterAnimation>();
		pc.localObjectsToDeactivate = new List<GameObject>();
		pc.localScriptsToDeactivate = new List<MonoBehaviour>();
		g.AddComponent<FPSinput>();
		var pick = g.AddComponent<WeaponPickUp>();
		pick.weapManager = wm;
		pick.actionsList = new List<string>();
		pick.timer = new List<float>();
		g.AddComponent<AutoAimController>();
		var target = g.AddComponent<PlayerTargetManager>();
		target.guiSKin = skin;
		target.hpLine = Prefabs.Tex("HpLine");
		return g;
	}

	static GameObject Ai()
	{
		// The AI discards the look object and weapon manager. Its marine gets the same armour-part
		// children as the menu marine.
		var g = Soldier("AI", false, out _, out _);
		g.AddComponent<AIController>();
		g.AddComponent<GalraTix.Brain>();
		g.AddComponent<NavMeshAgent>();
		var marine = Go("marine_prefab", g);
		foreach (var part in new[] { GlobalDefines.g_ArmorAmmo, GlobalDefines.g_ArmorBody, GlobalDefines.g_ArmorHand, GlobalDefines.g_ArmorMasks, GlobalDefines.g_ArmorPants, GlobalDefines.g_ArmorShoes }.SelectMany(p => p))
			Go(part, marine);
		return g;
	}

	// Started without the menus: their managers and the saved profile, for an offline match with
	// GameManager's settings (missions stay locked in the demo).
	static void Globals()
	{
		// The instance is kept across scene loads. It is set to offline, loads the saved profile,
		// and passes the profile's mission progress and player name on.
		var g = Object.Instantiate(Prefabs.Global());
		Object.DontDestroyOnLoad(g);
		var gm = g.GetComponent<GlobalManager>();
		var p = gm.profile;
		gm.OnlineGame = false;
		p.LoadData(false);
		gm.missions.LoadMissions(p.MissionProgressOne, p.MissionProgressTwo, p.MissionProgressThree);
		GameManager.playerName = p.PlayerName;
	}

	static void Build()
	{
		// Globals runs only when no GlobalManager instance is reported.
		if (!GlobalManager.Instance) Globals();
		// ConnectMenu makes the global managers but no VOManager.
		if (!VOManager.Instance) Object.DontDestroyOnLoad(Object.Instantiate(Prefabs.VO()));

		// The projectile and ragdoll prefabs are built here, before Player, because Soldier reads
		// the bullet, rocket and ragdoll fields.
		bullet = Prefab("Bullet", typeof(Bullet));
		bullet.GetComponent<Bullet>().impactObjects = new List<GameObject>();
		var trail = Prefab("Trail", typeof(ParticleEmitter), typeof(WaitForDespawn));
		// This pool name matches the GamePoolsCreator name set near the end of Build.
		trail.GetComponent<WaitForDespawn>().poolName = "Projectiles";
		rocket = Prefab("Rocket", typeof(Projectile), typeof(SphereCollider));
		rocket.layer = 2;
		rocket.GetComponent<Rigidbody>().useGravity = false;
		rocket.GetComponent<SphereCollider>().radius = 0.1f;
		var projectile = rocket.GetComponent<Projectile>();
		projectile.explosion = Prefab("Explosion", typeof(ExplosionDamage));
		projectile.trailPrefab = trail;
		ragdoll = Prefab("Ragdoll", typeof(RagdollController));
		// Builds one trigger pickup per rig weapon except Knife. Each is tagged PickUp, and its
		// box centre is raised half a metre. ToDictionary throws if two rig entries share a first
		// word.
		pickups = rig.Select(r => r.Split(' ')[0]).Where(n => n != "Knife").ToDictionary(n => n, n =>
		{
			var p = Prefab(n + "Pickup", typeof(WPickupController), typeof(BoxCollider));
			p.tag = "PickUp";
			var b = p.GetComponent<BoxCollider>();
			b.center = new Vector3(0, 0.5f, 0);
			b.isTrigger = true;
			return p;
		});
		var player = Player();
		// The player prefab is registered with the cloud under its object name, "Player".
		PhotonCloud.RegisterPrefab(player.name, player);

		// Each team's points face the middle, a pickup four metres ahead of each.
		var names = new Queue<string>(new[] { "Shotgun", "Sniper", "RPG", "Minigun", "Smg", "Shotgun" });
		// Points are placed at z -10, 0 and 10. For team A, at x -30 with yaw 90, forward is +x,
		// so each pickup lands at x -26. ToList runs the placement at once, which fixes the
		// dequeue order.
		List<Transform> Points(float x, float yaw) => new[] { -10f, 0f, 10f }.Select(z =>
		{
			var t = Go("SpawnPoint", null, new Vector3(x, 0, z)).AddComponent<GalraTix.SpawnPoint>().transform;
			t.eulerAngles = new Vector3(0, yaw, 0);
			Object.Instantiate(pickups[names.Dequeue()], t.position + t.forward * 4, t.rotation);
			return t;
		}).ToList();
		var teamA = Points(-30, 90);
		var teamB = Points(30, -90);

		var cam = Go("RoomCamera", null, new Vector3(0, 20, -45));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		// Both rooms share the same player prefab, room camera and team lists. The selector holds
		// both rooms as children.
		var selector = Go("RoomSelector").AddComponent<OnlineOfflineGOSelect>();
		var online = selector.onlineObj = Go("OnlineRoom", selector.gameObject);
		var rm = online.AddComponent<RoomMultiplayerMenu>();
		rm.playerPrefab = player;
		rm.roomCamera = cam;
		rm.team_1 = Team(teamA);
		rm.team_2 = Team(teamB);
		var offline = selector.offlineObj = Go("OfflineRoom", selector.gameObject);
		Go("EnableHelper", offline);
		var gm = offline.AddComponent<GameManager>();
		gm.myPlayerPrefab = player;
		// Ai runs here, after the pickups and projectiles exist, because Soldier reads them.
		gm.aiPlayerPrefab = Ai();
		var room = offline.AddComponent<RoomSingleplayerMenu>();
		room.mySkin = skin;
		room.roomCamera = cam;
		room.team_1 = Team(teamA);
		room.team_2 = Team(teamB);
		offline.AddComponent<WhoKilledWho>();

		Target = m = Go("GameMenu").AddComponent<NGUIGameMenu>();
		var g = Panel("HUD", out m.hudPanel);
		m.hpLabel = Label(g, "HP");
		m.ammoLabel = Label(g, "Ammo");
		m.lowerInfoLabel = Label(g, "LowerInfo");
		m.actionsInfoLabel = Label(g, "ActionsInfo");
		m.pickupButton = Add<UIButton>(g, "PickupButton", "OnPickupWeaponPressed");
		m.pauseButtonObj = Add<UIButton>(g, "PauseButton", "OnPausePressed").gameObject;
		m.inGameTeamScoreView = Go("TeamScore", g);
		m.inGameBlueScoreLabel = Label(m.inGameTeamScoreView, "Blue");
		m.inGameRedScoreLabel = Label(m.inGameTeamScoreView, "Red");
		m.inGameInfoLabel = Label(m.inGameInfoView = Go("Info", g), "InfoLabel");

		// Active as authored: Start labels its buttons through GetComponentInChildren.
		g = Panel("PausedPanel", out m.pausedPanel);
		g.SetActive(true);
		// Six buttons, each calling "OnClick" and each with a Label child.
		m.menuButtons = Enumerable.Range(0, 6).Select(i =>
		{
			var b = Add<UIButton>(g, "Button" + i, "OnClick");
			Label(b.gameObject, "Label");
			return b;
		}).ToList();
		m.roomLabelName = Label(g, "RoomLabel");
		m.missionInfoLabel = Label(m.missionInfoObj = Go("MissionInfo", g), "MissionLabel");
		var table = m.playerListTableObj = Go("PlayersTable", g);
		// Twelve players at most, and the two team header rows of a team match.
		m.playerListTable = Enumerable.Range(0, 14).Select(i =>
		{
			var r = Go("Row" + i, table);
			return new NGUIGameMenu.PlayerListEntry { obj = r, playerNameLabel = Label(r, "Name"), killsLabel = Label(r, "Kills"), deathsLabel = Label(r, "Deaths"), pingLabel = Label(r, "Ping") };
		}).ToList();
		var o = m.optionsObj = Go("Options", g);
		m.optionsVolumeSlider = Add<UISlider>(o, "VolumeSlider", "OnVolumeSliderValueChange");
		m.optionsSensitivitySlider = Add<UISlider>(o, "SensitivitySlider", "OnSensitivitySliderValueChange");
		m.optionsLowQualityButton = Toggle(o, "LowQuality", "OnQualityToggleChange", 1);
		m.optionsMediumQualityButton = Toggle(o, "MediumQuality", "OnQualityToggleChange", 1);
		m.optionsHighQualityButton = Toggle(o, "HighQuality", "OnQualityToggleChange", 1);
		m.optionsChatToggle = Toggle(o, "ChatToggle", "OnChatToggleChange");
		m.joystickLeftToggle = Toggle(o, "JoystickLeft", "OnJoystickToggleChange", 2);
		m.joystickRightToggle = Toggle(o, "JoystickRight", "OnJoystickToggleChange", 2);
		m.autoAimChatToggle = Toggle(o, "AutoAimToggle", "OnAutoAimToggleChange");
		// As authored: the settings the menu falls back on when nothing is saved, set while the
		// object is inactive so no handler runs.
		o.SetActive(false);
		m.optionsSensitivitySlider.value = GlobalManager.DEFAULT_SENSITIVITY_FACTOR;
		// Medium is the level at count / 2. For example, with six levels, low is 0, medium is 3
		// and high is 5, while levels 1, 2 and 4 leave all three toggles off. With only one level,
		// all three are on.
		int level = QualitySettings.GetQualityLevel(), count = QualitySettings.names.Length;
		m.optionsLowQualityButton.value = level == 0;
		m.optionsMediumQualityButton.value = level == count / 2;
		m.optionsHighQualityButton.value = level == count - 1;
		// Chat, the left joystick and auto-aim start on. The right joystick toggle is left unset.
		m.optionsChatToggle.value = m.joystickLeftToggle.value = m.autoAimChatToggle.value = true;
		o.SetActive(true);

		Panel("LoadingPanel", out m.loadingPanel);
		m.gameEndedSpWinLabel = EndPanel("EndPanelSPWin", out m.endSpPanelWin, "ContinueButton");
		// Only the single-player lose panel has a Restart button. The multiplayer panels have only
		// Leave.
		m.gameEndedSpLoseLabel = EndPanel("EndPanelSPLose", out m.endSpPanelLose, "ContinueButton", "RestartButton");
		m.gameEndedWinLabel = EndPanel("EndPanelMPWin", out m.endMpPanelWin, "LeaveButton");
		m.gameEndedLoseLabel = EndPanel("EndPanelMPLose", out m.endMpPanelLose, "LeaveButton");

		var input = Go("GameInput");
		// The weapon icon array is empty, not null.
		input.AddComponent<GameInput>().weaponIcons = new GameInput.UIWeaponIcon[0];
		var stick = Go("MoveJoystick", input);
		stick.AddComponent<EasyJoystick>();
		stick.AddComponent<MoveJoystick>();
		Go("WeapBackgroundTexture", input).AddComponent<EasyButton>();
		// Each button type gets its own object, named after the type, carrying an EasyButton
		// alongside that type.
		foreach (var t in new[] { typeof(JumpButton), typeof(AimButton), typeof(ActivateButton), typeof(ChangeButton), typeof(ChangeLeftButton), typeof(ReloadButton), typeof(CrouchButton), typeof(StandupButton) })
		{
			var b = Go(t.Name, input);
			b.AddComponent<EasyButton>();
			b.AddComponent(t);
		}

		var pools = Go("Pools").AddComponent<GamePoolsCreator>();
		pools.m_PoolName = "Projectiles";
		// The pool holds the bullet, rocket and trail under the name the trail despawns to.
		pools.m_GamePoolObjects = new List<GameObject> { bullet, rocket, trail };

		// The ground is centred at y -0.5 with a height of 1, so its top is at y 0. The walls at z
		// ±14 are 3 high, centred at 1.5, so they also stand on y 0.
		Box("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200));
		foreach (var z in new[] { -14f, 14f }) Box("Wall", null, new Vector3(0, 1.5f, z), new Vector3(16, 3, 1));
		var crates = Go("Crates", null, new Vector3(0, 0, -30));
		crates.AddComponent<GalraTix.RandomizeActiveChildren>();
		// The three crates sit under one parent at z -30, which carries RandomizeActiveChildren.
		foreach (var x in new[] { -5f, 0f, 5f }) Box("Crate", crates, new Vector3(x, 0.5f, 0), Vector3.one);
		foreach (var (x, z) in new[] { (-18f, 0f), (-6f, 8f), (6f, -8f), (18f, 0f), (0f, 22f), (0f, -22f) })
			Go("Waypoint", null, new Vector3(x, 0, z)).AddComponent<GalraTix.AiWaypoint>();
		// LOD fade is turned on for the object that carries the LOD GameManager. The tower at z 45
		// has a MeshRenderer for FadeLod to use.
		Go("LodManager").AddComponent<GalraTix.GameManager>().ObjectsLodEnableFade = true;
		var tower = Go("Tower", null, new Vector3(0, 0, 45));
		tower.AddComponent<MeshRenderer>();
		tower.AddComponent<GalraTix.FadeLod>();
	}

	// For show: each lit light's object (the flashlight) and each living soldier.
	[Show]
	static IEnumerable<string> Match() =>
		Object.FindObjectsOfType<Light>().Where(l => l.enabled).Select(l => "Light: " + NGUICommands.PathOf(l.transform))
			.Concat(Object.FindObjectsOfType<PlayerDamage>().Where(d => !d.IsDead())
				.Select(d => "Soldier " + d.name + ": position " + d.transform.position + " HP " + (int)System.Math.Ceiling(d.currentHp)));
}
