/*
 * On each enable, replaces one material slot of a renderer with a random entry from materials.
 * When no renderer is assigned, it looks for one on this object and then on its children.
 */
using UnityEngine;

public class RandomizeMaterial : MonoBehaviour 
{
	public Renderer targetRenderer;
	public Material[] materials;
	public int materialIndex = 0;
    private Material[] rendererMaterials = null;
		
	void OnEnable () 
	{
		RandomizeMaterialNow();
	}
	
	private void RandomizeMaterialNow()
	{
		if(materials.Length == 0) return;
		
		if(targetRenderer == null) 
		{
			targetRenderer = GetComponent<Renderer>();
			if (targetRenderer == null)
			{
				targetRenderer = GetComponentInChildren<Renderer>();
			}
		}
		if(targetRenderer == null) 
		{
			gameObject.SetActive(false);
			Debug.LogError("RandomizeMaterial > renderer not found");
			return;
		}
		
		// Renderer.materials returns a copy, so the edited array has to be assigned back before
		// the change shows.
		rendererMaterials = targetRenderer.materials;
		if(rendererMaterials.Length <= materialIndex) 
		{
			gameObject.SetActive(false);
			Debug.LogError("RandomizeMaterial > material index #" + materialIndex + " not found");
			return;
		}

		rendererMaterials[materialIndex] = materials[Random.Range(0, materials.Length)];
		
		
		targetRenderer.materials = rendererMaterials;	
	}
	
	void OnDisable()
	{
		rendererMaterials = null;
	}
}
