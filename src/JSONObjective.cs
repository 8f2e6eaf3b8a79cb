/// <summary>
/// One objectives row; Objective.Init turns next, updateevent and rewarditems into lists,
/// rewardunlocks into Unlock entries and rewardgold into an integer.
/// </summary>
public class JSONObjective
{
    public string id { get; set; }
    public string title { get; set; }
    public string description { get; set; }
    public int amount { get; set; }
    public string script { get; set; }
    public string next { get; set; }
    public string startevent { get; set; }
    public string updateevent { get; set; }
    public string rewarditems { get; set; }
    public string rewardunlocks { get; set; }
    public string rewardgold { get; set; }
    public string scenario { get; set; }

    public string disable { get; set; }
}
