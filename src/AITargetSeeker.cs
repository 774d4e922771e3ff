/*
 * Each Update re-runs FindTarget when refreshTime has passed or the target is gone or inactive,
 * then, given both a target and a sibling Actor, sets Actor.direction to the unit vector towards
 * it, which Actor's FixedUpdate walks along.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the nearest active player as the AI's target and turns the actor's wanted direction
/// towards it.
/// </summary>
public class AITargetSeeker : MonoBehaviour
{
    public float refreshTime = 0.5f;

    public Transform target { get; private set; }

    Actor actor;
    float nextRefresh;

    void Start()
    {
        actor = GetComponent<Actor>();
    }

    void Update()
    {
        // nextRefresh starts at 0, so the first frame always searches.
        if (Time.time >= nextRefresh || target == null || !target.gameObject.activeInHierarchy)
        {
            FindTarget();
            nextRefresh = Time.time + refreshTime;
        }

        if (target != null && actor != null)
        {
            actor.direction = ((Vector2)(target.position - transform.position)).normalized;
        }
    }

    void FindTarget()
    {
        // Cleared first, so the target stays null when no player qualifies.
        target = null;
        if (PlayerStatus.instance == null)
            return;

        Stats nearest = PlayerStatus.instance.activePlayers
            .Where(p => p.gameObject.activeInHierarchy)
            .OrderBy(p => Vector2.SqrMagnitude(p.transform.position - transform.position))
            .FirstOrDefault();
        if (nearest != null)
            target = nearest.transform;
    }
}
