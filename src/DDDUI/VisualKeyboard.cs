/*
 * Labels the keys of an on-screen keyboard. VisualKeyboard sends each child, in order, the
 * character at the same position in keys, and a VisualKey child shows that character in its text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DDDUI
{
    public class VisualKeyboard : MonoBehaviour
    {
        public string keys = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        void Start()
        {
            // The child count must not exceed the length of keys, or keys[i] throws. Children
            // without a SetLetter receiver are skipped.
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).SendMessage("SetLetter", keys[i], SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public class VisualKey : MonoBehaviour
    {
        public Text letter;
        Button button;

        public void SetLetter(char letterToSet)
        {
            letter.text = letterToSet.ToString();
        }
    }
}
