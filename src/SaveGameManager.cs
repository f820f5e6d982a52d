using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The save data that the scripts read and record.
/// </summary>
public class SaveGameManager : MonoBehaviour {
	public static SaveGameManager instance;
	public static bool fpsEnabled;
	public DrawnBelowData drawnBelowData = new DrawnBelowData();
	public bool DLCneedsToSave;

	void Awake() {
		instance = this;
	}
}

[System.Serializable]
public class DrawnBelowData {
	public List<string> completedPuzzles = new List<string>();
}
