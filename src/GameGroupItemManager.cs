/*
 * Holds the game kind IDs for one icon, which GameGroupManager reads when that icon opens the room
 * group. Awake keeps the last-awoken instance in a static field.
 */
using UnityEngine;

public class GameGroupItemManager : MonoBehaviour {

    public static GameGroupItemManager _instance;
    public int[] KindIDs;

    /// <summary>
    /// The instance.
    /// </summary>
    public static GameGroupItemManager Instance
    {
        get
        {
            return _instance;
        }
    }
	
	void Awake ()
	{
		_instance = this;
	}

	void Start ()
	{
	
	}

	void Update ()
	{
	
	}
}
