/// <summary>
/// Plain pair of strings holding an item name and its descriptive text.
/// </summary>
public struct ItemDesciption
{
    public string name;
    public string text;
}
