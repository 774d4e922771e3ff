/*
 * An empty component with Start and Update stubs; Pause checks whether it is active before
 * closing.
 */
using UnityEngine;

public class PauseScreen : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
