/*
 * Runs the game loop from one object that survives scene loads, alternating an Intermission scene
 * with shuffled microgame scenes. Update counts beats while no microgame is active, and uses that
 * count to time the result animation, the next-game cue, the load of the next microgame and the
 * move to GameOver. Microgames report through Win and Lose, which set the result and play a voice
 * line once. TimerBehavior calls Finish to end the microgame, take a life on a loss and reload the
 * intermission. Tempo is BPM, applied as time scale and pitch of BPM/120, and every fifth finish
 * brings a speed-up warning that raises it.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using System.Runtime.Serialization.Formatters.Binary;

public class MicrogameHandlerBehavior : MonoBehaviour
{

    /// <summary>
    /// Tempo in beats per minute. Time scale and pitch are set to BPM/120, so 120 is normal speed
    /// and 150 runs at 1.25x.
    /// </summary>
    public float BPM = 120;
    /// <summary>
    /// Awake copies this inspector value into maxLives, and StartHandling restores it from there at
    /// the start of each run.
    /// </summary>
    public int lives = 4;

    public AudioSource nextSource;
    public AudioSource loseSource;
    public AudioSource winSource;
    public AudioSource gameOverSource;
    public AudioSource voiceSource;
    public AudioSource speedUpSource;

    public GameObject transitionObject;
    public GameObject leftDoor;
    public GameObject rightDoor;
    public GameObject InstructionText;

    public Image gameOverFade;

    public AudioClip[] winClips;
    public AudioClip[] loseClips;

    public RuntimeAnimatorController winAnim;
    public RuntimeAnimatorController loseAnim;
    public RuntimeAnimatorController neutralAnim;

    private AudioSource audioSource;
    private GameObject microgameSettingsObject;

    /// <summary>
    /// Played in this order after Shuffle; once index passes the end it wraps to 0 and the array is
    /// shuffled again.
    /// </summary>
    public string[] microgameScenes;
    /// <summary>
    /// Result as of the last Win or Lose call. It is cleared when a microgame loads, then read by
    /// Finish and by the intermission animation.
    /// </summary>
    public bool won;
    public bool winPlayed;
    public bool losePlayed;

    public int maxLives;

    private bool microgameActive;
    /// <summary>
    /// Set once the next-game cue has played, so the cue plays only once per intermission.
    /// </summary>
    private bool reloadCancel;
    /// <summary>
    /// Pauses the intermission countdown from the moment a microgame loads until the new
    /// intermission sprite is found.
    /// </summary>
    private bool intermissionCountingDown = true;
    /// <summary>
    /// Counts finished microgames down to the next speed-up warning.
    /// </summary>
    private int microgamesUntilSpeedup = 5;

    private GameObject timer;
    private TimerBehavior timerBehaviorComponent;
    private MicrogameSettingsStorage microgameSettingsStorage;
    private GameObject intermissionSpriteObject;

    private Animator animator;

    private int index;

    /// <summary>
    /// Finish sets this to 8, so the result shows from 8 to 4 and the cue plays below 4. The next
    /// microgame loads at 0.075, or, with no lives left, GameOver loads at -4.5.
    /// </summary>
    public float intermissionBeatsLeft = 4;
    public int microgameNumber = 1;   // Start at 1
    private bool transitioningBack;
    private bool fadedIn;
    private bool gameOverLoaded;
    private float currentMicrogameInitalBeats = 8;

    /// <summary>
    /// Opacity for the gameOverFade overlay, tweened here and by the retry button.
    /// </summary>
    public float fadeAlpha;
    private string tempSTR;
    private bool warning;
    private float warningBeatsLeft;
    private bool speedUpPlayed;
    public GameObject speedUpText;

    /// <summary>
    /// Swaps each position in place with one picked at random from the whole array, using tempSTR
    /// as the swap slot.
    /// </summary>
    void Shuffle(string[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, array.Length);
            tempSTR = array[randomIndex];
            array[randomIndex] = array[i];
            array[i] = tempSTR;
        }
    }

    /// <summary>
    /// Runs on every scene load once StartHandling subscribes it. A microgame scene gets the doors
    /// opened, scaling the transition to 7 and sliding the doors to ±270. GameOver gets the overlay
    /// faded out over half a second.
    /// </summary>
    void TransitionIn(Scene scene, LoadSceneMode mode)
    {
        if (scene.name != "Intermission" && scene.name != "MainScene" && scene.name != "GameOver")
        {
            transitionObject.SetActive(true);
            transitionObject.GetComponent<RectTransform>().DOScale(new Vector3(7, 7, 7), 0.25f);
            leftDoor.GetComponent<RectTransform>().DOAnchorPosX(-270, 0.2f);
            rightDoor.GetComponent<RectTransform>().DOAnchorPosX(270, 0.2f);
        }

        if (scene.name == "GameOver")
        {
            DOTween.To(() => fadeAlpha, x => fadeAlpha = x, 0f, 0.5f);
        }
    }

    /// <summary>
    /// Reverses TransitionIn back to scale 1 and ±92 to close the doors. Update calls it once per
    /// microgame at half a beat left.
    /// </summary>
    void TransitionBack()
    {
        transitionObject.SetActive(true);
        transitionObject.GetComponent<RectTransform>().DOScale(new Vector3(1, 1, 1), 0.25f);
        leftDoor.GetComponent<RectTransform>().DOAnchorPosX(-92, 0.2f);
        rightDoor.GetComponent<RectTransform>().DOAnchorPosX(92, 0.2f);
    }

    void Awake()
    {
        // Keeps this object, its state and its audio sources alive across every scene load in the
        // run.
        DontDestroyOnLoad(gameObject);
        audioSource = GetComponent<AudioSource>();
        maxLives = lives;
        StartHandling();
    }

    public void StartHandling()
    {
        // Fades out the overlay quickly, since Retry leaves it at full opacity.
        DOTween.To(() => fadeAlpha, x => fadeAlpha = x, 0f, 0.15f);
        lives = maxLives;
        intermissionBeatsLeft = 4;
        reloadCancel = false;
        microgameNumber = 1;
        microgamesUntilSpeedup = 5;
        BPM = 120;
        gameOverLoaded = false;
        fadedIn = false;
        reloadCancel = false;

        index = 0;
        // Pitches follow the time scale so the cues keep pace with the tempo.
        Time.timeScale = BPM / 120;
        nextSource.pitch = BPM / 120;
        winSource.pitch = BPM / 120;
        loseSource.pitch = BPM / 120;
        SceneManager.LoadScene("Intermission");
        // Removing before adding keeps a single subscription when Retry calls this again.
        SceneManager.sceneLoaded -= TransitionIn;
        SceneManager.sceneLoaded += TransitionIn;
        InstructionText.GetComponent<TextMeshProUGUI>().text = "";
        Shuffle(microgameScenes);
    }

    /// <summary>
    /// Plays a voice line only if Win or Lose didn't already play one. A microgame that never
    /// reported counts as a loss, since won is cleared when it loads.
    /// </summary>
    public void Finish()
    {
        microgameActive = false;
        if (won)
        {
            if (!winPlayed && !losePlayed)
            {
                voiceSource.clip = winClips[UnityEngine.Random.Range(0, winClips.Length)];
                voiceSource.Play();
            }
        }
        else
        {
            lives -= 1;
            // Keeps lives at zero or above; the upper bound never binds.
            lives = Mathf.Clamp(lives, 0, lives + 1);
            if (!losePlayed && !winPlayed) {
                voiceSource.clip = loseClips[UnityEngine.Random.Range(0, loseClips.Length)];
                voiceSource.Play();
            }
        }

        winPlayed = false;
        losePlayed = false;
        transitioningBack = false;
        // The next intermission starts at 8 beats, so the result section above 4 runs first.
        intermissionBeatsLeft = 8;
        reloadCancel = false;
        microgamesUntilSpeedup--;

        // The number only advances while the run continues, so the score shows the last microgame
        // reached.
        if (lives > 0)
        {
            microgameNumber++;
        }

        SceneManager.LoadScene("Intermission");
    }

    /// <summary>
    /// The voice line plays only on the first report while a microgame runs, but a later Lose still
    /// overrides won.
    /// </summary>
    public void Win()
    {
        won = true;
        if (!winPlayed && !losePlayed && microgameActive)
        {
            voiceSource.clip = winClips[UnityEngine.Random.Range(0, winClips.Length)];
            voiceSource.Play();
            winPlayed = true;
        }
    }

    /// <summary>
    /// Mirror of Win: a later Win can still turn the result back.
    /// </summary>
    public void Lose()
    {
        won = false;
        if (!losePlayed && !winPlayed && microgameActive)
        {
            voiceSource.clip = loseClips[UnityEngine.Random.Range(0, loseClips.Length)];
            voiceSource.Play();
            losePlayed = true;
        }
    }

    void Update()
    {
        if (microgameActive)
        {
            // Closes the doors at half a beat left, just before the timer calls Finish at 0.15.
            if (timer && !transitioningBack && timerBehaviorComponent.beatsLeft <= 0.5f)
            {
                transitioningBack = true;
                TransitionBack();
            }

            if (!timer)
            {
                // There can only ever be two loaded scenes, so this should work
                timer = GameObject.FindWithTag("microgameTimer");
                timerBehaviorComponent = timer.GetComponent<TimerBehavior>();
            }

            // Shrinks the instruction banner once two beats have passed. With 8 starting beats
            // that happens below 6, which is one scaled second.
            if (timer && timerBehaviorComponent.beatsLeft < currentMicrogameInitalBeats - 2)
            {
                InstructionText.GetComponent<RectTransform>().DOSizeDelta(new Vector2(0, 0), 0.15f);
            }
        }

        if (!microgameActive)
        {
            // The overlay follows fadeAlpha on every intermission frame, so that the fade out
            // after Retry shows too.
            Color newColor = gameOverFade.color;
            newColor.a = fadeAlpha;
            gameOverFade.color = newColor;

            // Beats advance at 2 per scaled second. At BPM 240 the time scale is 2, so that is 4
            // beats per real second. The count holds while the warning runs its own 8 beats.
            if (intermissionCountingDown && !warning)
            {
                intermissionBeatsLeft -= Time.deltaTime * 2;
            }
            else if (warning)
            {
                warningBeatsLeft -= Time.deltaTime * 2;
            }

            // Hides the overlay once GameOver has loaded and TransitionIn has faded it to zero.
            if (intermissionBeatsLeft <= -4.5 && gameOverLoaded && fadeAlpha <= 0)
            {
                gameOverFade.gameObject.SetActive(false);
            }

            // With no lives, the countdown runs on past zero because that branch returns without
            // stopping it. GameOver therefore loads about 4.6 beats later.
            if (intermissionBeatsLeft <= -4.5 && !gameOverLoaded)
            {
                SceneManager.LoadScene("GameOver");
                gameOverLoaded = true;
            }

            if (!warning)
            {
                if (intermissionBeatsLeft <= 0.075f)
                {
                    if (lives > 0)
                    {
                        won = false;
                        intermissionCountingDown = false;
                        //Done with intermission, go to microgame
                        SceneManager.LoadScene(microgameScenes[index]);
                        index++;
                        if (index >= microgameScenes.Length)
                        {
                            index = 0;
                            Shuffle(microgameScenes);
                        }

                        microgameActive = true;
                        timer = GameObject.FindWithTag("microgameTimer");

                        if (timer)
                        {
                            timerBehaviorComponent = timer.GetComponent<TimerBehavior>();
                            // The microgame's starting beats, reused to reset its timer and to
                            // time the instruction banner.
                            currentMicrogameInitalBeats = timerBehaviorComponent.beatsLeft;
                        }
                    }
                    else
                    {
                        if (!fadedIn)
                        {
                            gameOverFade.gameObject.SetActive(true);
                            // Fades in the overlay over 2 seconds, once per run; the time scale is
                            // already 1 here from the game over cue.
                            DOTween.To(() => fadeAlpha, x => fadeAlpha = x, 1f, 2f);
                            fadedIn = true;
                        }

                        return;
                    }
                }
                else if (intermissionBeatsLeft <= 4)
                {
                    // Runs once per intermission below 4 beats. It resets the sprite to neutral
                    // and plays the next cue at the current tempo, or, with no lives left, the
                    // game over cue at normal speed.
                    if (microgamesUntilSpeedup > 0)
                    {
                        if (!reloadCancel)
                        {
                            if (intermissionSpriteObject)
                            {
                                animator = intermissionSpriteObject.GetComponent<Animator>();
                                animator.runtimeAnimatorController = neutralAnim;
                            }

                            if (lives > 0)
                            {
                                Time.timeScale = BPM / 120;
                                nextSource.pitch = BPM / 120;
                                nextSource.Play();
                                winSource.pitch = BPM / 120;
                                loseSource.pitch = BPM / 120;
                            }
                            else
                            {
                                Time.timeScale = 1;
                                gameOverSource.Play();
                            }
                            reloadCancel = true;
                        }
                    }
                    else
                    {
                        // On the fifth finish the count restarts. Unless the run is over, the
                        // warning starts and the intermission goes back to 4 beats, so the cue
                        // plays after the warning at the new tempo.
                        microgamesUntilSpeedup = 5;
                        if (!(lives <= 0))
                        {
                            warning = true;
                            warningBeatsLeft = 8;
                            intermissionBeatsLeft = 4;
                            // Starts the speed-up text at the left, ready to slide across to 610.
                            speedUpText.GetComponent<RectTransform>().anchoredPosition = new Vector2(-610, 0);
                        }
                    }
                }
                else
                {
                    // Above 4 beats, it waits for the new intermission scene's sprite. Then it
                    // hides the doors, shows the win or loss animation and sound, and resumes the
                    // countdown.
                    if (!intermissionSpriteObject)
                    {
                        intermissionSpriteObject = GameObject.FindWithTag("intermissionSprite");
                        if (intermissionSpriteObject)
                        {
                            transitionObject.SetActive(false);

                            animator = intermissionSpriteObject.GetComponent<Animator>();

                            if (won)
                            {
                                animator.runtimeAnimatorController = winAnim;
                                winSource.Play();
                            }
                            else
                            {
                                animator.runtimeAnimatorController = loseAnim;
                                loseSource.Play();
                            }

                            intermissionCountingDown = true;
                        }
                    }
                }
            } else if (warning)
            {
                // When the warning's 8 beats end, normal counting resumes from 4 on the next
                // frame.
                if (warningBeatsLeft <= 0)
                {
                    warningBeatsLeft = 0;
                    warning = false;
                    speedUpPlayed = false;
                    return;
                }

                if (intermissionSpriteObject)
                {
                    animator = intermissionSpriteObject.GetComponent<Animator>();
                    animator.runtimeAnimatorController = neutralAnim;
                }

                //Play the speed up sound once, raise the BPM and slide the speed up text across
                if (!speedUpPlayed)
                {
                    speedUpSource.pitch = BPM / 120;
                    speedUpSource.Play();
                    speedUpPlayed = true;

                    // Raises the tempo by 8 percent, capped at 240: 120 becomes 129.6, then
                    // 139.97. The new tempo takes effect when the next cue resets the time scale.
                    BPM = Mathf.Clamp(BPM * 108 / 100, 120, 240);

                    speedUpText.GetComponent<RectTransform>().DOAnchorPosX(610, 4f).SetEase(Ease.InSine);
                }
            }
            
        }
        else if (!microgameSettingsObject)
        {
            microgameSettingsObject = GameObject.FindWithTag("microgameSettings");

            if (microgameSettingsObject)
            {
                microgameSettingsStorage = microgameSettingsObject.GetComponent<MicrogameSettingsStorage>();

                audioSource.clip = microgameSettingsStorage.music;
                audioSource.pitch = BPM / 120;
                audioSource.Play();
                InstructionText.GetComponent<TextMeshProUGUI>().text = microgameSettingsStorage.instruction;
                InstructionText.GetComponent<RectTransform>().DOSizeDelta(new Vector2(800, 100), 0.05f);
                GameObject.FindWithTag("microgameBackgroundImage").GetComponent<Image>().color = microgameSettingsStorage.backgroundColor;
            }
            // Until the settings are found, the timer is held at its starting beats on each frame.
            if (timer)
            {
                timerBehaviorComponent = timer.GetComponent<TimerBehavior>();
                timerBehaviorComponent.beatsLeft = currentMicrogameInitalBeats;
            }
        }
    }
}
