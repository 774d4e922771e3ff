/*
 * Once prerequisites are set, shows a player entering the collider the localized message found
 * under textToShow, and withdraws it on exit. Nothing happens once triggered is set.
 */
using UnityEngine;

public class TutorialText : TriggerObject {
	
    public string textToShow = string.Empty;
	public void OnTriggerEnter2D(Collider2D col)
	{
		foreach (TriggerObject other in triggers)
		{
			if (!other.triggered)
				return;
		}  //~ Pre-Trigger-Batch
        if (triggered)
            return;
        PlayerControl control = col.GetComponent<PlayerControl>();
        if (control == null)
            return;
        control.TouchListener(new ShowText(transform,LangDB.dictionary[textToShow]), this);
    }

	public void OnTriggerExit2D(Collider2D col)
	{
        if (triggered)
            return;
        PlayerControl control = col.GetComponent<PlayerControl>();
		if (control != null) {
            control.DetatchListener(this);
        }
	}
}
