/*
 * On Start, converts the entries of the weapon database to CSV text and logs it.
 */
using UnityEngine;

public class CSVTest : MonoBehaviour {
    void Start () {
        string text = CSVLoader.ToCSV<WeaponData> (WeaponDB.dictionary);
        Debug.Log (text);
    }
}
