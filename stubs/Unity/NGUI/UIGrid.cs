// Stand-in for NGUI's UIGrid (Unity UI plug-in): lays its children out in rows/columns of fixed-size cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    // Cells per row (Horizontal) or per column (Vertical); 0 puts every child on one line.
    public int maxPerLine;
    public bool hideInactive = true;
    // Set to lay the children out on the next Update.
    public bool repositionNow;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    // Places the children in child order: x grows right, y grows down (negative), z is kept.
    public void Reposition()
    {
        repositionNow = false;
        Transform t = transform;
        int index = 0;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (hideInactive && !child.gameObject.activeSelf)
            {
                continue;
            }
            int line = maxPerLine > 0 ? index / maxPerLine : 0;
            int cell = maxPerLine > 0 ? index % maxPerLine : index;
            float z = child.localPosition.z;
            if (arrangement == Arrangement.Horizontal)
            {
                child.localPosition = new Vector3(cellWidth * cell, -cellHeight * line, z);
            }
            else
            {
                child.localPosition = new Vector3(cellWidth * line, -cellHeight * cell, z);
            }
            index++;
        }
    }
}
