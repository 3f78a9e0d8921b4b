using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the example's scenes and the stand-in's frames, keys pressed through its
/// input.
/// </summary>
public class GameTests
{
    /// <summary>
    /// StartRun sets this from the object tagged microgameHandler. Tests read it and also write its
    /// lives, microgameNumber and BPM to steer a run.
    /// </summary>
    static MicrogameHandlerBehavior handler;

    static GameTests()
    {
        // Saves go under a fresh temporary folder. The high score test opens SUP.sav from the same
        // path.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Scenes.Register();
    }

    static string Scene => SceneManager.GetActiveScene().name;

    static void Frames(int count, params string[] keys)
    {
        for (int i = 0; i < count; i++)
        {
            // Each frame in this loop gets the same keys, so a key passed here counts as held for
            // all count frames.
            Engine.Step(Host.FrameTime, keys);
        }
    }

    /// <summary>
    /// Holds the keys for one frame, then lets them go for one.
    /// </summary>
    static void Press(params string[] keys)
    {
        Frames(1, keys);
        // The empty frame lets the keys go, so two Press calls in a row give two presses rather
        // than one long hold, as the tiles test needs.
        Frames(1);
    }

    /// <summary>
    /// Presses the keys in a frame shorter than a physics step, so that no step runs in it.
    /// </summary>
    static void PressBetweenSteps(params string[] keys)
    {
        Engine.Step(Engine.FixedStep / 2, keys);
        Frames(1);
    }

    static bool Until(Func<bool> condition, int frames = 6000)
    {
        // The condition is checked before each frame, so one that is already true costs no frames.
        for (int i = 0; i < frames && !condition(); i++)
        {
            Frames(1);
        }
        // Checks once more after the last frame, so the caller's Assert.True fails only if the cap
        // of frames ran out first.
        return condition();
    }

    static string Text(string name)
    {
        return Host.Find(name).GetComponent<TextMeshProUGUI>().text;
    }

    /// <summary>
    /// A new run that plays only this microgame, up to the frame in which it has loaded.
    /// </summary>
    static void StartRun(string microgame)
    {
        Engine.Reset();
        // Seed 1 gives the stub's UnityEngine.Random the same sequence on every run, so problems,
        // positions and angles repeat.
        UnityEngine.Random.InitState(1);
        SceneManager.LoadScene("MainScene");
        Frames(1);
        handler = GameObject.FindWithTag("microgameHandler").GetComponent<MicrogameHandlerBehavior>();
        // With a single scene in microgameScenes, every round of this run is expected to load this
        // microgame again.
        handler.microgameScenes = new[] { microgame };
        Assert.True(Until(() => Scene == microgame));
    }

    /// <summary>
    /// Runs to the next intermission and returns the animation that it shows for the result.
    /// </summary>
    static string Result()
    {
        Assert.True(Until(() => Scene == "Intermission"));
        return GameObject.FindWithTag("intermissionSprite").GetComponent<Animator>().runtimeAnimatorController.name;
    }

    [Fact]
    public void PlayStartsARunAndQuitStopsTheHost()
    {
        Engine.Reset();
        Host.Run(new StringReader("click Play\n\n"), TextWriter.Null);
        Assert.Equal("Intermission", Scene);
        Assert.NotNull(GameObject.FindWithTag("microgameHandler"));

        Engine.Reset();
        // Quit comes first, so the later click Play line must change nothing and the title screen
        // stays active.
        Host.Run(new StringReader("click Quit\nclick Play\n"), TextWriter.Null);
        Assert.Equal("TitleScreen", Scene);
    }

    [Fact]
    public void ARoundShowsTheMicrogameRunsItsTimerAndCountsIt()
    {
        StartRun("TilesMicrogame");
        var settings = GameObject.FindWithTag("microgameSettings").GetComponent<MicrogameSettingsStorage>();
        Frames(1);
        Assert.Equal(settings.instruction, handler.InstructionText.GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(settings.backgroundColor, GameObject.FindWithTag("microgameBackgroundImage").GetComponent<Image>().color);
        var timer = GameObject.FindWithTag("microgameTimer").GetComponent<TimerBehavior>();
        Frames(50);
        Assert.InRange(timer.beatsLeft, 5.7f, 6.1f);

        // Nothing is pressed, so the tiles round is expected to run out as a loss.
        Assert.Equal("lose", Result());
        Assert.Equal(2, handler.microgameNumber);
        Frames(5);
        float beats = handler.intermissionBeatsLeft;
        Frames(10);
        Assert.True(handler.intermissionBeatsLeft < beats);
        Assert.True(Until(() => Scene == "TilesMicrogame"));
    }

    [Fact]
    public void LosingEveryLifeFadesToGameOverWithTheRoundReached()
    {
        StartRun("TilesMicrogame");
        Assert.Equal("lose", Result());
        // The run began with four lives, as the retry test also expects, so one loss leaves three.
        Assert.Equal(3, handler.lives);
        float darkest = 0;
        Assert.True(Until(() =>
        {
            // Keeps the strongest alpha the fade overlay shows while it is active, because the
            // overlay may clear again once GameOver loads.
            darkest = Math.Max(darkest, handler.gameOverFade.gameObject.activeSelf ? handler.gameOverFade.color.a : 0);
            return Scene == "GameOver";
        }));
        Assert.True(darkest > 0.9f);
        Frames(1);
        Assert.Equal("4", Text("Score"));

        // A further loss leaves no lives rather than fewer.
        handler.Finish();
        Assert.Equal(0, handler.lives);
    }

    [Fact]
    public void AHigherScoreIsSavedAndALowerOneShowsTheSavedScore()
    {
        // The saved best of 2 is below the 3 this run reaches, so the run's score is expected to
        // replace it.
        SaveManager.Set("highScore", 2);
        StartRun("TilesMicrogame");
        handler.lives = 1;
        handler.microgameNumber = 3;
        Assert.True(Until(() => Scene == "GameOver"));
        Frames(1);
        Assert.Equal("3", Text("High score"));
        using (var file = File.OpenRead(Path.Combine(Application.persistentDataPath, "SUP.sav")))
        {
            // The save file holds a Store in a BinaryFormatter stream, and each entry of its save
            // list is a pair of key and value.
            var saved = (Store)new BinaryFormatter { Binder = new SaveBinder() }.Deserialize(file);
            Assert.Contains(saved.save, entry => (string)entry[0] == "highScore" && (int)entry[1] == 3);
        }

        // In the second run, one life from round 1 gives a score of 1, and the saved 3 stays as
        // the high score.
        StartRun("TilesMicrogame");
        handler.lives = 1;
        Assert.True(Until(() => Scene == "GameOver"));
        Frames(1);
        Assert.Equal("1", Text("Score"));
        Assert.Equal("3", Text("High score"));
    }

    [Fact]
    public void EveryFifthMicrogameSpeedsTheTempoUpToACapOf240()
    {
        StartRun("TilesMicrogame");
        handler.lives = 99;
        // With 99 lives every loss is absorbed, so the run goes on until the tempo first changes,
        // which is expected at microgame 6.
        Assert.True(Until(() => handler.BPM != 120));
        Assert.Equal(6, handler.microgameNumber);
        // 129.6 is 120 × 1.08, the same factor that the time scale is expected to take in the next
        // round.
        Assert.Equal(129.6f, handler.BPM, 3);
        Frames(20);
        Assert.True(handler.speedUpText.GetComponent<RectTransform>().anchoredPosition.x > -610);
        Assert.True(Until(() => Scene == "TilesMicrogame"));
        Assert.Equal(1.08f, Time.timeScale, 3);

        // 230 × 1.08 is 248.4, which is above the cap, so the next speed-up is expected to clamp
        // the tempo to 240.
        handler.BPM = 230;
        Assert.True(Until(() => handler.BPM != 230));
        Assert.Equal(240, handler.BPM);
    }

    [Fact]
    public void RetryStartsAFreshRunAndFadesTheOverlayOut()
    {
        StartRun("TilesMicrogame");
        handler.lives = 1;
        Assert.True(Until(() => Scene == "GameOver"));
        Frames(50);
        Host.Find("Retry").SendMessage("OnClick");
        Assert.True(Until(() => Scene == "Intermission"));
        Assert.Equal(4, handler.lives);
        Assert.Equal(1, handler.microgameNumber);
        Assert.True(Until(() => Scene == "TilesMicrogame"));
        Assert.Equal(0, handler.gameOverFade.color.a);
    }

    [Fact]
    public void EscapePausesAndRestoresTheEarlierTimeScale()
    {
        StartRun("TilesMicrogame");
        // A time scale other than 1 shows whether unpausing brings back the earlier value rather
        // than a default.
        Time.timeScale = 1.5f;
        var timer = GameObject.FindWithTag("microgameTimer").GetComponent<TimerBehavior>();
        Press("escape");
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Host.Find("Pause background"));
        float beats = timer.beatsLeft;
        Frames(20);
        Assert.Equal(beats, timer.beatsLeft);

        Press("escape");
        Assert.Equal(1.5f, Time.timeScale);
        Assert.Null(Host.Find("Pause background"));
    }

    [Fact]
    public void TheIntermissionShowsTheLivesLeftAndTheMicrogameNumbers()
    {
        StartRun("TilesMicrogame");
        Result();
        Assert.True(Until(() => handler.intermissionBeatsLeft <= 3.5f));
        // Host.Active lists the active objects. Three Life objects match the three lives left
        // after one loss.
        Assert.Equal(3, Host.Active().Count(o => o.name == "Life"));
        Assert.Equal("1", Text("Last number"));
        Assert.Equal("2", Text("Current number"));
    }

    [Theory, InlineData(true), InlineData(false)]
    public void ArithmeticIsWonByTheRightAnswersDirection(bool right)
    {
        StartRun("ArithmeticMicrogame");
        var problem = Text("Problem").Split(' ');
        // The first and third words are summed, so a problem reading "3 + 4" gives the answer 7.
        string answer = (int.Parse(problem[0]) + int.Parse(problem[2])).ToString();
        // Makes names such as "Up answer" from each direction and picks the first one whose text
        // equals the answer when right is true, or differs from it when right is false.
        var direction = new[] { "up", "down", "left", "right" }.First(d => (Text(char.ToUpper(d[0]) + d.Substring(1) + " answer") == answer) == right);
        Press(direction);
        Assert.Equal(right ? "win" : "lose", Result());
    }

    [Theory, InlineData(true), InlineData(false)]
    public void BubbleIsWonByDroppingOverTheLand(bool right)
    {
        StartRun("BubbleMicrogame");
        // The win case drops the bubble once its x passes -0.5 and the lose case once it passes
        // -9.5.
        Assert.True(Until(() => Host.Find("Bubble").transform.position.x > (right ? -0.5f : -9.5f)));
        Press("space");
        Assert.Equal(right ? "win" : "lose", Result());
    }

    [Theory, InlineData(true), InlineData(false)]
    public void CannonIsWonByAimingAtTheTarget(bool right)
    {
        StartRun("CannonMicrogame");
        var pivot = Host.Find("Cannon pivot").transform;
        var target = Host.Find("Target").transform.position;
        // Gives the angle from the pivot to the target in degrees through Atan2. The lose case
        // aims 40 degrees past it.
        float aim = (float)(Math.Atan2(target.y - pivot.position.y, target.x - pivot.position.x) * 180 / Math.PI) + (right ? 0 : 40);
        // Holds up while the shortest turn to the aim is positive and down while it is negative,
        // until the barrel is within 1.5 degrees of the aim.
        for (float delta; Math.Abs(delta = Mathf.DeltaAngle(pivot.eulerAngles.z, aim)) > 1.5f;)
        {
            Frames(1, delta > 0 ? "up" : "down");
        }
        PressBetweenSteps("space");
        Assert.Equal(right ? "win" : "lose", Result());
    }

    [Theory, InlineData(true), InlineData(false)]
    public void ShipIsWonByFiringThroughTheGap(bool right)
    {
        StartRun("ShipMicrogame");
        var ship = Host.Find("Ship").transform;
        float gap = Host.Find("Casing").transform.eulerAngles.z + (right ? 0 : 180);
        // The ship turns 5 degrees more in the frame that fires it.
        Assert.True(Until(() => Math.Abs(Mathf.DeltaAngle(ship.eulerAngles.z + 5, gap)) <= 2.5f));
        Press("space");
        Assert.Equal(right ? "win" : "lose", Result());
    }

    [Theory, InlineData(true), InlineData(false)]
    public void FlyingIsWonByPressesThatReachTheGoal(bool right)
    {
        StartRun("FlyingMicrogame");
        // Only the win case presses: four presses, each followed by 25 idle frames, so they start
        // 27 frames apart.
        for (int i = 0; i < 4 && right; i++)
        {
            Press("space");
            Frames(25);
        }
        Assert.Equal(right ? "win" : "lose", Result());
    }

    [Theory, InlineData(true), InlineData(false)]
    public void TilesIsWonByLiningTheColumnUp(bool right)
    {
        StartRun("TilesMicrogame");
        Press("up");
        if (!right)
        {
            Press("up");
        }
        Assert.Equal(right ? "win" : "lose", Result());
    }

    [Theory, InlineData(true), InlineData(false)]
    public void ConveyorIsWonByATimedJump(bool right)
    {
        StartRun("ConveyorMicrogame");
        var player = Host.Find("Player").transform;
        if (right)
        {
            Assert.True(Until(() => player.position.x >= -3));
            PressBetweenSteps("space");
        }
        else
        {
            // With no jump, the player is expected to end near x -1 after 150 frames and to lose
            // the round.
            Frames(150);
            Assert.InRange(player.position.x, -1.1f, -0.9f);
        }
        Assert.Equal(right ? "win" : "lose", Result());
    }

    [Fact]
    public void TheSaveBinderTakesItsStoreAndRefusesOtherTypes()
    {
        var formatter = new BinaryFormatter { Binder = new SaveBinder() };
        var store = new Store();
        store.save.Add(new List<object> { "highScore", 7 });
        var stream = new MemoryStream();
        formatter.Serialize(stream, store);
        stream.Position = 0;
        Assert.Equal(7, ((Store)formatter.Deserialize(stream)).save[0][1]);

        // SaveBinder does not accept System.Version, so reading this stream back is expected to
        // throw SerializationException.
        store.save.Add(new List<object> { "version", new Version(1, 0) });
        stream = new MemoryStream();
        formatter.Serialize(stream, store);
        stream.Position = 0;
        Assert.Throws<SerializationException>(() => formatter.Deserialize(stream));
    }

    [Fact]
    public void TheSpeedUpTextBlendsItsColoursAndWrapsRound()
    {
        Engine.Reset();
        SceneManager.LoadScene("MainScene");
        Frames(51);
        var text = Host.Find("Speed up").GetComponent<TextMeshProUGUI>();
        // Halfway from red to green, then after the blue step halfway back to red.
        Assert.Equal(0.5f, text.colorGradient.Value.bottomLeft.g, 2);
        Frames(200);
        var colour = text.colorGradient.Value.bottomLeft;
        Assert.InRange(colour.r, 0.45f, 0.55f);
        Assert.InRange(colour.b, 0.45f, 0.55f);
        Assert.Equal(0, colour.g);
    }
}
