/*
 * A draggable hand card built on NGUI's UIDragDropItem. Setting Value picks the atlas for the
 * current pattern type and stores the index, color and sprite name from GameLogicHuapai, which are
 * exposed read-only. Clicks and finished drags are reported through EventGameDispatcher instead of
 * being handled here. OnDragDropStart records the parent the card came from, OnDragDropRelease
 * moves the card under a surface tagged GameCardGroup, and OnDragDropEnd passes both parents to
 * listeners.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ColliderCard : UIDragDropItem {
    private Vector3 src;
    public GameObject up;
    public GameObject down;
    private int _value;
    private int _index;
    private int _color;
    private int _depth;
    private string _spriteName;
    public string data;
    /// <summary>
    /// The local position is recorded in Start after base setup; callers can overwrite it through
    /// Posorign.
    /// </summary>
    private Vector3 posorign;
    /// <summary>
    /// The parent at drag start, sent as the source of the drag-end event.
    /// </summary>
    private GameObject goOrign;
    public Vector3 Posorign
    {
        get
        {
            return this.posorign;
        }
        set
        {
            this.posorign = value;
        }
    }
    public int Value
    {
        get
        {
            return _value;
        }
        set
        {
            // Same atlas choice as Card.Value, where anything but Salix uses the Normal atlas.
            // Unlike Card, only the up sprite's sprite name is set.
            switch (Global.playerCardPatternType)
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
            this._index = GameLogicHuapai.SwitchToCardIndex(value);
            this._color = GameLogicHuapai.GetCardColor(value);
            this._spriteName = GameLogicHuapai.GetCardSpriteName(value);

            this.up.GetComponent<UISprite>().spriteName = _spriteName;
            this.data = "value:" + _value + ",index:" + _index + ",color:" + _color + ",spriteName:" + _spriteName;
        }
    }

    public int Index
    {
        get
        {
            return _index;
        }
    }

    public int Color
    {
        get
        {
            return _color;
        }
    }

    public string SpriteName
    {
        get
        {
            return _spriteName;
        }
    }

    // Use this for initialization
    protected override void Start () {
        base.Start();
        this.posorign = this.transform.localPosition;
    }
    
	// Update is called once per frame
	protected override void Update () {
        base.Update();
	}

    void OnClick()
    {
        EventGameDispatcher.EventGameSelectCard(this.gameObject);
    }

    public void SelectedEffect()
    {
        // The effect becomes a child of this card and is drawn one depth above it, so it sits on
        // top of the up sprite.
        GameObject effect = Resources.Load("Prefabs/Anims/SelectedCard") as GameObject;
        effect = NGUITools.AddChild(this.gameObject, effect);
        effect.GetComponent<UISprite>().depth = this.gameObject.GetComponent<ColliderCard>().Depth + 1;
    }

    public void UnSelectedEffect()
    {
        // Finds the instance SelectedEffect added by its clone name; only the first match is
        // destroyed.
        Transform t = this.transform.FindChild("SelectedCard(Clone)");
        if( t != null )
        {
            NGUITools.Destroy(t.gameObject);
        }
        Resources.UnloadUnusedAssets();
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();
        this.goOrign = this.transform.parent.gameObject;
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        // Reparents before the base release runs. For any other surface, the parent is left to the
        // base class.
        if ((surface != null) && (surface.tag == "GameCardGroup"))
        {
            this.transform.parent = surface.transform;
        }
        base.OnDragDropRelease(surface);
    }

    protected override void OnDragDropEnd()
    {
        base.OnDragDropEnd();
        // Sends the recorded source parent and the parent the card ended under; both are the same
        // object if the drop left the card where it started.
        EventGameDispatcher.DragDropCardEndEvent(goOrign, this.transform.parent.gameObject);
    }

    public int Depth
    {
        get
        {
            return _depth;
        }
        set
        {
            _depth = value;
            // Only the up sprite follows this depth; SelectedEffect reads the value to stack its
            // highlight above the card.
            this.up.GetComponent<UISprite>().depth = value;
        }
    }
}
