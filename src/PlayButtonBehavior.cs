/*
 * Loads the scene named in the inspector when the button is clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayButtonBehavior : MonoBehaviour
{
    public string microgameMainScene;

    public void OnClick()
    {
        SceneManager.LoadScene(microgameMainScene);
    }
}
