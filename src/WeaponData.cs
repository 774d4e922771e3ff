/// <summary>
/// Weapon record made only of strings: type, both hand models, two effect overrides and a tag.
/// </summary>
public struct WeaponData
{
    public string weaponType;
    public string rightHandModel;
    public string leftHandModel;
    public string effectOverrideBasic;
    public string effectOverrideSmall;
    public string tag;
}
