/*
 * On click, shows the handler's game over overlay and tweens its fadeAlpha to 1 over 0.15 seconds.
 * Update then waits out the same 0.15 seconds and calls StartHandling to begin a new run, which
 * fades the overlay back out. Without a handler, the click does nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RetryButtonBehavior : MonoBehaviour
{
    private MicrogameGetterBehavior microgameGetterBehavior;
    public string mainScene;
    private bool startCounting;
    private float timeToWait = 0.15f;

    // Start is called before the first frame update
    void Start()
    {
        microgameGetterBehavior = GetComponent<MicrogameGetterBehavior>();
    }

    void Update()
    {
        if (startCounting)
        {
            timeToWait -= Time.deltaTime;
        }

        // Resetting the wait lets a later click count down again. The time scale is 1 on the game
        // over screen, so this is 0.15 real seconds.
        if (timeToWait <= 0)
        {
            startCounting = false;
            timeToWait = 0.15f;
            microgameGetterBehavior.microgameHandlerBehavior.StartHandling();
        }
    }

    public void OnClick()
    {
        if (microgameGetterBehavior.microgameHandlerBehavior)
        {
            startCounting = true;
            microgameGetterBehavior.microgameHandlerBehavior.gameOverFade.gameObject.SetActive(true);
            DOTween.To(() => microgameGetterBehavior.microgameHandlerBehavior.fadeAlpha, x => microgameGetterBehavior.microgameHandlerBehavior.fadeAlpha = x, 1f, 0.15f);
        }
    }
}
