/// <summary>
/// Objective built from JSON, started with or without its GUI.
/// </summary>
public interface IObjective
{
    void Init(JSONObjective json);
    void Start(bool showgui = true);
    void ShouldStart();
    Objective GetObjective();
}
