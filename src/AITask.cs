using System;
using UnityEngine;
using UnityEngine.Events;

// One queued step of an Agent: walk to a point (then run an action), or wait (until a condition holds, then a delay) and run an action.
public class AITask
{
    Agent agent;
    bool move;
    bool started;
    Vector3 destination;
    float delay;
    UnityAction action;
    Func<bool> until;

    public AITask(Agent agent, Vector3 destination) : this(agent, destination, null) { }

    public AITask(Agent agent, Vector3 destination, UnityAction onArrive)
    {
        this.agent = agent;
        this.destination = destination;
        action = onArrive;
        move = true;
    }

    public AITask(Agent agent, float delay, UnityAction action, Func<bool> until)
    {
        this.agent = agent;
        this.delay = delay;
        this.action = action;
        this.until = until;
    }

    // Returns true once the task is finished
    public bool Update()
    {
        if (move)
        {
            if (!started)
            {
                agent.monoagent.MoveTo(destination);
                started = true;
            }
            if (!agent.monoagent.Arrived(destination)) { return false; }
        }
        else
        {
            if (until != null && !until()) { return false; }
            delay -= Time.deltaTime;
            if (delay > 0f) { return false; }
        }
        if (action != null) { action(); }
        return true;
    }
}
