/*
 * Plays clips from sounds by index on this object's AudioSource, stopping the current clip first;
 * FixedUpdate enables playback only while the PlayerPrefs "Sound" value is 1.
 */
using UnityEngine;


public class SoundManager : MonoBehaviour {

	public AudioClip[] sounds;
	public bool isSoundActive;
	// Use this for initialization
	void Start () {
	}
	
	public void PlaySound (int soundId) {
		if (isSoundActive == true)
		{
			GetComponent<AudioSource>().Stop();
			GetComponent<AudioSource>().clip = sounds[soundId];
			GetComponent<AudioSource>().Play();
		}
	}
	
	void FixedUpdate () {
		if(PlayerPrefs.GetInt("Sound") == 1)
			isSoundActive = true;
		else
			isSoundActive = false;
	}
}
