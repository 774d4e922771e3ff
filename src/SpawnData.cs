/// <summary>
/// Spawn entry with the floor as a string, a name, an integer max and a float cost.
/// </summary>
public struct SpawnData
{
    public string floor;
    public string name;
    public int max;
    public float cost;
}
