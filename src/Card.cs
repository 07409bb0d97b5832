/*
 * Shows one playing card as two NGUI sprites, up and down, whose image depends on the card value.
 * Setting Value picks the atlas for the current Global.playerCardPatternType, asks GameLogicHuapai
 * for the card's index, color and sprite name, and puts that sprite on both faces; Depth keeps
 * both sprites at the same draw depth. CardAniType has to be set before Start runs, because Start
 * reads it only once to decide whether to play the out-card animation.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Card : MonoBehaviour {
    /// <summary>
    /// The only member is 1, so the field's default of 0 matches no case in Start and no animation
    /// plays.
    /// </summary>
    public enum AniType
    {
        OutCard = 1
    }

    private int _value;
    private int _index;
    private int _color;
    private int _depth;
    private string _spriteName;

    private AniType cardAniType;

    public GameObject up;
    public GameObject down;
    public string data;
    public int Value
    {
        get
        {
            return _value;
        }
        set
        {
            // Any pattern type other than Salix falls through the default label to the Normal
            // atlas. The atlas is loaded with Resources.Load on every set, and the down face gets
            // the new atlas only when it exists and is active.
            switch(Global.playerCardPatternType)
            {
                default:
                case CardPatternType.Normal:
                    UIAtlas normalAtlas = (UIAtlas)Resources.Load("Prefabs/Atlas/MELRATOR_N_Card", typeof(UIAtlas));
                    this.up.GetComponent<UISprite>().atlas = normalAtlas;
                    if ((this.down != null) && (this.down.activeSelf))
                    {
                        this.down.GetComponent<UISprite>().atlas = normalAtlas;
                    }
                    break;
                case CardPatternType.Salix:
                    UIAtlas salixAtlas = (UIAtlas)Resources.Load("Prefabs/Atlas/MELRATOR_S_Card", typeof(UIAtlas));
                    this.up.GetComponent<UISprite>().atlas = salixAtlas;
                    if ((this.down != null) && (this.down.activeSelf))
                    {
                        this.down.GetComponent<UISprite>().atlas = salixAtlas;
                    }
                    break;
            }
            this._value = value;
            // Index, color and sprite name all come from GameLogicHuapai, so the card keeps no
            // value mapping of its own.
            this._index = GameLogicHuapai.SwitchToCardIndex(value);
            this._color = GameLogicHuapai.GetCardColor(value);
            this._spriteName = GameLogicHuapai.GetCardSpriteName(value);
            this.up.GetComponent<UISprite>().spriteName = _spriteName;
            this.down.GetComponent<UISprite>().spriteName = _spriteName;
            this.data = "value:"+ _value + ",index:" + _index + ",color:" + _color + ",spriteName:" + _spriteName;
        }
    }

    // Use this for initialization
    void Start () {
        switch(this.cardAniType)
        { 
            case AniType.OutCard:
                // RotateTo aims at an absolute z of 810 degrees (two full turns plus 90) over 2
                // seconds, while the scale tweens to 1 in half that time.
                iTween.RotateTo(this.gameObject, iTween.Hash("z", 810f,
                                                          "time", 2f));
                iTween.ScaleTo(this.gameObject, iTween.Hash("x", 1f,
                                                          "y", 1f,
                                                          "time", 1f));
                break;
        }
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Logs world and local rotation for debugging.
    /// </summary>
    void OnSelfClick(GameObject go)
    {
        Log.Debug("transform.rotation:"+transform.rotation);
        Log.Debug("transform.localRotation:"+transform.localRotation);
    }

    /// <summary>
    /// Sets the same depth on both faces so they draw together.
    /// </summary>
    public int Depth
    {
        get
        {
            return _depth;
        }
        set
        {
            _depth = value;
            this.up.GetComponent<UISprite>().depth = value;
            this.down.GetComponent<UISprite>().depth = value;
        }
    }

    public Card.AniType CardAniType
    {
        get
        {
            return this.cardAniType;
        }
        set
        {
            this.cardAniType = value;
        }
    }
}
