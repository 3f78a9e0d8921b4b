using UnityEngine;

public class QuitButtonBehavior : MonoBehaviour
{
    private MicrogameGetterBehavior microgameGetterBehavior;
    public string titleScreenScene;

    // Start is called before the first frame update
    void Start()
    {
        microgameGetterBehavior = GetComponent<MicrogameGetterBehavior>();
    }

    /// <summary>
    /// Application.Quit is ignored when running inside the Unity editor.
    /// </summary>
    public void OnClick()
    {
        Application.Quit();
    }
}
