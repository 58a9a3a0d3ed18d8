// Stand-in for the ad network's Android handler: the ad service is not rebuilt here; this logs each
// ad it would show, as LeaderboardHandlerDummy does for the leaderboards.
#region Imports

using UnityEngine;

#endregion

namespace Scripts.Ads
{
    public class AdHandlerAndroid : IAdHandler
    {
        public void Initialize(AdSetupInfo info)
        {
            Debug.Log("AdHandlerAndroid > Initialize()");
        }

        public void ShowStartupAds()
        {
            Debug.Log("AdHandlerAndroid > ShowStartupAds()");
        }

        public void ShowMissionStartAds()
        {
            Debug.Log("AdHandlerAndroid > ShowMissionStartAds()");
        }

        public void ShowMissionEndAds()
        {
            Debug.Log("AdHandlerAndroid > ShowMissionEndAds()");
        }

        public void ShowPauseGameAds()
        {
            Debug.Log("AdHandlerAndroid > ShowPauseGameAds()");
        }
    }
}
