/*
 * Rebuilds the text list from Global.problemText, splitting it on '#' and adding a blank entry
 * after each segment. Text takes that value, so the list is rebuilt every frame until
 * Global.problemText differs from "请稍等".
 */
using UnityEngine;

public class ProblemManager : MonoBehaviour
{
    public UITextList problem_textlist;

    string Text = "请稍等";

    private void Update()
    {
        setText();
    }

    private void setText()
    {
        if (Text == "请稍等")
        {
            problem_textlist.Clear();
            Text = Global.problemText;
            string[] Stra = Text.Split('#');

            for (int i = 0; i < Stra.Length; ++i)
            {
                problem_textlist.Add(Stra[i]);
                problem_textlist.Add(string.Empty);
            }
        }
    }
}
