/*
 * An empty component with Start and Update stubs and no behavior.
 */
using UnityEngine;

public class InGameInfo : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
