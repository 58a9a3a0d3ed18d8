/*
 * On enable, fills its label from the map's leaderboard entry, passing the score as {0} and the
 * rank as {1} to the format. Without an entry it logs a warning and leaves the text as it is.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class HighscoreLabel : MonoBehaviour {
	public GameManager.MapType mapType;
	public string format = string.Empty;
	
	void OnEnable() {
		LeaderboardManager.MapHighscoreBinding binding = GameRoot.Scores.GetMapScore(mapType);
		if (binding == null) {
			Debug.LogWarning("HighscoreLabel > binding not found for " + mapType);
			return;
		}
		UILabel label = GetComponent<UILabel>();
		label.text = string.Format(format, binding.score, binding.rank);
	}
}
