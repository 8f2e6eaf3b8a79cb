/// <summary>
/// Data shape for one developer credit row: name, level, role, position and tenure strings.
/// </summary>
public class JSONCreditsDevs
{
    public string firstname { get; set; }
    public string lastname { get; set; }
    public string level { get; set; }
    public string role { get; set; }
    public string position { get; set; }
    public string from { get; set; }
    public string until { get; set; }
}
