/*
 * A pooled gold pickup that is flung in a random direction when enabled. After a 0.3-second grace
 * period, the first live player with an input index who comes within 1.5 units collects it.
 * Otherwise it blinks and deactivates itself after a random lifetime.
 */
using UnityEngine;
using System.Collections;

public class Gold : MonoBehaviour {

    public float initialVelocity = 2f;
    private float time;
    private Renderer childRenderer;

    private void OnEnable() {
        CancelInvoke ("DestroyGold");
		GetComponent<Rigidbody2D> ().velocity = Random.insideUnitCircle * initialVelocity;
        time = Time.time;
        if (childRenderer == null)
            childRenderer = GetComponentInChildren<Renderer>();
        // Lifetime is 10 to 19 whole seconds, because the int overload of Random.Range excludes
        // its upper bound.
        StartCoroutine(DestroyGold(10 + Random.Range(0, 10)));
    }

	private void FixedUpdate () {
        foreach(Stats s in PlayerStatus.instance.playerStats) {
            if (s == null)
                continue;
            if(Vector2.Distance(s.transform.position,transform.position) < 1.5f) {
                TouchListener(s);
                return;
            }
        }
	}

    private void TouchListener(Stats stat) {
        if (Time.time - time < 0.3f)
            return;
        PlayerControl player = stat.GetComponent<PlayerControl>();
        if (player == null || player.GetComponent<Stats>().dead)
            return;
        if (player.playerInput == -1)
            return;
        PlayerStatus.instance.playerGolds[player.playerInput]++;
        PlayerStatus.instance.progress.goldGathered++;
        GameObject effect = EffectSpawner.instance.GetEffect("getGold");
        effect.transform.position = transform.position;
        effect.SetActive(true);
        gameObject.SetActive(false);
    }

    IEnumerator DestroyGold(int lifetime) {
        // The last three seconds are the blink phase: six cycles of 0.05 s hidden plus 0.45 s
        // shown. A lifetime of 12 therefore waits 9 s and then blinks for 3.
        yield return new WaitForSeconds(lifetime - 3);
        int leftTime = 6;
        while (leftTime > 0) {
            childRenderer.enabled = false;
            yield return new WaitForSeconds(0.05f);
            childRenderer.enabled = true;
            yield return new WaitForSeconds(0.45f);
            leftTime--;
        }
        gameObject.SetActive(false);
    }
}
