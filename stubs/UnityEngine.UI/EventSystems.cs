// Stand-in for UnityEngine.EventSystems: the EventSystem (menu selection), BaseEventData, and the input module
// that drives the menus from the Rewired players.
using Rewired;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class EventSystem : MonoBehaviour
    {
        // The enabled EventSystem (the last one enabled), or null.
        public static EventSystem current { get; private set; }

        GameObject selected;

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (current == this) current = null;
        }
    }

    // Put beside the EventSystem. Each frame, the first player that presses "Select" submits the selected
    // object (a Button is clicked, a Toggle flips, a Dropdown steps on), or the first that presses a side of "Horizontal" or
    // "Vertical" moves the selection that way. Only an active, enabled selectable is acted on.
    public class GameInputModule : MonoBehaviour
    {
        void Update()
        {
            EventSystem system = EventSystem.current;
            if (system == null || system.currentSelectedGameObject == null) return;
            Selectable selected = system.currentSelectedGameObject.GetComponent<Selectable>();
            if (selected == null || !selected.IsUsable()) return;

            foreach (Player player in ReInput.players.GetPlayers(true))
            {
                if (player.GetButtonDown("Select"))
                {
                    selected.Submit();
                    return;
                }
                Selectable next;
                if (player.GetButtonDown("Horizontal")) next = selected.FindSelectableOnRight();
                else if (player.GetNegativeButtonDown("Horizontal")) next = selected.FindSelectableOnLeft();
                else if (player.GetButtonDown("Vertical")) next = selected.FindSelectableOnUp();
                else if (player.GetNegativeButtonDown("Vertical")) next = selected.FindSelectableOnDown();
                else continue;
                if (next != null && next.IsUsable()) system.SetSelectedGameObject(next.gameObject);
                return;
            }
        }
    }
}
