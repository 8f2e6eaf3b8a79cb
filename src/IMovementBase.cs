using UnityEngine;

// What every movement (walking, edit-mode camera) offers its owner
public interface IMovementBase
{
    void Update();
    Vector3 Direction(float sideways, float forward);
    void SetActive(bool active);
    void SetMaxSpeed(float speed);
    void SetSpeedFactor(float speedFactor);
}
