/*
 * Moves a character between two points, driven by the value of positionIndex. At 1 it fades the
 * background in and moves the character to targetPoint, then switches to 2 and shows the
 * character's first child. At 3 it hides that child, fades the background out and moves the
 * character back to firstPoint. The exit button and Back both switch to 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuideManager : MonoBehaviour
{
    #region PublicVars
    public SpriteRenderer BG;
    public GameObject Char;
    public float speed;
    public Transform targetPoint;
    public Transform firstPoint;
    public Button exitButton;
    public int positionIndex = 0;
    #endregion

    #region MonoBehaviour

    // Use this for initialization
    void Start()
    {
        // The child stays hidden until the character reaches targetPoint.
        Char.transform.GetChild(0).gameObject.SetActive(false);

        exitButton.onClick.AddListener(() =>
        {
            Back();
        });
    }

    /// <summary>
    /// Waits two seconds, then starts the return movement by switching to state 3.
    /// </summary>
    IEnumerator OpenDelay()
    {
        yield return new WaitForSeconds(2f);
        positionIndex = 3;
    }

    // Update is called once per frame
    void Update()
    {
        if (positionIndex == 1)
        {
            // Lerp by Time.deltaTime closes a fraction of the remaining gap each frame, so the
            // alpha eases towards 1 and slows near the end.
            BG.color = Color.Lerp(BG.color, new Color(1f, 1f, 1f, 1f), Time.deltaTime);
            Char.transform.position = Vector3.MoveTowards(Char.transform.position, targetPoint.transform.position, Time.deltaTime * speed);
            // Within 0.2 units the approach ends; state 2 matches no branch, so the character then
            // stays put.
            if (Vector3.Distance(Char.transform.position, targetPoint.transform.position) < 0.2f)
            {
                positionIndex = 2;
                Char.transform.GetChild(0).gameObject.SetActive(true);
            }
        }
        else if (positionIndex == 3)
        {
            Char.transform.GetChild(0).gameObject.SetActive(false);
            BG.color = Color.Lerp(BG.color, new Color(1f, 1f, 1f, 0f), Time.deltaTime);
            Char.transform.position = Vector3.MoveTowards(Char.transform.position, firstPoint.position, Time.deltaTime * speed);
            // Reaching firstPoint changes no state, so state 3 keeps running every frame.
            if (Vector3.Distance(Char.transform.position, firstPoint.transform.position) < 0.2f)
            {
            }
        }
    }
    #endregion

    #region PublicMethods

    public void Back()
    {
        positionIndex = 3;
    }
    #endregion
}
