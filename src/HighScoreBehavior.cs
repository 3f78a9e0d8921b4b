/*
 * Records and shows the best microgame number reached, saving the current number under "highScore"
 * when it exceeds the stored value.
 */
using TMPro;
using UnityEngine;

public class HighScoreBehavior : MonoBehaviour
{
    public int place = 1;
    MicrogameGetterBehavior microgameGetterBehavior;
    private TextMeshProUGUI text;

    bool behaviorLoaded;
    void Update()
    {
        // Retried every frame because the getter fills in its handler in its own Start, which may
        // run after this component's first Update. The flag makes the save happen once.
        if (!behaviorLoaded)
        {
            microgameGetterBehavior = GetComponent<MicrogameGetterBehavior>();
            text = GetComponent<TextMeshProUGUI>();
            if (microgameGetterBehavior.microgameHandlerBehavior)
            {
                int num = SaveManager.Get("highScore", 0);

                if (microgameGetterBehavior.microgameHandlerBehavior.microgameNumber > num)
                {
                    num = microgameGetterBehavior.microgameHandlerBehavior.microgameNumber;
                    SaveManager.Set("highScore", num);
                }
                text.text = num.ToString();
                behaviorLoaded = true;
            }
        }
    }
}
