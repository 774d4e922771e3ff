/*
 * Links a Rewired input player to a slot index, a character index and a profile. Setting the
 * profile copies its name into name, and a null profile clears name to an empty string.
 */
using Rewired;
using UnityEngine;
public class Player
{
    public Rewired.Player control;
    public string name;
    public int playerIndex = 0;
    public int characterIndex = 0;
    private Profile _profile;

    public Player(Rewired.Player _control)
    {
        control = _control;
    }

    public Profile profile
    {
        get { return _profile; }
        set
        {
            if (value == null)
            {
                name = string.Empty;
                _profile = null;
            }
            else
            {
                name = value.name;
                _profile = value;
            }
        }
    }
}
