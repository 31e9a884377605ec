// Stand-in for NGUI's UITable: lays its active children out in one column.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;

    /// <summary>The active children, in order.</summary>
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf)
            {
                list.Add(child);
            }
        }
        return list;
    }

    /// <summary>Places each active child below the last by its widget height, the first at the pivot (the table's origin).</summary>
    public void Reposition()
    {
        float y = 0;
        foreach (Transform child in GetChildList())
        {
            child.localPosition = new Vector3(0, y, 0);
            UIWidget w = child.GetComponent<UIWidget>();
            y -= w != null ? w.height : 0;
        }
    }
}
