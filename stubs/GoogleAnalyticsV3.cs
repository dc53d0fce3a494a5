// Stand-in for Google's analytics plugin for Unity (GoogleAnalyticsV3, on the object "GAv3"):
// written for this project from its callers. It records the screens logged; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public readonly List<string> screens = new List<string>();

    public void LogScreen(string title)
    {
        screens.Add(title);
        Debug.Log("Analytics screen: " + title);
    }
}
