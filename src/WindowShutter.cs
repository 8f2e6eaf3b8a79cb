/*
 * An animated window shutter that uses the floor around it to decide whether to show and which way
 * to open. Awake fixes a probe point, and ShutterMode casts rays down in front of and behind that
 * point. Once the game manager has initialised, the shutter registers itself in the shop's shutter
 * list. OpenShutter then opens or closes it after a random delay.
 */
using UnityEngine;
using System.Collections;

public class WindowShutter : MonoBehaviour
{
    public GameObject shutter;
    public Animator anim;
    private Coroutine routine;

    private Transform _transform;
    private Vector3 position;

    private int openID = Animator.StringToHash("Open");
    private int forwardID = Animator.StringToHash("Forward");

    private enum Mode
    {
        OpenForward,
        OpenBackward,
        Inside,
        None
    }

    public void Awake()
    {
        _transform = transform;
        // The probe point is taken in world space once, so moving the shutter later does not
        // update it. Its height is fixed at 1 so the downward rays reach the floor.
        position = _transform.position;
        position.y = 1;
        // Any nonzero yaw, such as 90, shifts the point 0.5 along -z; a yaw of exactly 0 shifts it
        // 0.5 along +x.
        if (_transform.eulerAngles.y != 0)
        {
            position.z -= 0.5f;
        }
        else
        {
            position.x += 0.5f;
        }
    }

    public void OpenShutter(bool dir)
    {
        // The mode is rechecked before each toggle, so floor changes made since registration still
        // set visibility and direction.
        CheckMode();

        if (routine != null)
        {
            StopCoroutine(routine);
        }

        // Restarting the coroutine means only the latest open or close request takes effect.
        routine = StartCoroutine(OffsetRoutine(dir));
    }

    public IEnumerator OffsetRoutine(bool dir)
    {
        float start = 0.5f;
        float range = 3f;

        // The delay is uniform between 0.5 and 3.5 seconds, which staggers shutters that are
        // toggled together.
        yield return new WaitForSeconds(Random.Range(start, start + range));
        // The animator is driven only while the shutter object is active, so a shutter hidden as
        // Inside is left alone.
        if (shutter.activeSelf && shutter.activeSelf)
        {
            anim.SetBool(openID, dir);
        }
    }

    #region Singleton

    private void OnEnable()
    {
        StartCoroutine(DelayCheck());
    }

    private void OnDisable()
    {
        // Unregistering on disable keeps the shop list to enabled shutters; enabling again
        // re-registers through DelayCheck.
        if (GameManager.shopIsValid && GameManager.Shop.shutters != null && GameManager.Shop.shutters.Contains(this))
        {
            GameManager.Shop.shutters.Remove(this);
        }
    }

    private IEnumerator DelayCheck()
    {
        // Waits at most 10 frames for initialisation. If it still has not finished, the shutter is
        // not registered until it is enabled again.
        int attempts = 10;
        while (!GameManager.initdone && attempts > 0)
        {
            attempts--;
            yield return null;
        }

        // The Contains check prevents duplicate entries when the shutter is enabled more than
        // once.
        if (
                GameManager.initdone &&
                GameManager.shopIsValid &&
                GameManager.Shop.shutters != null &&
                !GameManager.Shop.shutters.Contains(this)
           )
        {
            GameManager.Shop.shutters.Add(this);
            CheckMode();
        }
    }
    #endregion

    private void CheckMode()
    {
        switch (ShutterMode())
        {
            case Mode.OpenForward:
                shutter.SetActive(true);
                anim.SetBool(forwardID, true);
                break;
            case Mode.OpenBackward:
                shutter.SetActive(true);
                anim.SetBool(forwardID, false);
                break;
            case Mode.Inside:
                shutter.SetActive(false);
                break;
            // None shows the shutter but leaves the Forward parameter at whatever it was last set
            // to.
            case Mode.None:
                shutter.SetActive(true);
                break;
        }
    }

    private Mode ShutterMode()
    {
        // A single-bit layer mask, so the rays hit only that one layer, and a hit must also be
        // tagged Floor to count.
        var mask = 4096; //FloorMask

        //Forward Check
        Ray forwardray = new Ray(position + _transform.forward, -_transform.up);

        // Mapping: floor only behind gives OpenForward, floor only in front gives OpenBackward,
        // floor on both sides gives Inside (hidden), and floor on neither side gives None.
        bool forwardFloor = false;
        bool backwardFloor = false;

        // Each ray starts one unit along forward from the probe point at height 1 and reaches 2
        // units down, to about y = -1.
        if (Physics.Raycast(forwardray, out RaycastHit forwardhit, 2f, mask))
        {
            forwardFloor = forwardhit.collider.CompareTag("Floor");
        }

        //Backward Check
        Ray backwardray = new Ray(position + -_transform.forward, -_transform.up);

        if (Physics.Raycast(backwardray, out RaycastHit backwardhit, 2f, mask))
        {
            backwardFloor = backwardhit.collider.CompareTag("Floor");
        }

        //Return Corresponding


        if (!forwardFloor && backwardFloor)
        {
            return Mode.OpenForward;
        }
        else if (forwardFloor && !backwardFloor)
        {
            return Mode.OpenBackward;
        }
        else if (forwardFloor && backwardFloor)
        {
            return Mode.Inside;
        }
        else
        {
            return Mode.None;
        }
    }

    /// <summary>
    /// Draws the two probe rays, blue in front and red behind, from the probe point recorded in
    /// Awake.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawRay(new Ray(position + transform.forward, -transform.up));
        Gizmos.color = Color.red;
        Gizmos.DrawRay(new Ray(position + -transform.forward, -transform.up));
    }
}
