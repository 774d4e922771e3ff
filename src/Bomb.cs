/*
 * Launches a bomb along its facing direction when enabled, blinks a light faster as its timer runs
 * out, and then swaps itself for a pooled blast effect that receives its Stats. The coroutine
 * started on enable drives the whole life in order: launch, slow blinking, fast blinking in the
 * last second, then Boom.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Bomb : MonoBehaviour {
    public float speed;
    public Light blinkingLight;
    public float delayTime;
    public string blast;
    float blastTime;
    public float intensity;
    void OnEnable()
    {
        StartCoroutine(BlinkForTime());
    }

    IEnumerator BlinkForTime()
    {
        // Waits one frame, so the rotation read below is the one in place after the frame the bomb
        // was enabled.
        yield return null;
        // Adding 90 degrees turns the z angle into the heading of the local up axis; z = 0 gives a
        // velocity of (0, speed).
        float rotation = (transform.rotation.eulerAngles.z + 90) * Mathf.Deg2Rad;
        transform.GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Cos(rotation) * speed, Mathf.Sin(rotation) * speed);
        transform.DOMoveZ(0, 1).SetEase(Ease.OutBounce);
        blastTime = Time.time + delayTime;
        // Slow blink of 0.05 s on and 0.15 s off until one second before the blast; if delayTime
        // is under one second, this phase is skipped.
        while (Time.time < blastTime - 1)
        {
            if (blinkingLight.intensity == 0)
            {
                blinkingLight.intensity = intensity;
                yield return new WaitForSeconds(0.05f);
            }
            else
            {
                blinkingLight.intensity = 0;
                yield return new WaitForSeconds(0.15f);
            }
        }
        // The last second blinks twice as often, at 0.03 s on and 0.07 s off.
        while (Time.time < blastTime)
        {
            if (blinkingLight.intensity == 0)
            {
                blinkingLight.intensity = intensity;
                yield return new WaitForSeconds(0.03f);
            }
            else
            {
                blinkingLight.intensity = 0;
                yield return new WaitForSeconds(0.07f);
            }
        }
        Boom();
    }

    void Boom()
    {
        var blastobj = EffectSpawner.instance.GetEffect(blast);
        blastobj.transform.position = transform.position;
        blastobj.SetActive(true);
        // Hands the bomb's Stats to the blast so its hits use them; an effect without a listener
        // just plays.
        if (blastobj.GetComponent<ProjectileAttackListener>() != null)
        {
            var data = blastobj.GetComponent<ProjectileAttackListener>();
            data.SetProjectile(GetComponent<Stats>());
        }
        gameObject.SetActive(false);
    }
}
