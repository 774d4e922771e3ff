/// <summary>
/// Shows text and can be activated with the PlayerControl passed in.
/// </summary>
public interface Iinteractable : IShowingText
{
    void Activate(PlayerControl control);
}
