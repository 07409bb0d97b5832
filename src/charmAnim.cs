/*
 * Floating charm text. SetInfo picks the text by prop: rose +1, thumb +3, shoose -1, bomb -3, and
 * other IDs leave the label unchanged. Update moves the object toward a point 10 units above
 * Global.TargetPosition, and two seconds after Start destorySelf removes it.
 */
using UnityEngine;

public class charmAnim : MonoBehaviour {
    public GameObject charmSprite;
    private float speed=0.2f;
    private Vector3 charmPosition = Vector3.zero;
	void Start () {
        // The target is read once, so later changes to Global.TargetPosition do not redirect the
        // motion.
        charmPosition = new Vector3(Global.TargetPosition.x, Global.TargetPosition.y + 10, 0);
        Invoke("destorySelf", 2.0f);
	}

	void Update () {
        // MoveTowards caps each step at speed times the frame time and stops at the target. At 0.2
        // per second it covers at most 0.4 units in its two-second life.
        transform.position = Vector3.MoveTowards(transform.position, charmPosition, Time.deltaTime * speed);

	}

    public void SetInfo(int PropName)
    {
        switch (PropName)
        {
			case (int)E_BR_OP_ID.E_BR_UITEM_ROSE:
                charmSprite.GetComponent<UILabel>().text = "魅力值+1";
                break;
			case (int)E_BR_OP_ID.E_BR_UITEM_SHOOSE :
                charmSprite.GetComponent<UILabel>().text = "魅力值-1";
                break;
			case (int)E_BR_OP_ID.E_BR_UITEM_BOMB:
                charmSprite.GetComponent<UILabel>().text = "魅力值-3";
                break;
			case (int)E_BR_OP_ID.E_BR_UITEM_THUMB:
                charmSprite.GetComponent<UILabel>().text = "魅力值+3";
                break;
        }
    }

    void destorySelf()
    {

        // Destroys only when GameObject.Find locates an active object named "charm(Clone)"; that
        // object need not be this one.
        if (GameObject.Find("charm(Clone)") != null)
        {
            NGUITools.Destroy(this.gameObject);
        }
    }
}
