// Stand-in for NGUI's UIGrid, written for this project: Reposition lays the active children out in a row of cells, in child order.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;

    private void Start()
    {
        Reposition();
    }

    private List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                list.Add(child);
            }
        }
        return list;
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        if (index >= list.Count && gameObject._placeholder)
        {
            // The blank scene's grid held its item template: a placeholder child stands for it.
            return transform.Find("Item" + index);
        }
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    /// <summary>
    /// Always a single row here; NGUI's UIGrid can also stack vertically and wrap at maxPerLine.
    /// </summary>
    public void Reposition()
    {
        List<Transform> list = GetChildList();
        for (int x = 0; x < list.Count; x++)
        {
            float z = list[x].localPosition.z;
            list[x].localPosition = new Vector3(cellWidth * x, 0f, z);
        }
    }
}
