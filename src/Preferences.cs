using UnityEngine;

/// <summary>
/// The stored progress: Level is the unlock counter "trackcounter" that LockInApps seeds and
/// Controller.gameWin raises by one a win.
/// </summary>
public class Preferences
{
	public static readonly Preferences Instance = new Preferences();

	public int Level
	{
		get { return PlayerPrefs.GetInt("trackcounter", 0); }
	}
}
