using UnityEngine;

/// <summary>
/// Whether the DLC is being played, and its current room.
/// </summary>
public class DLCManager : MonoBehaviour {
	public static DLCManager instance;
	public bool isDLC;
	public string currentRoom;

	void Awake() {
		instance = this;
	}
}
