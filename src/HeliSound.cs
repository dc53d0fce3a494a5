using UnityEngine;

public class HeliSound : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Silences this source in every scene except "level 6".
        if(Application.loadedLevelName != "level 6")
        {
            GetComponent<AudioSource>().volume = 0;
        }
    }
}
