using System.Collections.Generic;
using UnityEngine;

// An NPC walking through its queue of tasks, one after the other (driven each frame by its MonoAgent)
public class Agent
{
    public GameObject gameObject;
    public Transform transform;
    public MonoAgent monoagent;
    public List<AITask> tasks;

    public void Init()
    {
        tasks = new List<AITask>();
        monoagent.agent = this;
    }

    public void Update()
    {
        if (tasks.Count == 0) { return; }
        AITask task = tasks[0];
        if (task.Update())
        {
            tasks.Remove(task);
        }
    }
}
