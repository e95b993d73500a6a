using UnityEngine;

public static class Vector3Extensions
{
    /// <summary>
    /// The point with v's x and z, moved by offset; its height is offset.y alone.
    /// </summary>
    public static Vector3 XZ(this Vector3 v, Vector3 offset)
    {
        return new Vector3(v.x + offset.x, offset.y, v.z + offset.z);
    }
}
