/*
 * Runs one level: the tap-to-start, pause and respawn states, the run timer and top speed, and
 * stars split between those banked at the last checkpoint and those picked up since. Level objects
 * report checkpoints, stars, deaths and the finish. A death shows the retry UI, and the next tap
 * calls RespawnPlayer, which returns the plane to the last checkpoint and undoes the stars,
 * triggers and triggerables from the failed attempt. Finishing saves per-scene bests to
 * PlayerPrefs and later shows the end popup. Deaths and end screens count toward a shared ad
 * counter.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{

    public PlaneController plane;
    public Follow cameraFollow;
	[Header ("In Game UI")]
    public Text tapToStartText;
    public Text tapToRestartText;
    public GameObject pauseContainer;
    public Text timeText;
    public Text starsText;
    public GameObject pauseButton;
    public GameObject restartButton;
    public GameObject levelSelectButton;
    [Header("Color Scheme")]
    public Color ENVIRONMENT_COLOR;
    public Color BACKGROUND_COLOR;
    [Header("End Game Popup")]
    public GameObject endGamePopup;
    public Text stars;
    public Text maxSpeedText;
    /// <summary>
    /// Highest plane speed seen while started and alive, shown times ten on the end screen.
    /// </summary>
    private float maxSpeed;
    public Text endTimeText;
    /// <summary>
    /// Seconds added only while started and the plane is alive, so pauses and time spent dead are
    /// not counted.
    /// </summary>
    private float time;
    public float END_SCREEN_WAIT;
    public float END_GAME_ZOOM_SPEED;
    public float END_GAME_MAX_ZOOM;
    public float END_GAME_SPEED_SLOW;
    public float END_GAME_MAX_SPEED_SLOW;
    [Header("Ads")]
    public int EVENTS_BEFORE_AD;

    private Vector2 planeStartPos;
    private Quaternion planeStartRot;
    /// <summary>
    /// Stars banked at checkpoints; these survive deaths.
    /// </summary>
    private List<StarController> collectedStars = new List<StarController>();
    /// <summary>
    /// Stars picked up since the last checkpoint, handed back to the level on respawn or banked at
    /// the next checkpoint.
    /// </summary>
    private List<StarController> recentCollectedStars = new List<StarController>();
    private bool levelComplete;
    private bool waitingToRespawn;
    /// <summary>
    /// Starts true, so the first tap of a level takes the UnPause branch in Update.
    /// </summary>
    public static bool paused = true;
    private bool started;
    /// <summary>
    /// Looked up by active scene name in Start and supplies the star total and the next level name.
    /// </summary>
    private LevelInfo level;

    // Use this for initialization
    void Start()
    {
        // Time.timeScale carries over between scene loads, so a level reached after a pause or the
        // end-game slowdown would otherwise start frozen or slowed.
        Time.timeScale = 1;
        LevelInfo.LEVEL_INFO.TryGetValue(SceneManager.GetActiveScene().name, out level);
        starsText.text = GetStarsText(0);

        // Tints every Environment-tagged object, each of which needs a SpriteRenderer.
        GameObject[] environment = GameObject.FindGameObjectsWithTag("Environment");
        foreach (GameObject sp in environment)
        {
            sp.GetComponent<SpriteRenderer>().color = ENVIRONMENT_COLOR;
        }
        Camera.main.backgroundColor = BACKGROUND_COLOR;
    }

    // Update is called once per frame
    void Update()
    {
        // After the finish, each frame zooms in and slows time down to their floors. For example,
        // size 10 with speed 4 and deltaTime 0.5 becomes 8, then is clamped at END_GAME_MAX_ZOOM.
        if (levelComplete)
        {
            cameraFollow.camera.orthographicSize -= END_GAME_ZOOM_SPEED * Time.deltaTime;
            cameraFollow.camera.orthographicSize = Mathf.Max(cameraFollow.camera.orthographicSize, END_GAME_MAX_ZOOM);
            Time.timeScale -= END_GAME_SPEED_SLOW * Time.deltaTime;
            Time.timeScale = Mathf.Max(Time.timeScale, END_GAME_MAX_SPEED_SLOW);
        }
        else
        {
            timeText.text = GetEndTimeText(time);
            if (started && plane.GetAlive())
            {
                maxSpeed = Mathf.Max(maxSpeed, plane.GetSpeed());
                time += Time.deltaTime;
            }
            if (plane.GetAlive() || !waitingToRespawn)
            {
                // Zoom follows speed normalised between the plane's limits, so with MIN 2, MAX 10
                // and speed 6 the modifier is 0.5. It is skipped only while the plane is dead and
                // awaiting respawn, so the zoom holds.
                cameraFollow.SetZoomModifier((plane.GetSpeed() - plane.MIN_VELOCITY) / (plane.MAX_VELOCITY - plane.MIN_VELOCITY));
            }
            if (Input.GetMouseButtonDown(0) || Input.GetKeyDown("space"))
            {
                // Taps that land on the pause, restart or level-select buttons are ignored so they
                // do not also start or respawn the plane.
                if (EventSystem.current.currentSelectedGameObject != pauseButton
                    && EventSystem.current.currentSelectedGameObject != restartButton
                    && EventSystem.current.currentSelectedGameObject != levelSelectButton)
                {
                    started = true;
                    // Order matters: unpausing wins over respawning, and only the plain first
                    // start hides the prompt and revives the plane.
                    if (paused)
                    {
                        UnPause();
                    }
                    else if (waitingToRespawn)
                    {
                        RespawnPlayer();
                    }
                    else
                    {
                        HidePauseStuff();
                        tapToStartText.gameObject.SetActive(false);
                        if (!plane.GetAlive())
                        {
                            plane.SetAlive(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the respawn point, banks the recent stars and tells every Sweep about the new spawn.
    /// </summary>
    public void PlayerGotCheckpoint(Vector2 spawnPosition, Quaternion spawnRotation)
    {
        planeStartPos = spawnPosition;
        planeStartRot = spawnRotation;
        collectedStars.AddRange(recentCollectedStars);
        Debug.Log(collectedStars);
        recentCollectedStars.Clear();
        Sweep[] sweeps = (Sweep[])FindObjectsOfType(typeof(Sweep));
        foreach (Sweep s in sweeps)
        {
            s.OnCheckpoint(spawnPosition);
        }
    }

    /// <summary>
    /// Uses the plane's current transform; PlayerFinished calls it so stars taken since the last
    /// checkpoint are banked before saving.
    /// </summary>
    public void PlayerGotCheckpoint()
    {
        PlayerGotCheckpoint(plane.transform.position, plane.transform.rotation);
    }


    public void PlayerDied()
    {
        ShowPauseStuff();
        tapToRestartText.gameObject.SetActive(true);
        waitingToRespawn = true;
        // After a death the counter drops back to banked stars only.
        starsText.text = GetStarsText(collectedStars.Count);
        // Moving platforms stop where they are; RespawnPlayer later puts them back, because
        // Movement is also a Triggerable.
        Movement[] movementObjects = (Movement[])FindObjectsOfType(typeof(Movement));
        foreach (Movement m in movementObjects)
        {
            m.OnDeath();
        }
        AdEventOccurred();
    }

    public void RespawnPlayer()
    {
        cameraFollow.ResetZoom();
        tapToRestartText.gameObject.SetActive(false);
        tapToStartText.gameObject.SetActive(true);
        // planeStartPos and planeStartRot are set only by PlayerGotCheckpoint.
        plane.transform.position = planeStartPos;
        plane.transform.rotation = planeStartRot;
        waitingToRespawn = false;
        plane.Respawned();
        // Each star taken since the checkpoint is told the attempt failed before the list is
        // cleared below.
        foreach (StarController star in recentCollectedStars)
        {
            star.PlaneFailed();
        }
        Triggerable[] triggerables = (Triggerable[])FindObjectsOfType(typeof(Triggerable));
        foreach (Triggerable t in triggerables)
        {
            t.Reset();
        }
        Trigger[] triggers = (Trigger[])FindObjectsOfType(typeof(Trigger));
        foreach(Trigger t in triggers)
        {
            t.Reset();
        }
        recentCollectedStars.Clear();
    }

    public void PlayerFinished()
    {
        pauseContainer.SetActive(false);
        levelComplete = true;
        PlayerGotCheckpoint();
        cameraFollow.StopAdjustingZoom();
        plane.MakeConfetti();
        // Keys are the scene name plus a suffix. Stars and speed keep the higher value, while time
        // keeps the lower one and needs HasKey because the default 0 would always win Min.
        PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "_finished", 1);
        PlayerPrefs.SetInt(level.NEXT_LEVEL + "_unlocked", 1);
        PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "_stars", Mathf.Max(collectedStars.Count, PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "_stars")));
        PlayerPrefs.SetFloat(SceneManager.GetActiveScene().name + "_time", PlayerPrefs.HasKey(SceneManager.GetActiveScene().name + "_time") ? Mathf.Min(time, PlayerPrefs.GetFloat(SceneManager.GetActiveScene().name + "_time")) : time);
        PlayerPrefs.SetFloat(SceneManager.GetActiveScene().name + "_speed", Mathf.Max(maxSpeed, PlayerPrefs.GetFloat(SceneManager.GetActiveScene().name + "_speed")));
        // The saved next level moves forward only when this scene was the saved one, so replaying
        // an earlier level never moves it back, and it is never set to LevelSelect.
        if (SceneManager.GetActiveScene().name.Equals(PlayerPrefs.GetString("next_level")) && !level.NEXT_LEVEL.Equals("LevelSelect"))
        {
            PlayerPrefs.SetString("next_level", level.NEXT_LEVEL);
        }
        // Invoke runs on scaled time, so while the end-game slowdown is active the real wait is
        // longer than END_SCREEN_WAIT.
        Invoke("ShowEndScreen", END_SCREEN_WAIT);
    }

    private void ShowEndScreen()
    {
        // The BEST values are read after PlayerFinished wrote them, so they already include this
        // run.
        maxSpeedText.text = "Max  Speed:  " + GetSpeedText(maxSpeed) + "                      BEST: " + GetSpeedText(PlayerPrefs.GetFloat(SceneManager.GetActiveScene().name + "_speed"));
        stars.text = "Stars:  " + GetStarsText(collectedStars.Count) + "                                   BEST: " + GetStarsText(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "_stars"));
        endTimeText.text = "Time:  " + GetEndTimeText(time) + "                                   BEST: " + GetEndTimeText(PlayerPrefs.GetFloat(SceneManager.GetActiveScene().name + "_time"));
        endGamePopup.SetActive(true);
        AdEventOccurred();
    }

    public void CollectedStar(StarController star)
    {
        recentCollectedStars.Add(star);
        // Shown count is banked plus recent stars.
        starsText.text = GetStarsText(collectedStars.Count + recentCollectedStars.Count);
    }

    public void NextLevel()
    {
        // Next level is simply the next scene in build order.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void LevelSelect()
    {
		Time.timeScale = 1;
        SceneManager.LoadScene("LevelSelect");
    }

    public void PauseLevel()
    {
        ShowPauseStuff();
        plane.planeNoise.volume = 0;
        paused = true;
        // A timeScale of 0 makes Time.deltaTime zero, so the run timer stops.
        Time.timeScale = 0;
        tapToStartText.gameObject.SetActive(true);
    }

    public void UnPause()
    {
        paused = false;
        Time.timeScale = 1;
        tapToStartText.gameObject.SetActive(false);
        HidePauseStuff();
    }

    public void RestartLevel()
    {
        Debug.Log("Restart");
        // Reloads the current scene by build index.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        Time.timeScale = 1;
    }

    void ShowPauseStuff()
    {
        pauseButton.SetActive(false);
        restartButton.SetActive(true);
        levelSelectButton.SetActive(true);
    }

    void HidePauseStuff()
    {
        pauseButton.SetActive(true);
        restartButton.SetActive(false);
        levelSelectButton.SetActive(false);
    }

    string GetSpeedText(float speed)
    {
        // Speed times ten with two decimals: 3.456 gives "34.56".
        return string.Format("{0:0.00}", speed * 10);
    }

    string GetStarsText(int numStars)
    {
        // For example, 2 stars in a 3-star level gives "2/3".
        return numStars + "/" + level.NUM_STARS;
    }

    string GetEndTimeText(float time)
    {
        // One decimal after two literal spaces: 12.34 gives "  12.3".
        return string.Format("{0:  0.0}", time);
    }

    /// <summary>
    /// The counter is static and survives scene loads. With EVENTS_BEFORE_AD at 3, the third death
    /// or end screen shows an ad and resets the count to 0.
    /// </summary>
    void AdEventOccurred()
    {
        AdCount.eventsSinceLastAd++;
        if (AdCount.eventsSinceLastAd >= EVENTS_BEFORE_AD)
        {
            AdCount.eventsSinceLastAd = 0;
            UnityAdsPlacement.ShowAd();
        }
    }
}
