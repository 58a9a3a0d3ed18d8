/*
 * On each enable, writes the player's level and the maximum level into its label as {0} and {1} of
 * the format.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LevelProgressLabel : MonoBehaviour {
	public string format = "{0}/{1}";
	
	UILabel m_LabelComponent;
	
	void OnEnable() {
		if (m_LabelComponent == null) {
			m_LabelComponent = GetComponent<UILabel>();
		}
		
		m_LabelComponent.text = string.Format(format, GameRoot.Game.level, Config.MaxPlayerLevel);
	}
}
