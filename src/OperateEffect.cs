/*
 * Shows an operation icon on this object for three seconds. SetIcon picks a sprite name from the
 * operation code, activates the object and schedules Hide, which deactivates it again.
 */
using UnityEngine;

public class OperateEffect : MonoBehaviour
{
    public UISprite sprite;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Code 0 returns before anything is shown. A code with no case keeps the sprite name already
    /// set but still shows it. Nothing happens while sprite is unassigned.
    /// </summary>
    public void SetIcon(int opCode)
    {
        if (sprite != null)
        {
            switch (opCode)
            {
                case 0:
                    return;
                case 1:
                    sprite.spriteName = "game_dui";
                    break;
                case 2:
                    sprite.spriteName = "game_zao";
                    break;
                case 4:
                    sprite.spriteName = "game_fan";
                    break;
                case 16:
                    sprite.spriteName = "game_sicang";
                    break;
                case 32:
                    sprite.spriteName = "game_wucang";
                    break;
                case 288:
                    sprite.spriteName = "game_ta";
                    break;
                default:
                    break;
            }            
            gameObject.SetActive(true);
            //3秒后隐藏效果牌
            Invoke("Hide", 3f);
        }
    }

    public void Hide(){
        gameObject.SetActive(false);
    }
}
