/// <summary>
/// Internal contract exposing a read-only float hit-stop multiplier to callers.
/// </summary>
internal interface IHitStopMultiplier
{
    float hitStopMultiplier { get; }
}
