// Stand-in for NGUI's UITextList (Unity UI plug-in): a scrolling text box that keeps the lines added to it.
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
    // Stand-in: the lines shown, oldest first.
    public List<string> lines = new List<string>();

    public void Add(string text)
    {
        lines.Add(text);
    }

    public void Clear()
    {
        lines.Clear();
    }
}
