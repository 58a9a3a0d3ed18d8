// Stand-in for the mobile sky asset (MobileSkySystem): the time of day; nothing is drawn.
using UnityEngine;

/// <summary>time is the fraction of the day (0 midnight, 0.5 noon); it advances by dayLength seconds per day and wraps at 1.</summary>
public class MobileSkySystem : MonoBehaviour
{
	[Range(0f, 1f)]
	public float time = 0.5f;
	/// <summary>Seconds of game time per full day; zero or less stops the clock.</summary>
	public float dayLength = 600f;

	void Update()
	{
		if (dayLength <= 0f) return;
		time += Time.deltaTime / dayLength;
		time -= Mathf.Floor(time);
	}
}
