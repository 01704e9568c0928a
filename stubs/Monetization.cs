// Stand-in for the Unity Ads service: ready once initialised; showing an ad only logs its placement.
namespace UnityEngine.Monetization
{
    public static class Monetization
    {
        static bool initialized;
        public static void Initialize(string gameId, bool testMode) => initialized = true;
        public static bool IsReady(string placementId) => initialized;
        public static PlacementContent GetPlacementContent(string placementId) => new ShowAdPlacementContent { placementId = placementId };
    }

    public class PlacementContent
    {
        public string placementId;
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        public void Show() => Debug.Log("Ad shown: " + placementId);
    }
}

namespace UnityEngine.Advertisements
{
    /// <summary>The game only names this namespace in a using line.</summary>
    class Marker { }
}
