/*
 * Holds a fixed message and the transform it is shown at, in the form TutorialText hands to a
 * player.
 */
using UnityEngine;
public class ShowText : IShowingText {
    Transform transform;
    string text;
    public ShowText(Transform _transform, string _text) {
        transform = _transform;
        text = _text;
    }

    public string DisplayText() {
        return text;
    }

    public Transform GetTransform() {
        return transform;
    }
}
