/*
 * Ends a level when a "Player"-tagged collider enters this trigger: it saves the level number
 * taken from the scene name and loads the dialog scene.
 */
using UnityEngine;
public class LevelEndPoint : MonoBehaviour
{
    public bool finishFlag;
	// Use this for initialization
	void Start () {
        finishFlag = false;
	}

    private void WinEvents()
    {
        var levelText = Application.loadedLevelName;
        // Needs scene names like "level 3": Split(' ')[1] gives "3", which is stored as 3.
        int levelNumber = int.Parse(levelText.Split(' ')[1]);
        PlayerPrefs.SetInt("lastSubmittedLevel", levelNumber);
        if (GameObject.Find("LoadingCanvas"))
        {
            GameObject.Find("LoadingCanvas").GetComponent<LoadingScreen>().LoadScene("DialogScene");
        }
        else
        {
            Application.LoadLevel("DialogScene");
        }
    }
	void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("STAY");
        if (other.gameObject.tag == "Player" && !finishFlag)
        {
            // Set before WinEvents so that any later entry skips it.
            finishFlag = true;
            WinEvents();
        }
    }

}
