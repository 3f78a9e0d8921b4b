/*
 * Counts beatsLeft down at 2 per scaled second once a handler is reachable. It shows the count
 * rounded up and drains the progress bar. At 0.15 beats it calls Finish, once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TimerBehavior : MonoBehaviour
{
    public Image progressObject;
    public Image borderObject;
    public TextMeshProUGUI beatsLeftText;
    public float beatsLeft;
    private float maxBeatsLeft;
    private MicrogameGetterBehavior microgameGetterBehavior;
    private bool finished;

    // Start is called before the first frame update
    void Start()
    {
        microgameGetterBehavior = GetComponent<MicrogameGetterBehavior>();
        maxBeatsLeft = beatsLeft;
    }

    // Update is called once per frame
    void Update()
    {
        if (microgameGetterBehavior.microgameHandlerBehavior)
        {
            beatsLeft -= Time.deltaTime * 2;

            // Rounds up, so 3.2 beats shows 4.
            beatsLeftText.text = Mathf.Ceil(beatsLeft).ToString();

            // Worked example with 8 starting beats: 8 gives a fill of 0.956, and the bar is empty
            // at 0.35 beats.
            progressObject.fillAmount = (beatsLeft - 0.35f) / maxBeatsLeft;
            if (!finished && microgameGetterBehavior.microgameHandlerBehavior && beatsLeft <= 0.15f)
            {
                finished = true;
                microgameGetterBehavior.microgameHandlerBehavior.Finish();
            }
        }
    }
}
