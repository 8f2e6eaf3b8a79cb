/*
 * Shows a rotating 3D preview of one object, and optionally two pillars, to a dedicated camera.
 * PreviewObject destroys the previous object and pillars and instantiates the new one. It moves
 * all of its renderers to the "Preview" layer, centres it using its PreviewBounds and resets the
 * camera. Update spins the container about the Y axis using unscaled time, so it keeps turning
 * when Time.timeScale is 0. AddPillars reads this.obj's position, so it must follow PreviewObject.
 */
using UnityEngine;

public class MenuPreview : MenuContent
{
    GameObject obj;
    public Camera cam;
    public Transform objectContainer;
    public float rotateSpeed = 50f;
    float angle;
    private Vector3 camDefaultPos = new Vector3(-1.8f, 3, 1.8f);

    GameObject[] pillars = new GameObject[] { };

    void Update()
    {
        if (obj)
        {
            angle += Time.unscaledDeltaTime * rotateSpeed;
            // Keeps the angle wrapped; 350 plus 20 becomes 10.
            angle %= 360;
            objectContainer.transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);
        }
    }

    public MenuPreview PreviewObject(GameObject obj, bool isItem = false)
    {
        if (this.obj != null)
        {
            GameObject.Destroy(this.obj);
        }
        foreach (GameObject o in pillars)
        {
            if (o != null)
            {
                GameObject.Destroy(o);
            }
        }
        this.obj = Instantiate(obj, objectContainer, false);
        int layerIndex = LayerMask.NameToLayer("Preview");
        Renderer[] renderers = this.obj.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            r.gameObject.layer = layerIndex;
        }
        // Requires a PreviewBounds component in the instantiated object's children. Subtracting
        // its centre moves that centre to the container origin, which is the pivot of the
        // rotation.
        Bounds b = this.obj.GetComponentInChildren<PreviewBounds>().bounds;
        this.obj.transform.localPosition = this.obj.transform.localPosition - b.center;
        cam.transform.localPosition = camDefaultPos;
        // Items move the camera 2 units along its forward vector; anything else moves it back 0.5.
        cam.transform.localPosition += cam.transform.forward * (isItem ? 2 : -0.5f);
        cam.enabled = true;
        return this;
    }
    public void AddPillars(GameObject obj, float spacing = 1f)
    {
        // These pillars are destroyed by the next PreviewObject call.
        pillars = new GameObject[]
        {
            Instantiate(obj, objectContainer, false),
            Instantiate(obj, objectContainer, false)
        };

        pillars[0].transform.localPosition = this.obj.transform.localPosition;
        // With spacing 1, the second pillar sits one unit to the right of the object: offset
        // (1,0,0).
        pillars[1].transform.localPosition = this.obj.transform.localPosition + Vector3.right * spacing;

        int layerIndex = LayerMask.NameToLayer("Preview");
        foreach (GameObject o in pillars)
        {
            Renderer[] renderers = o.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in renderers)
            {
                r.gameObject.layer = layerIndex;
            }
        }
    }
}
