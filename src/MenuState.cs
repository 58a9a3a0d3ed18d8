/*
 * Runs the main menu. On entry it hides every panel and then shows the level select if a mission
 * is already set, or the title screen otherwise, and starts the menu music. ChangeScreen hides the
 * current panel before showing the next one and remembers it; OnBackPressed uses that to step to
 * the panel's prevScreen. OnStartMission picks a mission and shows the loading screen, whose
 * OnLoadingLabelShown callback starts level loading.
 */
using UnityEngine;

public class MenuState : StateBase
{

    public MenuPanel titleScreen;
    public MenuPanel loadingScreen;
    public MissionPanel levelSelectScreen;
    public MenuPanel episodeSelectScreen;
    public MenuPanel settingsPopup;

    private MenuPanel currentScreen;
    
    public override void EnterState()
    {
        base.EnterState();



        Debug.Log("MenuState > enter");

        titleScreen.gameObject.SetActive(false);
        loadingScreen.gameObject.SetActive(false);
        // Only the level and episode screens are null-checked here.
        if (levelSelectScreen != null)
            levelSelectScreen.gameObject.SetActive(false);
        if (episodeSelectScreen != null)
            episodeSelectScreen.gameObject.SetActive(false);
        settingsPopup.gameObject.SetActive(false);

        Mission currentMission = GameRoot.Game.currentMission;
        if (currentMission != null)
        {
            ChangeScreen(levelSelectScreen);
        }
        else
        {
            ChangeScreen(titleScreen);
        }

        GameRoot.Sound.PlayMusic(0);
    }

    public void OnLoadingLabelShown()
    {
        Debug.Log("MenuState > game level loading");
        
        GameRoot.Game.LoadGameLevel();
    }

    public void OnHighscorePressed()
    {
        GameRoot.Scores.ShowLeaderboardUI();
    }

    /// <summary>
    /// currentScreen is null on first entry, so nothing is hidden then.
    /// </summary>
    void ChangeScreen(MenuPanel targetScreen)
    {
        if (currentScreen != null)
        {
            currentScreen.Hide();
        }

        targetScreen.Show();
        currentScreen = targetScreen;
    }

    #region UI callbacks

    public void OnStartMission() {
        GameRoot.Game.SelectMap(GameManager.MapType.Map1_Bush);
        Mission[] missions = GameRoot.Game.missions;
        int last = missions.Length;
        GameManager.MissionKeys key = GameManager.MissionKeys.Mission11;
        // Walks the missions from last to first; each unlocked one becomes the choice and ends the
        // search with probability 0.7. With three unlocked, the chances are 0.7, 0.21 and 0.09
        // from last to first, and Mission11 stays the key when none is unlocked.
        for (int i = last-1; i >=0; i--)
        {
            if(!missions[i].isLocked)
            {
                key = missions[i].missionKey;
                if(Random.value > 0.3f)
                    break;
            }
        }


        GameRoot.Game.SelectMission(key);
        GameRoot.Game.SelectCharacter(GameManager.PlayerType.DefautlPlayer);
        ChangeScreen(loadingScreen);
    }

    public void OpenProVersion()
    {
        Application.OpenURL("http://google.com");
        
    }

    public void ShowProVersionPopup()
    {

    }

    public void CloseProVersionPopup()
    {

    }

    public void ShowLevelSelect()
    {
        ChangeScreen(levelSelectScreen);
    }

    public void ShowAchievementUI()
    {
        GameRoot.Scores.ShowAchievementUI();
    }

    public void OnEpisodeSelect()
    {
        ChangeScreen(levelSelectScreen);
    }

    public void OnPlayPressed()
    {
        ChangeScreen(episodeSelectScreen);
    }

    public void OnBackPressed()
    {
        if (currentScreen == null) return;

        // Steps back to the panel that the current one names as its previous screen.
        ChangeScreen(currentScreen.prevScreen);
    }

    public string rechargeTimer
    {
        get
        {
            float time = GameRoot.Game.rechargeTimer;
            // Same MM:SS format as GameState.rechargeTimer but without spaces around the colon; a
            // zero timer returns null.
            if (time == 0) return null;

            int min = Mathf.FloorToInt(time / 60);
            int sec = Mathf.FloorToInt(time - min * 60);
            return min.ToString("D2") + ":" + sec.ToString("D2");
        }
        set
        {

        }
    }

    public float energyPercent
    {
        get
        {
            return GameRoot.Game.energy / GameRoot.Game.energyTotal;
        }
        set
        {
        }
    }

    public string energyLabel
    {
        get
        {
            // Energy is floored before formatting, e.g. 4.8 of 10 shows "4/10".
            return string.Format("{0}/{1}", Mathf.Floor(GameRoot.Game.energy).ToString("N0"), GameRoot.Game.energyTotal.ToString("N0"));
        }
        set
        {
        }
    }

    public void ShowSettingsPopup()
    {
        // Toggles the popup based on whether it is currently active.
        if (!settingsPopup.gameObject.activeSelf)
        {
            settingsPopup.Show();
        }
        else
        {
            settingsPopup.Hide();
        }
    }

    public void OnRestorePurchase()
    {
        GameRoot.Store.RestorePurchase();
    }

    public void OnResetProgress()
    {
        GameRoot.Game.ResetProgress();
    }

    #endregion
}
