/// <summary>
/// Data row pairing a first and last name with a customer id.
/// </summary>
public class JSONName
{
    public string customerid { get; set; }
    public string firstname { get; set; }
    public string lastname { get; set; }
}
