/*
 * Pans a Cinemachine virtual camera across the ground plane while keeping its height. Each active
 * Update moves it by mouse drag while the right button is held, or by the left stick otherwise. It
 * eases toward the target with SmoothDamp, then clamps x and z to bounds, where the rect's y axis
 * maps to world z. Orthographic swaps height and lens between two presets.
 */
using StOpenNS;
using UnityEngine;
using Cinemachine;

public class CameraMovement : MovementBase, ICameraMovement
{
    private CinemachineVirtualCamera cam;
    /// <summary>
    /// The camera's own transform, cached; all movement writes to it.
    /// </summary>
    private Transform transform;
    private IPlayerInput input;

    private Vector3 velocity;
    private Rect bounds;

    private float smoothTime = 0.1f;
    private float baseSensitivity = 0.135f;
    private float _sensitivity = 0.135f;
    /// <summary>
    /// A setter value of 1 gives 0.135 * 2 * 1 = 0.27; the starting 0.135 matches a value of 0.5.
    /// </summary>
    public float sensitivity { // a multiplier
        get { return _sensitivity; }
        set { _sensitivity = baseSensitivity * 2 * value; }
    }

    private float perspective_y = 10f;
    private float perspective_fov = 40f;
    private float perspective_near = 0.1f;
    private float perspective_far = 5000f;

    private float orthographic_y = 100f;
    private float orthographic_fov = 5f;
    private float orthographic_near = 80f;
    private float orthographic_far = 120f;

    public CameraMovement(
        CinemachineVirtualCamera cam, ref IPlayerInput input, Rect bounds
    ) {
        this.cam = cam;
        this.transform = cam.transform;
        this.input = input;
        this.bounds = bounds;
    }

    public float GetSmoothing() { return this.smoothTime; }
    public void SetSmoothing(float smoothing) { this.smoothTime = smoothing; }

    public void AllignWith(Vector3 position)
    {
        this.transform.position = new Vector3(
            position.x, this.transform.position.y, position.z
        );
    }

    public override Vector3 Direction(float sideways, float forward)
    {
        return new Vector3(sideways, 0f, forward);
    }

    private Vector3 curPos;
    private Vector3 prevPos;
    /// <summary>
    /// Screen-space change since prevPos, with screen y mapped to world z; reading it also updates
    /// curPos.
    /// </summary>
    private Vector3 MouseDelta
    {
        get {
            curPos = Input.mousePosition;
            Vector3 d = curPos - prevPos;
            return new Vector3(d.x, 0f, d.y);
        }
    }

    public override void Update()
    {
        if (IsActive())
        {
            if (Input.GetMouseButton(1))
            {
                // Subtracting the delta moves the camera opposite the drag. velocity persists in
                // the field so SmoothDamp eases across frames.
                this.transform.position = Vector3.SmoothDamp(
                    this.transform.position,
                    this.transform.position - MouseDelta * sensitivity,
                    ref velocity,
                    smoothTime
                );
            } else
            {
                // Sensitivity is applied twice on this path: a full stick at sensitivity 0.27
                // gives a target offset of 30 * 0.27 * 0.27 ≈ 2.19 units.
                this.transform.position = Vector3.SmoothDamp(
                    this.transform.position,
                    this.transform.position + Direction(input.LeftStickX() * 30f * sensitivity, input.LeftStickY() * 30f * sensitivity) * sensitivity,
                    ref velocity,
                    smoothTime);
            }
            // Recorded on every active frame, so the next drag delta is measured from here.
            prevPos = Input.mousePosition;

            // Clamped after smoothing, so every active frame ends inside bounds.
            float clampedX = Mathf.Clamp(
                this.transform.position.x, bounds.xMin, bounds.xMax
            );
            float clampedZ = Mathf.Clamp(
                this.transform.position.z, bounds.yMin, bounds.yMax
            );
            this.transform.position = new Vector3(
                clampedX, this.transform.position.y, clampedZ
            );
        }
    }

    /// <summary>
    /// true selects the high, narrow preset (y 100, field of view 5, clip 80 to 120); false
    /// restores the low, wide one.
    /// </summary>
    public void Orthographic(bool dir)
    {
        if (dir)
        {
            this.transform.position = new Vector3(
                this.transform.position.x,
                orthographic_y,
                this.transform.position.z
            );
            cam.m_Lens.FieldOfView = this.orthographic_fov;
            cam.m_Lens.NearClipPlane = this.orthographic_near;
            cam.m_Lens.FarClipPlane = this.orthographic_far;
        } else
        {
            this.transform.position = new Vector3(
                this.transform.position.x,
                perspective_y,
                this.transform.position.z
            );
            cam.m_Lens.FieldOfView = this.perspective_fov;
            cam.m_Lens.NearClipPlane = this.perspective_near;
            cam.m_Lens.FarClipPlane = this.perspective_far;
        }
    }
    
    /// <summary>
    /// Shifts by whole units, with y applied to z. The result is not clamped until the next active
    /// Update.
    /// </summary>
    public void GridMove(int x, int y)
    {
        Vector3 pos = this.transform.position;
        pos.x += x;
        pos.z += y;
        this.transform.position = pos;
    }

    /// <summary>
    /// Draws bounds as a flat box at y 0.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        Vector3 center = new Vector3(
            bounds.center.x, 0f, bounds.center.y
        );
        Vector3 size = new Vector3(
            bounds.size.x, 0f, bounds.size.y
        );
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireCube(center, size);
    }
}
