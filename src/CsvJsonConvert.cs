/*
 * Loads the English language table, then logs it as CSV text.
 */
using System;
using UnityEngine;

public class CsvJsonConvert : MonoBehaviour {
    public void Convert() {
        InGameLanguage.ChangeLanguage("En");
        string str = CSVLoader.ToCSV(LangDB.dictionary);
        Debug.Log(str);
    }
}
