using UnityEngine;
using UnityEngine.Events;
using Rewired;

public class WaitForSkip : MonoBehaviour
{
	public UnityEvent ToDo;

    private void Update()
    {
        foreach (Rewired.Player ip in ReInput.players.GetPlayers(false))
        {
            if (ip.GetButtonDown("Cancel"))
            {
                ToDo.Invoke();
                enabled = false;
                return;
            }
        }
    }
}
