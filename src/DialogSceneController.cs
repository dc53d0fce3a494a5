/*
 * Sets up the dialog scene from the "lastSubmittedLevel" value saved in PlayerPrefs. It logs the
 * screen through the analytics component on "GAv3". It activates only the dialogPacks entry at
 * that index and sets startFlag on one speaker's DialogController, so that speaker talks once it
 * reaches its spot. OpenScene is called by a DialogController on the "_" marker; it loads the next
 * level through the LoadingScreen, or returns to the menu after index 7.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogSceneController : MonoBehaviour {
    public GameObject[] dialogPacks;
    public int dialogIndex;
    public int lastSubmittedLevel;

    public GoogleAnalyticsV3 googleAnalytics;

    // Use this for initialization
    void Start () {
        googleAnalytics = GameObject.Find("GAv3").GetComponent<GoogleAnalyticsV3>();
        googleAnalytics.LogScreen("Dialog Scene");

        // GetInt returns 0 when the key is absent, so a fresh install shows pack 0; the value must
        // be a valid index into dialogPacks.
        lastSubmittedLevel = PlayerPrefs.GetInt("lastSubmittedLevel");

        #region NORMAL
        dialogIndex = lastSubmittedLevel;

        // Every pack is deactivated first so only the chosen one stays visible.
        for (int i = 0; i < dialogPacks.Length; i++)
        {
            dialogPacks[i].SetActive(false);
        }

        dialogPacks[dialogIndex].SetActive(true);
        #endregion

        #region Start Dialog
        // Runs after the chosen pack is activated because GameObject.Find skips inactive objects;
        // indexes above 7 set no start flag.
        switch (dialogIndex)
        {
            case 0:
                GameObject.Find("Dede").GetComponent<DialogController>().startFlag = true;
                break;
            case 1:
                GameObject.Find("KelOglan").GetComponent<DialogController>().startFlag = true;
                break;
            case 2:
                GameObject.Find("KelOglan").GetComponent<DialogController>().startFlag = true;
                break;
            case 3:
                GameObject.Find("Balkız").GetComponent<DialogController>().startFlag = true;
                break;
            case 4:
                GameObject.Find("Kara").GetComponent<DialogController>().startFlag = true;
                break;
            case 5:
                GameObject.Find("KelOglan").GetComponent<DialogController>().startFlag = true;
                break;
            case 6:
                GameObject.Find("Prenses").GetComponent<DialogController>().startFlag = true;
                    break;
            case 7:
                GameObject.Find("KelOglan").GetComponent<DialogController>().startFlag = true;
                break;
            default:
                break;
        }
        #endregion

    }

    public void Back()
    {
        if (GameObject.Find("S&M") != null)
        {
            GameObject.Find("S&M").transform.GetChild(1).GetComponent<SoundManager>().PlaySound(0);
        }

        // Loads directly, without the LoadingScreen used by OpenScene.
        Application.LoadLevel("Main Menu");
    }

    public void OpenScene()
    {
        if (GameObject.Find("S&M") != null)
        {
            GameObject.Find("S&M").transform.GetChild(1).GetComponent<SoundManager>().PlaySound(0);
        }

        // Index 7 is the last: the saved value resets to 0 and play returns to the menu; otherwise
        // level n+1 loads, e.g. 3 loads "level 4".
        if (lastSubmittedLevel == 7)
        {
            PlayerPrefs.SetInt("lastSubmittedLevel", 0);
            GameObject.Find("LoadingCanvas").GetComponent<LoadingScreen>().LoadScene("Main Menu");
        }
        else
        {
            GameObject.Find("LoadingCanvas").GetComponent<LoadingScreen>().LoadScene("level " + (lastSubmittedLevel + 1));
        }
    }

    // Update is called once per frame
    void Update () {
	
	}
}
