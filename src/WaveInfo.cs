using UnityEngine;

/// <summary>
/// This is a main component for displaying the info about the currecnt wave in the 
/// tower defense
/// </summary>
public class WaveInfo : MonoBehaviour 
{
	/// <summary>
	/// How often the labels should be updated (increase to skip more frames)
	/// </summary>	
	public float updateInterval = 0.1f;
	/// <summary>
	/// The label used for displaying the wave caption
	/// </summary>
	public UILabel waveCaption;
	/// <summary>
	/// The label used for displaying the timer between waves/to the game over
	/// </summary>
	public UILabel timerLabel;
	/// <summary>
	/// The slider that is used to display the current wave progress
	/// </summary>
	public UISlider waveProgress;
	/// <summary>
	/// The wave spawner that this UI controls
	/// </summary>
	public WaveSpawner waveSpawner;

	/// <summary>
	/// Starts at 0, so the first update happens as soon as Time.time reaches updateInterval.
	/// </summary>
	private float lastUpdateTime;

	private void Update() 
	{
		// Update periodically		
		if (Time.time - lastUpdateTime >= updateInterval)
		{
			// Get wave caption
			if (waveSpawner.isDelayMode)
			{
				waveCaption.text = "Prepare for wave";
			}
			else
			{
				waveCaption.text = "Wave #" + waveSpawner.waveIndex;	
			}

			// Get timer
			float timeLeft = waveSpawner.timeLeft;
			
			int minutesLeft = Mathf.FloorToInt(timeLeft/60.0f);
			// Splits the remaining seconds, e.g. 125.7 gives 2 minutes and 5 seconds, shown as
			// "02:05".
			int secondsLeft = Mathf.FloorToInt(timeLeft - minutesLeft*60.0f);

			// A negative timeLeft would give negative parts here; D2 pads only the digits.
			string timeDisplay = minutesLeft.ToString("D2") + ":" + secondsLeft.ToString("D2");
			timerLabel.text = string.Format("Time left {0}", timeDisplay);
			
			// Get wave progress
			waveProgress.value = waveSpawner.waveProgress;

			// Stamped with the current time rather than adding the interval, so slow frames shift
			// the schedule instead of causing catch-up updates.
			lastUpdateTime = Time.time;
		}	
	}
}
