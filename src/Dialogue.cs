/// <summary>
/// Dialogue entry made of a key, a speaker and text, all plain strings.
/// </summary>
public struct Dialogue
{
    public string key;
    public string speaker;
    public string text;
}
