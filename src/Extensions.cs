using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Small helpers for transforms, collections, vectors and strings. The vector helpers keep the
/// components their letters name; a float fills the first missing one (x, then y, then z), a
/// Vector3 gives the missing y, and the rest are zero.
/// </summary>
public static class Extensions
{
    /// <summary>
    /// The direct children, in order.
    /// </summary>
    public static Transform[] Childs(this Transform transform)
    {
        var childs = new Transform[transform.childCount];
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i] = transform.GetChild(i);
        }
        return childs;
    }

    /// <summary>
    /// Takes other's position and rotation; with asChild, then becomes its child.
    /// </summary>
    public static void Set(this Transform transform, Transform other, bool asChild = false)
    {
        transform.position = other.position;
        transform.rotation = other.rotation;
        if (asChild)
        {
            transform.SetParent(other);
        }
    }

    /// <summary>
    /// A random item, or default (null) when the list is empty.
    /// </summary>
    public static T RandomItem<T>(this List<T> list)
    {
        if (list == null || list.Count == 0)
        {
            return default(T);
        }
        return list[Random.Range(0, list.Count)];
    }

    public static T RandomItem<T>(this T[] array)
    {
        if (array == null || array.Length == 0)
        {
            return default(T);
        }
        return array[Random.Range(0, array.Length)];
    }

    /// <summary>
    /// The last item, or default (null) when empty.
    /// </summary>
    public static T LastItem<T>(this List<T> list)
    {
        if (list == null || list.Count == 0)
        {
            return default(T);
        }
        return list[list.Count - 1];
    }

    /// <summary>
    /// The vector moved by a random offset from -range to range on x and on z.
    /// </summary>
    public static Vector3 RandomizeXZ(this Vector3 v, float range)
    {
        float x = Random.Range(-range, range);
        float z = Random.Range(-range, range);
        return new Vector3(v.x + x, v.y, v.z + z);
    }

    /// <summary>
    /// (x, 0, z).
    /// </summary>
    public static Vector3 XZ(this Vector3 v)
    {
        return new Vector3(v.x, 0, v.z);
    }

    /// <summary>
    /// (x, y, z) with y given.
    /// </summary>
    public static Vector3 XZ(this Vector3 v, float y)
    {
        return new Vector3(v.x, y, v.z);
    }

    /// <summary>
    /// (x, other.y, z): for example a point at another object's height.
    /// </summary>
    public static Vector3 XZ(this Vector3 v, Vector3 other)
    {
        return new Vector3(v.x, other.y, v.z);
    }

    /// <summary>
    /// (0, y, 0): for euler angles, the yaw alone.
    /// </summary>
    public static Vector3 Y(this Vector3 v)
    {
        return new Vector3(0, v.y, 0);
    }

    /// <summary>
    /// (x, y, 0) with x given.
    /// </summary>
    public static Vector3 Y(this Vector3 v, float x)
    {
        return new Vector3(x, v.y, 0);
    }

    /// <summary>
    /// (x, y, 0).
    /// </summary>
    public static Vector3 XY(this Vector3 v)
    {
        return new Vector3(v.x, v.y, 0);
    }

    /// <summary>
    /// (x, y, z) with z given.
    /// </summary>
    public static Vector3 XY(this Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    /// <summary>
    /// (0, y, z).
    /// </summary>
    public static Vector3 YZ(this Vector3 v)
    {
        return new Vector3(0, v.y, v.z);
    }

    /// <summary>
    /// (x, y, z) with x given.
    /// </summary>
    public static Vector3 YZ(this Vector3 v, float x)
    {
        return new Vector3(x, v.y, v.z);
    }

    /// <summary>
    /// Reads back Vector3.ToString(), "(1.0, 2.0, 3.0)"; zero when the text is not a vector.
    /// </summary>
    public static Vector3 Vector3FromString(this string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return Vector3.zero;
        }

        var parts = text.Trim().TrimStart('(').TrimEnd(')').Split(',');
        float x, y, z;
        if (parts.Length == 3 && TryParse(parts[0], out x) && TryParse(parts[1], out y)
            && TryParse(parts[2], out z))
        {
            return new Vector3(x, y, z);
        }
        return Vector3.zero;
    }

    private static bool TryParse(string text, out float value)
    {
        var style = NumberStyles.Float;
        return float.TryParse(text.Trim(), style, CultureInfo.InvariantCulture, out value);
    }
}
