// The start: does the engine's part with the stand-in in stubs/. It builds each scene's objects in code from
// the game's own classes, art left blank, and plays them with commands read from standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Start adds this to Shader.available, and Build asks the material factory for it when it
    /// builds the Wheel scene.
    /// </summary>
    const string MOTION_SHADER = "Hidden/Motion Amount";
    /// <summary>
    /// Made only when Wheel is built, and disposed at the start of every later Build, whichever
    /// scene is loaded next.
    /// </summary>
    static MaterialFactory materials;

    public static void Main()
    {
        Start();
        // Runs one command per line until Console.ReadLine returns null at the end of input. Start
        // has to come first so that Build is hooked to sceneLoaded and the Menu scene exists.
        for (string line; (line = Console.ReadLine()) != null;) Run(line);
    }

    /// <summary>Sets the build list and loads the first scene, Menu.</summary>
    public static void Start()
    {
        // Build order is Menu, LevelSelect, each LEVEL_INFO key in enumeration order, then Wheel.
        // With levels A and B, LoadScene(2) loads A and LoadScene(4) loads Wheel.
        SceneManager.buildScenes = new[] { "Menu", "LevelSelect" }.Concat(LevelInfo.LEVEL_INFO.Keys).Append("Wheel").ToArray();
        // Removing before adding keeps Build hooked only once even if Start runs again, so a scene
        // is not built twice.
        SceneManager.sceneLoaded -= Build;
        SceneManager.sceneLoaded += Build;
        // The check stops repeated Starts from listing the shader more than once.
        if (!Shader.available.Contains(MOTION_SHADER)) Shader.available.Add(MOTION_SHADER);
        Run("load Menu");
    }

    public static void Run(string line)
    {
        // Splits at the first space only, so "hit Ground 4" gives "hit" and "Ground 4". An empty
        // line gives one empty word and ends up as an unknown command.
        string[] words = line.Trim().Split(' ', 2);
        string name = words.Length > 1 ? words[1] : "";
        string[] keys = { "space", "mouse", "up", "down" };
        // Looked up again for each command, because a scene load destroys every object. It is null
        // in a scene that has no plane.
        GameObject plane = GameObject.Find("Plane");
        // "hit" names its object before the impulse.
        GameObject target = GameObject.Find(words[0] == "hit" ? name.Substring(0, Math.Max(name.LastIndexOf(' '), 0)) : name);
        // When a case's guard fails, the command falls to the shared "cannot" case further down.
        // That case has to stay after the guarded ones to catch them.
        switch (words[0])
        {
            case "frames" when int.TryParse(name, out int count):
                for (int i = count; i > 0; i--) Engine.Frame();
                break;
            // Only the four names in keys are accepted. "mouse" becomes "mouse 0", the name that
            // GetMouseButton(0) looks for.
            case "press" when keys.Contains(name):
                // A tap that lands on no button leaves nothing selected.
                if (name == "mouse" && EventSystem.current) EventSystem.current.currentSelectedGameObject = null;
                Input.Press(name == "mouse" ? "mouse 0" : name);
                break;
            case "release" when keys.Contains(name):
                Input.Release(name == "mouse" ? "mouse 0" : name);
                break;
            // Trigger messages go to the named object, with the plane's collider as the other
            // party. The collision messages below go the other way, to the plane.
            case "touch" when target && plane:
                target.SendMessage("OnTriggerEnter2D", plane.GetComponent<Collider2D>());
                break;
            case "leave" when target && plane:
                target.SendMessage("OnTriggerExit2D", plane.GetComponent<Collider2D>());
                break;
            // The impulse is parsed with the invariant culture, so "2.5" reads the same on any
            // machine. The contact normal is the target's up axis, which is (0, 1) for an
            // unrotated object.
            case "hit" when target && plane && float.TryParse(name.Substring(name.LastIndexOf(' ') + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float impulse):
                plane.SendMessage("OnCollisionEnter2D", new Collision2D(target, target.transform.up, impulse));
                break;
            case "land" when target && plane:
                // Landing and lifting carry a zero impulse; only hit gives one.
                plane.SendMessage("OnCollisionStay2D", new Collision2D(target, target.transform.up, 0));
                break;
            case "lift" when target && plane:
                plane.SendMessage("OnCollisionExit2D", new Collision2D(target, target.transform.up, 0));
                break;
            // A name with no Button, or with a Button whose interactable is false, falls to the
            // "cannot" case.
            case "click" when target?.GetComponent<Button>()?.interactable == true:
                // The button is selected before onClick runs, so code that reads
                // currentSelectedGameObject during the click sees it.
                if (EventSystem.current) EventSystem.current.currentSelectedGameObject = target;
                target.GetComponent<Button>().onClick();
                break;
            case "load":
                // LoadScene only records the pending index; LoadPending then carries it out at
                // once instead of at a frame's end. A name outside the build list queues nothing,
                // so the current scene stays.
                SceneManager.LoadScene(name);
                SceneManager.LoadPending();
                break;
            case "show":
                Show();
                break;
            case "prefs":
                // Printed in key order, because the stub keeps preferences sorted.
                foreach (var pref in PlayerPrefs.saved) Console.WriteLine(pref.Key + " = " + pref.Value);
                break;
            case "frames" or "press" or "release" or "touch" or "leave" or "hit" or "land" or "lift" or "click":
                Console.WriteLine("cannot " + line.Trim() + ": no such number, key, active object, plane or open button");
                break;
            default:
                Console.WriteLine("unknown command: " + line.Trim());
                break;
        }
    }

    /// <summary>
    /// Writes the active scene, then one line per active object, adding parts only for the
    /// components that object has.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (GameObject go in GameObject.Active())
        {
            Transform t = go.transform;
            // Numbers print with at most two decimals and no trailing zeros, so 1.50 shows as 1.5.
            // Rotation is eulerAngles.z in 0 to 360, so the plane's starting -90 shows as 270.
            string line = $"{go.name} at ({t.position.x:0.##}, {t.position.y:0.##}) rotation {t.rotation.eulerAngles.z:0.#} scale ({t.localScale.x:0.##}, {t.localScale.y:0.##})";
            Color? color = go.GetComponent<SpriteRenderer>()?.color ?? go.GetComponent<Text>()?.color;
            if (go.GetComponent<Text>() is Text text) line += $" text \"{text.text}\"";
            if (color is Color c) line += $" colour ({c.r:0.##}, {c.g:0.##}, {c.b:0.##}, {c.a:0.##})";
            if (go.GetComponent<Renderer>() is Renderer r) line += r.enabled ? " shown" : " hidden";
            // PropertyToID registers the name on first use. A material that never set the value
            // shows 0.
            if (go.GetComponent<Renderer>()?.material is Material m)
                line += $" material \"{m.name}\" _MotionAmount {m.GetFloat(Shader.PropertyToID("_MotionAmount")):0.###}";
            if (go.GetComponent<Button>()?.interactable == false) line += " locked";
            if (go.GetComponent<AudioSource>() is AudioSource a) line += $" volume {a.volume:0.##}" + (a.isPlaying ? $" playing at pitch {a.pitch}" : "");
            if (go.GetComponent<Camera>() is Camera camera) line += $" size {camera.orthographicSize:0.##}";
            if (go.GetComponent<PlaneController>() is PlaneController p) line += $" alive {p.GetAlive()}";
            if (go.GetComponent<Rigidbody2D>() is Rigidbody2D body) line += $" speed {body.velocity.magnitude:0.##}";
            Console.WriteLine(line);
        }
    }

    /// <summary>
    /// Parents first and then sets localPosition, so x and y are relative to the parent, or world
    /// coordinates when parent is null.
    /// </summary>
    static GameObject Make(string name, float x, float y, Transform parent = null, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static T Add<T>(string name, float x, float y, Transform parent = null, string tag = "Untagged") where T : Component, new()
    {
        return Make(name, x, y, parent, tag).AddComponent<T>();
    }

    /// <summary>
    /// With active false the button is built hidden, as Restart and Level Select are in levels.
    /// </summary>
    static GameObject MakeButton(string name, Action onClick, Transform parent = null, bool active = true)
    {
        Button button = Add<Button>(name, 0, 0, parent);
        button.onClick = onClick;
        button.gameObject.SetActive(active);
        return button.gameObject;
    }

    static Text MakeText(string name, Transform parent = null, bool active = true)
    {
        Text text = Add<Text>(name, 0, 0, parent);
        text.gameObject.SetActive(active);
        return text;
    }

    static Camera MakeCamera(Transform rig)
    {
        // The MainCamera tag lets Camera.main find it. Its local z of -10 puts it 10 units back
        // from the objects at z = 0, and it moves with its rig.
        Camera camera = Add<Camera>("Main Camera", 0, 0, rig, "MainCamera");
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.gameObject.AddComponent<CameraShake>();
        return camera;
    }

    /// <summary>Flies to the right along its up axis.</summary>
    static PlaneController MakePlane(GameManager gameManager)
    {
        PlaneController plane = Add<PlaneController>("Plane", 0, 0, null, "Plane");
        // Euler(0, 0, -90) turns the local up (0, 1) into world (1, 0).
        plane.transform.rotation = Quaternion.Euler(0, 0, -90);
        // In the stub's Rigidbody2D, each fixed step divides velocity by 1 + 0.1 × dt.
        plane.gameObject.AddComponent<Rigidbody2D>().drag = 0.1f;
        plane.gameObject.AddComponent<Collider2D>();
        plane.gameManager = gameManager;
        plane.planeNoise = Add<AudioSource>("Plane Noise", 0, 0, plane.transform);
        plane.planeNoise.volume = 0;
        plane.crashNoise = new[] { Add<AudioSource>("Crash Noise 1", 0, 0, plane.transform), Add<AudioSource>("Crash Noise 2", 0, 0, plane.transform) };
        plane.CRASH_PITCH_OPTIONS = new[] { 0.8f, 1f, 1.25f };
        plane.bottomSide = Make("Bottom Side", 0, -0.5f, plane.transform);
        // Splat, smoke and confetti are unparented and start at y = -50, below every other object
        // built here.
        plane.Splat = Add<SpriteRenderer>("Splat", 0, -50).gameObject;
        plane.smoke = Add<ParticleSystem>("Smoke", 0, -50);
        plane.confetti = Add<ParticleSystem>("Confetti", 0, -50);
        plane.MIN_FLIGHT_VOLUME = 0.3f; plane.FLIGHT_VOLUME = 1; plane.VOLUME_VELOCITY = 5;
        plane.SMOKE_SPAWN_OFFSET = new Vector3(0, -0.5f, 0); plane.TIME_BETWEEN_SMOKE = 0.1f;
        plane.MAX_VELOCITY = 10; plane.MIN_VELOCITY = 2; plane.MAX_ANGULAR_VELOCITY = 120; plane.VELOCITY_DAMPEN_SPEED = 10;
        plane.ALWAYS_FORCE = 100; plane.BURST_FORCE = 100; plane.NORMAL_FORCE = 300;
        plane.DOWN_TORQUE = 5000; plane.ROTATE_UP_SPEED = 3000; plane.SWING_RATE = 0.5f;
        plane.LAND_ANGLE_MIN = 135; plane.LAND_ANGLE_MAX = 225; plane.COLLISION_RESISTANCE = 3; plane.LANDING_COLLISION_RESISTANCE = 8;
        plane.COLLISION_REBOUND_MODIFIER = 0.5f; plane.SHAKE_INTENSITY = 0.3f; plane.SHAKE_TIME = 0.5f;
        plane.ON_GROUND_DRAG = 3; plane.SPEED_TO_LIFT_OFF = 3; plane.ON_GROUND_NORMAL_FORCE = 300; plane.ON_GROUND_BURST_FORCE = 50;
        return plane;
    }

    /// <summary>Builds the objects of the scene just loaded.</summary>
    static void Build(Scene scene)
    {
        // Runs on every load, so the Wheel's factory is disposed as soon as any scene, even Wheel
        // again, is loaded after it.
        materials?.Dispose();
        if (scene.name == "Menu")
        {
            // The Menu builds no EventSystem. Its plane has no GameManager and gets AutoRespawn
            // instead.
            StartMenu menu = Add<StartMenu>("Start Menu", 0, 0);
            MakeButton("Play", menu.PlayLevel);
            MakeButton("Levels", menu.LevelSelect);
            MakeCamera(null);
            MakePlane(null).gameObject.AddComponent<AutoRespawn>();
        }
        else if (scene.name == "LevelSelect")
        {
            foreach (string level in LevelInfo.LEVEL_INFO.Keys)
            {
                // Named after its level so that "click" followed by the level name finds it. The
                // added Button's click runs the LevelButton's OnClick, and the glow child starts
                // hidden.
                LevelButton button = Add<LevelButton>(level, 0, 0);
                button.LEVEL_NAME = level;
                button.gameObject.AddComponent<Button>().onClick = button.OnClick;
                Add<Text>("Text", 0, 0, button.transform).text = level;
                button.glow = Make("Glow", 0, 0, button.transform);
                button.glow.SetActive(false);
            }
        }
        else if (scene.name == "Wheel")
        {
            materials = new MaterialFactory();
            ExampleWheelController wheel = Add<ExampleWheelController>("Wheel", 0, 0);
            wheel.gameObject.AddComponent<Rigidbody>();
            wheel.acceleration = 1;
            wheel.motionVectorRenderer = Add<Renderer>("Motion Vectors", 0, 0, wheel.transform);
            wheel.motionVectorRenderer.material = materials.Get(MOTION_SHADER);
        }
        else
        {
            // Start fills the build list, so any name reaching here other than the three fixed
            // ones is a LEVEL_INFO key.
            BuildLevel(LevelInfo.LEVEL_INFO[scene.name]);
        }
    }

    /// <summary>
    /// Lays the level out to the plane's right along x: trigger at 10, door 12, moving block 14,
    /// checkpoint 20, wind 25, death zone 30 and goal 40.
    /// </summary>
    static void BuildLevel(LevelInfo level)
    {
        // EventSystem.Awake makes this the current one, which press and click in Run read.
        Add<EventSystem>("EventSystem", 0, 0);
        GameManager game = Add<GameManager>("Game Manager", 0, 0);
        Follow follow = Add<Follow>("Camera Rig", 0, 0);
        follow.camera = MakeCamera(follow.transform);
        follow.MIN_ZOOM = 5; follow.MAX_ZOOM = 10; follow.ZOOM_SPEED = 2;
        // The camera rig and the game manager share one plane, and the plane points back to this
        // manager.
        follow.plane = game.plane = MakePlane(game);
        game.cameraFollow = follow;
        game.tapToStartText = MakeText("Tap To Start");
        game.tapToRestartText = MakeText("Tap To Restart", null, false);
        game.timeText = MakeText("Time");
        game.starsText = MakeText("Stars");
        game.pauseContainer = Make("Pause Container", 0, 0);
        game.pauseButton = MakeButton("Pause", game.PauseLevel, game.pauseContainer.transform);
        // Restart and Level Select start inactive in the pause container, so only Pause shows.
        game.restartButton = MakeButton("Restart", game.RestartLevel, game.pauseContainer.transform, false);
        game.levelSelectButton = MakeButton("Level Select", game.LevelSelect, game.pauseContainer.transform, false);
        game.endGamePopup = Make("End Game Popup", 0, 0);
        game.stars = MakeText("Best Stars", game.endGamePopup.transform);
        game.maxSpeedText = MakeText("Max Speed", game.endGamePopup.transform);
        game.endTimeText = MakeText("End Time", game.endGamePopup.transform);
        MakeButton("Next", game.NextLevel, game.endGamePopup.transform);
        // The popup's children are built first, then the popup is hidden with them inside.
        game.endGamePopup.SetActive(false);
        game.ENVIRONMENT_COLOR = new Color(0.3f, 0.6f, 0.3f, 1);
        game.BACKGROUND_COLOR = new Color(0.5f, 0.8f, 1, 1);
        game.END_SCREEN_WAIT = 1; game.END_GAME_ZOOM_SPEED = 2; game.END_GAME_MAX_ZOOM = 2;
        game.END_GAME_SPEED_SLOW = 1; game.END_GAME_MAX_SPEED_SLOW = 0.2f; game.EVENTS_BEFORE_AD = 3;

        Add<UnityAdsScript>("Ads", 0, 0).gameObject.AddComponent<UnityAdsPlacement>();
        // One sound is shared by every star. The stub clip holds no audio, so its length is set by
        // hand.
        AudioSource starSound = Add<AudioSource>("Star Sound", 0, -50);
        starSound.clip = new AudioClip { name = "Star", length = 0.5f };
        // A NUM_STARS of 3 gives stars at x = 3, 6 and 9, all at y = 2; a NUM_STARS of 0 gives
        // none.
        for (int i = 1; i <= level.NUM_STARS; i++) Add<StarController>("Star " + i, 3 * i, 2).starSound = starSound;
        Checkpoint checkpoint = Add<Checkpoint>("Checkpoint", 20, 0);
        checkpoint.gameObject.AddComponent<SpriteRenderer>();
        checkpoint.gameObject.AddComponent<AudioSource>();
        checkpoint.spawnLocation = Make("Spawn Location", 0, 1, checkpoint.transform);
        // One unit above the checkpoint, with the same -90 rotation the plane starts with.
        checkpoint.spawnLocation.transform.rotation = Quaternion.Euler(0, 0, -90);
        checkpoint.triggeredColor = new Color(0, 1, 0, 1);
        GoalController goal = Add<GoalController>("Goal", 40, 0);
        goal.gameObject.AddComponent<AudioSource>();
        Blink blink = Add<Blink>("Blink", 0, 0, goal.transform);
        blink.gameObject.AddComponent<SpriteRenderer>();
        blink.BLINK_TIME = 0.25f;
        Add<SpriteRenderer>("Ground", 0, -5, null, "Environment");
        Add<SpriteRenderer>("Death", 30, -5, null, "Death");

        Door door = Add<Door>("Door", 12, 0);
        door.transform.localScale = new Vector3(1, 3, 1);
        door.closed = true; door.CLOSE_WHEN_NOT_TRIGGERED = true; door.MOVE_SPEED = 2;
        Movement movement = Add<Movement>("Movement", 14, 0);
        movement.gameObject.AddComponent<Rigidbody2D>();
        movement.LOCATIONS = new[] { new Vector2(14, 3), new Vector2(16, 3), new Vector2(16, 0) };
        movement.SPEED = 2;
        Trigger trigger = Add<Trigger>("Trigger", 10, 0);
        trigger.gameObject.AddComponent<SpriteRenderer>();
        trigger.TRIGGERED_COLOR = new Color(1, 0.5f, 0, 1);
        // The trigger at x = 10 drives both the door and the moving block.
        trigger.targets = new Triggerable[] { door, movement };
        Sweep sweep = Add<Sweep>("Sweep", -5, 0);
        sweep.gameObject.AddComponent<Rigidbody2D>();
        // The sweep starts at x = -5, behind the plane's start, and heads for x = 45, past the
        // goal.
        sweep.LOCATIONS = new[] { new Vector2(45, 0) };
        sweep.SPEED = 1;
        Wind wind = Add<Wind>("Wind", 25, 0);
        wind.force = new Vector2(0, 5); wind.MAX_SPEED = 5; wind.ROTATION_SPEED = 20;
        Rotate rotate = Add<Rotate>("Rotate", 18, 3);
        rotate.gameObject.AddComponent<Rigidbody2D>();
        rotate.SPEED = 90;
        Pulse pulse = Add<Pulse>("Pulse", 22, 3);
        pulse.minScale = new Vector3(0.5f, 0.5f, 1); pulse.maxScale = new Vector3(1.5f, 1.5f, 1); pulse.rate = 1;
    }
}
