/*
 * Sets up a player character for single-player play, first deciding in Awake which child objects
 * and scripts to strip when the player is the locally controlled one (isMine). Start registers the
 * player with a faction chosen from the game mode and current mission. It then either reads armor
 * ids from the global profile and sets HP (local player) or shows the matching armor meshes
 * (non-local player). For a non-local player, Update keeps visible only the third-person weapon
 * whose name matches currentWeaponName. Faction membership is removed again on every faction
 * refresh and in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerSPController : MonoBehaviour
{
    private GameManager gameManager;
    [HideInInspector]
    public string playerName;

    public Transform lookTarget;
    CharacterController cc;
    RoomMultiplayerMenu rmm;
    RoomSingleplayerMenu rmmSP;
    GameObject currentActiveWeapon;

    public Transform thirdPersonWeapons;
    public Transform shoulderR;
    public Transform shoulderL;

    public CharacterAnimation characterAnimation;
    public AnimationSpeed animationSpeed;

    string MovementAnimation;
    string currentBlendedAnimation;
    string currentWeaponName;

    public DrawPlayerName drawPlayerName;
    public PlayerDamage playerDamage;
    public HeadLookController headLookController;

    public List<GameObject> remoteObjectsToDeactivate;
    public List<MonoBehaviour> remoteScriptsToDeactivate;

    public List<GameObject> localObjectsToDeactivate;
    public List<MonoBehaviour> localScriptsToDeactivate;

    /// <summary>
    /// Per-stance animation speed multipliers, each defaulting to 1 so animations play at normal
    /// speed unless set in the Inspector.
    /// </summary>
    [System.Serializable]
    public class AnimationSpeed
    {
        public float walkSpeed = 1;
        public float runSpeed = 1;
        public float crouchSpeed = 1;
        public float proneSpeed = 1;
    }

    /// <summary>
    /// Overwritten with isMine on every Update, so any value set elsewhere lasts at most one frame.
    /// </summary>
    [HideInInspector]
    public bool playerIsOurs = false;
    public bool isMine = true;

    /// <summary>
    /// Empty means the object is not registered with FactionManager; RefreshFaction and OnDestroy
    /// check its length before removing a registration.
    /// </summary>
    string faction = string.Empty;
    private int bodyArmorId;
    private int maskArmorId;

    void Awake()
    {
        if (isMine)
        {
            foreach(var obj in localObjectsToDeactivate)
            {
                obj.SetActive(false);
            }
            foreach(var script in localScriptsToDeactivate)
            {
                Destroy(script);
            }
            Destroy(headLookController);
        }

        rmmSP = GameObject.FindObjectOfType<RoomSingleplayerMenu>();
        // The name label is switched off for every player, local or not.
        drawPlayerName.enabled = false;
        gameManager = FindObjectOfType<GameManager>();
    }

    void Start()
    {
        // Runs in Start rather than Awake because it needs gameManager, which Awake looks up.
        RefreshFaction();

        if (this.GetComponent<PlayerTargetManager>() != null)
        {
            this.GetComponent<PlayerTargetManager>().enabled = isMine;
        }

        if (isMine)
        {
            var profile = GlobalManager.Instance.profile;
            // Both ids come from the profile's active armor for the Body and Mask classes;
            // UpdateHpFromArmor then rebuilds HP from them.
            bodyArmorId = profile.GetActiveArmorIdByClass((int)GlobalDefines.ArmorClass.Body);
            maskArmorId = profile.GetActiveArmorIdByClass((int)GlobalDefines.ArmorClass.Mask);
            UpdateHpFromArmor();
        }
        else
        {
            // RefreshArmorMesh also finishes by recomputing HP, so both branches end with HP set
            // from armor.
            RefreshArmorMesh();
        }
    }

    string prevWeap = string.Empty;

    Vector3 correctPlayerPos = new Vector3(0, -100, 0);
    Quaternion correctPlayerRot = Quaternion.identity;
    string PlayerName = string.Empty;
    Vector3 lookTargetPos = Vector3.zero;
    Quaternion lookTargetRot = Quaternion.identity;
    string playerTeam = string.Empty;

    List<string> mixedAnimations = new List<string>();
    string currentAnimation = string.Empty;
    string blendedAnimation = string.Empty;
    string animType = string.Empty;

    void Update()
    {
        playerIsOurs = isMine;
        if (!isMine)
        {
            //Sync weapons only on player weapon change, but not every frame.
            if (prevWeap != currentWeaponName)
            {
                // The matching child is shown and remembered for SyncWeaponsRPC, all others are
                // hidden. If no child matches, all are hidden and currentActiveWeapon keeps its
                // old value; if several match, all are shown and the last one is remembered.
                for (int i = 0; i < thirdPersonWeapons.childCount; i++)
                {
                    if (thirdPersonWeapons.GetChild(i).name == currentWeaponName)
                    {
                        thirdPersonWeapons.GetChild(i).gameObject.SetActive(true);
                        currentActiveWeapon = thirdPersonWeapons.GetChild(i).gameObject;
                    }
                    else
                    {
                        thirdPersonWeapons.GetChild(i).gameObject.SetActive(false);
                    }
                        
                }
                // Recording the name stops the scan from repeating every frame until
                // currentWeaponName changes again.
                prevWeap = currentWeaponName;
            }
        }
    }

    /// <summary>
    /// Repeats the local half of Awake, minus destroying the head-look controller; does nothing for
    /// a non-local player.
    /// </summary>
    public void ReDeactivatePlayerObjects()
    {
        if (isMine)
        {
            foreach (var obj in localObjectsToDeactivate)
            {
                obj.SetActive(false);
            }
            foreach (var script in localScriptsToDeactivate)
            {
                Destroy(script);
            }
        }
    }

    /// <summary>
    /// Forwards a named call with one float to the active third-person weapon; with no weapon set,
    /// or no receiver on it, nothing happens.
    /// </summary>
    private void SyncWeaponsRPC(string functionName, float Value)
    {
        if (currentActiveWeapon)
        {
            currentActiveWeapon.SendMessage(functionName, Value, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void OnDestroy()
    {
        if (faction.Length > 0)
        {
            FactionManager.RemoveObjectFromFaction(gameObject, faction);
        }
    }

    /// <summary>
    /// Clears any previous registration first so the object is never left in an old faction. Branch
    /// order decides the faction: team deathmatch (by mode or mission) uses this object's player
    /// team name; online DM, offline DM with no active mission, or a DEATHMATCH mission give
    /// "Player"; KILL_ENEMIES, SURVIVE and PROTECT_POINT use the friendly team name. Any other case
    /// leaves faction empty, logs a warning and registers nothing.
    /// </summary>
    void RefreshFaction()
    {
        if (faction.Length > 0)
        {
            FactionManager.RemoveObjectFromFaction(gameObject, faction);
            faction = string.Empty;
        }

        string gameMode = GameManager.gameMode;

        if (gameMode == "TDM" || GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.TEAM_DEATHMATCH)
        {
            // When no player entry matches this object, faction stays empty and ends in the
            // warning below.
            if (gameManager.GetPlayerByShooter(gameObject) != null)
                faction = gameManager.GetPlayerByShooter(gameObject).teamName;
        }
        else if (gameMode == "DM" && GlobalManager.Instance.OnlineGame)
        {
            faction = "Player";
            // Online deathmatch
        }
        else if ((gameMode == "DM" && !GlobalManager.Instance.missions.MissionIsActive()) || GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.DEATHMATCH)
        {
            faction = "Player";
        }
        else if (GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.KILL_ENEMIES 
        || GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.SURVIVE 
        || GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.PROTECT_POINT)
        {
            faction = gameManager.GetFriendlyTeamName();
        }

        if (faction.Length > 0)
        {
            FactionManager.AddObjectToFaction(gameObject, faction);
        }
        else
        {
            Debug.LogWarning("Invalid faction name");
        }
    }

    private void RefreshArmorMesh()
    {
        string AmmoGO = "ammo_02";
        string bodyGO = "body_02";
        string handGO = "hand_02";
        string headGO = "head_02";
        string pantsGO = "pants_02";
        string shoesGO= "shoes_02";

        // Without a marine_prefab child no meshes are toggled and only HP is refreshed, so the
        // default names above go unused.
        var marinePrefabTransform = gameObject.transform.FindChild("marine_prefab");
        if(marinePrefabTransform != null)
        {
            // All body parts index their tables by the body armor id; only the head uses the mask
            // id.
            int armorId = bodyArmorId;
            int maskId = maskArmorId;
            AmmoGO = GlobalDefines.g_ArmorAmmo[armorId];
            bodyGO = GlobalDefines.g_ArmorBody[armorId];
            handGO = GlobalDefines.g_ArmorHand[armorId];
            headGO = GlobalDefines.g_ArmorMasks[maskId];
            pantsGO = GlobalDefines.g_ArmorPants[armorId];
            shoesGO = GlobalDefines.g_ArmorShoes[armorId];

            // Each child is classified by the first prefix its name contains, checked in this
            // order, and is active only if its full name equals the chosen name for that part.
            // Children with none of the prefixes are left as they are.
            for(int i = 0; i < marinePrefabTransform.childCount; i++)
            {
                var child = marinePrefabTransform.GetChild(i);
                if(child.gameObject.name.Contains("ammo_"))
                {
                    child.gameObject.SetActive(child.gameObject.name == AmmoGO);
                }
                else if(child.gameObject.name.Contains("body_"))
                {
                    child.gameObject.SetActive(child.gameObject.name == bodyGO);
                }
                else if(child.gameObject.name.Contains("hand_"))
                {
                    child.gameObject.SetActive(child.gameObject.name == handGO);
                }
                else if(child.gameObject.name.Contains("head_"))
                {
                    child.gameObject.SetActive(child.gameObject.name == headGO);
                }
                else if(child.gameObject.name.Contains("pants_"))
                {
                    child.gameObject.SetActive(child.gameObject.name == pantsGO);
                }
                else if(child.gameObject.name.Contains("shoes_"))
                {
                    child.gameObject.SetActive(child.gameObject.name == shoesGO);
                }
            }
        }

        UpdateHpFromArmor();
    }

    /// <summary>
    /// HP is 100 plus the bonusHp of the body and mask entries, each added only when its id is a
    /// valid index into its own table. For example, body bonus 20 and mask bonus 10 give
    /// ChangeHP(130); an id of -1 adds nothing.
    /// </summary>
    private void UpdateHpFromArmor()
    {
        float hp = 100.0f;

        var bodyArmor = (bodyArmorId >= 0 && bodyArmorId < GlobalDefines.g_armorsData.Length) ? GlobalDefines.g_armorsData[bodyArmorId] : null;
        var maskArmor = (maskArmorId >= 0 && maskArmorId < GlobalDefines.g_masksData.Length) ? GlobalDefines.g_masksData[maskArmorId] : null;
        if(bodyArmor != null)
        {
            hp += bodyArmor.bonusHp;
        }
        if(maskArmor != null)
        {
            hp += maskArmor.bonusHp;
        }

        playerDamage.ChangeHP(hp);
    }

    /// <summary>
    /// A negative id is reported as 0, so callers always get a non-negative index.
    /// </summary>
    public int GetActiveArmorId()
    {
        return (bodyArmorId >= 0) ? bodyArmorId : 0;
    }

    /// <summary>
    /// Same rule as GetActiveArmorId: a negative mask id is reported as 0.
    /// </summary>
    public int GetActiveMaskId()
    {
        return (maskArmorId >= 0) ? maskArmorId : 0;
    }
}
