using System;
using UnityEngine;

/// <summary>
/// Font for each language. Pairs are structs, so an unknown language finds a pair with no font.
/// </summary>
public class ScriptableFont : ScriptableObject {
    [Serializable]
    public struct FontPair {
        public string language;
        public Font font;
    }

    public FontPair[] fonts;
}
