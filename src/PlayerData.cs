/*
 * Holds the player name, credits, progress and sound setting in one static cPlayerData instance.
 * It stores them in PlayerPrefs under keys built from a shared prefix. PlayerData's static
 * wrappers forward to that instance. Values stay in memory until SaveToPrefs writes them, and
 * LoadFromPrefs reads them back only when the marker key exists.
 */
using UnityEngine;

// Persistency data.
class PlayerData
{
  public class cPlayerData
  {
    public string	m_strPlayerName;
		public int		m_nCredits;
    public int		m_nProgress;
    /// <summary>
    /// Sound flag kept as an int for PlayerPrefs; IsSoundEnabled treats any positive value as on.
    /// </summary>
    public int    m_bEnableSound;

		public cPlayerData()
		{
			Init();
		}

		public void Init()
		{
      m_strPlayerName = string.Empty;
			m_nCredits = 0;
      m_nProgress = 0;
      m_bEnableSound = 1;
		}

    /// <summary>
    /// Serves both as the marker key, which is set to 1 on save, and as the prefix that the other
    /// keys join with '$'.
    /// </summary>
    private string m_strDataPrefs = "MaskedShooters";

    public void SaveToPrefs()
    {
      // Deleting first means the marker and every field are rewritten together.
      ClearPrefs();

      PlayerPrefs.SetInt(m_strDataPrefs, 1);
      PlayerPrefs.SetString(m_strDataPrefs + "$PlayerName", m_strPlayerName);
      PlayerPrefs.SetInt(m_strDataPrefs + "$credits", m_nCredits);
      PlayerPrefs.SetInt(m_strDataPrefs + "$progress", m_nProgress);
      PlayerPrefs.SetInt(m_strDataPrefs + "$sound", m_bEnableSound);
    }

    public void LoadFromPrefs()
    {
      // Without the marker nothing is read, and the in-memory fields keep their current values.
      if (PlayerPrefs.HasKey(m_strDataPrefs)) {
          m_strPlayerName = PlayerPrefs.GetString(m_strDataPrefs + "$PlayerName");
          m_nCredits = PlayerPrefs.GetInt(m_strDataPrefs + "$credits");
          m_nProgress = PlayerPrefs.GetInt(m_strDataPrefs + "$progress");
          m_bEnableSound = PlayerPrefs.GetInt(m_strDataPrefs + "$sound");
      }
    }

    public void ClearPrefs()
    {
      // Field keys are removed only when the marker key exists.
      if (PlayerPrefs.HasKey(m_strDataPrefs)) {
        PlayerPrefs.DeleteKey(m_strDataPrefs);
        PlayerPrefs.DeleteKey(m_strDataPrefs + "$PlayerName");
        PlayerPrefs.DeleteKey(m_strDataPrefs + "$credits");
        PlayerPrefs.DeleteKey(m_strDataPrefs + "$progress");
        PlayerPrefs.DeleteKey(m_strDataPrefs + "$sound");
      }
    }
  }

  public static cPlayerData Instance = new cPlayerData();

  public static void SaveToPrefs() {
    Instance.SaveToPrefs();
  }

  public static void LoadFromPrefs() {
    Instance.LoadFromPrefs();
  }

  public static void ClearPrefs() {
    Instance.ClearPrefs();
    // Also resets the in-memory fields to the Init defaults, with sound on.
    Instance.Init();
  }

  public static string GetPlayerName() {
    return Instance.m_strPlayerName;
  }

  public static void SetPlayerName( string name ) {
    Instance.m_strPlayerName = name;
  }

  public static void EnableSound( bool enable ) {
    Instance.m_bEnableSound = enable ? 1 : 0;
  }

  public static bool IsSoundEnabled() {
    return Instance.m_bEnableSound > 0;
  }

  public static int GetProgress() {
    return Instance.m_nProgress;
  }

  public static void SetProgress( int progress ) {
    Instance.m_nProgress = progress;
  }

  public static void AddProgress( int progress ) {
    Instance.m_nProgress += progress;
  }

}
