/// <summary>
/// Skill name and text, with an integer floor number attached.
/// </summary>
public struct SkillText
{
    public string name;
    public string text;
    public int floor;
}
