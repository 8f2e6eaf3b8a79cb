/*
 * Copies the four components of a Quaternion into serializable floats, and AsQuaternion rebuilds
 * it with the same values.
 */
using System;
using UnityEngine;

[Serializable]
public class QuaternionSerialized
{
    public float x, y, z, w;

    public QuaternionSerialized(Quaternion q)
    {
        x = q.x;
        y = q.y;
        z = q.z;
        w = q.w;
    }

    public Quaternion AsQuaternion()
    {
        return new Quaternion(x, y, z, w);
    }
}
