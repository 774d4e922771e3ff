/*
 * Ready screen for one slot. Initialize shows the chosen profile and player number and marks the
 * player ready in the parent PlayerList. Cancel undoes this and returns to profile selection.
 */
using UnityEngine;
using DDDControl;
using UnityEngine.UI;

namespace DDDUI
{
    public class Ready : MonoBehaviour
    {
        public Text profileName;
        public Text inputType;

        public HyperTextHandler text;

        private int profileIndex;
        private Player player;
        private PlayerListComponent listComponent;

        public void Initialize(int _profileIndex, Player _player, PlayerListComponent list)
        {
            profileName.text = ProfileManager.profiles[_profileIndex].name;
            profileIndex = _profileIndex;
            player = _player;
            listComponent = list;

            text.SetDeviceType(player.control);
            // PlayerList.SetReady may start the countdown if this was the last player to become
            // ready.
            GetComponentInParent<PlayerList>().SetReady(player);

            inputType.text = (player.playerIndex + 1).ToString() + "P";
            inputType.color = PlayerColor.GetBrightColor(player.playerIndex);
        }

        void Start()
        {
            // A panel left active without Initialize has no player, so it hides itself.
            if (player == null)
            {
                gameObject.SetActive(false);
            }
        }

        void Update()
        {
            if (player.control.GetButtonDown("Cancel"))
            {
                // SetNotReady throws once loading has begun. The empty catch then skips the
                // remaining steps, so the profile stays set and the panel stays open.
                try {
                    GetComponentInParent<PlayerList>().SetNotReady(player);                    
                    listComponent.ReturnSelectProfile(profileIndex);
                    player.profile = null;
                    gameObject.SetActive(false);
                } catch
                {
                }
                
            }
        }

    }
}
