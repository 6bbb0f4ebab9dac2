/*
 * Keeps the last-awoken instance in a static field that UpdateSettings needs set, then plays or
 * stops its music source by the stored setting; Start applies this once, and IsSoundOn reads the
 * sound setting.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public static SoundManager sharedManager;
	public AudioSource audioSouceButton;
	public AudioSource audioSourceMusic;

	void Awake () {
		sharedManager = this;
	}

	void Start () {
		UpdateSettings ();
	}

	public static bool IsSoundOn () {
		return !GameData.getSharedGamedata ().isSoundOff;
	}

	/// <summary>
	/// Plays or stops the music by the stored setting.
	/// </summary>
	public static void UpdateSettings () {
		if (GameData.getSharedGamedata ().isMusicOff)
			sharedManager.audioSourceMusic.Stop ();
		else
			sharedManager.audioSourceMusic.Play ();
	}
}
