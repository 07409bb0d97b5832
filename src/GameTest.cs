/*
 * Builds a 54-card deck of codes 0–53, scrambles it with random pairwise swaps, deals 51 cards
 * round-robin into three 17-card hands, and then creates UI objects under "UI Root" for the first
 * hand only. Those objects are sorted by PokerSortComparable and laid out left to right from the
 * lower-left of the NGUI screen. Start fixes the order: Shuffle fills pokers, Deal reads it, and
 * DrawPoker reads player1_pokers.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameTest : MonoBehaviour
{
		public GameObject pokerPrefab;
	//牌内容
		private int[] pokers = new int[54];
	//生成玩家的牌
		int[] player1_pokers = new int[17];
		int[] player2_pokers = new int[17];
		int[] player3_pokers = new int[17];
	
		GameObject[] player_hand_pokers = new GameObject[17];
		// Use this for initialization
		void Start ()
		{
				//洗牌
				Shuffle ();
				//发牌
				Deal ();
				//画牌
				DrawPoker ();
		}
	
		// Update is called once per frame
		void Update ()
		{
		
		}
		//洗牌 ：重新随机牌的位置 不去理会牌的属性
		void Shuffle ()
		{
				for (int i = 0; i < 54; i++) {
						//生成扑克内容
						pokers [i] = i;
				}
				// Makes 54 swaps of two random positions. The two positions may be the same.
				for (int i = 0; i < 54; i++) {
						int rand1 = UnityEngine.Random.Range (0, 54);
						int rand2 = UnityEngine.Random.Range (0, 54);
						int value_tmp = pokers [rand1];
						int value_tmp2 = pokers [rand2];
						pokers [rand1] = value_tmp2;
						pokers [rand2] = value_tmp;
				}
		}
		//发牌
		void Deal ()
		{
				int index = 0;
				// i also advances twice inside the body, so it takes the values 0, 3, … 48.
				// Positions 51–53 are never dealt, and index ends at 17, which fills each hand
				// exactly.
				for (int i = 0; i < 51; i++) {
						player1_pokers [index] = pokers [i];
						i++;
						player2_pokers [index] = pokers [i];
						i++;
						player3_pokers [index] = pokers [i];
						index++;
			
				}
				for (int i = 0; i < player1_pokers.Length; i++) {
				}
	
		}

		//展示
		void DrawPoker ()
		{
				for (int i = 0; i < player1_pokers.Length; i++) {
						//创建牌对象
						GameObject parent = GameObject.Find ("UI Root");
						Poker poker = pokerPrefab.GetComponent<Poker> ();
						poker.code = player1_pokers [i];
						GameObject pokerObject = NGUITools.AddChild (parent, pokerPrefab);
						player_hand_pokers [i] = pokerObject;
				}
				//排序牌
				Array.Sort (player_hand_pokers, new PokerSortComparable ());
		
				//赋值
				Vector3 pos ;
				pos = new Vector3 ();
				Debug.Log("ngui w="+Utils.NGUIScreenSize().width+":h="+Utils.NGUIScreenSize().height);
				// With a screen width of 960, the first x is -480+43+20 = -417. Each later card
				// moves 35 to the right.
				pos.x = 0 - Utils.NGUIScreenSize().width / 2 +43+20;
				pos.y = 0 - Utils.NGUIScreenSize().height / 2 +59+20;
				for (int i = 0; i < player_hand_pokers.Length; i++) {
						GameObject poker = player_hand_pokers [i];
						poker.transform.localPosition = pos;
						Poker poker_t =poker.GetComponent<Poker> ();
						poker_t.originPosition = poker.transform.localPosition ;
						Debug.Log("x="+pos.x+":y="+pos.y+":f="+poker_t.Flower+":v="+poker_t.Value);
						UISprite sprite = poker.GetComponent<UISprite> ();
						// Depth grows with the sorted index, so later cards draw over earlier
						// ones. The flower and title children add i to their own depth.
						sprite.depth = i;
						sprite = poker.transform.FindChild ("flower").GetComponent<UISprite> ();
						sprite.depth += i;
						sprite = poker.transform.FindChild ("title").GetComponent<UISprite> ();
						sprite.depth += i;
						pos.x = pos.x + 35f;
				}
		}

		void Sort (int[] pokers)
		{
		
		}

		public class PokerSortComparable:IComparer
		{
				public int Compare (object x, object y)
				{
						Poker poker_x = ((GameObject)x).GetComponent<Poker> ();
						Poker poker_y = ((GameObject)y).GetComponent<Poker> ();
						// If either code is 53 or above, the raw code difference decides the
						// order. For example, x=53 and y=10 gives 43. Otherwise Value decides, and
						// Flower breaks ties.
						if (poker_x.code >= 53 || poker_y.code >= 53) {
								return poker_x.code - poker_y.code;
						}
						int value = poker_x.Value - poker_y.Value;
						if (value == 0) {
								return (int)(poker_x.Flower) - (int)(poker_y.Flower);
						} else {
								return value;
						}
				}

		}
}
