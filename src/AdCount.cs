using UnityEngine;

public class AdCount {
    /// <summary>
    /// Static, so the count carries across scene loads and restarts.
    /// </summary>
    public static int eventsSinceLastAd = 0;

	// Use this for initialization
	public AdCount () {
	
	}
}
