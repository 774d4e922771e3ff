using UnityEngine;

public class Test : MonoBehaviour {

	public Vector3 sc;

	// Use this for initialization
	void Start () {
		// The world scale, recorded at start so it can be read in the Inspector.
		sc = gameObject.transform.lossyScale;
	}
}
