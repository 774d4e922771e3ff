/// <summary>
/// Record of an Event string with an accompanying string and a float value.
/// </summary>
public struct LoadedReservedAction
{
    public string Event;
    public string String;
    public float Value;
}
