/*
 * Defines what an ad handler provides: setup from AdSetupInfo and showing ads at four game
 * moments.
 */
#region Imports


#endregion

namespace Scripts.Ads
{
    public interface IAdHandler
    {
        void Initialize(AdSetupInfo info);

        void ShowStartupAds();

        void ShowMissionStartAds();

        void ShowMissionEndAds();

        void ShowPauseGameAds();
    }
}
