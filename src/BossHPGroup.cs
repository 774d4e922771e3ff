/*
 * Start and Update are both empty, so this component has no behaviour of its own.
 */
using UnityEngine;

public class BossHPGroup : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
