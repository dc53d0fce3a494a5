using UnityEngine;

/// <summary>
/// The loading screen on "LoadingCanvas"; loads the named scene.
/// </summary>
public class LoadingScreen : MonoBehaviour {

    public void LoadScene(string sceneName)
    {
        Application.LoadLevel(sceneName);
    }
}
