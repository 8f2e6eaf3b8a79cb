/// <summary>
/// Event built from its JSON record, then turned into a GameEvent.
/// </summary>
public interface IEvent
{
    void Init(JSONEvent json);
    GameEvent AsEvent();
}
