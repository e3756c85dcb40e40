/*
 * A global singleton holding static build and gameplay flags and references to the profile,
 * resources, missions and gifts. It forwards game events to the profile and counts kill streaks
 * for voice barks. It also runs a simulated login coroutine, and draws a full-screen block while a
 * speed hack is flagged. GameManager reads missions from Instance in its own Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GlobalManager : MonoBehaviour
{
    /// <summary>
    /// A holder for a total kill count.
    /// </summary>
    public class StatisticsData
    {
        public int TotalKills;

        public StatisticsData(int _totalKills)
        {
            TotalKills = _totalKills;
        }
    }

    /// <summary>
    /// A display name paired with a key string.
    /// </summary>
    public class Achievement
    {
        public string name;
        public string key;
        public Achievement(string n, string k)
        {
            name = n;
            key = k;
        }
    }

    public static GlobalManager Instance;

    public static bool AI_ENABLED = true; 
    public static bool AUTO_AIM = true;
	public static bool IS_DEMO = true;	
	public static float DEFAULT_SENSITIVITY_FACTOR = 0.5f;

    public static bool TEST_BUILD = false;

    public static bool PLAYER_INVULNERABLE = false;

    static Achievement[] achievementsList = new Achievement[] {     
		new Achievement("First Blood", ""),
		new Achievement("50 kills", ""),
		new Achievement("100 kills", ""),
		new Achievement("First Death", ""),
		new Achievement("Collect a gift", ""),
		new Achievement("Complete any mission", ""),
		new Achievement("Win one multiplayer match", ""),
		new Achievement("Buy a weapon", "")
    };
    public Texture2D blackTex;

    public bool ShowOnlinePlayers;
    public bool OfflinePause;

    public bool OnlineGame = true;
    public string serverRequestType = "";
    public string serverResponse = "";
    public float LastAdTime = -50;

    /// <summary>
    /// Most of the game-event methods below pass straight to the profile, so it must be assigned
    /// before they are called.
    /// </summary>
    public PlayerProfile profile;
    public GameResources resources;
    public MissionsManager missions;
    public GiftManager gifts;

    public bool waitingForServer = false;

    public bool isLoggedIn = false;

    public bool autologinCheck = false;

    public GameObject MyPlayerInstance;
    /// <summary>
    /// Kills since the last OnDeath.
    /// </summary>
    private int streakKills;
    
    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnDeath()
    {
        streakKills = 0;
        UnlockAchievement("First Death");
    }

    /// <summary>
    /// The first and second kills after a death bark KILL. The third and every later kill bark
    /// STREAK until OnDeath resets the count.
    /// </summary>
    public void OnKill()
    {
        profile.OnKill();
        streakKills++;
        VOManager.eBark bark = VOManager.eBark.KILL;
        if (streakKills >= 3)
        {
            bark = VOManager.eBark.STREAK;
        }
        VOManager.Instance.BarkEvent(bark);
    }

    public void OnPistolKill()
    {
        profile.OnPistolKill();
    }

    public void OnSniperKill()
    {
        profile.OnSniperKill();
    }

    public void OnRPGKill()
    {
        profile.OnRPGKill();
    }	

    public void OnJoinGame()
    {
        profile.OnJoinGame();
    }

    public void OnRoundEnded()
    {
        profile.OnRoundEnded();
    }

    public void ResetData()
    {
        profile.ResetData();
    }

    public void OnHostGame()
    {
        profile.OnHostGame();
    }

    public void OnNewSPGame()
    {
    }

    /// <summary>
    /// onlyPlayerPrefs is passed only to the profile; missions always reload in full.
    /// </summary>
    public void LoadData(bool onlyPlayerPrefs)
    {
        profile.LoadData(onlyPlayerPrefs);
        missions.LoadMissions();
    }

    public void SaveData()
    {
        profile.SaveData();
    }

    static public void UnlockAchievement(string name)
    {
    }

    /// <summary>
    /// Simulated login: a fixed real-time wait, then the profile loads under the given name. The
    /// online flag is applied to OnlineGame; idnetLogin and register have no effect.
    /// </summary>
    public IEnumerator RequestRegisterData(string username, bool idnetLogin, bool autologin, bool register, bool online)
    {
        // Cancels coroutines running on this component, including an earlier request that is still
        // waiting.
        if (waitingForServer)
        {
            StopAllCoroutines();
        }

        // The old profile data is cleared before the wait, so nothing from a previous login
        // survives.
        ResetData();

        waitingForServer = true;
        serverRequestType = "Register";
        autologinCheck = autologin;
        OnlineGame = online;
        // Realtime, so the wait runs even while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(1.1f);
        profile.PlayerName = username;
        LoadData(false);
        isLoggedIn = true;
        serverResponse = "Success";
        waitingForServer = false;
        autologinCheck = false;
    }

    public void LogOut()
    {
        // Logging out while not logged in does nothing.
        if (isLoggedIn)
        {
            ResetData();
            isLoggedIn = false;
            profile.PlayerName = string.Empty;
        }
    }

    float achievementPopupTime = 0;

    void OnGUI()
    {
        // The counter only decreases here and nothing reads it in this class.
        if (achievementPopupTime > 0)
        {
            achievementPopupTime -= Time.deltaTime;
        }

        // While the flag is set, the screen is covered in black with a red label. The color is
        // reset to white so later GUI calls are not tinted.
        if (TimeProtection.isSpeedHackDetected)
        {
            GUI.color = Color.black;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTex);
            GUI.color = Color.red;
            GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "Hack detected");
            GUI.color = Color.white;
        }
    }
}
