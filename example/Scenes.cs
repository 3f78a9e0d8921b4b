using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects with the values that Unity's inspector would hold. Prefabs are
/// inactive objects of the scene that builds them; clips and controllers are named placeholders.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.scenes["TitleScreen"] = TitleScreen;
        Engine.scenes["MainScene"] = MainScene;
        Engine.scenes["Intermission"] = Intermission;
        Engine.scenes["ArithmeticMicrogame"] = ArithmeticMicrogame;
        Engine.scenes["BubbleMicrogame"] = BubbleMicrogame;
        Engine.scenes["CannonMicrogame"] = CannonMicrogame;
        Engine.scenes["ShipMicrogame"] = ShipMicrogame;
        Engine.scenes["FlyingMicrogame"] = FlyingMicrogame;
        Engine.scenes["TilesMicrogame"] = TilesMicrogame;
        Engine.scenes["ConveyorMicrogame"] = ConveyorMicrogame;
        Engine.scenes["GameOver"] = GameOver;
    }

    static void TitleScreen()
    {
        UI("Play").AddComponent<PlayButtonBehavior>().microgameMainScene = "MainScene";
        Game<QuitButtonBehavior>(UI("Quit", null, 0, -100));
    }

    /// <summary>
    /// The handler with everything it points to as its children, so that DontDestroyOnLoad keeps
    /// them all through the run.
    /// </summary>
    static void MainScene()
    {
        var handlerObject = Obj("MicrogameHandler", tag: "microgameHandler");
        handlerObject.AddComponent<AudioSource>();
        var handler = handlerObject.AddComponent<MicrogameHandlerBehavior>();
        handler.BPM = 120;
        handler.lives = 4;
        handler.microgameScenes = new[] { "ArithmeticMicrogame", "BubbleMicrogame", "CannonMicrogame", "ShipMicrogame", "FlyingMicrogame", "TilesMicrogame", "ConveyorMicrogame" };
        handler.winClips = new[] { new AudioClip("win voice") };
        handler.loseClips = new[] { new AudioClip("lose voice") };
        handler.winAnim = new RuntimeAnimatorController("win");
        handler.loseAnim = new RuntimeAnimatorController("lose");
        handler.neutralAnim = new RuntimeAnimatorController("neutral");
        handler.nextSource = Sound("Next sound", handlerObject, "next jingle");
        handler.loseSource = Sound("Lose sound", handlerObject, "lose jingle");
        handler.winSource = Sound("Win sound", handlerObject, "win jingle");
        handler.gameOverSource = Sound("Game over sound", handlerObject, "game over jingle");
        handler.voiceSource = Sound("Voice", handlerObject, null);
        handler.speedUpSource = Sound("Speed-up sound", handlerObject, "speed-up jingle");
        handler.transitionObject = UI("Transition", handlerObject);
        handler.leftDoor = UI("Left door", handler.transitionObject, -92);
        handler.rightDoor = UI("Right door", handler.transitionObject, 92);
        handler.transitionObject.SetActive(false);
        handler.InstructionText = Text("Instruction", handlerObject, 0, 300).gameObject;
        handler.gameOverFade = UI("Game over fade", handlerObject).AddComponent<Image>();
        handler.gameOverFade.color = new Color(0, 0, 0, 0);
        handler.gameOverFade.gameObject.SetActive(false);
        var speedUp = Text("Speed up", handlerObject, -610, 0, "SPEED UP!");
        speedUp.gameObject.AddComponent<SpeedUpColorChangeBehavior>().colors = new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1) };
        handler.speedUpText = speedUp.gameObject;
        var pause = Obj("Pause", parent: handlerObject).AddComponent<PauseBehavior>();
        pause.pauseBackground = UI("Pause background", pause.gameObject);
        pause.pauseBackground.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
        pause.pauseText = Text("Paused", pause.pauseBackground, 0, 0, "PAUSED").gameObject;
        pause.pauseBackground.SetActive(false);
    }

    static void Intermission()
    {
        Obj("Intermission sprite", tag: "intermissionSprite").AddComponent<Animator>();
        Game<LivesDisplayBehavior>(Obj("Lives")).lifePrefab = Prefab("Life");
        var counter = Game<MicrogameCounterBehavior>(Obj("Counter", 0, -2));
        counter.lastText = Text("Last number", counter.gameObject, 0, 0).gameObject;
        counter.currentText = Text("Current number", counter.gameObject, 0, 375).gameObject;
        counter.currentText.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 100);
    }

    /// <summary>
    /// What every microgame scene holds beside its own objects: background, settings and timer.
    /// </summary>
    static void Microgame(string music, Color background, string instruction)
    {
        Obj("Background", tag: "microgameBackgroundImage").AddComponent<Image>();
        var settings = Obj("Settings", tag: "microgameSettings").AddComponent<MicrogameSettingsStorage>();
        settings.music = new AudioClip(music);
        settings.backgroundColor = background;
        settings.instruction = instruction;
        var timer = Game<TimerBehavior>(Obj("Timer", tag: "microgameTimer"));
        timer.progressObject = UI("Progress", timer.gameObject).AddComponent<Image>();
        timer.borderObject = UI("Border", timer.gameObject).AddComponent<Image>();
        timer.beatsLeftText = Text("Beats", timer.gameObject, 0, 0);
        timer.beatsLeft = 8;
    }

    static void ArithmeticMicrogame()
    {
        Microgame("arithmetic music", new Color(1, 0.9f, 0.6f), "Solve!");
        var game = Game<ArithmeticMicrogameBehavior>(Obj("Arithmetic game"));
        game.problemText = Text("Problem", null, 0, 0);
        game.upSolutionText = Text("Up answer", null, 0, 200);
        game.downSolutionText = Text("Down answer", null, 0, -200);
        game.leftSolutionText = Text("Left answer", null, -200, 0);
        game.rightSolutionText = Text("Right answer", null, 200, 0);
        game.faceAnimator = Obj("Face", 0, -4).AddComponent<Animator>();
        game.faceAnimator.runtimeAnimatorController = new RuntimeAnimatorController("thinking face");
        game.winFace = new RuntimeAnimatorController("win face");
        game.loseFace = new RuntimeAnimatorController("lose face");
    }

    /// <summary>
    /// The bubble crosses over the land from the left; the apple dropped over it lands there.
    /// </summary>
    static void BubbleMicrogame()
    {
        Microgame("bubble music", new Color(0.6f, 0.8f, 1), "Drop!");
        var game = Game<BubbleMicrogameBehavior>(Obj("Bubble game"));
        game.bubbleSpeed = 0.2f;
        game.bubblePrefab = Prefab("Bubble");
        game.bubblePrefab.AddComponent<Animator>();
        game.objectPrefab = Prefab("Apple");
        game.objectPrefab.tag = "bubbleApple";
        game.objectPrefab.AddComponent<Animator>();
        game.objectPrefab.AddComponent<Rigidbody2D>().gravityScale = 0;
        game.objectPrefab.AddComponent<BoxCollider2D>();
        game.land = Obj("Land", 0, -3);
        Game<BubbleLandBehavior>(game.land);
        game.land.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
    }

    /// <summary>
    /// The cannon turns about its pivot in the bottom left corner; the target lies somewhere to
    /// the right, within reach.
    /// </summary>
    static void CannonMicrogame()
    {
        Microgame("cannon music", new Color(0.7f, 1, 0.7f), "Aim!");
        var game = Game<CannonMicrogameBehavior>(Obj("Cannon game"));
        game.speed = 2;
        game.cannonballSpeed = 15;
        game.minTargetPosition = new Vector3(0, -3, 0);
        game.maxTargetPosition = new Vector3(7, 5, 0);
        game.cannonPivot = Obj("Cannon pivot", -8, -4);
        game.cannon = Obj("Cannon", -7, -4, game.cannonPivot);
        game.cannonball = Prefab("Cannonball");
        game.cannonball.AddComponent<Rigidbody>();
        game.cannonball.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        game.target = Obj("Target", 3, 0);
        var targetBox = game.target.AddComponent<BoxCollider>();
        targetBox.isTrigger = true;
        targetBox.size = new Vector3(1.5f, 1.5f, 1);
    }

    /// <summary>
    /// Seven walls in a ring round the ship, the gap where the eighth would be straight up, and a
    /// trigger beyond it: the casing's angle turns them together.
    /// </summary>
    static void ShipMicrogame()
    {
        Microgame("ship music", new Color(0.2f, 0.2f, 0.4f), "Escape!");
        var game = Game<ShipMicrogameBehavior>(Obj("Ship game"));
        game.ship = Obj("Ship");
        game.ship.AddComponent<Rigidbody2D>().gravityScale = 0;
        game.ship.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        game.casing = Obj("Casing");
        for (int i = 1; i < 8; i++)
        {
            double angle = i * Math.PI / 4;
            Obj("Wall", (float)(-4 * Math.Sin(angle)), (float)(4 * Math.Cos(angle)), game.casing).AddComponent<BoxCollider2D>().size = new Vector2(3.2f, 3.2f);
        }
        var exit = Obj("Exit", 0, 6.5f, game.casing).AddComponent<BoxCollider2D>();
        exit.isTrigger = true;
        exit.size = new Vector2(2, 2);
    }

    static void FlyingMicrogame()
    {
        Microgame("flying music", new Color(0.7f, 0.9f, 1), "Fly!");
        var flyingObject = Obj("Flying object", -6, 0);
        flyingObject.AddComponent<Rigidbody2D>();
        flyingObject.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        var goal = Obj("Goal", 0, 2);
        var game = Game<FlyingMicrogameBehavior>(goal);
        game.flyingObject = flyingObject;
        game.speed = 4;
        goal.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
    }

    static void TilesMicrogame()
    {
        Microgame("tiles music", new Color(0.9f, 0.9f, 0.9f), "Line up!");
        var game = Game<TilesMicrogameBehavior>(Obj("Tiles game"));
        game.verticalCheckerPatternPrefab = Prefab("Checker column");
        game.offset = new Vector3(-6, 0, 0);
        game.oddOffset = new Vector3(0, 2, 0);
    }

    /// <summary>
    /// The player runs right along the ground toward an obstacle that a timed jump clears; the
    /// goal stands beyond it.
    /// </summary>
    static void ConveyorMicrogame()
    {
        Microgame("conveyor music", new Color(1, 0.8f, 0.6f), "Jump!");
        Obj("Ground", 0, -4).AddComponent<BoxCollider2D>().size = new Vector2(24, 1);
        Obj("Obstacle", 0, -2.5f).AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        var player = Obj("Player", -8, -3);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>();
        var conveyor = player.AddComponent<ConveyorPlayerBehavior>();
        conveyor.conveyorSpeed = 5;
        conveyor.jumpPower = 9;
        player.AddComponent<HeavyJumpBehavior>();
        player.AddComponent<BoxCollider>();
        player.AddComponent<Rigidbody>();
        var goal = Obj("Goal", 5, -2);
        Game<WinColliderBehavior>(goal);
        goal.AddComponent<BoxCollider>().size = new Vector3(1, 4, 1);
    }

    static void GameOver()
    {
        Game<ScoreBehavior>(UI("Score", null, 0, 100)).gameObject.AddComponent<TextMeshProUGUI>();
        Game<HighScoreBehavior>(UI("High score", null, 0, 0)).gameObject.AddComponent<TextMeshProUGUI>();
        Game<RetryButtonBehavior>(UI("Retry", null, 0, -100));
        Game<QuitButtonBehavior>(UI("Quit", null, 0, -200));
    }

    static GameObject Obj(string name, float x = 0, float y = 0, GameObject parent = null, string tag = "Untagged")
    {
        var gameObject = new GameObject(name);
        gameObject.tag = tag;
        gameObject.transform.parent = parent ? parent.transform : null;
        gameObject.transform.position = new Vector3(x, y, 0);
        return gameObject;
    }

    /// <summary>
    /// A UI object, placed by its anchored position.
    /// </summary>
    static GameObject UI(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.transform.parent = parent ? parent.transform : null;
        gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        return gameObject;
    }

    static TextMeshProUGUI Text(string name, GameObject parent, float x, float y, string text = "")
    {
        var textMesh = UI(name, parent, x, y).AddComponent<TextMeshProUGUI>();
        textMesh.text = text;
        return textMesh;
    }

    static AudioSource Sound(string name, GameObject parent, string clip)
    {
        var source = Obj(name, parent: parent).AddComponent<AudioSource>();
        source.clip = clip == null ? null : new AudioClip(clip);
        return source;
    }

    /// <summary>
    /// The getter first, so that its Start has found the handler before the behaviour's Start.
    /// </summary>
    static T Game<T>(GameObject gameObject) where T : Component
    {
        gameObject.AddComponent<MicrogameGetterBehavior>();
        return gameObject.AddComponent<T>();
    }

    static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        prefab.SetActive(false);
        return prefab;
    }
}
