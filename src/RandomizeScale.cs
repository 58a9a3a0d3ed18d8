/*
 * Sets a random local scale on each enable. It uses one value for all axes when uniform is set and
 * a separate value per axis otherwise.
 */
using UnityEngine;

public class RandomizeScale : MonoBehaviour 
{
	public float minScale = 1;
	public float maxScale = 2;
	public bool uniform = true;
	
	void OnEnable () 
	{
		if(uniform)
		{
			float scale = Random.Range(minScale, maxScale);
			transform.localScale = new Vector3(scale, scale, scale);
		}
		else
		{
			transform.localScale = 
				new Vector3(
					Random.Range(minScale, maxScale), 
					Random.Range(minScale, maxScale), 
					Random.Range(minScale, maxScale));
		}
	}
}
