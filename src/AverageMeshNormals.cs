using System;
using System.Collections.Generic;
using UnityEngine;

// Editor-baked data: the averaged normals of the source meshes, kept as vertex colours for the "Structure Outline" shader
public class AverageMeshNormals : MonoBehaviour
{
    [Serializable]
    public class Cache
    {
        public Color[] colors = new Color[0];
    }

    public MeshFilter[] meshSources = new MeshFilter[0];
    public List<Cache> cached = new List<Cache>();
}
