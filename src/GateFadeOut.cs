using UnityEngine;

/// <summary>
/// Once destroyFlag is set, removes the gate's BoxCollider2D, clears hasKey on the MouseController
/// of "Player1" if destroyKey is set, and fades the sprite toward transparent white.
/// </summary>
public class GateFadeOut : MonoBehaviour {
    public bool destroyFlag;
    public bool destroyKey;

	// Use this for initialization
	void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {

        if (destroyFlag)
        {
            if (GetComponent<BoxCollider2D>())
            {
                Destroy(GetComponent<BoxCollider2D>());
                if (destroyKey)
                {
                    GameObject.Find("Player1").GetComponent<MouseController>().hasKey = false;
                }
            }
            GetComponent<SpriteRenderer>().color = Color.Lerp(GetComponent<SpriteRenderer>().color, new Color(1, 1, 1, 0), Time.deltaTime);
        }
    }
}
