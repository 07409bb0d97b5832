using LitJson;
using UnityEngine;

/// <summary>
/// One row of the top-ten list.
/// </summary>
public class MatchTop10Item : MonoBehaviour {

    public UILabel Name;
    public UILabel Rank;
    public UILabel Ticket;
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// All three labels must be assigned on the prefab; none is null-checked.
    /// </summary>
    public void  Setinfo(string name,string rank,string ticket)
    {
        Name.text = name;
        Rank.text = rank;
        Ticket.text = ticket;
    }
}
