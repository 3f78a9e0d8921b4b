/*
 * Toggles pause on the Pause button. Pausing stops all audio, shows the pause background and sets
 * the time scale to zero. A looping size tween runs on unscaled time, so the pause text keeps
 * pulsing while paused.
 */
using UnityEngine;
using DG.Tweening;

public class PauseBehavior : MonoBehaviour
{
    public GameObject pauseBackground;
    public GameObject pauseText;

    private bool lastPressed;
    private bool paused;
    float lastTimeScale = 1;
    // Start is called before the first frame update
    void Start()
    {
        StartAnimation();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Pause") && !lastPressed)
        {
            lastPressed = true;
            paused = !paused;

            AudioListener.pause = paused;
            pauseBackground.SetActive(paused);
            if (paused)
            {
                // Saved so that unpausing restores the BPM-based scale rather than 1.
                lastTimeScale = Time.timeScale;
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = lastTimeScale;
            }
        }
        else if (!Input.GetButtonDown("Pause"))
        {
            lastPressed = false;
        }
    }

    public void StartAnimation()
    {
        pauseText.GetComponent<RectTransform>().DOSizeDelta(new Vector2(400, 200), 0.5f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
    }

    public void StopAnimation()
    {
        DOTween.Kill(pauseText.GetComponent<RectTransform>());
    }
}
