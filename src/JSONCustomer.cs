/// <summary>
/// Data row for a customer type: id, integer budget, buy, sell and prefab strings.
/// </summary>
public class JSONCustomer
{
    public string id { get; set; }
    public int budget { get; set; }
    public string buy { get; set; }
    public string sell { get; set; }
    public string prefab { get; set; }
}
