/*
 * Animates two labels through the intermission, one for the previous microgame number and one for
 * the current number, timed by the handler's intermissionBeatsLeft. Each tween runs only once,
 * guarded by its own flag. While more than 3 beats remain, the last label grows in and both texts
 * update; before that window opens, the last label is hidden. From 3 beats down, the last label
 * slides down, the current label slides into place, and at 1 beat the current label shrinks away.
 * For the first microgame, the slide is replaced by snapping both labels.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class MicrogameCounterBehavior : MonoBehaviour
{
    MicrogameGetterBehavior microgameGetterBehavior;
    bool startedTween;
    bool startedTweenSize;
    bool startedCurrentTween, startedCurrentTweenSize;
    public GameObject lastText, currentText;
    void Start()
    {
        microgameGetterBehavior = GetComponent<MicrogameGetterBehavior>();
    }
    void Update()
    {
        if (microgameGetterBehavior.microgameHandlerBehavior)
        {
            // This branch runs only with lives left; with no lives the else branch hides the last
            // label instead.
            if(microgameGetterBehavior.microgameHandlerBehavior.intermissionBeatsLeft <= 3 && microgameGetterBehavior.microgameHandlerBehavior.lives > 0)
            {
                if(!startedTween && microgameGetterBehavior.microgameHandlerBehavior.intermissionBeatsLeft <= 3 && microgameGetterBehavior.microgameHandlerBehavior.microgameNumber != 1)
                {
                    // Skipped for the first microgame, whose labels are snapped below rather than
                    // slid.
                    lastText.GetComponent<RectTransform>().DOAnchorPosY(-375, 0.3f).SetEase(Ease.OutQuad);
                    startedTween = true;
                }
                if(!startedCurrentTween && microgameGetterBehavior.microgameHandlerBehavior.intermissionBeatsLeft <= 2.7)
                {
                    if(microgameGetterBehavior.microgameHandlerBehavior.microgameNumber != 1)
                    {
                        currentText.GetComponent<RectTransform>().DOAnchorPosY(0, 0.3f).SetEase(Ease.OutQuad);
                        startedCurrentTween = true;
                    }
                    else
                    {
                        // No flag is set here, so for the first microgame the positions are
                        // reapplied on every frame from 2.7 beats down.
                        lastText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -375);
                        currentText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    }
                }
                if(!startedCurrentTweenSize && microgameGetterBehavior.microgameHandlerBehavior.intermissionBeatsLeft <= 1)
                {
                    // Shrinks the current number to nothing just before the next microgame starts.
                    currentText.GetComponent<RectTransform>().DOSizeDelta(new Vector2(0, 0), 0.15f).SetEase(Ease.OutQuad);
                    startedCurrentTweenSize = true;
                }
            }
            else
            {
                // The 0.05-beat gap below 4 keeps the last label hidden at the very start of the
                // intermission.
                if (microgameGetterBehavior.microgameHandlerBehavior.intermissionBeatsLeft <= 3.95 && microgameGetterBehavior.microgameHandlerBehavior.lives > 0)
                {
                    if (!startedTweenSize && microgameGetterBehavior.microgameHandlerBehavior.intermissionBeatsLeft <= 4)
                    {
                        lastText.GetComponent<RectTransform>().DOSizeDelta(new Vector2(200, 100), 0.15f).SetEase(Ease.OutQuad);
                        startedTweenSize = true;
                    }
                    // Shows the previous number clamped to 1-999, so the first microgame shows 1
                    // rather than 0.
                    lastText.GetComponent<TextMeshProUGUI>().text = Mathf.Clamp(microgameGetterBehavior.microgameHandlerBehavior.microgameNumber - 1, 1, 999).ToString();
                    currentText.GetComponent<TextMeshProUGUI>().text = microgameGetterBehavior.microgameHandlerBehavior.microgameNumber.ToString();
                }
                else
                {
                    lastText.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
                    lastText.GetComponent<TextMeshProUGUI>().text = "";
                }
            }

        }
    }
}
