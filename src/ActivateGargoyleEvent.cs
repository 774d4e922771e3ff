using UnityEngine;

public class ActivateGargoyleEvent : EventObject
{
	[SerializeField] public enum activateOrDeactivate {
		Activate,
		Deactivate
	}

	public activateOrDeactivate todo;

	public float speed = 1f;

	public override void TriggerEvent ()
	{
		// The Animator found first among this object and its children gets "active" true only for
		// Activate, then receives speed as its "speed" float.
		GetComponentInChildren<Animator> ().SetBool ("active", todo == activateOrDeactivate.Activate);		
		GetComponentInChildren<Animator> ().SetFloat ("speed", speed);		
		triggered = true;
		alreadyHappened = true;

	}
}
