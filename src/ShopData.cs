/// <summary>
/// Shop entry keyed by a string, with an integer price and a float rate.
/// </summary>
public struct ShopData
{
    public string key;
    public int price;
    public float rate;
}
