/*
 * A PlayerManager for test scenes. On its first enable it registers one player bound to the
 * Rewired player with id playerId and gives it the first profile, creating a "TEMP" profile if
 * none exist. A non-empty skills list replaces that profile's skills. Start then sets the first
 * gold slot to initialGold.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DDDControl
{
    public class BattleTestPlayerManager : PlayerManager
    {
        public int playerId;
        public int initialGold;
        public List<string> skills;

        protected override void OnEnable()
        {
            // A duplicate manager is destroyed inside base.OnEnable because instance is already
            // set, so it must return before adding a second player.
            if (instance != null)
            {
                base.OnEnable();
                return;
            }
            else
            {
                base.OnEnable();
            }
            Player p = new Player(Rewired.ReInput.players.GetPlayer(playerId));
            if (ProfileManager.profiles.Count == 0)
                ProfileManager.profiles.Add(new Profile("TEMP"));

            p.profile = ProfileManager.profiles[0];
            if (skills.Count > 0)
                p.profile.skills = skills;
            // playerIndex keeps its default of 0, so GetPlayer(0) finds this player.
            _players.Add(p);
        }

        void Start()
        {
            PlayerStatus.instance.playerGolds[0] = initialGold;
        }
    }
}
