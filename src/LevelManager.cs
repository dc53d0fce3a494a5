/*
 * Builds and unlocks a level-select list, in edit mode as well as play. Setting createNewButtons
 * rebuilds the buttons under contentPanel from the levelButton prefab and wires each one to load
 * its scene. Every frame, buttons up to the saved lastSubmittedLevel are then made interactable.
 * That PlayerPrefs key is the one LevelEndPoint writes when a level is finished.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]

public class LevelManager : MonoBehaviour {

    public int levelCount;
    public GameObject levelButton;
    public GameObject contentPanel;
    public int lastSubmittedLevel;
    public bool createNewButtons;

    // Use this for initialization
    void Start () {
		
	}
    public void OpenScene(string levelName)
    {
        Application.LoadLevel(levelName);
        Debug.Log(levelName);
    }
    public void Hi()
    {
    }
    private void CheckLevelLock()
    {
        lastSubmittedLevel = PlayerPrefs.GetInt("lastSubmittedLevel");
        for(int i =0;i< contentPanel.transform.childCount; i++)
        {
            
            // Child 0 is skipped here. With lastSubmittedLevel 2, children 1 and 2, labelled
            // Level2 and Level3, become interactable. Nothing here turns a button back off.
            if(i>0 && i <= lastSubmittedLevel)
            {
                contentPanel.transform.GetChild(i).GetComponent<Button>().interactable = true;
            }
            
        }
        
    }
    // Update is called once per frame
    void Update () {
        if (createNewButtons)
        {
            // Walks backwards so DestroyImmediate does not shift indices still to be visited, and
            // keeps child 0.
            for (int i = contentPanel.transform.childCount - 1; i >= 0; i--)
            {
                if (i > 0)
                {
                    DestroyImmediate(contentPanel.transform.GetChild(i).gameObject);
                }
            }
        
            Debug.Log(contentPanel.transform.childCount);
            if (levelCount > 0)
            {
                for (int i = 0; i < levelCount; i++)
                {
                    var newButton = Instantiate(levelButton);
                    newButton.transform.SetParent(contentPanel.transform);
                    newButton.transform.localScale = Vector3.one;
                
                }
            }
            for (int i = 0; i < contentPanel.transform.childCount; i++)
            {
                contentPanel.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = "Level" + (i + 1);
                Button btn = contentPanel.transform.GetChild(i).GetComponent<Button>();
                // A fresh copy each pass lets every listener capture its own number: button i
                // opens "level " + (i + 1).
                int levelNumber = i + 1;
                btn.onClick.AddListener(() => OpenScene("level " + levelNumber));
            }
            createNewButtons = false;
        }
        

        CheckLevelLock();
    }
}
