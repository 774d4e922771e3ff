/*
 * Runs the join lobby. It listens to PlayerManager for players joining and detaching, gives each
 * joined player the first empty slot, and places a pointer at that slot's mannequin. It tracks
 * each slot's readiness in lobbyStatus. SetReady and SetNotReady, called from the slot panels,
 * update that status. Every change reruns CheckEveryoneReady, which starts the countdown only when
 * all joined players are ready. If nobody has joined and any player presses Cancel, the lobby
 * closes and the main menu is shown again.
 */
using System.Collections.Generic;
using UnityEngine;
using DDDControl;
using System.Linq;
using Rewired;

namespace DDDUI
{
    public class PlayerList : MonoBehaviour
    {
        public PlayerListComponent[] components;
        public GameObject pointer;

        [System.NonSerialized]
        public MainMenu mainMenu;

        private MannequinList mannequinList;        
        public LobbyPlayerStatus[] lobbyStatus = new LobbyPlayerStatus[4];
        private List<CharacterPointer> pointers = new List<CharacterPointer>();

        public Countdown countdown;

        void OnEnable()
        {
            // FindObjectsOfTypeAll also returns inactive objects, so the main menu is found even
            // while it is hidden.
            mainMenu = Resources.FindObjectsOfTypeAll<MainMenu>().FirstOrDefault();
            mannequinList = FindObjectOfType<MannequinList>();
            PlayerManager.joinListener += JoinListener;
            PlayerManager.DetatchListener += RemovePlayer;
        }
        /// <summary>
        /// Unsubscribing on disable stops the static events from calling into a disabled lobby.
        /// </summary>
        void OnDisable()
        {
            PlayerManager.joinListener -= JoinListener;
            PlayerManager.DetatchListener -= RemovePlayer;
        }

        void Update()
        {
            PlayerManager.instance.WaitForPlayerJoin();
            bool noJoin = true;
            // noJoin stays true only if no player slot has an action assigned.
            for (int i = 0; i < PlayerManager.maxPlayers; i++)
            {
                if (PlayerManager.GetAction(i) != null)
                {
                    noJoin = false;
                }
            }
            if (noJoin && AnybodyPressedCancel())
            {
                mainMenu.gameObject.SetActive(true);
                gameObject.SetActive(false);
            }
        }
        private bool AnybodyPressedCancel()
        {
            return ReInput.players.AllPlayers.Any(p => p.GetButtonDown("Cancel"));
        }

        private void JoinListener(Player player)
        {
            //find empty slot
            int emptyIndex = FindEmptySlot();

            //devicename
            string deviceName = "Keyboard";
            if (player.control.controllers.joystickCount != 0)
            {
                deviceName = player.control.controllers.Joysticks[0].name;
            }

            // The pointer spawns at the mannequin of the chosen slot. The player's characterIndex
            // records that slot so that RemovePlayer, SetReady and SetNotReady can find its
            // entries.
            GameObject pointerClone = Instantiate(pointer);
            pointerClone.transform.position = mannequinList.mannequins[emptyIndex].transform.position;
            CharacterPointer pointerComponent = pointerClone.GetComponent<CharacterPointer>();
            pointerComponent.Initialize(emptyIndex, player, this);
            pointers.Add(pointerComponent);

            player.characterIndex = emptyIndex;
            CheckEveryoneReady();
        }

        /// <summary>
        /// Returns the first slot that is still Empty. With all four slots taken it throws, so a
        /// fifth join fails.
        /// </summary>
        private int FindEmptySlot()
        {
            for (int i = 0; i < 4; i++)
            {
                if (lobbyStatus[i] == LobbyPlayerStatus.Empty)
                {
                    return i;
                }
            }
            throw new UnityException("Too many players");
        }

        public void RemovePlayer(Player player)
        {
            int characterIndex = player.characterIndex;
            components[characterIndex].UnsetPlayerListComponent();
            pointers.FirstOrDefault(p => p.player == player).DestroySelf();
            CheckEveryoneReady();
        }

        public void SetReady(Player player)
        {
            lobbyStatus[player.characterIndex] = LobbyPlayerStatus.Ready;
            CheckEveryoneReady();
        }

        public void SetNotReady(Player player)
        {
            // Canceling once the countdown has reached its loading stage throws. Ready.Update
            // catches this, so the player stays ready.
            if (countdown.loadingStage) { throw new System.Exception("trying cancel during loading stage"); }
            lobbyStatus[player.characterIndex] = LobbyPlayerStatus.Selected;
            CheckEveryoneReady();
        }

        private void CheckEveryoneReady()
        {
            // Without this check, zero ready slots would equal zero players and the countdown
            // would start in an empty lobby.
            if (PlayerManager.instance.players.Count() == 0) { return; }
            // Take two players with statuses Ready, Ready, Empty, Empty: two equals two, so the
            // countdown starts. If one goes back to Selected, one is not two, so the countdown is
            // disabled.
            if (lobbyStatus.Count(s => s == LobbyPlayerStatus.Ready) == PlayerManager.instance.players.Count())
            {
                countdown.SetCountdown();
            }
            else
            {
                countdown.DisableCountdown();
            }
        }
    }
}
