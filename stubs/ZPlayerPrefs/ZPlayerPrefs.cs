// Stand-in for the ZPlayerPrefs encrypted-prefs library (not available here). It does no encryption:
// values are kept in UnityEngine.PlayerPrefs under the key as given, and the password and salt are
// placeholders that hide nothing.
using UnityEngine;

public static class ZPlayerPrefs
{
	public static void Initialize(string password, string salt)
	{
	}

	// Every value is plain here, so readPlain (take an unencrypted value) changes nothing.
	public static int GetInt(string key, int defaultValue = 0, bool readPlain = false)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
