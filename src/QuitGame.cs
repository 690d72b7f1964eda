/*
 * Quit closes the built application through Application.Quit, which the editor ignores.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class QuitGame : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }

}
