/// <summary>
/// Music MusicController can be queued to; enemies queue Combat on sight.
/// </summary>
public enum MusicQueue {
	None,
	Combat
}
