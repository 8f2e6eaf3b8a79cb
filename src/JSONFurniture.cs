/// <summary>
/// One furniture or decoration row; Furniture parses unlockprice, size and slots from strings and
/// splits tags on commas, and the loader skips rows whose disable is x.
/// </summary>
public class JSONFurniture
{
    public string id { get; set; }
    public string prefab { get; set; }
    public int buyprice { get; set; }
    public string unlockprice { get; set; }
    public bool crafting { get; set; }
    public int appeal { get; set; }
    public string placement { get; set; }
    public string set { get; set; }
    public string size { get; set; }
    public string slots { get; set; }
    public string tags { get; set; }
    public string type { get; set; }
    public int capacity { get; set; }
    public string sort { get; set; }

    public string enable { get; set; }
    public string disable { get; set; }
}
