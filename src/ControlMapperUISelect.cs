/*
 * Defines a component whose Start and Update methods contain no code.
 */
using UnityEngine;
using UnityEngine.UI;


public class ControlMapperUISelect : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
