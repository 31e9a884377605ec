// Stand-in for NGUI's NGUITools and BetterList.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    /// <summary>Sets the layer of go and all its descendants.</summary>
    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetLayer(child.gameObject, layer);
        }
    }
}

public class BetterList<T>
{
    private List<T> m_List = new List<T>();

    public int size { get { return m_List.Count; } }

    public T this[int i]
    {
        get { return m_List[i]; }
        set { m_List[i] = value; }
    }

    public void Add(T item) { m_List.Add(item); }

    public void Clear() { m_List.Clear(); }
}
