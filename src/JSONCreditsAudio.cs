/// <summary>
/// Data shape for one audio credit entry read from JSON, holding asset identity, source, author,
/// licence and attribution details as strings.
/// </summary>
public class JSONCreditsAudio
{
    public string type { get; set; }
    public string assetName { get; set; }
    public string originalName { get; set; }
    public string title { get; set; }
    public string sourceURL { get; set; }
    public string author { get; set; }
    public string license { get; set; }
    public string licenseURL { get; set; }
    public string creditPreference { get; set; }
    public string notes { get; set; }
}
