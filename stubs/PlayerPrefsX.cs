// Stand-in for the PlayerPrefsX prefs helper script: GetInt reads PlayerPrefs.
using UnityEngine;

public static class PlayerPrefsX
{
	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}
}
