/*
 * Scales the main camera's per-layer cull distances, linear fog range and far clip plane from
 * drawingDistance. It runs on enable and again every frame, so Inspector changes apply at once.
 */
using UnityEngine;

public class QualitySetup : MonoBehaviour 
{
	[Range(0, 1)]
	public float linearFogStartFactor = 0.3f;
	[Range(0, 1)]
	public float linearFogEndFactor = 0.99f;

	[Range(0, 1)]
	public float tinyFactor = 0.1f;
	[Range(0, 1)]
	public float smallFactor = 0.2f;
	[Range(0, 1)]
	public float mediumFactor = 0.3f;
	[Range(0, 1)]
	public float largeFactor = 0.5f;
	[Range(0, 1)]
	public float terrainFactor = 0.8f;

	[Range(50, 3000)]
	public float drawingDistance = 3000;

	void OnEnable()
	{
		UpdateSetup();	
	}

	void Update()
	{
		UpdateSetup();	
	}

	private void UpdateSetup()
	{
		if (Camera.main == null)
			return;

		// One entry for each of the 32 layers. Layers left at 0 use the far clip plane. At 3000,
		// layer 21 is culled at 300 and layer 9 at 2400, and fog runs from 900 to 2970.
		float[] distances = new float[32];

		distances[0] = drawingDistance; 				// Default
		distances[21] = tinyFactor * drawingDistance;	// Tiny
		distances[22] = smallFactor * drawingDistance;	// Small
		distances[23] = mediumFactor * drawingDistance;	// Medium
		distances[24] = largeFactor * drawingDistance;	// Large
		distances[ 9] = terrainFactor * drawingDistance;// Terrain

		Camera.main.layerCullDistances = distances;

		RenderSettings.fogStartDistance = drawingDistance * linearFogStartFactor;
		RenderSettings.fogEndDistance = drawingDistance * linearFogEndFactor;
		Camera.main.farClipPlane = drawingDistance;
	}
}
