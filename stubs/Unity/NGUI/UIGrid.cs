// Stand-in for NGUI's UIGrid (Unity UI plug-in): lays its active children out in one row of fixed-size cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    const float CellWidth = 200f;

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

    // Places the children in child order: x grows right, y is 0, z is kept.
    public void Reposition()
    {
        repositionNow = false;
        Transform t = transform;
        int index = 0;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            child.localPosition = new Vector3(CellWidth * index, 0f, child.localPosition.z);
            index++;
        }
    }
}
