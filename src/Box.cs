/*
 * A pickup box that reacts when the "Player"-tagged collider enters its trigger. It starts fading
 * its sprite out and disables its BoxCollider2D, so later entries no longer register. It then
 * either reports collection to the LevelFinisher on "LevelFinisher", or plays a sound, spawns the
 * "Diamonds" resource at its position and credits 3 to 5 gems to the LevelControllerLate on
 * "Canvas".
 */
using UnityEngine;

public class Box : MonoBehaviour {
    private bool fadeOutFlag;
    public bool finishTrigger;

    // Use this for initialization
    void Start () {
        fadeOutFlag = false;
    }
	
    void FixedUpdate()
    {
        if (fadeOutFlag == true)
        {
            // Lerps toward transparent white by Time.deltaTime each physics step, so alpha shrinks
            // geometrically (0.02 steps: 1, 0.98, 0.9604…) without reaching zero; the object
            // itself stays.
            gameObject.GetComponent<SpriteRenderer>().color = Color.Lerp(gameObject.GetComponent<SpriteRenderer>().color, new Color(1, 1, 1, 0), Time.deltaTime);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("STAY");
        if (other.gameObject.tag == "Player")
        {
            fadeOutFlag = true;

            if (finishTrigger == true)
            {
                GameObject.Find("LevelFinisher").GetComponent<LevelFinisher>().Collect();
            }
            else
            {
                if (GameObject.Find("S&M") != null)
                {
                    GameObject.Find("S&M").transform.GetChild(1).GetComponent<SoundManager>().PlaySound(2);
                }

                Transform diamonds = Instantiate(Resources.Load<Transform>("Diamonds"));
                diamonds.transform.position = transform.position;

                // Random.Range with int arguments excludes the upper bound, so diamondCount is 3,
                // 4 or 5; each pass awards one gem, and the gem icon animation fires only on the
                // first.
                int diamondCount = Random.Range(3, 6);
                for(int i = 0; i < diamondCount; i++)
                {
                    if(i == 0)
                    {
                        GameObject.Find("GemIcon").GetComponent<Animator>().SetTrigger("Anim");
                    }
                    GameObject.Find("Canvas").GetComponent<LevelControllerLate>().EarnGem();
                }

            }
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
        }
    }
}
