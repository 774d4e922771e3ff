/*
 * Objects that supply a display string and their Unity Transform.
 */
using UnityEngine;

public interface IShowingText
{
    string DisplayText();
    Transform GetTransform();
}
