using UnityEngine;

/// <summary>
/// Score won or lost at the end of a round, shown over a seat (prefab Prefabs/Anims/MoneyNumberAnim).
/// It shows the signed number and removes itself after showTime seconds.
/// </summary>
public class MoneyNumberAnim : MonoBehaviour
{
    public UILabel number;

    public float showTime = 2f;

    public void PlayAnimation(int score)
    {
        number.text = score > 0 ? "+" + score : score.ToString();
        Invoke("Remove", showTime);
    }

    void Remove()
    {
        NGUITools.Destroy(gameObject);
    }
}
