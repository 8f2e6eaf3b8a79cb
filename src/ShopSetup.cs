/// <summary>
/// Starting setup data for a shop
/// </summary>
public class ShopSetup
{
    /// <summary>
    /// Plain data holder; none of these values are validated here.
    /// </summary>
    public string id { get; set; }
    public int grid_width { get; set; }
    public int grid_height { get; set; }
    public int starting_gold { get; set; }
}
