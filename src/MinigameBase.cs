// Run state shared by the minigames (the game's own Start/Update coroutines drive it)
public class MinigameBase
{
    public enum State
    {
        Ready,
        Running,
        Done
    }

    public bool isRunning;
    public bool isPaused;
    public State state = State.Ready;
}
