using UnityEngine;

// The edit-mode (shop builder) camera movement
public interface ICameraMovement : IMovementBase
{
    void AllignWith(Vector3 position);
    void Orthographic(bool dir);
    void OnDrawGizmosSelected();
}
