/*
 * Unlocks achievements from four hooks: two components subscribe in Start to a Stats die event,
 * and two events unlock achievements when triggered. The final event marks itself done, then runs
 * six independent checks over player profiles and progress. Each check may unlock one key, so
 * several keys can unlock at once.
 */
using DDDControl;
using System.Linq;
using UnityEngine;

public class PlayerDeathAchievement : MonoBehaviour {
    private void Start() {
        GetComponent<Stats>().dieEvent += DeathListener;
    }

    private void DeathListener(Stats me, Stats attacker) {
        // The attacker may be null, so that is checked before its name is read.
        if (attacker != null && attacker.monsterName == "lich") {
            Achievement.SetAchivement("lichdie");
        }

        // Dying while the floor number is still 0 unlocks this key, whoever the attacker was.
        if (FloorManager.instance.FloorNum == 0) {
            Achievement.SetAchivement("pacifist");
        }
    }
}

public class TeamKillAchievement : MonoBehaviour {
    private void Start() {
        GetComponent<Stats>().dieEvent += CheckTeamKill;
    }

    private void CheckTeamKill(Stats me, Stats attacker) {
        // Any attacker without a PlayerControl counts, not only one specific monster.
        if (attacker != null && attacker.GetComponent<PlayerControl>() == null) {
            Achievement.SetAchivement("lichteamkill");
        }
    }
}

public class BossKillAchievementEvent : EventObject {
    public string key;

    public override void TriggerEvent() {
        alreadyHappened = true;
        triggered = true;
        Achievement.SetAchivement(key);
    }
}

public class FinalAchievementEvent : EventObject {
    public override void TriggerEvent() {
        alreadyHappened = true;
        triggered = true;
        CheckPlayerCount();
        CheckHardcore();
        CheckGold();
        CheckContinueCount();
        CheckOneWeapon();
        CheckSkillCount();
    }

    //스킬 30개 이상을 모아보자
    private void CheckSkillCount() {
        bool any = PlayerManager.instance.players.Any(p => p.profile.skills.Count >= 30);
        if (any) {
            Achievement.SetAchivement("collector");
        }
    }

    //아무도 스킬을 모으지 않고 클리어하자
    private void CheckHardcore() {
        // All returns true on an empty players list, so with no players this unlocks as well.
        bool all = PlayerManager.instance.players.All(p => p.profile.skills.Count == 0);
        if (all) {
            Achievement.SetAchivement("hardcore");
        }
    }

    //무기는 하나만 사용하기
    private void CheckOneWeapon() {
        // Only the number of keys in the kill-count table is checked: exactly one key unlocks
        // this, while zero or two keys do not.
        int weaponCount = PlayerStatus.instance.progress.killCount.Keys.Count;
        if (weaponCount == 1) {
            Achievement.SetAchivement("oneweapon");
        }
    }

    //한 번도 몰락하지 말자
    private void CheckContinueCount() {
        int count = PlayerStatus.instance.progress.loadCount;
        if (count == 0) {
            Achievement.SetAchivement("likerogue");
        }
    }

    //돈 3000원 모으기
    private void CheckGold() {
        // The test is strictly greater than 3000, so a player holding exactly 3000 does not count.
        bool any = PlayerStatus.instance.playerGolds.Any(g => g > 3000);
        if (any) {
            Achievement.SetAchivement("moregold");
        }
    }

    //1p/2p/3p~4p에 따라 도전과제가 풀린다
    private void CheckPlayerCount() {
        // Three and four players share one key; any other count unlocks nothing.
        switch (PlayerManager.playerCount) {
            case 1:
                Achievement.SetAchivement("win_solo");
                break;
            case 2:
                Achievement.SetAchivement("win_2p");
                break;
            case 3:
            case 4:
                Achievement.SetAchivement("win_3p");
                break;
        }
    }
}
