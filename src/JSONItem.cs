/// <summary>
/// One items row; Item parses craftingcost into requirements, splits tags on commas and stores a
/// stacksize of 0 as 1, and rows whose disable is x are skipped.
/// </summary>
public class JSONItem
{
    public string id { get; set; }
    public string prefab { get; set; }
    public string craftingcost { get; set; }
    public int buyprice { get; set; }
    public int sellprice { get; set; }
    public int orderprice { get; set; }
    public string craftingstation { get; set; }
    public int stacksize { get; set; }
    public float craftingtime { get; set; }
    public int firstlevelamount { get; set; }
    public float difficultymodifier { get; set; }
    public string tags { get; set; }
    public string placement { get; set; }
    public string category { get; set; }
    public string disable { get; set; }
}
