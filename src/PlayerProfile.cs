/*
 * Holds the player's persistent stats: name, kills, XP and level, cash, gift and mission progress,
 * and weapon and armor shop state. LoadData reads each value from storage and copies it into an
 * underscore-prefixed twin field or array. Game code then edits only the plain fields. SaveData
 * writes just the values that differ from their twins and updates each twin as it goes. Kill
 * handlers unlock achievements at fixed counts, and the XP helpers turn total XP into a level with
 * a closed formula capped at 500.
 */
using UnityEngine;

/// <summary>
/// Player profile. Contains all player statistics
/// </summary>
public class PlayerProfile : MonoBehaviour
{
    /// <summary>
    /// Player name
    /// </summary>
    public string PlayerName;

    /// <summary>
    /// Is statistics already loaded?
    /// </summary>
    public bool statisticsLoaded = false;

    /// <summary>
    /// Has player leveled up?
    /// </summary>
    public bool hasJustLeveledUp = false;

    /// <summary>
    /// Kills count
    /// </summary>
    public int TotalKills = 0;
    /// <summary>
    /// Twin of TotalKills holding the last loaded or saved value. Starting at -1 means a save with
    /// no prior load still writes 0.
    /// </summary>
    public int _TotalKills = -1;

    /// <summary>
    /// Player cash
    /// </summary>
    public int Cash = 0;
    public int _Cash = -1;

    /// <summary>
    /// Player experience
    /// </summary>
    public int Xp = -1;
    /// <summary>
    /// -1 marks XP as not read yet: GetXp, AddXp and GetLevel fetch PlayerXp from storage whenever
    /// Xp is negative.
    /// </summary>
    public int _Xp = -1;

    // Player level
    public int Level = -1;

    /// <summary>
    /// Array of weapons player currently have. Each weapon might or might not be unlocked yet.
    /// </summary>
    public ProfileWeapon[] weapons = 
    {
        new ProfileWeapon("Pistol", true, 2, 1),
        new ProfileWeapon("Smg", true, 1, 1),
        new ProfileWeapon("Minigun", false, 0, 0),
        new ProfileWeapon("Shotgun", false, 0, 0),
        new ProfileWeapon("PDR", false, 0, 0),
        new ProfileWeapon("Pulser", false, 0, 0),
        new ProfileWeapon("Revolver", false, 0, 0),
        new ProfileWeapon("Slugger", false, 0, 0),
        new ProfileWeapon("Smg2", false, 0, 0),
        new ProfileWeapon("Sniper", false, 0, 0),
        new ProfileWeapon("HMG", false, 0, 0),
		new ProfileWeapon("Grenade", false, 0, 0)
    };
    /// <summary>
    /// Shadow copy with its own objects, so edits to weapons don't reach it; SaveData compares the
    /// two element by element. Storage keys use the array index, so both arrays must keep one
    /// order, and reordering entries moves saved data onto other weapons.
    /// </summary>
    public ProfileWeapon[] _weapons = 
    {
        new ProfileWeapon("Pistol", true, 2, 1),
        new ProfileWeapon("Smg", true, 1, 1),
        new ProfileWeapon("Minigun", false, 0, 0),
        new ProfileWeapon("Shotgun", false, 0, 0),
        new ProfileWeapon("PDR", false, 0, 0),
        new ProfileWeapon("Pulser", false, 0, 0),
        new ProfileWeapon("Revolver", false, 0, 0),
        new ProfileWeapon("Slugger", false, 0, 0),
        new ProfileWeapon("Smg2", false, 0, 0),
        new ProfileWeapon("Sniper", false, 0, 0),
        new ProfileWeapon("HMG", false, 0, 0),
		new ProfileWeapon("Grenade", false, 0, 0)
    };

    /// <summary>
    /// Array of armors player currently have. Each armor might or might not be unlocked yet.
    /// </summary>
    public ProfileArmor[] armors =
    {
        new ProfileArmor("Armor1", 1, 1, 0, 0),
        new ProfileArmor("Armor2", 0, 0, 0, 1),
        new ProfileArmor("Armor3", 0, 0, 0, 2),
        new ProfileArmor("Armor4", 0, 0, 0, 3),
        new ProfileArmor("Armor5", 0, 0, 0, 4),
        new ProfileArmor("Mask1", 0, 0, 1, 0),
        new ProfileArmor("Mask2", 0, 0, 1, 1),
        new ProfileArmor("Mask3", 1, 1, 1, 2),
        new ProfileArmor("Mask4", 0, 0, 1, 3),
        new ProfileArmor("Mask5", 0, 0, 1, 4)
    };
    /// <summary>
    /// Shadow copy for SaveData; ArmorShop_ keys also use the index. Armor1 and Mask3 start with
    /// equipped and upgrade at 1, the defaults ResetData, LoadData and the GetActiveArmor fallbacks
    /// also use.
    /// </summary>
    public ProfileArmor[] _armors =
    {
        new ProfileArmor("Armor1", 1, 1, 0, 0),
        new ProfileArmor("Armor2", 0, 0, 0, 1),
        new ProfileArmor("Armor3", 0, 0, 0, 2),
        new ProfileArmor("Armor4", 0, 0, 0, 3),
        new ProfileArmor("Armor5", 0, 0, 0, 4),
        new ProfileArmor("Mask1", 0, 0, 1, 0),
        new ProfileArmor("Mask2", 0, 0, 1, 1),
        new ProfileArmor("Mask3", 1, 1, 1, 2),
        new ProfileArmor("Mask4", 0, 0, 1, 3),
        new ProfileArmor("Mask5", 0, 0, 1, 4)
    };
	
	public int LevelGiftCollected = -1;
	public int _LevelGiftCollected = -1;
	public int DailyGiftDayOfYear = -1;
	public int _DailyGiftDayOfYear = -1;
	
	public int MissionProgressOne = 1;
	public int _MissionProgressOne = 1;
	public int MissionProgressTwo = 1;
	public int _MissionProgressTwo = 1;
	public int MissionProgressThree = 1;
	public int _MissionProgressThree = 1;
	
	void Start()
	{	
	}
	
    /// <summary>
    /// Mutable shop state for one weapon. GetProfileWeaponByName hands out this same object, so
    /// callers edit the profile directly and SaveData persists the change.
    /// </summary>
    public class ProfileWeapon
    {
        public string weaponName = string.Empty;
        public bool unlocked;
        public int equipped;
        public int upgrade;

        public ProfileWeapon(string _name, bool _unlocked, int _equipped, int _upgrade)
        {
            weaponName = _name;
            unlocked = _unlocked;
            equipped = _equipped;
            upgrade = _upgrade;
        }
    }

    /// <summary>
    /// armorClass is 0 for the first five entries and 1 for the rest, and armorId is the position
    /// within that class; the GetActiveArmor lookups search on both.
    /// </summary>
    public class ProfileArmor
    {
        public string armorName = string.Empty;
        public int equipped;
        public int upgrade;
        public int armorClass;
        public int armorId;

        public ProfileArmor(string _name, int _equipped, int _upgrade, int _armorClass, int _armorId)
        {
            armorName = _name;
            equipped = _equipped;
            upgrade = _upgrade;
            armorClass = _armorClass;
            armorId = _armorId;
        }
    }

    /// <summary>
    /// Called each time a player kills someone
    /// </summary>
    public void OnKill()
    {
        // Checks use ==, so each achievement fires once, as the count passes that value; LoadData
        // covers totals already past it.
        TotalKills++;

		if (TotalKills == 1)
		{
			GlobalManager.UnlockAchievement("First Blood");
		}
        if (TotalKills == 50)
        {
            GlobalManager.UnlockAchievement("50 kills");
        }
        if (TotalKills == 100)
        {
            GlobalManager.UnlockAchievement("100 kills");
        }
    }
	
	public void OnPistolKill()
	{
		PistolKills++;
		if (PistolKills == 5)
		{
			GlobalManager.UnlockAchievement("Classic shooter");
		}
	}

	public void OnSniperKill()
	{
		SniperKills++;
		if (SniperKills == 4)
		{
			GlobalManager.UnlockAchievement("Hitman");
		}
	}

	public void OnRPGKill()
	{
		RPGKills++;
		if (RPGKills == 6)
		{
			GlobalManager.UnlockAchievement("Bombastic");
		}
	}
	
	/// <summary>
	/// Per-session counters, cleared by OnJoinGame and OnRoundEnded and never saved, so those
	/// achievements need the kills within one round.
	/// </summary>
	int PistolKills = 0;
	int SniperKills = 0;
	int RPGKills = 0;
	
	public void OnJoinGame()
	{
		PistolKills = 0;
		SniperKills = 0;
		RPGKills = 0;
	}
	
	public void OnRoundEnded()
	{
		PistolKills = 0;
		SniperKills = 0;
		RPGKills = 0;
	}
	
	/// <summary>
	/// Restores new-player values in memory only and keeps PlayerName. Twins are untouched, so the
	/// next SaveData writes the reset values.
	/// </summary>
	public void ResetData()
	{
		TotalKills = 0;
		PistolKills = 0;
		SniperKills = 0;
		RPGKills = 0;
		
		Xp = 0;
		Level = 1;
		LevelGiftCollected = 1;
		DailyGiftDayOfYear = -1;
		
		Cash = 0;
		
		MissionProgressOne = 1;
		MissionProgressTwo = 1;
		MissionProgressThree = 1;
		
		for (int i = 0; i < weapons.Length; i++)
		{
			// Index 0 gets equipped 2 and index 1 gets equipped 1; both are unlocked with upgrade
			// 1, and every other weapon is 0. LoadData uses these same defaults for missing keys.
			weapons[i].unlocked = (i > 1 ? false : true);
			weapons[i].equipped = (i == 0 ? 2 : (i == 1 ? 1 : 0));
			weapons[i].upgrade = (weapons[i].unlocked ? 1 : 0);
		}
		for (int i = 0; i < armors.Length; i++)
		{
			if (armors[i].armorName == "Armor1"
			|| armors[i].armorName == "Mask3")
			{
				armors[i].equipped = 1;
				armors[i].upgrade = 1;
			}
			else
			{
				armors[i].equipped = 0;
				armors[i].upgrade = 0;
			}
		}
	}
	
	public void OnHostGame()
	{		
	}

    /// <summary>
    /// When onlyZPlayerPrefs is true, returns right after the reads: statisticsLoaded stays
    /// unchanged, no STATISTICS_LOADED event is sent and no achievements are granted.
    /// </summary>
    public void LoadData(bool onlyZPlayerPrefs)
    {
        PlayerName = PlayerPrefs.GetString("Username", string.Empty);
        // A missing key or a name under two characters becomes Shooter plus a number from 1111 to
        // 9998, stored at once.
        if ((PlayerName.Length < 2))
        {
            PlayerName = "Shooter" + Random.Range(1111, 9999).ToString();
            PlayerPrefs.SetString("Username", PlayerName);
        }

        // Max keeps kills counted before the load: for example, 3 in memory and 0 stored gives 3.
        TotalKills = Mathf.Max(TotalKills, ZPlayerPrefs.GetInt("TotalKills", 0, true));
        _TotalKills = TotalKills;
        Xp = ZPlayerPrefs.GetInt("PlayerXp", 0, true);
        _Xp = Xp;
        Level = GetLevel();
		LevelGiftCollected = ZPlayerPrefs.GetInt("LevelGiftCollected", 1, true);
		_LevelGiftCollected = LevelGiftCollected;
		DailyGiftDayOfYear = ZPlayerPrefs.GetInt("DailyGiftDayOfYear", -1, true);
		_DailyGiftDayOfYear = DailyGiftDayOfYear;
        Cash = ZPlayerPrefs.GetInt("Cash");
        _Cash = Cash;
		MissionProgressOne = Mathf.Max(MissionProgressOne, ZPlayerPrefs.GetInt("MissionProgressOne", 1, true));
		_MissionProgressOne = MissionProgressOne;
		MissionProgressTwo = Mathf.Max(MissionProgressTwo, ZPlayerPrefs.GetInt("MissionProgressTwo", 1, true));
		_MissionProgressTwo = MissionProgressTwo;
		MissionProgressThree = Mathf.Max(MissionProgressThree, ZPlayerPrefs.GetInt("MissionProgressThree", 1, true));
		_MissionProgressThree = MissionProgressThree;
		
		for (int i = 0; i < weapons.Length; i++)
        {
			// Upgrade defaults to 1 for any weapon that ends up unlocked, so it has to be read
			// after unlocked.
			weapons[i].unlocked = (ZPlayerPrefs.GetInt("WeaponShop_Unlocked_" + i, (i > 1 ? 0 : 1), true) > 0);
			_weapons[i].unlocked = weapons[i].unlocked;
			weapons[i].equipped = ZPlayerPrefs.GetInt("WeaponShop_Equipped_" + i, (i == 0 ? 2 : (i == 1 ? 1 : 0)), true);
			_weapons[i].equipped = weapons[i].equipped;
			weapons[i].upgrade = ZPlayerPrefs.GetInt("WeaponShop_Upgrade_" + i, (weapons[i].unlocked ? 1 : 0), true);
			_weapons[i].upgrade = weapons[i].upgrade;
		}
		for (int i = 0; i < armors.Length; i++)
		{
			// Armors have no unlocked key; the GetActiveArmor lookups instead require upgrade
			// above 0.
			bool defUnlocked = (armors[i].armorName == "Armor1" || armors[i].armorName == "Mask3");
			armors[i].upgrade = ZPlayerPrefs.GetInt("ArmorShop_Upgrade_" + i, defUnlocked ? 1 : 0, true);
			_armors[i].upgrade = armors[i].upgrade;
			armors[i].equipped = ZPlayerPrefs.GetInt("ArmorShop_Equipped_" + i, defUnlocked ? 1 : 0, true);
			_armors[i].equipped = armors[i].equipped;
		}
		
		if (onlyZPlayerPrefs) return;
		
        statisticsLoaded = true;
        GameEventArgs loadedEvent = new GameEventArgs(eEventType.STATISTICS_LOADED);
        EventsManager.SendEventDeferred(loadedEvent);
        // >= grants kill achievements for totals already reached, which OnKill's exact checks
        // would not fire again.
        if (TotalKills >= 1)
        {
            GlobalManager.UnlockAchievement("First Blood");
        }
        if (TotalKills >= 50)
        {
            GlobalManager.UnlockAchievement("50 kills");
        }
        if (TotalKills >= 100)
        {
            GlobalManager.UnlockAchievement("100 kills");
        }
    }

    /// <summary>
    /// Username is written on every call; each other value is written only when it differs from its
    /// twin, so a second save in a row writes nothing more. One ZPlayerPrefs.Save at the end
    /// commits all writes.
    /// </summary>
    public void SaveData()
    {
        PlayerPrefs.SetString("Username", PlayerName);
        if(_TotalKills != TotalKills)
        {
            _TotalKills = TotalKills;
            ZPlayerPrefs.SetInt("TotalKills", TotalKills);
        }
        if(_Xp != Xp)
        {
            _Xp = Xp;
            ZPlayerPrefs.SetInt("PlayerXp", Xp);
        }
		if(_LevelGiftCollected != LevelGiftCollected)
        {
            _LevelGiftCollected = LevelGiftCollected;
            ZPlayerPrefs.SetInt("LevelGiftCollected", LevelGiftCollected);
        }
		if(_DailyGiftDayOfYear != DailyGiftDayOfYear)
        {
            _DailyGiftDayOfYear = DailyGiftDayOfYear;
            ZPlayerPrefs.SetInt("DailyGiftDayOfYear", DailyGiftDayOfYear);
        }
        if(_Cash != Cash)
        {
            _Cash = Cash;
            ZPlayerPrefs.SetInt("Cash", Cash);
        }
		if(_MissionProgressOne != MissionProgressOne)
        {
            _MissionProgressOne = MissionProgressOne;
            ZPlayerPrefs.SetInt("MissionProgressOne", MissionProgressOne);
        }
		if(_MissionProgressTwo != MissionProgressTwo)
        {
            _MissionProgressTwo = MissionProgressTwo;
            ZPlayerPrefs.SetInt("MissionProgressTwo", MissionProgressTwo);
        }
		if(_MissionProgressThree != MissionProgressThree)
        {
            _MissionProgressThree = MissionProgressThree;
            ZPlayerPrefs.SetInt("MissionProgressThree", MissionProgressThree);
        }
		for (int i = 0; i < weapons.Length; i++)
		{
			if (_weapons[i].unlocked != weapons[i].unlocked)
			{
				_weapons[i].unlocked = weapons[i].unlocked;
				ZPlayerPrefs.SetInt("WeaponShop_Unlocked_" + i, (weapons[i].unlocked ? 1 : 0));
			}
			if (_weapons[i].equipped != weapons[i].equipped)
			{
				_weapons[i].equipped = weapons[i].equipped;
				ZPlayerPrefs.SetInt("WeaponShop_Equipped_" + i, weapons[i].equipped);
			}
			if (_weapons[i].upgrade != weapons[i].upgrade)
			{
				_weapons[i].upgrade = weapons[i].upgrade;
				ZPlayerPrefs.SetInt("WeaponShop_Upgrade_" + i, weapons[i].upgrade);
			}
		}
        for (int i = 0; i < armors.Length; i++)
        {
            if (_armors[i].equipped != armors[i].equipped)
			{
				_armors[i].equipped = armors[i].equipped;
                ZPlayerPrefs.SetInt("ArmorShop_Equipped_" + i, armors[i].equipped);
			}
			if (_armors[i].upgrade != armors[i].upgrade)
            {
                _armors[i].upgrade = armors[i].upgrade;
                ZPlayerPrefs.SetInt("ArmorShop_Upgrade_" + i, armors[i].upgrade);
            }
        }
		ZPlayerPrefs.Save();
	}
	
    public int GetXp()
    {
        if (Xp < 0)
        {
            Xp = ZPlayerPrefs.GetInt("PlayerXp", 0, true);
            Level = GetLevel();
        }
        return Xp;
    }

    public void SetXp(int _xp)
    {
        Xp = _xp;
        Level = GetLevel();
    }

    public void AddXp(int _xp)
    {
        if (Xp < 0)
        {
            Xp = ZPlayerPrefs.GetInt("PlayerXp", 0, true);
            Level = GetLevel();
        }
        // oldLevel is taken after any lazy load, so loading stored XP never counts as a level-up.
        // hasJustLeveledUp is set here and never cleared in this class.
        int oldLevel = Level;
        Xp += _xp;
        Level = GetLevel();
        if (oldLevel < Level)
        {
            hasJustLeveledUp = true;
        }
    }

    /// <summary>
    /// Cumulative XP at which level _level ends, from steps of 1000, 2000, 3000 and so on, summed
    /// as (first + last) * count / 2. Level 1 gives 1000, 2 gives 3000 and 3 gives 6000, the XP at
    /// which GetLevel returns 2, 3 and 4.
    /// </summary>
    public int GetXpForLevel(int _level)
    {
        float firstPlusLastStep = 2000.0f + ((_level - 1) * 1000.0f);
        return Mathf.FloorToInt(firstPlusLastStep * _level / 2);
    }

    public int GetLevel()
    {
        if (Xp < 0)
        {
            Xp = ZPlayerPrefs.GetInt("PlayerXp", 0, true);
        }
        // Solves 500*L*L + 500*L = Xp for L. For example, Xp 3000 gives sqrt(25,000,000) = 5000,
        // and (5000 - 1000) / 2000 = 2, so level 3.
        float lvl = (-1000.0f + Mathf.Sqrt(1000000.0f + 8000.0f * Xp)) / 2000.0f;
        int nLevel = 1 + Mathf.FloorToInt(lvl);
        return Mathf.Min(nLevel, 500);
    }
	
    public int GetLevelForXp(int _xp)
    {
        float lvl = (-1000.0f + Mathf.Sqrt(1000000.0f + 8000.0f * _xp)) / 2000.0f;
        int nLevel = 1 + Mathf.FloorToInt(lvl);
        return Mathf.Min(nLevel, 500);
    }

    public int GetCash()
    {
        return Cash;
    }


    public void AddCash(int _cash)
    {
        Cash += _cash;
    }
	
	/// <summary>
	/// Deducts only when affordable; a price equal to Cash succeeds and leaves 0. Otherwise returns
	/// false with Cash unchanged.
	/// </summary>
	public bool BuyItem(int price)
	{
		if (Cash >= price)
		{
			Cash -= price;
			return true;
		}
		return false;
	}

    /// <summary>
    /// Returns the live array element or null; the name must match exactly, case included.
    /// </summary>
    public ProfileWeapon GetProfileWeaponByName(string weaponName)
    {
        foreach (ProfileWeapon weapon in weapons)
        {
            if (weapon.weaponName == weaponName)
            {
                return weapon;
            }
        }
        return null;
    }

    public ProfileArmor GetProfileArmorByName(string armorName)
    {
        foreach (ProfileArmor armor in armors)
        {
            if (armor.armorName == armorName)
            {
                return armor;
            }
        }
        return null;
    }

    /// <summary>
    /// Picks the first entry, in array order, of that class with both upgrade and equipped above 0.
    /// With none, class 0 falls back to 0 and any other class to 2, the ids of Armor1 and Mask3.
    /// </summary>
    public int GetActiveArmorIdByClass(int _class)
    {
        for (int i = 0; i < armors.Length; i++)
        {
            if (armors[i].upgrade > 0 && armors[i].equipped > 0 && armors[i].armorClass == _class)
            {
                return armors[i].armorId;
            }
        }
        return (_class == 0 ? 0 : 2);
    }

    public string GetActiveArmorNameByClass(int _class)
    {
        for (int i = 0; i < armors.Length; i++)
        {
            if (armors[i].upgrade > 0 && armors[i].equipped > 0 && armors[i].armorClass == _class)
            {
                return armors[i].armorName;
            }
        }
        return (_class == 0 ? "Armor1" : "Mask3");
    }
}
