using UnityEngine;

// The walking movement of the player
public interface IPlayerMovement : IMovementBase
{
    void FixedUpdate();
    void MoveTowards(Vector3 direction);
    void Reset();
    void OnDrawGizmosSelected();
    void SetInput(ref IPlayerInput input);
}
