/*
 * Keeps this UI element at the screen position of a world transform plus offset, through the
 * output camera. The fixedUpdate flag picks whether FixedUpdate or Update moves it, with no
 * movement while the target is null. Start runs the chosen one once, so the element is placed
 * right away.
 */
using UnityEngine;

public class GUIOnObject : MonoBehaviour
{
    public Transform transformToFollow;
    public Vector3 offset;
    public bool fixedUpdate = false;

    void Start()
    {
        if (gameObject.activeInHierarchy == true)
        {
            if (fixedUpdate)
            {
                FixedUpdate();
            }
            else
            {
                Update();
            }
        }
    }

    public void FixedUpdate()
    {
        if (fixedUpdate == true)
        {
            if (transformToFollow == null) 
            {
                return;
            }
            FollowObject();
        }
    }

    public void Update()
    {
        if (fixedUpdate == false)
        {
            if (transformToFollow == null) 
            {
                return;
            }
            FollowObject();
        }
    }

    void FollowObject()
    {
        transform.position = GameManager.Camera.OutputCamera.WorldToScreenPoint(transformToFollow.position + offset);
    }
}
