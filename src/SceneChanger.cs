/*
 * Loads a scene by name only if it can be loaded, for example when it is in the build settings.
 * Otherwise it logs an error instead of calling LoadScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class SceneChanger : MonoBehaviour
{
    public void ChangeScene(string sceneName)
    {
        if (Application.CanStreamedLevelBeLoaded(sceneName))
        {
            SceneManager.LoadScene(sceneName);
        }
        else
        {
            Debug.LogError("Scene " + sceneName + " cannot be found! Make sure it's added to Build Settings.");
        }
    }
}
