using UnityEngine;

/// <summary>
/// This component is designed to be put on an empty GameObject that 
/// contains NGUI panel with a simple progress bar for the tasks.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class TaskProgressUI : MonoBehaviour 
{
	/// <summary>
	/// The linked task display
	/// </summary>
	public TaskListItem taskItem;
	/// <summary>
	/// The linked progress bar
	/// </summary>
	public UISlider taskProgress;
	/// <summary>
	/// A label that shows additional information
	/// </summary>
	public UILabel progressCaption;
	/// <summary>
	/// A one-shot sound that is played when a task has been completed
	/// </summary>
	public AudioClip completeSound;

	/// <summary>
	/// Note when the item was shown, so we can hide it after a while
	/// </summary>
	private float timeShown;
	/// <summary>
	/// true if the task progress ui item is currently displayed
	/// </summary>
	/// <value><c>true</c> if this instance is shown; otherwise, <c>false</c>.</value>
	private bool isShown;

	// Animator stuff
	#region
	/// <summary>
	/// Movement tween for showing and hiding the popup
	/// </summary>
	public TweenPosition showTween;
	/// <summary>
	/// How long the popup stays on screen before it is hidden
	/// </summary>
	public float hideTimeout = 2.0f;
	#endregion

	// Fancy functions
	#region
	private void Show()
	{
		// Reset here so a repeat Show restarts the hide countdown that Update measures from this
		// time.
		timeShown = Time.time;
		isShown = true;
		// The object has to be active before the tween plays, otherwise the tween component would
		// not run.
		gameObject.SetActive(true);
		if (showTween != null)
		{
			showTween.PlayForward();
		}
	}
	
	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide()
	{
		// Hide only reverses the tween and leaves the object active, so Update's activeSelf test
		// still passes; clearing isShown is what stops Hide being called every frame.
		isShown = false;
		if (showTween != null)
		{
			showTween.PlayReverse();
		}
	}

	/// <summary>
	/// Hide the popup once it has been shown long enough
	/// </summary>
	public void Update()
	{
		// Only fires once per Show because Hide clears isShown; a later FillData call shows the
		// popup again.
		if (gameObject.activeSelf && isShown && Time.time - timeShown >= hideTimeout)
		{
			Hide();
		}
	}
	#endregion
	
	// Mostly utility things
	#region
	private void FillData(Task task, float progress)
	{
		// Fill the icon
		taskItem.FillData(task);
		// And progress
		taskProgress.value = progress;
		
		// When the popup is already visible only the data changes, so the hide timer is not
		// restarted by progress updates.
		if (!isShown)
		{
			Show();
		}
	}
	private void FillData(Achievement achievement, float progress)
	{
		// Fill the icon
		taskItem.FillData(achievement);
		// And progress
		taskProgress.value = progress;
		
		if (!isShown)
		{
			Show();
		}
	}
	#endregion

	// Public display methods
	#region
	public void ShowProgress(Task task, float progress)
	{
		FillData(task, progress);
		if (progressCaption != null)
		{
			// The caption rebuilds the count from the fraction, e.g. amount 10 and progress 0.34
			// gives "3/10" because RoundToInt rounds 3.4 down.
			progressCaption.text = string.Format("{0}/{1}", Mathf.RoundToInt(task.amount * progress), task.amount);
		}
	}

	public void ShowComplete(Task task)
	{
		Debug.Log("Task Progress UI > show task complete: " + task.GetStringData());
		FillData(task, 1.0f);
		if (progressCaption != null)
		{
			progressCaption.text = "Task Complete!";
		}
		if (completeSound != null)
		{
			// Needs the AudioSource that RequireComponent guarantees on this object.
			audio.PlayOneShot(completeSound);
		}
	}

	public void ShowNext(Task task, float progress)
	{
		Debug.Log("Task Progress UI > show next task: " + task.GetStringData());
		FillData(task, progress);
		if (progressCaption != null)
		{
			progressCaption.text = "Next task";
		}
	}

	/// <summary>
	/// This overload does not touch progressCaption, so whatever text the previous call left stays
	/// visible.
	/// </summary>
	public void ShowProgress(Achievement achievement, float progress)
	{
		Debug.Log("Task Progress UI > show achievement progress: " + achievement.displayName
			+ ", progress: " + progress.ToString("F2"));
		FillData(achievement, progress);
	}

	public void ShowComplete(Achievement achievement)
	{
		Debug.Log("Task Progress UI > show achievement complete: " + achievement.displayName);
		FillData(achievement, 1.0f);
		if (progressCaption != null)
		{
			progressCaption.text = "Achievement Complete!";
		}
		if (completeSound != null)
		{
			audio.PlayOneShot(completeSound);
		}
	}
	#endregion
}
