using UnityEngine;

/// <summary>
/// Whether this player has played before, kept in PlayerPrefs "isplay" so it lasts between launches;
/// MenuEvent clears it on quit.
/// </summary>
public class Global {

	public static Global instance = new Global();

	public bool isPlay() {
		return PlayerPrefs.GetInt("isplay", 0) == 1;
	}

	public void setHasPlay() {
		PlayerPrefs.SetInt("isplay", 1);
	}
}
