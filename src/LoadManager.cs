// Loads every data table and hands it to GameManager.Game (items and furniture first: objectives and levels look them up)
public class LoadManager
{
    public LoadManager(Scenario scenario)
    {
        Load(new ItemManager(), scenario);
        Load(new FurnitureManager(), scenario);
        Load(new StructureManager(), scenario);
        Load(new FarmingManager(), scenario);
        Load(new ObjectiveManager(), scenario);
        Load(new LevelManager(), scenario);
        Load(GameManager.Game.EventManager, scenario);
    }

    void Load(LoadManagerRuntime manager, Scenario scenario)
    {
        ((ILoadManager)manager).LoadData(scenario);
        object values = manager.GetType().GetProperty(manager.propertyname).GetValue(manager);
        GameManager.Game.GetType().GetProperty("__" + manager.propertyname).SetValue(GameManager.Game, values);
    }
}
