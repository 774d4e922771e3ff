using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the backdrop and the result screen once every player is down. The backdrop keeps the
/// colour it was given and stays clear until then.
/// </summary>
public class GameOver : MonoBehaviour {
    public Image background;

    DDDUI.GameResult result;
    Color shownColor;

    void Awake() {
        result = GetComponentInChildren<DDDUI.GameResult>(true);
        shownColor = background.color;
        background.color = Color.clear;
    }

    void Update() {
        if (result.gameObject.activeSelf || PlayerStatus.instance == null)
            return;
        var players = PlayerStatus.instance.playerStats.Where(player => player != null);
        if (players.Any() && players.All(player => player.dead)) {
            background.color = shownColor;
            result.gameObject.SetActive(true);
        }
    }
}
