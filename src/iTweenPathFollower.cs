/*
 * Starts a looping iTween move along pathRef's nodes in Start. The duration comes from followTime,
 * or from the path length divided by followSpeed.
 */
using UnityEngine;

public class iTweenPathFollower : MonoBehaviour 
{
	public enum FollowType
	{
		Speed,
		Time
	}
	
	public FollowType followType = FollowType.Time;

	public float followSpeed;	// if type is speed
	public float followTime = 1f;	// if type is time
	public iTween.EaseType easing = iTween.EaseType.easeInSine;
	public bool orientToPath = true;
	
	public iTweenPath pathRef;
	
	void Start ()
	{
		if(pathRef == null) 
		{
			Debug.LogWarning("iTweenPathFollower > path not defined");
			return;
		}
		
		// In speed mode, fewer than two nodes or a speed of zero leave the duration at 0.
		float moveTime = 0;
		
		if(followType == FollowType.Time)
		{
			moveTime = followTime;
		}
		else if(followType == FollowType.Speed && pathRef.nodeCount > 1 && followSpeed != 0)
		{
			float distance = 0;
			Vector3 prevNode = pathRef.nodes[0];
			
			for(int i=1; i<pathRef.nodeCount; i++)
			{
				distance += Vector3.Distance(prevNode, pathRef.nodes[i]);
				prevNode = pathRef.nodes[i];
			}
			
			// The path length is summed node to node, so three nodes 10 units apart at speed 5
			// give 20/5 = 4 seconds.
			moveTime = distance / followSpeed;
		}
		
		iTween.MoveTo(gameObject, 
			iTween.Hash("path", pathRef.nodes.ToArray(), "time", moveTime, 
						"loopType", "loop", "easetype", easing, 
						"orientToPath", orientToPath));
	}
}
