/*
 * Receives 2D trigger enter, exit and stay events and branches on a "Ground" or "Block" tag; the
 * branches hold no statements.
 */
using UnityEngine;

public class GroundChecker : MonoBehaviour {
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Ground")
        {

        }
        else if (other.gameObject.tag == "Block")
        {

        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Ground")
        {

        }
        else if (other.gameObject.tag == "Block")
        {

        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
    }
}
