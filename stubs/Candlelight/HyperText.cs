// Stand-in for Candlelight's HyperText (a UI text with style sheets and links) and its style sheet asset.
using UnityEngine;

namespace Candlelight.UI
{
    public class HyperText : UnityEngine.UI.Text
    {
        public HyperTextStyles Styles { get; set; }
    }

    public class HyperTextStyles : ScriptableObject
    {
    }
}
