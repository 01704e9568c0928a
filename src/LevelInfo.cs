using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds each level's star count and following scene in a static table keyed by scene name, which
/// GameManager and LevelButton both read.
/// </summary>
public class LevelInfo
{
	/// <summary>
	/// The star total used for the x/N text and for the level-select glow.
	/// </summary>
	public int NUM_STARS;
	/// <summary>
	/// The scene whose unlock key is set when this level is finished.
	/// </summary>
	public string NEXT_LEVEL;

    public LevelInfo(int numStars, string nextLevel)
    {
        NUM_STARS = numStars;
        NEXT_LEVEL = nextLevel;
    }

	/// <summary>
	/// Levels chain in order from 0-00 to 0-15, and the last points to LevelSelect, which
	/// GameManager checks so it stops advancing the saved next level. Keys must match scene names
	/// exactly.
	/// </summary>
	public static Dictionary<string, LevelInfo> LEVEL_INFO = new Dictionary<string, LevelInfo> ()
	{
		{ "Level 0-00", new LevelInfo (3, "Level 0-01") },
		{ "Level 0-01", new LevelInfo (3, "Level 0-02") },
        { "Level 0-02", new LevelInfo (4, "Level 0-03") },
		{ "Level 0-03", new LevelInfo (5, "Level 0-04") },
		{ "Level 0-04", new LevelInfo (5, "Level 0-05") },
		{ "Level 0-05", new LevelInfo (4, "Level 0-06") },
		{ "Level 0-06", new LevelInfo (4, "Level 0-07") },
		{ "Level 0-07", new LevelInfo (3, "Level 0-08") },
		{ "Level 0-08", new LevelInfo (3, "Level 0-09") },
		{ "Level 0-09", new LevelInfo (3, "Level 0-10") },
		{ "Level 0-10", new LevelInfo (3, "Level 0-11") },
		{ "Level 0-11", new LevelInfo (4, "Level 0-12") },
		{ "Level 0-12", new LevelInfo (3, "Level 0-13") },
		{ "Level 0-13", new LevelInfo (3, "Level 0-14") },
		{ "Level 0-14", new LevelInfo (3, "Level 0-15") },
		{ "Level 0-15", new LevelInfo (7, "LevelSelect") }
	};
}
