/*
 * Shows the video ad for placementId on request. ShowAd uses the instance that last ran Awake, so
 * one must exist first; its coroutine checks readiness every 0.25 s, then shows the content if it
 * is show-ad content.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Monetization;

public class UnityAdsPlacement : MonoBehaviour {
    private static UnityAdsPlacement instance;

    public string placementId = "video";

    private void Awake() {
        instance = this;
    }

    public static void ShowAd() {
        instance.StartCoroutine(instance.ShowAdWhenReady());
    }

    IEnumerator ShowAdWhenReady() {
        while (!Monetization.IsReady(placementId)) {
            yield return new WaitForSeconds(0.25f);
        }

        ShowAdPlacementContent ad = Monetization.GetPlacementContent(placementId) as ShowAdPlacementContent;

        if (ad != null) {
            ad.Show();
        }
    }
}
