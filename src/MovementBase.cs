/*
 * Holds the active flag and speed settings shared by movement controllers. Update and Direction
 * are empty defaults that CameraMovement overrides, and the speed values are only stored and
 * returned here.
 */
using UnityEngine;

public class MovementBase : IMovementBase
{
    private bool isActive = true;

    private float maxSpeed = 50f;
    private float speedFactor = 1f; // multiplier on the base _speed to arrive @ target sooner

    public MovementBase() {}

    public virtual void Update() {}

    public virtual Vector3 Direction(float sideways, float forward)
    { return Vector3.zero; }

    public bool IsActive() { return isActive; }
    public virtual void SetActive(bool active) { isActive = active; }

    public float GetMaxSpeed() { return maxSpeed; }
    public void SetMaxSpeed(float speed) { maxSpeed = speed; }
    public float GetSpeedFactor() { return speedFactor; }
    public void SetSpeedFactor(float speedFactor) { this.speedFactor = speedFactor; }
}
