using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each of the game's jobs, played through the program's scenes and commands.</summary>
public class GameTests
{
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        GameManager.paused = true;
        AdCount.eventsSinceLastAd = 0;
        Time.timeScale = 1;
        Play("release space", "release mouse", "release up", "release down");
        Console.SetOut(output);
    }

    static void Play(params string[] commands)
    {
        foreach (string command in commands) Program.Run(command);
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static T Get<T>(string name) => Find(name).GetComponent<T>();
    static string Scene => SceneManager.GetActiveScene().name;
    static PlaneController Plane => Get<PlaneController>("Plane");
    static int Count(string name) => GameObject.Active().Count(go => go.name == name);
    static void Tap() => Play("press mouse", "frames 1", "release mouse", "frames 1");

    /// <summary>Loads the level and taps once, which unpauses.</summary>
    static void Level(string name = "Level 0-00")
    {
        Program.Start();
        Play("load " + name, "frames 1");
        Tap();
    }

    /// <summary>Crashes, respawns at the last checkpoint and flies again.</summary>
    static void DieAndRespawn()
    {
        Play("hit Death 0", "frames 1");
        Tap();
        Tap();
    }

    [Fact]
    public void StartMenuGoesToTheFirstLevelOnceThenPlaysTheSavedLevel()
    {
        Program.Start();
        Play("frames 1");
        Assert.Equal("Level 0-00", Scene);
        Assert.Equal("Level 0-00", PlayerPrefs.GetString("next_level"));
        PlayerPrefs.SetString("next_level", "Level 0-03");
        Program.Start();
        Play("frames 1");
        Assert.Equal("Menu", Scene);
        Play("click Play", "frames 1");
        Assert.Equal("Level 0-03", Scene);
        Program.Start();
        Play("click Levels", "frames 1");
        Assert.Equal("LevelSelect", Scene);
    }

    [Fact]
    public void LevelButtonsAreLockedUntilUnlockedAndGlowWithAllStars()
    {
        PlayerPrefs.SetString("next_level", "Level 0-00");
        PlayerPrefs.SetInt("Level 0-01_unlocked", 1);
        PlayerPrefs.SetInt("Level 0-01_stars", 3);
        PlayerPrefs.SetInt("Level 0-02_stars", 3);
        Program.Start();
        Play("load LevelSelect", "frames 1");
        Assert.True(Get<Button>("Level 0-00").interactable);
        Assert.False(Get<Button>("Level 0-02").interactable);
        Assert.Equal(0.6f, Find("Level 0-02").GetComponentInChildren<Text>().color.a);
        Assert.True(Get<LevelButton>("Level 0-01").glow.activeSelf);
        Assert.False(Get<LevelButton>("Level 0-02").glow.activeSelf);
        Play("click Level 0-02", "frames 1");
        Assert.Equal("LevelSelect", Scene);
        Play("click Level 0-01", "frames 1");
        Assert.Equal("Level 0-01", Scene);
    }

    [Fact]
    public void HoldingInputFliesAndTurnsUpWithSmokeAndEngineSound()
    {
        Level();
        Play("press space", "frames 10");
        Assert.InRange(Plane.transform.rotation.eulerAngles.z, 275f, 300f);
        Assert.True(Plane.transform.position.x > 0.3f);
        Assert.True(Plane.planeNoise.volume > 0.5f);
        Assert.True(Count("Smoke(Clone)") > 0);
        Play("frames 100");
        Assert.InRange(Plane.GetSpeed(), Plane.MIN_VELOCITY, Plane.MAX_VELOCITY + 1);
        Play("release space", "frames 50");
        Assert.True(Plane.planeNoise.volume < 0.5f);
    }

    [Fact]
    public void ReleaseGivesABurstAndWindCapsTheSpeedUntilLeft()
    {
        Level();
        Play("frames 20");
        float speed = Plane.GetSpeed();
        Play("press space", "frames 1", "release space", "frames 2");
        Assert.True(Plane.GetSpeed() > speed + 1.5f);
        Plane.Respawned();
        Plane.transform.rotation = Quaternion.Euler(0, 0, -90);
        Play("hit Ground 5", "land Ground", "touch Wind", "frames 10");
        Assert.True(Get<Rigidbody2D>("Plane").velocity.y > 0.5f);
        Play("lift Ground", "press space", "frames 100");
        Assert.True(Plane.GetSpeed() < Get<Wind>("Wind").MAX_SPEED + 1);
        Play("leave Wind", "frames 100");
        Assert.True(Plane.GetSpeed() > Get<Wind>("Wind").MAX_SPEED + 3);
    }

    [Fact]
    public void SoftLandingStaysOnTheGroundAndAHardHitExplodes()
    {
        Level();
        Play("hit Ground 5", "land Ground", "frames 2");
        Assert.True(Plane.GetAlive());
        Assert.Equal(Plane.ON_GROUND_DRAG, Get<Rigidbody2D>("Plane").drag);
        Play("hit Ground 20", "frames 1");
        Assert.False(Plane.GetAlive());
        Assert.Equal(3, Count("Splat(Clone)"));
        Assert.Contains(Plane.crashNoise.Single(sound => sound.isPlaying).pitch, Plane.CRASH_PITCH_OPTIONS);
        Assert.NotEqual(0f, Find("Main Camera").transform.localPosition.x);
        Assert.NotNull(Find("Tap To Restart"));
    }

    [Theory]
    [InlineData("Ground", 0, 7, true)]
    [InlineData("Ground", 0, 9, false)]
    [InlineData("Ground", 90, 4, false)]
    [InlineData("Death", 0, 0, false)]
    public void CollisionsExplodeOverTheResistanceOfTheirAngleOrOnDeath(string name, float surfaceAngle, int impulse, bool survives)
    {
        Level();
        Find(name).transform.rotation = Quaternion.Euler(0, 0, surfaceAngle);
        Play($"hit {name} {impulse}");
        Assert.Equal(survives, Plane.GetAlive());
    }

    [Theory]
    [InlineData(-90, 270)]
    [InlineData(370, 10)]
    [InlineData(360, 0)]
    public void Clamp0360WrapsAnglesIntoOneTurn(float angle, float expected)
    {
        Assert.Equal(expected, PlaneController.Clamp0360(angle), 3);
    }

    [Fact]
    public void PauseDeathRespawnRestartAndLevelSelect()
    {
        Program.Start();
        Play("load Level 0-00", "frames 1");
        Tap();
        Assert.False(GameManager.paused);
        Play("click Pause", "frames 1");
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Find("Restart"));
        Assert.NotNull(Find("Level Select"));
        Tap();
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Find("Restart"));
        Play("frames 25");
        Assert.Equal("  0.5", Get<Text>("Time").text);
        Play("hit Death 0", "frames 1");
        Assert.NotNull(Find("Tap To Restart"));
        Tap();
        Play("frames 10");
        Assert.Equal(0f, Plane.transform.position.x, 3);
        Assert.Equal(0f, Plane.GetSpeed());
        Tap();
        Assert.True(Plane.GetAlive());
        GameObject manager = Find("Game Manager");
        Play("click Pause", "click Restart", "frames 1");
        Assert.Equal("Level 0-00", Scene);
        Assert.False(manager);
        Play("click Pause", "click Level Select", "frames 1");
        Assert.Equal("LevelSelect", Scene);
    }

    [Fact]
    public void StarsCountAndComeBackOnDeathUnlessBanked()
    {
        Level();
        Play("touch Star 1");
        Assert.Null(Find("Star 1"));
        Assert.Equal("1/3", Get<Text>("Stars").text);
        Assert.True(Get<AudioSource>("Star Sound(Clone)").isPlaying);
        Play("touch Checkpoint", "touch Star 2", "hit Death 0", "frames 1", "touch Star 3");
        Assert.Equal("1/3", Get<Text>("Stars").text);
        Assert.NotNull(Find("Star 3"));
        Tap();
        Assert.NotNull(Find("Star 2"));
        Assert.Null(Find("Star 1"));
    }

    [Fact]
    public void CheckpointSetsTheRespawnPoseAndMovesSweeps()
    {
        Level();
        Play("touch Checkpoint");
        Assert.Equal(new Color(0, 1, 0, 1), Get<SpriteRenderer>("Checkpoint").color);
        Assert.True(Get<AudioSource>("Checkpoint").isPlaying);
        DieAndRespawn();
        Assert.Equal(18f, Find("Sweep").transform.position.x, 3);
        Play("hit Death 0", "frames 1");
        Tap();
        Assert.Equal(new Vector2(20, 1), (Vector2)Plane.transform.position);
        Assert.Equal(270f, Plane.transform.rotation.eulerAngles.z, 2);
    }

    [Fact]
    public void GoalEndsTheLevelSavesAndShowsTheEndPopup()
    {
        Level();
        Play("touch Star 1", "frames 10", "touch Goal", "frames 1");
        Assert.False(Plane.GetAlive());
        Assert.True(Get<AudioSource>("Goal").isPlaying);
        Assert.NotNull(Find("Confetti(Clone)"));
        bool blinked = false;
        for (int i = 0; i < 40; i++)
        {
            Play("frames 1");
            blinked |= !Get<SpriteRenderer>("Blink").enabled;
        }
        Assert.True(blinked);
        Assert.True(Get<Camera>("Main Camera").orthographicSize < 5);
        Assert.True(Time.timeScale < 1);
        Assert.Equal(1, PlayerPrefs.GetInt("Level 0-00_finished"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level 0-01_unlocked"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level 0-00_stars"));
        Assert.True(PlayerPrefs.GetFloat("Level 0-00_time") > 0);
        Assert.True(PlayerPrefs.GetFloat("Level 0-00_speed") > 0);
        Assert.Equal("Level 0-01", PlayerPrefs.GetString("next_level"));
        Assert.Null(Find("End Game Popup"));
        Play("frames 300");
        Assert.StartsWith("Stars:  1/3", Get<Text>("Best Stars").text);
        Play("click Next", "frames 1");
        Assert.Equal("Level 0-01", Scene);
    }

    [Fact]
    public void FinishKeepsBetterBestsAndNextLevelOnlyMovesFromTheLevelItNames()
    {
        PlayerPrefs.SetString("next_level", "Level 0-05");
        PlayerPrefs.SetInt("Level 0-00_stars", 2);
        PlayerPrefs.SetFloat("Level 0-00_time", 0.1f);
        PlayerPrefs.SetFloat("Level 0-00_speed", 99);
        Level();
        Play("frames 20", "touch Goal", "frames 1");
        Assert.Equal(2, PlayerPrefs.GetInt("Level 0-00_stars"));
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("Level 0-00_time"));
        Assert.Equal(99, PlayerPrefs.GetFloat("Level 0-00_speed"));
        Assert.Equal("Level 0-05", PlayerPrefs.GetString("next_level"));
        PlayerPrefs.SetString("next_level", "Level 0-15");
        Level("Level 0-15");
        Play("touch Goal", "frames 1");
        Assert.Equal("Level 0-15", PlayerPrefs.GetString("next_level"));
    }

    [Fact]
    public void HoldTriggerDrivesDoorAndMovementUntilDeathAndRespawn()
    {
        Level();
        Play("touch Trigger", "frames 50");
        Assert.Equal(Get<Trigger>("Trigger").TRIGGERED_COLOR, Get<SpriteRenderer>("Trigger").color);
        Assert.InRange(Find("Door").transform.position.y, -2.1f, -1.9f);
        Assert.InRange(Find("Movement").transform.position.y, 1.9f, 2.1f);
        Play("leave Trigger", "frames 100");
        Assert.Equal(0f, Find("Door").transform.position.y, 3);
        Assert.Equal(Color.white, Get<SpriteRenderer>("Trigger").color);
        Play("hit Death 0", "frames 50");
        Vector3 stopped = Find("Movement").transform.position;
        Play("frames 20");
        Assert.Equal(stopped, Find("Movement").transform.position);
        Tap();
        Assert.Equal(new Vector3(14, 0, 0), Find("Movement").transform.position);
    }

    [Fact]
    public void ToggleTriggerFlipsOnEachEntryAndRespawnReleasesIt()
    {
        Level();
        Get<Trigger>("Trigger").toggle = true;
        Play("touch Trigger", "leave Trigger");
        Assert.True(Get<Door>("Door").closed);
        Play("touch Trigger");
        Assert.False(Get<Door>("Door").closed);
        Play("touch Trigger");
        DieAndRespawn();
        Assert.False(Get<Door>("Door").closed);
    }

    [Fact]
    public void DefaultTriggeredTriggerStartsAndRespawnsTriggered()
    {
        Program.Start();
        Play("load Level 0-00");
        Get<Trigger>("Trigger").TRIGGERED_BY_DEFAULT = true;
        Play("frames 1");
        Assert.True(Get<Door>("Door").closed);
        Tap();
        Play("touch Trigger", "leave Trigger");
        Assert.False(Get<Door>("Door").closed);
        DieAndRespawn();
        Assert.True(Get<Door>("Door").closed);
    }

    [Fact]
    public void DoorStaysLoweredOnReleaseWithoutCloseWhenNotTriggered()
    {
        Level();
        Get<Door>("Door").CLOSE_WHEN_NOT_TRIGGERED = false;
        Play("touch Trigger", "frames 100", "leave Trigger", "frames 100");
        Assert.Equal(-3f, Find("Door").transform.position.y, 3);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void MovementStopsAtTheLastLocationUnlessItLoops(bool loop)
    {
        Level();
        Get<Movement>("Movement").LOOP = loop;
        Play("touch Trigger", "frames 250");
        Assert.Equal(!loop, Vector2.Distance(new Vector2(16, 0), Find("Movement").transform.position) < 0.1f);
    }

    [Fact]
    public void RotateSpinsAndPulseScalesBetweenItsBounds()
    {
        Level();
        float smallest = 1, largest = 1;
        for (int i = 0; i < 120; i++)
        {
            Play("frames 1");
            smallest = Math.Min(smallest, Find("Pulse").transform.localScale.x);
            largest = Math.Max(largest, Find("Pulse").transform.localScale.x);
        }
        Assert.InRange(smallest, 0.5f, 0.52f);
        Assert.Equal(1.5f, largest);
        Assert.True(Find("Pulse").transform.localScale.x > smallest + 0.1f);
        Assert.Equal(123 * 0.02f * 90 % 360, Find("Rotate").transform.rotation.eulerAngles.z, 1);
    }

    [Fact]
    public void CameraFollowsAndZoomsOutWithSpeedAndAShakeReturnsToCentre()
    {
        Level();
        Find("Camera Rig").transform.position = new Vector3(0, 0, 5);
        Play("press space", "frames 100");
        Assert.Equal((Vector2)Plane.transform.position, (Vector2)Find("Camera Rig").transform.position);
        Assert.True(Get<Camera>("Main Camera").orthographicSize > 8);
        Play("hit Death 0", "frames 3");
        Vector3 shaken = Find("Main Camera").transform.localPosition;
        Assert.InRange(Math.Max(Math.Abs(shaken.x), Math.Abs(shaken.y)), 0.001f, 0.3f);
        Play("frames 30");
        Assert.Equal(new Vector3(0, 0, -10), Find("Main Camera").transform.localPosition);
    }

    [Fact]
    public void MenuPlaneRespawnsEightSecondsAfterACrash()
    {
        PlayerPrefs.SetString("next_level", "Level 0-00");
        Program.Start();
        Play("frames 50", "hit Start Menu 20", "frames 390");
        Assert.False(Plane.GetAlive());
        Play("frames 20");
        Assert.True(Plane.GetAlive());
        Assert.True(Vector2.Distance(Vector2.zero, Plane.transform.position) < 1);
    }

    [Fact]
    public void EveryThirdDeathOrFinishAcrossScenesShowsAnAd()
    {
        Level();
        DieAndRespawn();
        Play("hit Death 0", "frames 1", "click Restart", "frames 1");
        Tap();
        Assert.DoesNotContain("Ad shown", output.ToString());
        Play("touch Goal", "frames 300");
        Assert.Single(output.ToString().Split('\n'), line => line.StartsWith("Ad shown: video"));
    }

    [Fact]
    public void ArrowsSpinTheWheelAndSetItsMotionAmount()
    {
        Program.Start();
        Play("load Wheel", "press up", "frames 10");
        Material material = Get<Renderer>("Motion Vectors").material;
        int motionAmount = Shader.PropertyToID("_MotionAmount");
        Assert.Equal(0.1f, material.GetFloat(motionAmount), 3);
        Play("frames 30");
        Assert.Equal(0.25f, material.GetFloat(motionAmount));
        Play("release up", "press down", "frames 80");
        Assert.Equal(-0.25f, material.GetFloat(motionAmount));
        Play("load Menu");
        Assert.False(material);
    }

    [Fact]
    public void MaterialFactorySharesOneMaterialPerShaderAndCachesNoFailure()
    {
        Program.Start();
        MaterialFactory factory = new MaterialFactory();
        Material material = factory.Get("Hidden/Motion Amount");
        Assert.Same(material, factory.Get("Hidden/Motion Amount"));
        Assert.Equal("PostFX - Motion Amount", material.name);
        Assert.Equal(HideFlags.DontSave, material.hideFlags);
        Assert.Throws<ArgumentException>(() => factory.Get("Tests/Late"));
        Shader.available.Add("Tests/Late");
        Assert.Equal("PostFX - Late", factory.Get("Tests/Late").name);
        factory.Dispose();
        Assert.False(material);
        Assert.NotSame(material, factory.Get("Hidden/Motion Amount"));
    }
}
