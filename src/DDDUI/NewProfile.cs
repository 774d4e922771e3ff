/*
 * Lets one player type a new profile name on an on-screen keyboard with their controller and save
 * it. SetNewProfile must supply the player and the owning list before the panel is enabled,
 * because OnEnable and Update read the player's control. Each frame, Update moves a highlight
 * cursor through the keys by Selectable navigation and presses the focused key; Cancel returns to
 * the profile selection panel. The Done key rejects names already in use or shorter than two
 * characters; otherwise it saves the profile and hands its index back to the list.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DDDControl;
using Rewired;

namespace DDDUI
{
    public class NewProfile : MonoBehaviour
    {
        public PlayerListComponent listComponent = null;
        public Player player = null;
        public Selectable focusedButton = null;
        public GameObject cursor = null;

        public Selectable done;
        public Selectable delete;

        public HyperTextHandler text = null;
        public Text profileName = null;
        public Text message = null;

        Rewired.Player systemPlayer;

        void Awake()
        {
            systemPlayer = ReInput.players.GetSystemPlayer();
        }

        void Start()
        {
            ReturnNormalMessage();
            // Without an assigned player, the panel hides itself.
            if (player == null) gameObject.SetActive(false);
        }

        void OnEnable()
        {
            text.SetDeviceType(player.control);
        }

        void Update()
        {
            // The else-if chain lets at most one direction move the cursor per frame.
            if (player.control.GetButtonDown("Horizontal"))
                MoveCursor(focusedButton.FindSelectableOnRight());
            else if (player.control.GetNegativeButtonDown("Horizontal"))
                MoveCursor(focusedButton.FindSelectableOnLeft());
            else if (player.control.GetButtonDown("Vertical"))
                MoveCursor(focusedButton.FindSelectableOnUp());
            else if (player.control.GetNegativeButtonDown("Vertical"))
                MoveCursor(focusedButton.FindSelectableOnDown());

            if (player.control.GetButtonDown("Select"))
            {
                PressKey(focusedButton);
            }
            if (player.control.GetButtonDown("Cancel"))
            {
                listComponent.selectProfile.gameObject.SetActive(true);
                gameObject.SetActive(false);
            }
        }

        public void SetNewProfile(Player _player, PlayerListComponent list)
        {
            listComponent = list;
            player = _player;

            profileName.text = string.Empty;
        }

        public void MoveCursor(Selectable next)
        {
            if (next == null) return;
            // Targets outside this panel are ignored, so navigation cannot leave it.
            if (next.transform.GetComponentInParent<NewProfile>() != this) return;
            cursor.transform.DOMove(next.transform.position, 0.2f).SetEase(Ease.OutCirc);
            // The cursor grows to the key's size plus 3 units on each axis.
            cursor.GetComponent<RectTransform>().DOSizeDelta(next.GetComponent<RectTransform>().sizeDelta + Vector2.one * 3f, 0.3f);
            focusedButton = next;
        }

        public void PressKey(Selectable key)
        {
            var visualKey = key.GetComponent<VisualKey>();
            if (visualKey != null)
            {
                // Names are capped at 8 characters; extra presses are ignored.
                if (profileName.text.Length >= 8) return;
                profileName.text = profileName.text + visualKey.letter.text;
            }
            else if (key == done)
            {
                string newKey = profileName.text;
                int index = ProfileManager.FindProfileIndex(newKey);

                // A value of -1 means no profile with this name exists yet.
                if (index != -1)
                {
                    message.text = LangDB.dictionary["newProfile_repetition"];
                    CancelInvoke("ReturnNormalMessage");
                    // Cancelling first restarts the 2-second timer, so after repeated errors the
                    // message stays for a full 2 seconds after the latest one.
                    Invoke("ReturnNormalMessage", 2);
                    message.color = Color.red;
                    iTween.ShakePosition(gameObject, (Vector2.one * 2f), 0.3f);
                    return;
                }

                // Names of 0 or 1 characters are rejected, so saved names have 2 to 8 characters.
                if(newKey.Length <= 1)
                {
                    message.text = LangDB.dictionary["newProfile_short"];
                    CancelInvoke("ReturnNormalMessage");
                    Invoke("ReturnNormalMessage", 2);
                    message.color = Color.red;
                    iTween.ShakePosition(gameObject, (Vector2.one * 2f), 0.3f);
                    return;
                }

                ProfileManager.Save(new Profile(newKey));
                // The index is looked up after saving so the list can select the new profile.
                var returnIndex = ProfileManager.FindProfileIndex(newKey);
                listComponent.ReturnSelectProfile(returnIndex);

                profileName.text = string.Empty;
                this.gameObject.SetActive(false);
            }
            else if (key == delete)
            {
                string currentText = profileName.text;
                // Deleting from an empty name does nothing.
                if (currentText.Length > 0)
                    profileName.text = currentText.Substring(0, currentText.Length - 1);
            }
            else Debug.LogWarning("Wrong button pressed");
        }

        void ReturnNormalMessage()
        {
            message.text = LangDB.dictionary["newProfile_normal"];
            message.color = Color.white;
        }
    }
}
