/*
 * Each frame runs the agent's logic and then drives the Walk animator parameter. Walk is zero once
 * the NPC is within 0.25 units, on the ground plane, of the last MoveTo target; otherwise it is
 * the NavMeshAgent's speed setting.
 */
using UnityEngine;
using UnityEngine.AI;

// Sits on an NPC prefab: runs the agent's tasks and bridges them to the NavMeshAgent and the Animator
[RequireComponent(typeof(NavMeshAgent), typeof(Animator))]
public class MonoAgent : MonoBehaviour
{
    static readonly int WALK = Animator.StringToHash("Walk");
    const float ARRIVE_DISTANCE = 0.25f;

    public GameObject deliveryPouchPrefab;
    public Agent agent;

    NavMeshAgent navMeshAgent;
    Animator animator;
    Vector3 destination;

    void Awake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        // The destination starts at the spawn point, so a new NPC plays no walk animation.
        destination = transform.position;
    }

    void Update()
    {
        if (agent != null) { agent.Update(); }
        animator.SetFloat(WALK, Arrived(destination) ? 0f : navMeshAgent.speed);
    }

    public void MoveTo(Vector3 position)
    {
        destination = position;
        navMeshAgent.SetDestination(position);
    }

    public bool Arrived(Vector3 position)
    {
        Vector3 offset = position - transform.position;
        offset.y = 0f;
        // Height is ignored: a target one unit up but 0.2 units away sideways counts as arrived.
        return offset.magnitude <= ARRIVE_DISTANCE;
    }
}
