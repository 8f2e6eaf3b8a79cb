/*
 * At start, sets the _Mask shader float to 1 through a property block, on the whole renderer or on
 * listed material indices.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[DisallowMultipleComponent]
public class WallMask : MonoBehaviour
{
    public MeshRenderer meshRenderer;

    [Header("Only works on Structure shaders.", order = 0)]
    [Header("'Materials' hides specific materials on the renderer.", order = 1)]
    [Header("Hides all materials if 'Materials' is empty.", order = 2)]

    public int[] materials = new int[0];
    int hideWallID  = Shader.PropertyToID("_Mask");

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, filling the renderer
    /// reference.
    /// </summary>
    void Reset()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    void Start ()
    {
        if (meshRenderer == null) { return; }

        MaterialPropertyBlock MPB = new MaterialPropertyBlock();      
        MPB.SetFloat(hideWallID, 1);
        
        // Hides all materials
        if (materials.Length == 0)
        {
            meshRenderer.SetPropertyBlock(MPB);
        }
        // Hides specific materials
        else if (materials.Length > 0)
        {
            // Each entry is a material index on the renderer and receives the same block.
            foreach (int i in materials)
            {
                meshRenderer.SetPropertyBlock(MPB, i);
            }
        }
    }
}
