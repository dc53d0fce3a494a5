/*
 * On start it fires the Animator's "Splash" trigger. Two coroutines run side by side: one replays
 * the AudioSource at 0.1, 0.6 and 0.9 seconds, and the other loads scene index 1 after 2.3
 * seconds.
 */
using System.Collections;

using UnityEngine;


public class Splash : MonoBehaviour
{
	public AudioClip Bubble;
	private bool SplashFlag;
	// Use this for initialization
	void Start()
	{
		GetComponent<Animator>().SetTrigger("Splash");
		StartCoroutine(SoundDelays());
		StartCoroutine(Delay());
	}

	private IEnumerator SoundDelays()
	{
		yield return new WaitForSeconds(0.1f);
		GetComponent<AudioSource>().Play();
		yield return new WaitForSeconds(0.5f);
		GetComponent<AudioSource>().Play();
		yield return new WaitForSeconds(0.3f);
		GetComponent<AudioSource>().Play();
	}
	private IEnumerator Delay()
	{
		yield return new WaitForSeconds(2.3f);
		Application.LoadLevel(1);
	}
}
