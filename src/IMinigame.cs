using System.Collections;

// A minigame driven by coroutines and one action button
public interface IMinigame
{
    IEnumerator Start();
    IEnumerator Update();
    void Action();
}
