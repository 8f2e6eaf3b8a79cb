/// <summary>
/// One levels row, read by AppealLevel and ShopLevel; unlocks, objectives and modifiers arrive as
/// strings.
/// </summary>
public class JSONLevel
{
    public int level { get; set; }
    public int appeal { get; set; }
    public int dailyvisitors { get; set; }
    public int requiredcustomers { get; set; }
    public string unlocks { get; set; }
    public string objectives { get; set; }
    public string amountmodifier { get; set; }
    public string stockmodifier { get; set; }
}
