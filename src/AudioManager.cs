using UnityEngine;

/// <summary>
/// Plays the game's sound effects through the AudioSource on its own GameObject.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioManager : SingletonBehaviour<AudioManager> {
	public AudioClip[] traderSounds;
	public AudioClip[] heroSounds;
	public AudioClip[] questSounds;
	public AudioClip[] cashSounds;

	/// <summary>
	/// Plays one of the clips, picked at random.
	/// </summary>
	public void PlayRandomSound(AudioClip[] clips) {
		GetComponent<AudioSource>().PlayOneShot(RandomUtils.Choose(clips));
	}
}
