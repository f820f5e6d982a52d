using UnityEngine;

/// <summary>
/// A cutscene of the level, played by the CutsceneController.
/// </summary>
public class Cutscene : MonoBehaviour {
}
