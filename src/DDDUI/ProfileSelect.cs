/*
 * Lets one player browse saved profiles with left and right. The name is shown in one color when
 * the profile is free and another when it is already in use. Each frame it reads that player's
 * input once, in priority order: Use opens new-profile creation, Cancel returns to character
 * selection, horizontal input steps through profiles, and Select takes a free profile and hands
 * over to the ready screen. SetPlayer must be called before the panel updates, since Update reads
 * the stored player.
 */
using UnityEngine;
using DDDControl;
using UnityEngine.UI;

namespace DDDUI
{
    public class ProfileSelect : MonoBehaviour
    {
        public Text profileName;
        public Text playerIndex;
        public GameObject leftArrow;
        public GameObject rightArrow;

        public HyperTextHandler text;

        public Color availableProfileColor;
        public Color usedProfileColor;

        private int currentProfileIndex;
        private PlayerListComponent listComponent;
        private Player player;

        bool skippingThisFrame = false;
        public void SetPlayer(Player newPlayer, PlayerListComponent list)
        {
            listComponent = list;
            player = newPlayer;
            // With no profiles, the name shows "Empty" in the used color, and Select later only
            // shakes the panel.
            if (ProfileManager.profiles.Count == 0)
            {
                profileName.text = "Empty";
                profileName.color = usedProfileColor;
            }
            else
            {
                SetProfile(0);
            }
            playerIndex.text = (player.playerIndex + 1).ToString() + "P";
            playerIndex.color = PlayerColor.GetBrightColor(player.playerIndex);


            text.SetDeviceType(player.control);
        }

        public void SetProfile(int index)
        {
            profileName.text = ProfileManager.profiles[index].name;
            currentProfileIndex = index;
            // Arrows show only where a move is possible. With three profiles, for example, index 0
            // hides the left arrow and index 2 hides the right one.
            leftArrow.SetActive(currentProfileIndex > 0);
            rightArrow.SetActive(currentProfileIndex < ProfileManager.profiles.Count - 1);
        }

        void OnEnable()
        {
            // The first Update after enabling is skipped, so a button press from the frame that
            // opened this panel is not read as input here.
            skippingThisFrame = true;
        }

        void Update()
        {
            if (skippingThisFrame)
            {
                skippingThisFrame = false;
                return;
            }
            Rewired.Player ip = player.control;
            bool usedProfile = false;

            if (ProfileManager.profiles.Count != 0)
            {
                // The color is refreshed every frame because another player may take or free this
                // profile while it is shown.
                usedProfile = PlayerManager.instance.IsProfileUsed(ProfileManager.profiles[currentProfileIndex]);
                if (usedProfile)
                {
                    profileName.color = usedProfileColor;
                }
                else
                {
                    profileName.color = availableProfileColor;
                }
            }

            if (ip.GetButtonDown("Use"))
            {
                gameObject.SetActive(false);
                listComponent.SetNewProfile();
            }
            else if (ip.GetButtonDown("Cancel"))
            {
                listComponent.ReturnSelectCharacter();
            }
            else if (ip.GetNegativeButtonDown("Horizontal") && currentProfileIndex > 0)
            {
                // The index is changed first and then passed in, so the name and arrows follow the
                // new value.
                SetProfile(currentProfileIndex -= 1);
            }
            else if (ip.GetButtonDown("Horizontal") && currentProfileIndex < ProfileManager.profiles.Count - 1)
            {
                SetProfile(currentProfileIndex += 1);
            }
            else if (ip.GetButtonDown("Select"))
            {
                // A used profile, or no profile at all, can't be chosen; the panel shakes and
                // stays open.
                if (usedProfile || ProfileManager.profiles.Count == 0)
                {
                    iTween.ShakePosition(gameObject, Vector2.one * 0.2f, 0.3f);
                    return;
                }

                gameObject.SetActive(false);
                player.profile = ProfileManager.profiles[currentProfileIndex];
                listComponent.SetReady(currentProfileIndex);
            }
        }
    }
}
