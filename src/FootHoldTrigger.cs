/*
 * A collider carrying PlayerControl that stays inside sets triggered once prerequisites are set.
 * Leaving clears it, unless buttonType keeps it latched.
 */
using UnityEngine;

public class FootHoldTrigger : TriggerObject {
	
    public bool buttonType = false;
	public void OnTriggerStay2D(Collider2D other)
	{
		foreach (TriggerObject tri in triggers)
		{
			if (!tri.triggered)
				return;
		}  //~ Pre-Trigger-Batch

        PlayerControl player = other.gameObject.GetComponent<PlayerControl>();
        if (player != null)
        {
			triggered = true;
        }
	}

	public void OnTriggerExit2D(Collider2D other)
	{
		if (buttonType)
			return;

		else {
			PlayerControl player = other.gameObject.GetComponent<PlayerControl> ();
			if (player != null) {
				triggered = false;
			}
		}
	}
}
