/*
 * Swaps the filter's mesh for a uniformly random entry of meshList when SelectRandomModel is
 * called.
 */
using System;
using UnityEngine;

public class UseRandomModel : MonoBehaviour {
	public MeshFilter mesh;
	public Mesh[] meshList;

	public void SelectRandomModel()
	{
		// The integer Range excludes its upper bound, so every index is valid; an empty meshList
		// makes the index 0, which throws.
		mesh.mesh = meshList [UnityEngine.Random.Range (0, meshList.Length)];
	}
}
