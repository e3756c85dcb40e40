/*
 * Static tables of weapon and armor data, with lookups by internal name.
 */
using UnityEngine;

/// <summary>
/// The stats for one upgrade level of a weapon.
/// </summary>
public class WeaponStats
{
	public int damage = 1;
	public int fireRate = 1;
	public int accuracy = 1;
	public int ammo = 1;
	public int price= 1000;
	public WeaponStats(int _dmg, int _fireRate, int _accuracy, int _ammo, int _price)
	{
		damage = _dmg;
		fireRate = _fireRate;
		accuracy = _accuracy;
		ammo = _ammo;
		price = _price;
	}
}

/// <summary>
/// A weapon's names, description, required player level and stats per upgrade level.
/// </summary>
public class WeaponInfo
{
	public WeaponInfo(string _name, string _alias, string _info, int _level, WeaponStats[] _stats)
	{
		weaponName = _name;
		aliasWeaponName = _alias;
		weaponInfo = _info;
		stats = _stats;
		requiredLevel = _level;
	}
	
	/// <summary>
	/// Upgrades are counted from 1. With five levels, 5 gives stats[4], 6 gives null, and 0 or less
	/// is treated as 1 and gives stats[0].
	/// </summary>
	public WeaponStats GetStatsForUpgrade(int upgrade)
	{
		upgrade--;
		if(upgrade < 0)
			upgrade = 0;
		if(upgrade >= stats.Length)
			return null;
		return stats[upgrade];
	}
	
	/// <summary>
	/// The number of upgrade levels, which is also the highest value GetStatsForUpgrade still
	/// answers.
	/// </summary>
	public int GetMaxUpgrade()
	{
		return stats.Length;
	}
	
	public WeaponStats[] stats;
	public string weaponName = string.Empty;
	public string aliasWeaponName = string.Empty;
	public string weaponInfo = string.Empty;
	public int requiredLevel = 1;
}

/// <summary>
/// armorClass uses the values of GlobalDefines.ArmorClass, and bonusHp is extra health.
/// </summary>
public class ArmorInfo
{
    public ArmorInfo(string _name, string _alias, int _armorClass, int _bonus, int _price)
    {
        armorName = _name;
        aliasArmorName = _alias;
        armorClass = _armorClass;
        bonusHp = _bonus;
        price = _price;
    }

    public int armorClass;
    public int bonusHp;
	public string armorName = string.Empty;
	public string aliasArmorName = string.Empty;
	public int price = 1000;
}

public class GlobalDefines 
{
	public enum ArmorClass
	{
		Body = 0,
		Mask = 1,
	}

	public static string[] g_ArmorAmmo = new string[] {"ammo_01", "ammo_02", "ammo_03", "ammo_04", "ammo_05"};
	public static string[] g_ArmorBody = new string[] {"body_01", "body_02", "body_03", "body_04", "body_05"};
	public static string[] g_ArmorHand = new string[] {"hand_01", "hand_02", "hand_03", "hand_04", "hand_05"};
	public static string[] g_ArmorPants = new string[] {"pants_01", "pants_02", "pants_03", "pants_04", "pants_05"};
	public static string[] g_ArmorShoes = new string[] {"shoes_01", "shoes_02", "shoes_03", "shoes_04", "shoes_05"};
	public static string[] g_ArmorMasks = new string[] {"head_02", "head_03", "head_05", "head_06", "head_08"};

    /// <summary>
    /// Each entry holds the internal name, the displayed alias, a description, the required level,
    /// and the stats per upgrade in the order damage, fire rate, accuracy, ammo, price. The first
    /// level of Pistol and of Smg costs 0. Grenade has only two levels, so GetMaxUpgrade returns 2
    /// for it.
    /// </summary>
    public static WeaponInfo[] g_weaponsData = new WeaponInfo[]{
        new WeaponInfo("Pistol", "Deagle", "description", 1,  new WeaponStats[]{
			new WeaponStats(45, 10, 45, 50, 0),
			new WeaponStats(50, 10, 45, 55, 1000),
			new WeaponStats(55, 10, 50, 60, 2000),
			new WeaponStats(60, 10, 50, 65, 3000),
			new WeaponStats(65, 10, 55, 70, 5000)}),
			
		new WeaponInfo("Smg", "Smg", "description", 1,  new WeaponStats[]{
			new WeaponStats(25, 80, 20, 30, 0),
			new WeaponStats(30, 82, 25, 40, 1000),
			new WeaponStats(35, 84, 30, 50, 3000),
			new WeaponStats(40, 86, 35, 60, 5000),
			new WeaponStats(45, 87, 40, 70, 10000)}),
		
		new WeaponInfo("Minigun", "Minigun", "description", 3, new WeaponStats[]{
			new WeaponStats(25, 82, 40, 50, 1000),
			new WeaponStats(30, 84, 45, 60, 2000),
			new WeaponStats(35, 86, 45, 70, 4000),
			new WeaponStats(40, 87, 50, 80, 6000),
			new WeaponStats(45, 88, 55, 90, 10000)}),
			
		new WeaponInfo("Shotgun", "Shotgun", "description", 5, new WeaponStats[]{
			new WeaponStats(55, 10, 10, 40, 2000),
			new WeaponStats(60, 10, 10, 50, 4000),
			new WeaponStats(65, 10, 10, 60, 6000),
			new WeaponStats(70, 10, 10, 70, 8000),
			new WeaponStats(75, 10, 10, 80, 10000)}),
			
		new WeaponInfo("Revolver", "Revolver", "description", 10, new WeaponStats[]{
			new WeaponStats(50, 12, 50, 50, 2000),
			new WeaponStats(55, 12, 50, 60, 4000),
			new WeaponStats(60, 12, 55, 70, 6000),
			new WeaponStats(65, 12, 55, 80, 8000),
			new WeaponStats(70, 12, 60, 90, 10000)}),
			
		new WeaponInfo("Slugger", "Slugger", "description", 15, new WeaponStats[]{
			new WeaponStats(45, 14, 60, 40, 3000),
			new WeaponStats(50, 14, 60, 50, 5000),
			new WeaponStats(55, 14, 65, 60, 7000),
			new WeaponStats(60, 14, 65, 70, 10000),
			new WeaponStats(65, 14, 70, 80, 12000)}),
			
		new WeaponInfo("Smg2", "Thompson Smg", "description", 20, new WeaponStats[]{
			new WeaponStats(35, 82, 25, 40, 5000),
			new WeaponStats(40, 84, 30, 50, 7000),
			new WeaponStats(45, 85, 35, 60, 9000),
			new WeaponStats(50, 86, 40, 70, 12000),
			new WeaponStats(55, 87, 45, 80, 15000)}),
			
		new WeaponInfo("Sniper", "Sniper", "description", 25, new WeaponStats[]{
			new WeaponStats(80, 5, 100, 20, 10000),
			new WeaponStats(85, 5, 100, 20, 12000),
			new WeaponStats(90, 6, 100, 25, 14000),
			new WeaponStats(95, 6, 100, 25, 16000),
			new WeaponStats(100, 6, 100, 30, 20000)}),
			
		new WeaponInfo("HMG", "HMG", "description", 30, new WeaponStats[]{
			new WeaponStats(40, 80, 35, 60, 15000),
			new WeaponStats(45, 82, 40, 65, 12000),
			new WeaponStats(55, 83, 45, 70, 14000),
			new WeaponStats(60, 84, 50, 85, 16000),
			new WeaponStats(65, 85, 55, 90, 20000)}),
			
		new WeaponInfo("Grenade", "Grenade", "description", 1,  new WeaponStats[]{
			new WeaponStats(100, 5, 10, 10, 10000),
			new WeaponStats(100, 5, 10, 20, 50000)})
	};

    /// <summary>
    /// Body armors use class 0 (Body), and all of them add health through bonusHp.
    /// </summary>
    public static ArmorInfo[] g_armorsData = new ArmorInfo[] {
        new ArmorInfo("Armor1", "Watchdog Armor", 0, 20,500),
		new ArmorInfo("Armor2", "Hellhound Armor", 0, 50,20000),
		new ArmorInfo("Armor3", "Undefeated Armor", 0, 50,15000),
		new ArmorInfo("Armor4", "Night Armor", 0, 50,20000),
		new ArmorInfo("Armor5", "Supreme Armor", 0, 50,15000)};

    /// <summary>
    /// Masks use class 1 (Mask) and add no health.
    /// </summary>
    public static ArmorInfo[] g_masksData = new ArmorInfo[] {
        new ArmorInfo("Mask1", "Death Mask", 1, 0,2000),
		new ArmorInfo("Mask2", "Cataclysm Mask", 1, 0,1000),
		new ArmorInfo("Mask3", "Doom Squad Mask", 1, 0,1000),
		new ArmorInfo("Mask4", "Unforgiven Mask", 1, 0,1000),
		new ArmorInfo("Mask5", "Vanquisher Mask", 1, 0,1000)};

    /// <summary>
    /// Exact string match on weaponName; null when nothing matches.
    /// </summary>
    public static WeaponInfo GetWeaponInfo(string weaponName)
    {
        WeaponInfo result = null;
        for (int i = 0; i < g_weaponsData.Length; ++i)
        {
            if (g_weaponsData[i].weaponName == weaponName)
            {
                result = g_weaponsData[i];
                break;
            }
        }
        return result;
    }
	
	/// <summary>
	/// Falls back to the given name, so a name missing from the table, such as "RPG", comes back
	/// unchanged.
	/// </summary>
	public static string GetWeaponAlias(string weaponName)
    {
        WeaponInfo result = null;
        for (int i = 0; i < g_weaponsData.Length; ++i)
        {
            if (g_weaponsData[i].weaponName == weaponName)
            {
                result = g_weaponsData[i];
                break;
            }
        }
        return result != null ? result.aliasWeaponName : weaponName;
    }

    /// <summary>
    /// Searches the armors and then the masks. A match among the masks replaces one among the
    /// armors, and the result is null if neither has the name.
    /// </summary>
    public static ArmorInfo GetArmorInfo(string armorName)
    {
        ArmorInfo result = null;
        for (int i = 0; i < g_armorsData.Length; ++i)
        {
            if (g_armorsData[i].armorName == armorName)
            {
                result = g_armorsData[i];
                break;
            }
        }
		for (int i = 0; i < g_masksData.Length; ++i)
        {
            if (g_masksData[i].armorName == armorName)
            {
                result = g_masksData[i];
                break;
            }
        }
        return result;
    }
	
}
