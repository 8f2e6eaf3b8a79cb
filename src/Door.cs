/*
 * A physics door hinged to its parent frame. Reset sets fixed values on the rigidbody, hinge and
 * collider, and it links the door's renderer and hinge to a parent DoorFrame. Awake records the
 * resting local pose. Each player collision restarts a coroutine that waits for the body to sleep
 * and then eases the door back to that pose over the following fixed steps.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(HingeJoint))]
public class Door : MonoBehaviour
{
    public Rigidbody rb;

    private Vector3 defaultPos;
    private Quaternion defaultRot;
    private Coroutine restRoutine;

    #region Initialization
    /// <summary>
    /// Reset runs in the editor when the component is added or reset, so these values are authoring
    /// defaults and not runtime behaviour.
    /// </summary>
    private void Reset()
    {
        gameObject.layer = LayerMask.NameToLayer("Door");

        rb = GetComponent<Rigidbody>();
        rb.mass = 0.25f;
        rb.useGravity = false;
        // With gravity off and Y position frozen, the door keeps its height while the hinge lets
        // it swing within ±100 degrees.
        rb.constraints = RigidbodyConstraints.FreezePositionY;

        var hinge = GetComponent<HingeJoint>();
        hinge.anchor = new Vector3(0f, 0.65f, 0f);
        hinge.axis = new Vector3(0f, 1f, 0f);
        hinge.autoConfigureConnectedAnchor = true;
        hinge.connectedAnchor = new Vector3(0.2f, 0.675f, 0f);
        hinge.useSpring = true;
        hinge.spring = new JointSpring { spring = 0, damper = 0.1f };
        hinge.useLimits = true;
        hinge.limits = new JointLimits { min = -100, max = 100 };
        hinge.enablePreprocessing = true;

        var boxCollider = GetComponent<BoxCollider>();
        boxCollider.center = new Vector3(0.275f, 0.625f, 0f);
        boxCollider.size = new Vector3(0.545f, 1.25f, 0.05f);

        // Requires the door to have a parent transform; the link is made only when that parent
        // carries a DoorFrame and this object has a MeshRenderer.
        if (transform.parent.GetComponent<DoorFrame>() != null && GetComponent<MeshRenderer>() != null)
        {
            transform.parent.GetComponent<DoorFrame>().doorRenderer = GetComponent<MeshRenderer>();
            hinge.connectedBody = transform.parent.GetComponent<Rigidbody>();
        }
    }

    private void Awake()
    {
        defaultPos = transform.localPosition;
        defaultRot = transform.localRotation;
        // A very low sleep threshold keeps the body counted as moving until its motion almost
        // stops, so ResetToDefault waits for the swing to settle.
        rb.sleepThreshold = 0.001f;
    }
    #endregion

    #region Methods
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            if (restRoutine == null)
            {
                restRoutine = StartCoroutine(ResetToDefault());
            }
            else
            {
                // A new bump cancels any return already in progress, so the wait for sleep starts
                // over from the latest hit.
                StopCoroutine(restRoutine);
                restRoutine = StartCoroutine(ResetToDefault());
            }
        }
    }
    #endregion

    #region Coroutines
    private IEnumerator ResetToDefault()
    {
        while (!rb.IsSleeping())
        {
            yield return new WaitForFixedUpdate();
        }

        // Velocities are cleared before the transform is moved directly, so leftover motion does
        // not fight the interpolation.
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        // t grows by fixedDeltaTime each step, so at 0.02 s per step the ease lasts about 50
        // steps. Because each Lerp starts from the current pose, the approach speeds up as t
        // rises.
        for (float t = 0; t < 1; t += Time.fixedDeltaTime)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, defaultPos, t);
            transform.localRotation = Quaternion.Lerp(transform.localRotation, defaultRot, t);
            yield return new WaitForFixedUpdate();
        }

        // The loop ends with t just under 1, so the exact resting pose is set explicitly here.
        transform.localPosition = defaultPos;
        transform.localRotation = defaultRot;

        restRoutine = null;
    }
    #endregion
}
