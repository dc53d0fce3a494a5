/*
 * A kill zone that fires when the "Player"-tagged object touches it, through either a trigger or a
 * solid collision. It calls setDamage on whichever of LevelControllerLate or LevelControllerAir is
 * attached to "Canvas", which starts that controller's game-over sequence.
 */
using UnityEngine;
using UnityEngine.UI;

public class Finisher : MonoBehaviour {

    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("STAY");
        if (other.gameObject.tag == "Player")
        {
            // Both checks run independently; the Component-to-bool conversion is false when the
            // component is missing.
            if (GameObject.Find("Canvas").GetComponent<LevelControllerLate>())
            {
                GameObject.Find("Canvas").GetComponent<LevelControllerLate>().setDamage(0);
            }

            if (GameObject.Find("Canvas").GetComponent<LevelControllerAir>())
            {
                GameObject.Find("Canvas").GetComponent<LevelControllerAir>().setDamage(0);
            }
        }
    }

    /// <summary>
    /// Same handling for non-trigger contacts, so the zone works whichever collider mode it uses.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other)
    {
        Debug.Log("STAY");
        if (other.gameObject.tag == "Player")
        {
            if (GameObject.Find("Canvas").GetComponent<LevelControllerLate>())
            {
                GameObject.Find("Canvas").GetComponent<LevelControllerLate>().setDamage(0);
            }

            if (GameObject.Find("Canvas").GetComponent<LevelControllerAir>())
            {
                GameObject.Find("Canvas").GetComponent<LevelControllerAir>().setDamage(0);
            }
        }
    }
}
