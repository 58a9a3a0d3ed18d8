/*
 * Shows the end-of-mission result: either a time-out message, or the earned stars with score, gems
 * and remaining time counted out over a few seconds. ShowResult stores the score, gems and time
 * left and stamps the start time. The three animated string properties read those fields and the
 * real-time clock on each get, so their text changes while the panel is up. The score counts up
 * across the whole span, the gems count down first, and the remaining time counts down only after
 * the gems reach zero.
 */
using UnityEngine;

public class EndGameUI : MonoBehaviour {
	/// <summary>
	/// Seconds over which the score counts up; the gem and time counts split this same span between
	/// them.
	/// </summary>
	const float ScoreAnimationLength = 3f;
	
	/// <summary>
	/// ShowResult indexes entries 0 to 2, so at least three star objects are needed.
	/// </summary>
	public GameObject[] stars;
	public UILabel resultLabel;
	public UIButton nextMissionButton;
	public GameObject starsContainer;
	public Animator starAnimator;
	public GameObject nextEpisodeButton;
	
	/// <summary>
	/// Values captured by ShowResult. A time-out sets them all to zero, which makes every animated
	/// property return its zero text.
	/// </summary>
	int totalScore;
	int gems;
	float timeLeft;

	/// <summary>
	/// Set only for a win or death; these drive the pace of all three animated properties.
	/// </summary>
	float animationStartTime;
	float scorePerSecond;
	
	/// <summary>
	/// Hidden on a time-out and shown again for a win or death.
	/// </summary>
	public GameObject[] hideWhenTimeout;
	
	public void ShowResult(GameManager.EndGameType endType, int finalScore, int gemScore, float gameTimeLeft) {
		gameObject.SetActive(true);
		
		switch (endType) {
			case GameManager.EndGameType.TimeOut:
				resultLabel.text = "Time out!";
				resultLabel.gameObject.SetActive(true);
				
				UpdateNextMissionButton();
				
				timeLeft = 0f;
				gems = 0;
				totalScore = 0;
				
				// Every star is hidden and the animator is stopped, so no star animation runs on a
				// time-out.
				for (int i = 0; i < 3; i++) {
					stars[i].SetActive(false);
				}
				starAnimator.enabled = false;
				starAnimator.StopPlayback();
				
				foreach (GameObject go in hideWhenTimeout) {
					go.SetActive(false);
				}
				
				break;
			case GameManager.EndGameType.Win:
			case GameManager.EndGameType.Die:
				
				foreach (GameObject go in hideWhenTimeout) {
					go.SetActive(true);
				}
				
				if (resultLabel != null) {
					resultLabel.gameObject.SetActive(false);
				}
				
				if (starsContainer != null) {
					starsContainer.gameObject.SetActive(true);
					
					// The current mission turns the score into a star count. Stars with an index
					// below that count are shown, so 2 shows stars 0 and 1.
					int starCount = GameRoot.Game.currentMission.CalculateStarsForScore(finalScore);
					for (int i = 0; i < 3; i++) {
						stars[i].SetActive(i < starCount);
					}
					
					// The animator gets the count as a parameter and restarts from its Empty
					// state.
					starAnimator.SetInteger("star count", starCount);
					starAnimator.Play("Empty");
				}
				
				UpdateNextMissionButton();
				
				timeLeft = gameTimeLeft;
				gems = gemScore;
				totalScore = finalScore;
				
				// Real time is used, so the count keeps moving even if the game clock is paused or
				// scaled.
				animationStartTime = Time.realtimeSinceStartup;
				// Points per second. For example, a score of 900 gives 300 per second, so 300 gems
				// drain in the first second. A zero score has nothing to count, so its rate is infinite.
				scorePerSecond = totalScore == 0 ? float.PositiveInfinity : totalScore / ScoreAnimationLength;
				
				break;
			default:
				Debug.LogWarning("EndGameUI > game ended with: " + endType + " but I don't know what to do with this");
				break;
		}
	}

	/// <summary>
	/// The next-mission button shows only when the game reports a next mission, and the
	/// next-episode button shows in exactly the opposite case. Nothing changes if there is no
	/// next-mission button.
	/// </summary>
	void UpdateNextMissionButton() {
		if (nextMissionButton == null) {
			return;
		}
		
		GameManager.MissionKeys nextMission = GameRoot.Game.GetNextMission();
		
		nextMissionButton.gameObject.SetActive(nextMission != GameManager.MissionKeys.None);
		
		nextEpisodeButton.gameObject.SetActive(!nextMissionButton.gameObject.activeSelf);
	}

	/// <summary>
	/// Gems count down from the stored amount to zero at the score rate. Example: 300 gems at 300
	/// per second, 0.5 s after the start, shows 150.
	/// </summary>
	public string gemsAnimated {
		get { 
			if (gems == 0) {
				return "0";
			}
			float timePassed = Time.realtimeSinceStartup - animationStartTime;
			float animationLength = gems / scorePerSecond;
			
			// A zero score gives an infinite rate and so a zero length; this early return avoids
			// dividing by that length.
			if (animationLength == 0f) {
				return "0";
			}
			
			// Clamped to 1 so the count stops at zero instead of going negative.
			timePassed = Mathf.Min(1f, timePassed / animationLength);
			
			return Mathf.RoundToInt(gems * (1f - timePassed)).ToString("N0");
		}
		set {}
	}

	/// <summary>
	/// The remaining time counts down to 0:00 after the gem count ends, over the rest of the span.
	/// Example: score 900, gems 300 and 90 s left give a 1 s delay and a 2 s length, so at 2 s the
	/// time shows 0:45.
	/// </summary>
	public string timeAnimated {
		get { 
			if (timeLeft == 0f) {
				return "0:00";
			}
			
			float timePassed = Time.realtimeSinceStartup - animationStartTime;
			float animationLength = (totalScore - gems) / scorePerSecond;
			
			float delay = gems / scorePerSecond;
			
			if (animationLength == 0f) {
				return "0:00";
			}
			
			timePassed = Mathf.Min(1f, (timePassed - delay) / animationLength);
			// Before the delay ends the fraction is negative, so it is held at 0 and the full time
			// shows.
			timePassed = Mathf.Max(0f, timePassed);
			
			float timeNow = Mathf.Round(timeLeft * (1f - timePassed));
			// Splits into minutes and two-digit seconds; 125 s gives 2:05.
			int minutes = Mathf.FloorToInt(timeNow / 60f);
			int seconds = Mathf.FloorToInt(timeNow - (minutes * 60f));
			return minutes.ToString("D1") + ":" + seconds.ToString("D2");
		}
		set {}
	}
	
	/// <summary>
	/// Counts up linearly from zero to the final score over ScoreAnimationLength; a score of 900
	/// shows 450 at 1.5 s.
	/// </summary>
	public string scoreAnimated {
		get { 
			if (totalScore == 0) {
				return "0";
			}
			float timePassed = Time.realtimeSinceStartup - animationStartTime;
			
			timePassed = Mathf.Min(1f, timePassed / ScoreAnimationLength);
			
			return (totalScore * timePassed).ToString("N0"); 
		}
		set {}
	}
}
