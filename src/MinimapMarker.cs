/*
 * Adds an NJGMapItem with iconType in Start. When disableIfNotMissionTarget is set and GameRoot
 * exists, it does so only if this object's ScoringObject type matches the next mission task.
 */
using UnityEngine;

public class MinimapMarker : MonoBehaviour {
	
	public int iconType;
	public bool disableIfNotMissionTarget;
	
	void Start ()
	{
		if(disableIfNotMissionTarget && GameRoot.instance != null)
		{
			// The marker starts disabled here, so any check that fails leaves it off.
			enabled = false;
			Task task = GameRoot.Game.currentMission.GetNextTask();
			if(task != null)
			{
				ScoringObjectTask scoringObjectTask = task as ScoringObjectTask;
				ScoringObject scoringObject = GetComponent<ScoringObject>();
				if(scoringObjectTask != null && scoringObject != null &&
					scoringObjectTask.scoringObject == scoringObject.objectType) {
					enabled = true;
				}
			}
		}
		
		if(enabled) {
			NJGMapItem item = gameObject.AddComponent<NJGMapItem>();
			item.type = iconType;
		}
	}
}
