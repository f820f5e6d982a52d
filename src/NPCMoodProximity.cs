using UnityEngine;

/// <summary>
/// Mood of the NPCs near an enemy; only switched on and off here.
/// </summary>
public class NPCMoodProximity : MonoBehaviour {
}
