/*
 * A test helper that switches the game language each time Backslash is pressed, cycling through
 * four locales.
 */
using UnityEngine;

public class LangTest : MonoBehaviour {
    /// <summary>
    /// 1 : English
    /// 2 : Korean
    /// 3 : Turkish
    /// 4 : Chinese
    /// </summary>
    public int index = 0;
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Backslash))
        {
            // The index steps from 1 to 4 and resets to 0 at the fourth language, so the next
            // press returns to case 1.
            index++;
            switch (index)
            {
                case 1:
                    InGameLanguage.ChangeLanguage("En");
                    break;
                case 2:
                    InGameLanguage.ChangeLanguage("Ko_KR");
                    break;
                case 3:
                    InGameLanguage.ChangeLanguage("tr_TR");
                    break;
                case 4:
                    InGameLanguage.ChangeLanguage("zh_CN");
                    index = 0;
                    break;
            }
        }
	}
}
