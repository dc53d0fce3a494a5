using UnityEngine;

/// <summary>
/// The second sound player, on child 2 of "S&M"; plays its sounds as SoundManager does.
/// </summary>
public class OtherSounds : SoundManager {
}
