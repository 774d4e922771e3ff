/*
 * Drives one player's lobby cursor over four character slots: horizontal input moves it to the
 * next slot whose shared lobbyStatus is Empty, Select locks that slot in, and Cancel removes the
 * player. Initialize must run first, since Update and the helpers use the player, PlayerList and
 * MannequinList it stores. While unselected, the pointer spins every frame.
 */
using DDDControl;
using UnityEngine;

namespace DDDUI {
    public class CharacterPointer : MonoBehaviour
    {
        public GameObject pointer;
        public float delta;

        public Player player;
        public int currentPointed;

        public float rpm = 1f;

        private bool _isSelected = false;

        private MannequinList list;
        private PlayerList playerList;

        /// <summary>
        /// Setting this writes the current slot's shared status: true hides the pointer and marks
        /// the slot Selected, false shows it and sets the slot back to Empty.
        /// </summary>
        public bool isSelected
        {
            get { return _isSelected; }
            set
            {
                if (value)
                {
                    pointer.SetActive(false);
                    playerList.lobbyStatus[currentPointed] = LobbyPlayerStatus.Selected;
                }
                else
                {
                    pointer.SetActive(true);
                    playerList.lobbyStatus[currentPointed] = LobbyPlayerStatus.Empty;
                }
                _isSelected = value;
            }
        }

        public void Initialize(int pointed, Player newPlayer, PlayerList plist)
        {
            currentPointed = pointed;
            player = newPlayer;

            playerList = plist;

            list = FindObjectOfType<MannequinList>();
            list.SetMannequinActive(currentPointed, this);

            SetColor(PlayerColor.GetColor(player.playerIndex));
            // Shifts each player's spin phase by a quarter turn per player index, so index 2
            // starts 180 degrees ahead.
            delta = player.playerIndex * 0.25f;

            player.characterIndex = list.mannequins[currentPointed].number;
        }

        void Update()
        {
            // Once selected, the cursor ignores all input, including Cancel, and stops spinning.
            if (isSelected) return;
            
            if (player.control.GetButtonDown("Horizontal"))
            {
                MoveTarget(FindNextTarget(1, currentPointed));
            }
            else if (player.control.GetNegativeButtonDown("Horizontal"))
            {
                MoveTarget(FindNextTarget(-1, currentPointed));
            }
            if (player.control.GetButtonDown("Select"))
            {
                SelectTarget();
            }
            if (player.control.GetButtonDown("Cancel"))
            {
                PlayerManager.instance.RemovePlayer(player);
            }

            SetRotation();
        }

        private int FindNextTarget(int direction, int current)
        {
            // Wraps around the four slots: from 0 going -1, C# gives (0 - 1) % 4 = -1, so 4 is
            // added to get 3. A slot that is not Empty is skipped by recursing from it.
            int next = (current + direction) % 4;
            next = next < 0 ? next + 4 : next;

            if (playerList.lobbyStatus[next] == LobbyPlayerStatus.Empty) {
                return next;
            } else {
                return FindNextTarget(direction, next);
            }
        }

        private void MoveTarget(int target)
        {
            currentPointed = target;
            // characterIndex changes at once, before the 0.3 second cubic ease-out tween below has
            // finished.
            player.characterIndex = list.mannequins[currentPointed].number;

            iTween.MoveTo(gameObject, iTween.Hash("position", list.mannequins[currentPointed].transform.position,
                "time", 0.3f, "easetype", iTween.EaseType.easeOutCubic));
            list.SetMannequinActive(currentPointed,this);
        }

        private void SelectTarget()
        {
            playerList.components[currentPointed].SetSelectProfile(player, this);
            isSelected = true;
        }

        private void SetColor(Color color)
        {
            var renderers = GetComponentsInChildren<Renderer>();
            foreach (var renderer in renderers)
            {
                if (renderer.material.HasProperty("_Color"))
                {
                    renderer.material.SetColor("_Color", color);
                }
                if (renderer.material.HasProperty("_EmissionColor"))
                {
                    renderer.material.SetColor("_EmissionColor", color);
                }
            }
        }

        private void SetRotation()
        {
            // With rpm 1 the pointer makes one full turn per second around X; a larger rpm slows
            // it, e.g. rpm 2 gives half a turn per second.
            var rot = new Vector3((Time.time / rpm + delta) * 360, 90, -90);
            pointer.transform.rotation = Quaternion.Euler(rot);
        }

        public void DestroySelf()
        {
            // Tells the MannequinList to drop this pointer before the object is destroyed.
            list.RemovePointer(this);
            Destroy(gameObject);
        }
    }
}
