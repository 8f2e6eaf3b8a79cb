/*
 * Copies a Vector3 into serializable fields and rebuilds a Vector3 from them.
 */
using System;
using UnityEngine;

[Serializable]
public class Vector3Serialized
{
    public float x, y, z;

    public Vector3Serialized(Vector3 v)
    {
        x = v.x;
        y = v.y;
        z = v.z;
    }

    public Vector3 AsVector3()
    {
        return new Vector3(x, y, z);
    }
}
