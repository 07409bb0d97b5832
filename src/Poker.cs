/// <summary>
/// 扑克牌类
/// </summary>
using UnityEngine;

/// <summary>
/// Sets up a playing card when it wakes: the zero-based code is shifted to 1–54, GetFlower maps it
/// to a suit, and the suit sets the face value, text colour and the flower and title sprites. A
/// click handler then moves the card between originPosition and 35 units above it.
/// </summary>
public class Poker : MonoBehaviour {

	public int code;//从0开始
	private Flower flower;//花色
	private int value;//面值
	private string color;//背景颜色
	private bool selected;//是否被点击了
	public Vector3 originPosition;//初始位置

	public Flower Flower
	{
		get
		{
			return flower;
		}
	}

	public int Value
	{
		get
		{
			return value;
		}
	}

	void Awake () 
	{
		// Shifting to one-based lets GetFlower's ranges apply, e.g. code 14 becomes 15, which is
		// Hearts with value 15 − 13 = 2 and title sprite "t_r_02".
		code++;

		UISprite flower = transform.FindChild("flower").GetComponent<UISprite>();
		this.flower = GetFlower(code);
		switch (this.flower) 
		{
			case Flower.Spades:
				value = code;
				color = "b";
				flower.spriteName = "s_spades";
				break;
			case Flower.Hearts:
				value = code - 13;
				color  = "r";
				flower.spriteName = "s_hearts";
				break;
			case Flower.Club:
				value = code - 26;
				color  = "b";
				flower.spriteName = "s_club";
				break;
			case Flower.Diamond:
				value = code - 39;
				color  = "r";
				flower.spriteName = "s_diamond";
				break;
			case Flower.SmallJoker:
				flower.spriteName = "t_b_joker";
				// Jokers keep value 53 or 54, which the title step below uses to clear and resize
				// the title sprite.
				value = code;
				flower.width = 13;
				flower.height = 75;
				break;
			case Flower.BigJoker:
				flower.spriteName = "t_r_joker";
				value = code;
				flower.width = 13;
				flower.height = 75;
				break;
			default:
				break;
		}

		UISprite title = transform.FindChild("title").GetComponent<UISprite>();
		string spriteName = string.Empty;
		// Values under 10 get a leading zero so sprite names have two digits, e.g. 7 gives "_07".
		if (value < 10) 
		{
			spriteName = "t_" + color + "_0" + value.ToString();
		}
		else if(value >= 10 && value <= 13)
		{
			spriteName = "t_" + color + "_" + value.ToString();
		}
		else if(value == 53)
		{
			title.width = 13;
			title.height = 75;
			spriteName = string.Empty;
		}
		else if(value == 54)
		{
			title.width = 13;
			title.height = 75;
			spriteName = string.Empty;
		}
		title.spriteName = spriteName;

		UIEventListener.Get (gameObject).onClick = Click;
	}

	void Start () 
	{
	}

	void Update () 
	{
	}


	//回调函数点击选牌
	private void Click (GameObject button)
	{
		if (!selected)
		{
			// The two-argument Vector3 constructor sets z to 0, and originPosition must be set
			// before the first click.
			transform.localPosition = new Vector3 (originPosition.x, originPosition.y+35);
			selected = !selected;
		} 
		else 
		{
			transform.localPosition = originPosition;
			selected = !selected;
		}
	}

	//得到花色
	public static Flower GetFlower(int code)
	{
		// Each suit covers 13 consecutive codes, and any code outside 1–54 maps to None.
		if(code >= 1 && code <= 13)
		{
			return Flower.Spades;
		}
		else if(code >= 14 && code <= 26)
		{
			return Flower.Hearts;
		}
		else if(code >= 27 && code <= 39)
		{
			return Flower.Club;
		}
		else if(code >= 40 && code <= 52)
		{
			return Flower.Diamond;
		}
		else if(code == 53)
		{
			return Flower.SmallJoker;
		}
		else if(code == 54)
		{
			return Flower.BigJoker;
		}
		else
		{
			return Flower.None;
		}
	}
}
