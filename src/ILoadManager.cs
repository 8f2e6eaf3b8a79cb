/// <summary>
/// Loads a manager's data, optionally for the given scenario.
/// </summary>
public interface ILoadManager
{
    void LoadData(Scenario scenario = null);
}
