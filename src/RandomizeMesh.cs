/*
 * Assigns a random entry from meshes to the MeshFilter's shared mesh on each enable.
 */
using UnityEngine;

public class RandomizeMesh : MonoBehaviour 
{
	public Mesh[] meshes;
	
	void OnEnable () 
	{
		MeshFilter mf = GetComponent<MeshFilter>();
		if(mf != null)
			mf.sharedMesh = meshes[Random.Range(0, meshes.Length)];
	}
}
