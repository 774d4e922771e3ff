/*
 * Persistent singleton that keeps the list of local players, each tied to a Rewired input player
 * and given a slot index from 0 to maxPlayers - 1. Players are added by join-button polling or
 * from the last active controller. They are removed when their controller disconnects, and
 * joinListener and DetatchListener are told of each change. The static accessors read through
 * instance, so they need a manager that has already been enabled. Outside the Title and Ending
 * scenes the manager also opens the pause screen on the Menu button or on focus loss, and closes
 * it on Menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DDDControl
{
    public class PlayerManager : MonoBehaviour
    {
        public const int maxPlayers = 4;

        public static Action<Player> joinListener;
        public static Action<Player> DetatchListener;

        protected List<Player> _players = new List<Player>();
        public static PlayerManager instance = null;
        protected static bool initialized = false;
        protected Rewired.Player systemPlayer;

        /// <summary>
        /// Returns the Rewired input player for the given slot, or null if no player holds that
        /// slot.
        /// </summary>
        public static Rewired.Player GetAction(int playerNum)
        {
            if (GetPlayer(playerNum) == null)
            {
                return null;
            }
            return GetPlayer(playerNum).control;
        }

        /// <summary>
        /// Matches on playerIndex, not list position, so slots can have gaps; for example, with
        /// slots 0 and 2 in use, GetPlayer(1) returns null.
        /// </summary>
        public static Player GetPlayer(int playerNum)
        {
            return instance.players.FirstOrDefault(p => p.playerIndex == playerNum);
        }

        public IEnumerable<Player> players
        {
            get { return _players; }
        }

        /// <summary>
        /// Counts only non-null entries in the player list.
        /// </summary>
        public static int playerCount
        {
            get
            {
                return instance.players
                                    .Where(p => p != null)
                                    .Count();
            }
        }

        public static bool Initialized
        {
            get { return initialized; }
        }

        /// <summary>
        /// Events are subscribed and the object is marked persistent before the singleton check; a
        /// duplicate is then destroyed, and its OnDisable removes those subscriptions again.
        /// </summary>
        protected virtual void OnEnable()
        {
            systemPlayer = Rewired.ReInput.players.GetSystemPlayer();
            ReInput.ControllerConnectedEvent += OnDeviceAttached;
            ReInput.ControllerDisconnectedEvent += OnDeviceDetached;

            DontDestroyOnLoad(this.gameObject);
            if (instance != null)
            {
                Destroy(this.gameObject);
                return;
            }
            instance = this;

            initialized = true;
        }

        protected virtual void OnDisable()
        {
            ReInput.ControllerConnectedEvent -= OnDeviceAttached;
            ReInput.ControllerDisconnectedEvent -= OnDeviceDetached;
        }

        /// <summary>
        /// In any scene other than Title and Ending, a Menu press from any Rewired player, the
        /// system player included, closes the pause screen if it is open and opens it otherwise.
        /// </summary>
        void Update()
        {
            var sceneName = SceneManager.GetActiveScene().name;
            if(sceneName == "Title" || sceneName == "Ending")
            {
                return;
            }

            if (ReInput.players.AllPlayers.Any(p => p.GetButtonDown("Menu")))
            {
                if (Pause.isPauseScreenActive)
                    Pause.instance.StopPause();
                
                else
                {
                    Pause.instance.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Losing focus opens the pause screen, except in the Title and Ending scenes and in the
        /// editor; regaining focus does nothing.
        /// </summary>
        void OnApplicationFocus(bool focusStatus)
        {
             var sceneName = SceneManager.GetActiveScene().name;
            if (sceneName == "Title" || sceneName == "Ending")
            {
                return;
            }
            if (focusStatus || Application.isEditor)
                return;
            
            if(!Pause.isPauseScreenActive)
            {
                Pause.instance.gameObject.SetActive(true);
            }
        }

        public void ManagerReset()
        {
            _players.Clear();
        }

        /// <summary>
        /// Each non-system Rewired player that presses Select, Menu or Use this frame tries to
        /// join; CreatePlayer itself rejects inputs that already have a player and refuses once all
        /// slots are taken.
        /// </summary>
        public void WaitForPlayerJoin()
        {
            foreach (var input in ReInput.players.GetPlayers(false))
            {
                if (JoinButtonWasPressedOnListener(input) && players.Count() <= maxPlayers)
                {
                    CreatePlayer(input);
                }
            }
        }

        public bool IsProfileUsed(Profile profileToCompare)
        {
            foreach (Player player in players)
            {
                if (player == null)
                {
                    continue;
                }
                if (profileToCompare == player.profile)
                {
                    return true;
                }
            }
            return false;
        }
        
        bool JoinButtonWasPressedOnListener(Rewired.Player player)
        {
            return player.GetButtonDown("Select") 
                || player.GetButtonDown("Menu") || player.GetButtonDown("Use");
        }
        Player FindPlayerUsingJoystick(Rewired.Player input)
        {
            return players.FirstOrDefault(p => p.control == input);
        }
        /// <summary>
        /// Looks for the player driven by the Rewired player with id 1.
        /// </summary>
        Player FindPlayerUsingKeyboard()
        {
            return players.FirstOrDefault(p => p.control == ReInput.players.GetPlayer(1));
        }
        bool ThereIsNoPlayerUsingKeyboard()
        {
            return FindPlayerUsingKeyboard() == null;
        }

        void OnDeviceAttached(ControllerStatusChangedEventArgs e)
        {

        }

        /// <summary>
        /// Every Rewired player holding the disconnected controller has its local player removed;
        /// if no local player uses it, RemovePlayer gets null and does nothing.
        /// </summary>
        void OnDeviceDetached(ControllerStatusChangedEventArgs e)
        {
            foreach (Rewired.Player player in ReInput.players.GetPlayers(false))
            {
                if (player.controllers.ContainsController<Controller>(e.controllerId))
                {
                    Player p = FindPlayerUsingJoystick(player);
                    RemovePlayer(p);
                }
            }
        }

        /// <summary>
        /// A player is removed only when it is non-null, its index is not -1 and DetatchListener is
        /// set; otherwise the list is left unchanged.
        /// </summary>
        public void RemovePlayer(Player player)
        {
            if (player != null && player.playerIndex != -1 && DetatchListener != null)
            {
                _players.Remove(player);
                DetatchListener(player);
            }
        }

        /// <summary>
        /// Uses the Rewired player holding the last active controller. If there is no such
        /// controller, or it is a mouse, Rewired player 0 is used instead. First throws if no
        /// Rewired player holds that controller.
        /// </summary>
        public void CreatePlayerWithLastInput()
        {
            var controller = ReInput.controllers.GetLastActiveController();
            Debug.Log(controller);
            if(controller != null && controller.type != ControllerType.Mouse)
            {
                CreatePlayer(ReInput.players.Players.First(p => p.controllers.ContainsController(controller)));
            }
            else
            {
                CreatePlayer(ReInput.players.GetPlayer(0));
            }
        }

        /// <summary>
        /// Returns the lowest free slot, or -1 if the input already has a player or all slots are
        /// taken; for example, with slots 0 and 2 used, the new player gets 1. The index is set
        /// before joinListener runs, so listeners see the final slot.
        /// </summary>
        int CreatePlayer(Rewired.Player input)
        {
            if (players.Any(p => p != null && p.control == input))
            {
                return -1;   // player already exists            
            }
            for (int i = 0; i < maxPlayers; i++)
            {
                if (players.Any(p => p.playerIndex == i))
                    continue;

                var player = new Player(input);
                _players.Add(player);
                player.playerIndex = i;
                if (joinListener != null)
                    joinListener(player);

                Debug.Log("Local Player " + i + " is created");
                return i;
            }
            return -1;   // no more room for new players           
        }
    }
}
