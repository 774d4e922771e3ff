/*
 * When a player overlaps the medal, that player is offered an interactable that spends a karma
 * life token to add this medal's key as a profile skill. Leaving the collider withdraws the offer.
 * Activating it saves the profile, updates achievements, plays an effect and destroys the medal.
 */
using UnityEngine;

public class Medal : MonoBehaviour {
	
    public string key;
    /// <summary>
    /// Binds the medal to the touching player's profile, which is looked up from the control's
    /// input index when the offer is made.
    /// </summary>
    private class MedalInteractable : IInteractableOrNot {
        private Player player;
        private Medal medal;
        private PlayerControl control;
        public MedalInteractable(Medal _medal, PlayerControl _control) {
            medal = _medal;
            control = _control;
            player = DDDControl.PlayerManager.GetPlayer(control.playerInput);
        }

        /// <summary>
        /// The offer is available only when the skill is not yet owned and at least one life token
        /// remains.
        /// </summary>
        public bool isInteractable {
            get {
                bool already = player.profile.skills.Contains(medal.key);
                bool noLife = KarmaManager.lifeToken == 0;
                return !(already || noLife);
            }
        }

        public void Activate(PlayerControl control) {
            KarmaManager.SpendLifeToken();
            player.profile.skills.Add(medal.key);
            control.GetComponent<Stats>().AddEffect(medal.key);
            ProfileManager.Save();
            // Counted after the skill is added, so a player's first medal gives 1 and unlocks
            // firstmedal. Any count of 30 or more unlocks collector.
            int medalCount = player.profile.skills.Count;
            Achievement.SetStats("medals", ProfileManager.GetMaxMedalCount());
            if (medalCount == 1)
                Achievement.SetAchivement("firstmedal");
            else {
                if (player.profile.skills.Count >= 30)
                    Achievement.SetAchivement("collector");
            }
            MedalEffectSpawner.ShowAnimation(medal.transform.position, control.playerInput);
            Destroy(medal.gameObject);
        }

        public string DisplayText() {
            bool already = player.profile.skills.Contains(medal.key);
            bool noLife = KarmaManager.lifeToken == 0;

            // Message priority follows isInteractable: already owned comes first, then no tokens
            // left, otherwise the offer with the skill's name and text.
            if (already)
                return string.Format(LangDB.dictionary["buyMedalAlready"], SkillTextDB.dictionary[medal.key].name);
            else if (noLife)
                return string.Format(LangDB.dictionary["buyMedalKarma"], SkillTextDB.dictionary[medal.key].name);
            else
                return string.Format(LangDB.dictionary["buyMedal"], SkillTextDB.dictionary[medal.key].name, SkillTextDB.dictionary[medal.key].text);
        }

        public Transform GetTransform() {
            return medal.transform;
        }
    }

    void OnTriggerEnter2D(Collider2D col) {
        PlayerControl control = col.GetComponent<PlayerControl>();
        if (control == null)
            return;
        control.TouchListener(new MedalInteractable(this, control), this);
    }

    void OnTriggerExit2D(Collider2D col) {
        PlayerControl control = col.GetComponent<PlayerControl>();
        if (control != null)
            control.DetatchListener(this);
    }
}
