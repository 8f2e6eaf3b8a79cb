/*
 * Turns left-stick input into camera-relative movement of a physics-driven player. Update reads
 * the stick into direction, sets the Walk animator float from the rigidbody's speed and turns the
 * player to face its horizontal velocity; FixedUpdate pushes the rigidbody along direction as an
 * acceleration scaled by the base class's speed factor and maximum speed. MoveTowards, Reset and
 * SetActive change direction between those calls, and SetInput swaps the input source.
 */
using UnityEngine;
using InControl;

public class PlayerMovement : MovementBase, IPlayerMovement
{
    Vector3 forward;
    public Vector3 direction;
    float speed;

    Transform playerTransform;
    Transform cameraTransform;
    Rigidbody rigidbody;
    IPlayerInput input;
    Animator animator;

    int walkID;

    public PlayerMovement(Transform player, Transform camera, Rigidbody rigidbody, Animator animator, ref IPlayerInput input)
    {
        playerTransform = player;
        cameraTransform = camera;
        this.rigidbody = rigidbody;
        this.input = input;
        this.animator = animator;

        walkID = Animator.StringToHash("Walk");

        Init();
    }

    public void Init()
    {
        // Removes retained velocities when no input is detected
        rigidbody.sleepThreshold = 0.1f;

        // High drag makes velocity decay quickly once force stops, so speed follows input closely.
        rigidbody.mass = 1;
        rigidbody.drag = 20;
    }

    public override void SetActive(bool active)
    {
        // Runs Update at once so direction is refreshed, or zeroed when deactivated, without
        // waiting for the next frame.
        base.SetActive(active);
        Update();
    }

    public Vector3 SideMovement(float input)
    {
        // Crossing negated camera up with player up gives the screen-right axis on the ground:
        // camera looking down -Y with up +Z and player up +Y gives +X. If camera up is parallel to
        // player up the cross is zero and no movement results.
        return Vector3.Cross(-cameraTransform.up, playerTransform.up).normalized * input;
    }

    public Vector3 ForwardMovement(float input)
    {
        // Crossing that side axis with player up again gives screen-forward on the ground, +Z in
        // the same example.
        return Vector3.Cross(Vector3.Cross(-cameraTransform.up, playerTransform.up), playerTransform.up).normalized * input;
    }

    public override Vector3 Direction(float sideways, float forward)
    {
        var side    = SideMovement(sideways);
        var forw    = ForwardMovement(forward);

        direction   = side + forw;

        return direction;
    }

    public void MoveTowards(Vector3 direction)
    {
        // The value lasts only until the next Update, which replaces it with stick input or zero.
        this.direction = direction;
    }

    public void MoveTowards(Vector3 direction, float speed)
    {
        this.direction = direction;
        SetMaxSpeed(speed);
    }

    public override void Update()
    {
        if (IsActive())
            Direction(input.LeftStickX(), input.LeftStickY());
        else
            direction = Vector3.zero;

        if (rigidbody.velocity.magnitude > 0.01f)
        {
            animator.SetFloat(walkID, rigidbody.velocity.magnitude);

            if (!GameManager.testScene)
            {
                ObjectiveManager.HandleTrigger("movement");
            }
        }
        else
            animator.SetFloat(walkID, 0f);

        // Facing follows real velocity and is refreshed only while there is input, so the player
        // keeps its last heading when stopping.
        if (direction != Vector3.zero)
            forward = new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z).normalized;

        if (forward != Vector3.zero)
            playerTransform.rotation = Quaternion.LookRotation(forward, Vector3.up);
    }

    public void Reset()
    {
        direction = Vector3.zero;
    }

    public void FixedUpdate()
    {
        // Controller direction keeps stick magnitude, so partial tilt gives less force; keyboard
        // and mouse direction is normalized, so two held keys give length 1 rather than about
        // 1.41.
        rigidbody.AddForce(GetSpeedFactor() * GetMaxSpeed() * (input.InputType() == BindingSourceType.DeviceBindingSource ? direction : direction.normalized), ForceMode.Acceleration);

        if (direction != Vector3.zero)
            forward = new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z).normalized;

        if (forward != Vector3.zero)
            playerTransform.rotation = Quaternion.LookRotation(forward, Vector3.up);
    }

    public void OnDrawGizmosSelected()
    {
        if (Debug.isDebugBuild && Application.isPlaying)
        {
            if (cameraTransform == null || rigidbody == null)
                return;

            Gizmos.color = Color.red;
            Gizmos.DrawRay(playerTransform.position, SideMovement(input.LeftStickX()));

            Gizmos.color = Color.blue;
            Gizmos.DrawRay(playerTransform.position, ForwardMovement(input.LeftStickY()));

            Gizmos.color = Color.blue + Color.red;
            Gizmos.DrawRay(playerTransform.position, direction);
        }
    }

    public void SetInput(ref IPlayerInput input)
    {
        this.input = input;
    }
}
