/// <summary>
/// Row shape of the farming data file, deserialized by FarmingManager; the state fields name
/// prefabs, and result and season are single strings that are split into lists.
/// </summary>
public class JSONFarming
{
	public JSONFarming() { }
	public string id { get; set; }
    public string seedstate { get; set; }
    public string midstate { get; set; }
    public int midstatedays { get; set; }
    public string endstate { get; set; }
    public int endstatedays { get; set; }
    public int witherdays { get; set; }
    public string witherstate { get; set; }
    public string result { get; set; }
    public string season { get; set; }
}
