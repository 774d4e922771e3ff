/*
 * Per-slot lobby panel that moves a player between three child panels: profile selection,
 * new-profile creation and the ready screen. It stores the player and pointer handed over in
 * SetSelectProfile, and the later steps reuse them, so SetSelectProfile must come first.
 */
using UnityEngine;
using DDDControl;

namespace DDDUI
{
    public class PlayerListComponent : MonoBehaviour
    {
        public ProfileSelect selectProfile;
        public NewProfile newProfile;
        public Ready ready;

        private Player player;
        private CharacterPointer pointer;

        void Start()
        {
            // Hides profile selection for slots that start with no player assigned.
            if (player == null && selectProfile.gameObject.activeSelf)
            {
                selectProfile.gameObject.SetActive(false);
            }
        }

        public void ReturnSelectCharacter()
        {
            UnsetPlayerListComponent();
            // The pointer is the one stored by SetSelectProfile. Clearing isSelected lets the
            // player pick a character again.
            pointer.isSelected = false;
        }

        public void SetSelectProfile(Player _player, CharacterPointer _pointer)
        {
            pointer = _pointer;
            selectProfile.gameObject.SetActive(true);
            selectProfile.SetPlayer(_player, this);
            player = _player;
        }

        public void ReturnSelectProfile(int profileNumber)
        {
            // Restores the profile index the player had chosen before becoming ready.
            selectProfile.SetProfile(profileNumber);
            selectProfile.gameObject.SetActive(true);
        }

        public void SetNewProfile()
        {
            newProfile.SetNewProfile(player, this);
            newProfile.gameObject.SetActive(true);
        }

        public void SetReady(int profileIndex)
        {
            ready.gameObject.SetActive(true);
            ready.Initialize(profileIndex, player, this);
        }

        public void UnsetPlayerListComponent()
        {
            selectProfile.gameObject.SetActive(false);
        }
    }
}
