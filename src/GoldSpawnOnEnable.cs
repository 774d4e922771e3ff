/*
 * Each time it is enabled, drops 1 to maxGolds gold at this position with z flattened to 0.
 */
using UnityEngine;

public class GoldSpawnOnEnable : MonoBehaviour {

    public int maxGolds = 10;

    private void OnEnable() {
        int goldNum = Random.Range(1, maxGolds + 1);

        Vector3 pos = transform.position;
        pos.z = 0;

        EffectSpawner.instance.SetGolds(pos, goldNum);
    }
}
