/*
 * Drives the global shader float _MaskRadius between 0 and 1 according to whether the view from
 * the camera to the player is blocked. In play view, MaskWalls casts two rays from the output
 * camera every 0.05 s. One aims half a unit below the player's position, and the other at a
 * ground-level point 0.55 units from the player toward the camera. When neither ray hits
 * raycastMask, it starts a fade toward 1; once either hits, it fades back toward 0. Outside play
 * view it fades toward 1 and rechecks once a second. Every new fade stops the running one first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WallMasker : MonoBehaviour
{
    [Header("Masks walls when obscuring Player")]
    public LayerMask raycastMask;
    public AnimationCurve transition;

    private Coroutine maskLerp;
    private int maskRadiusID = Shader.PropertyToID("_MaskRadius");
    /// <summary>
    /// Set at the start of each fade to that fade's target, so it records the direction of the last
    /// fade, not whether it finished.
    /// </summary>
    private bool masked = false;

    void Start()
    {
        // In a test scene no coroutine runs and _MaskRadius is left untouched.
        if (GameManager.testScene == true) return;
        StartCoroutine(MaskWalls());
    }

    public IEnumerator MaskWalls()
    {
        while (true)
        {
            if (GameManager.Player.viewMode == Shopkeeper.ViewMode.Play)
            {
                var directionToPlayerFeet = (GameManager.Player.transform.position - new Vector3(0, 0.5f, 0)) - GameManager.Player.cam.OutputCamera.transform.position;

                _rayToPlayer = new Ray(GameManager.Player.cam.OutputCamera.transform.position, directionToPlayerFeet);
                _rayToRadius = new Ray(GameManager.Player.cam.OutputCamera.transform.position, PositionBetweenPlayerAndCameraOnRadiusEdge - GameManager.Player.cam.OutputCamera.transform.position);

                _hitPlayer = Physics.Raycast(_rayToPlayer, out _playerHit, 100f, raycastMask);
                _hitRadius = Physics.Raycast(_rayToRadius, out _radiusHit, 100f, raycastMask);

                if (masked == false && _hitPlayer == false && _hitRadius == false)
                {
                    if (maskLerp != null) StopCoroutine(maskLerp);
                    maskLerp = StartCoroutine(MaskLerp(true));
                }
                else if (masked == true)
                {
                    if (_hitRadius || _hitPlayer)
                    {
                        if (maskLerp != null) StopCoroutine(maskLerp);
                        maskLerp = StartCoroutine(MaskLerp(false));
                    }
                }

                yield return new WaitForSeconds(0.05f);
            }
            else
            {
                if (masked == false)
                {
                    if (maskLerp != null) StopCoroutine(maskLerp);
                    maskLerp = StartCoroutine(MaskLerp(true));
                }

                yield return new WaitForSeconds(1);
            }
        }
    }

    private IEnumerator MaskLerp(bool dir)
    {
        masked = dir;
        float current = Shader.GetGlobalFloat(maskRadiusID);
        float from = 0;
        // When the value sits at either end, the fade starts from the end opposite its target.
        // Otherwise it resumes from the current value, so reversing a half-done fade at 0.6 runs
        // from 0.6 down to 0.
        if (current == 1 || current == 0) from = dir ? 0 : 1;
        else from = current;
        var to = dir ? 1f : 0f;

        var t = 0f;
        while (t < 1f)
        {
            Shader.SetGlobalFloat(maskRadiusID, transition.Evaluate(Mathf.Lerp(from, to, t)));
            // One pass lasts about 0.4 s, roughly 24 frames at 60 fps, with each frame writing the
            // curve's value for the interpolated input.
            t += Time.deltaTime / 0.4f;
            yield return null;
        }

        // The exact target is written last, since the loop stops before t reaches 1. Clearing
        // maskLerp then marks that no fade is running.
        Shader.SetGlobalFloat(maskRadiusID, to);
        maskLerp = null;
    }

    Ray _rayToPlayer;
    Ray _rayToRadius;
    RaycastHit _playerHit;
    RaycastHit _radiusHit;
    bool _hitPlayer;
    bool _hitRadius;
    Vector3 PositionBetweenPlayerAndCameraOnRadiusEdge => (CalculateIdealPosition(GameManager.Player.transform.position, GameManager.Player.cam.OutputCamera.transform.position, 0.55f));
    /// <summary>
    /// Both heights are flattened to 0 before the offset is taken. A player at (0,1,0) and a camera
    /// at (3,5,4) give a direction of (0.6,0,0.8), and the point lands at (0.33,0,0.44).
    /// </summary>
    static Vector3 CalculateIdealPosition(Vector3 origin, Vector3 target, float length)
    {
        origin.y = 0;
        target.y = 0;
        return origin + (target - origin).normalized * length;
    }

    private void OnDrawGizmosSelected()
    {
        // Only draws while playing, when the ray fields hold values. The marker sphere is magenta,
        // and each ray is red if it hit the mask layers and green if not.
        if (Application.isPlaying == false) return;
        Gizmos.color = Color.magenta;
        Gizmos.DrawSphere(PositionBetweenPlayerAndCameraOnRadiusEdge, 0.1f);

        Gizmos.color = _hitPlayer ? Color.red : Color.green;
        Gizmos.DrawRay(_rayToPlayer);
        Gizmos.color = _hitRadius ? Color.red : Color.green;
        Gizmos.DrawRay(_rayToRadius);
    }
}
