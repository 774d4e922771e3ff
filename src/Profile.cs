using System.Collections.Generic;

public class Profile {
    public string name;
    public List<string> skills = new List<string> ();
    // Cleared stage name -> number of clears.
    public Dictionary<string, int> achievements = new Dictionary<string, int> ();

    // Needed by LitJson to read profiles back.
    public Profile () {}

    public Profile (string name) {
        this.name = name;
    }
}
