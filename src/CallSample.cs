/*
 * Turns the Q, W, E and R key presses into Call(1) to Call(4) on the GuideSystem found on the
 * object named Canvas.
 */
using UnityEngine;

public class CallSample : MonoBehaviour
{
    #region MonoBehaviour
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Because of the else-if chain, if several of these keys go down in the same frame only
        // the first listed is handled.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            GameObject.Find("Canvas").GetComponent<GuideSystem>().Call(1);
        }
        else if (Input.GetKeyDown(KeyCode.W))
        {
            GameObject.Find("Canvas").GetComponent<GuideSystem>().Call(2);
        }
        else if (Input.GetKeyDown(KeyCode.E))
        {
            GameObject.Find("Canvas").GetComponent<GuideSystem>().Call(3);
        }
        else if (Input.GetKeyDown(KeyCode.R))
        {
            GameObject.Find("Canvas").GetComponent<GuideSystem>().Call(4);
        }
    }
    #endregion
}
