using UnityEngine;

/// <summary>
/// Gains a static instance handle from Singleton and adds no behaviour.
/// </summary>
public class SoundAndMusic : Singleton<SoundAndMusic> {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
