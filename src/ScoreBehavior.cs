/*
 * Shows the handler's microgame number as text. It retries each frame until a handler is
 * reachable, then writes the number once.
 */
using UnityEngine;
using TMPro;

public class ScoreBehavior : MonoBehaviour
{
    private MicrogameGetterBehavior microgameGetterBehavior;
    private TextMeshProUGUI text;
    private bool behaviorLoaded;

    // Update is called once per frame
    void Update()
    {
        if (!behaviorLoaded)
        {
            microgameGetterBehavior = GetComponent<MicrogameGetterBehavior>();
            text = GetComponent<TextMeshProUGUI>();
            if (microgameGetterBehavior.microgameHandlerBehavior)
            {
                text.text = microgameGetterBehavior.microgameHandlerBehavior.microgameNumber.ToString();
                behaviorLoaded = true;
            }
        }
    }
}
