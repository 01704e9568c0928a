/*
 * Initializes Unity Monetization with the stored game id, test mode off.
 */
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.Advertisements;

public class UnityAdsScript : MonoBehaviour {
    string gameId = "YOUR_GAME_ID";
    bool testMode = false;

    // Use this for initialization
    void Start () {
        Monetization.Initialize(gameId, testMode);
    }
}
