/*
 * Small helpers for arrays and transforms. They pick random elements with Unity's Random, build
 * arrays of random picks, search by equality while skipping null slots, and list a transform's
 * children in index order. The pickers call RandomItem for each draw and use Contains to reject
 * repeats.
 */
using System.Linq;
using UnityEngine;

public static class ArrayExtensions
{
    public static T RandomItem<T>(this T[] array)
    {
        // Random.Range with int bounds excludes the upper bound, so indices run from 0 to
        // Length-1. An empty array gives index 0, and the access throws.
        return array[Random.Range(0, array.Length)];
    }

    /// <summary>
    /// Picks count items. When count is smaller than the number of distinct items they are
    /// distinct by Equals; otherwise repeats are allowed, since distinct picks could run out.
    /// </summary>
    public static T[] RandomArray<T>(this T[] array , int count)
    {

        T[] result = new T[count];
        // Distinct uses the default equality of T. Example: {a,a,b,c} gives 3, so a count of 2
        // gets distinct picks and a count of 3 allows repeats. Requiring count to be below this
        // number means the retry loop always has an unused value left.
        int distinctCount = array.Distinct().Count();
        for (int i = 0; i < count; i++)
        {
            if (count < distinctCount)
            {
                T newObject = array.RandomItem();
                // Only the slots filled so far count as taken.
                while (result.Take(i).ToArray().Contains(newObject))
                    newObject = array.RandomItem();
                result[i] = newObject;
            }
            else
            {
                result[i] = array.RandomItem();
            }
        }
        return result;
    }

    public static T[] RandomArray<T>(this T[] array,int count, bool canRepeat)
    {
     
        T[] result = new T[count];
        int distinctCount = array.Distinct().Count();
        for(int i = 0; i < count; i++)
        {
            if (count < distinctCount)
            {
                T newObject = array.RandomItem();
                // With canRepeat true, this path picks exactly as the else branch does.
                if (!canRepeat)
                {
                    while (result.Take(i).ToArray().Contains(newObject))
                        newObject = array.RandomItem();
                }
                result[i] = newObject;
            }
            else
            {
                result[i] = array.RandomItem();
            }
        }
        return result;
    }

    public static bool Contains<T>(this T[] array , T obj)
    {
        for(int i = 0; i < array.Length; i++)
        {
            // Null elements are skipped, so searching for null returns false.
            if (array[i] != null)
            {
                if (array[i].Equals(obj))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public static Transform[] Childs(this Transform transform)
    {
        Transform[] result = new Transform[transform.childCount];
        for(int i = 0; i < transform.childCount; i++)
        {
            result[i] = transform.GetChild(i);
        }
        return result;
    }
}
