/*
 * Slides its object toward truePosition and, on arrival, optionally starts a dialog. Each Message
 * call runs a coroutine that shows messageBox and writes messageTexts[messageIndex] into the box's
 * first child Text. Before writing, it reads three markers from the entry: "*" chains straight
 * into the next entry, "_" opens the next scene through the DialogSceneController on "Main
 * Camera", and the text after "/" names an object that gets a "Message" call when the box closes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DialogController : MonoBehaviour {
    public float speed;
    public Transform truePosition;
    public bool activationFlag;
    public GameObject messageBox;
    public string[] messageTexts;
    public int messageIndex;
    public bool startFlag;

    // Use this for initialization
    void Start ()
    {
        activationFlag = false;
    }

    public void Message()
    {
        StartCoroutine(SetMessageBox());
    }

    IEnumerator SetMessageBox()
    {
        messageBox.SetActive(true);
        messageBox.transform.GetChild(0).GetComponent<Text>().text = string.Empty;

        string currentMessage = messageTexts[messageIndex];

        bool isLoop = false;
        for(int i = 0; i < currentMessage.Length; i++)
        {
            if(currentMessage.Substring(i,1) == "*")
            {
                isLoop = true;
                break;
            }
        }
        // Each marker is stripped once its presence is noted, so none of them appear in the box.
        currentMessage = currentMessage.Replace("*", string.Empty);


        bool openLock = false;
        for (int i = 0; i < currentMessage.Length; i++)
        {
            if (currentMessage.Substring(i, 1) == "_")
            {
                openLock = true;
                break;
            }
        }
        currentMessage = currentMessage.Replace("_", string.Empty);

        bool sendMessage = false;
        for(int i = 0; i< currentMessage.Length; i++)
        {
            if(currentMessage.Substring(i,1) == "/")
            {
                sendMessage = true;
                break;
            }
        }

        string target = string.Empty;
        if(sendMessage == true)
        {
            // Only the segment between the first and second "/" is taken; e.g. "Hello/Door" gives
            // target "Door" and shown text "Hello".
            target = currentMessage.Split('/')[1];
        }

        currentMessage = currentMessage.Split('/')[0];

        // The index advances before the wait but stops at the last entry, so further calls repeat
        // that entry.
        if (messageIndex < messageTexts.Length - 1)
            messageIndex++;

        // All characters are appended within the same frame, so the full text appears at once.
        for (int i = 0; i < currentMessage.Length; i++)
        {
            messageBox.transform.GetChild(0).GetComponent<Text>().text += currentMessage.Substring(i, 1);
        }



        // Hold time grows with length: a 40-character message stays 1.5 + 40 × 0.05 = 3.5 seconds.
        yield return new WaitForSeconds(1.5f + (currentMessage.Length*0.05f));

        CloseMessageBox(isLoop,target);
        

        Debug.Log("Finish");

        // OpenLock runs after CloseMessageBox, so if "*" chained another message, the scene change
        // starts while that message is showing.
        if(openLock == true)
        {
            OpenLock();
        }

    }

    private void OpenLock()
    {
        GameObject.Find("Main Camera").GetComponent<DialogSceneController>().OpenScene();
    }

    /// <summary>
    /// Without "*" it notifies the target, if any, and hides the box; with "*" the box stays up,
    /// the next entry starts, and the target is not notified.
    /// </summary>
    private void CloseMessageBox(bool isLoop, string target = "")
    {
        if (isLoop == false)
        {
            if (target != string.Empty)
            {
                // SendMessage calls a method named "Message" on the named object's components; a
                // DialogController there would start its own message.
                GameObject.Find(target).SendMessage("Message");
            }

            messageBox.SetActive(false);
        }
        else
        {
            StartCoroutine(SetMessageBox());
        }

        
    }
	
	// Update is called once per frame
	void LateUpdate ()
    {
		if(activationFlag == false)
        {
            transform.position = Vector3.MoveTowards(transform.position, truePosition.position, Time.deltaTime * speed);

            // Setting activationFlag makes arrival fire once and stops further movement; Message
            // runs only if startFlag is already set at that moment.
            if(Vector3.Distance(transform.position, truePosition.position) < 0.1f)
            {
                activationFlag = true;

                if (startFlag == true)
                {
                    Message();
                }
            }
        }
	}
}
