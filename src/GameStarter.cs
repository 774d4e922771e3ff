/*
 * Holds empty Start and Update callbacks and does nothing when attached.
 */
using UnityEngine;

public class GameStarter : MonoBehaviour {

	void Start()
	{
		
	}

	void Update()
	{
		
	}
}
