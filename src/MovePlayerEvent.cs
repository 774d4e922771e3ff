/*
 * Moves every active player not already inside col to a random point within it.
 */
using System.Linq;
using UnityEngine;

public class MovePlayerEvent : EventObject {

    public BoxCollider2D col;

    public override void TriggerEvent()
    {
        if (alreadyHappened) return;

        var players = PlayerStatus.instance.activePlayers.Select(stat => stat.gameObject);

        foreach (var player in players)
        {
            // A player counts as inside when col is among the colliders overlapping their
            // position.
            var overlaps = Physics2D.OverlapPointAll(player.transform.position).Contains(col);
            if (overlaps) continue;

            player.transform.position = AreaCalculater.GetRandomPoint(col);
        }

        triggered = true;
        alreadyHappened = true;
  }
}
