/// <summary>
/// Combines Iinteractable and IShowingText with a read-only isInteractable flag.
/// </summary>
public interface IInteractableOrNot : Iinteractable, IShowingText
{
    bool isInteractable { get; }
}
