// Stand-in for the game's servers: one round at a table of the game-room stand-in, for 三精/五精
// (CmdHuapai), 耍刁子 (CmdHuapaiMulti) and 双别杆 (CmdHuapaiSBG). Its plain rules:
// - Deal: the game's deck (the variant's GameLogic card data: 110 cards, 112 for 双别杆 with its 癞子),
//   shuffled; 25 cards to each seated chair and 26 to the banker (76 at a 3-chair table, what the
//   clients take off their deck counter), fewer when more chairs of 耍刁子 are seated. The banker is
//   given by the table.
// - Cang phase (400/98): from the banker on, a chair is offered 四藏 (16) while it holds 4 or more of
//   a card index it has not hidden, 五藏 (32) while it holds all 5; it answers 400/2 (code 0 passes
//   and ends its offers). Each answer gets 400/124 with the next offer, or cbCurrentAction 0 (耍刁子:
//   bFinishCang) when no chair has one left, and the banker discards first. 400/10 is answered
//   400/160 with each chair's cang count.
// - Turns: the current chair discards (400/1 → 400/101). Then, from the next chair on, a chair
//   holding 2 of the card's index is offered 对 (1), 3: also 招 (2), 4: also 开放 (4), and 胡 (128)
//   when the card would leave every index in its hand held 2 or more times (400/103). A claim
//   taken (400/3) lays the cards down (400/104) and that chair discards; when every chair passes,
//   the next chair draws (400/102), offered 胡 by the same rule for its own hand.
// - End: a 胡 claimed by a user's client is accepted; the round is a draw when the deck is out; a
//   user leaving mid-round ends it (bIsQuit). Points of a 胡 = 1 + the winner's claims + its cangs;
//   each other chair pays points × cell score to the winner. The leaver pays 2 × cell score to each
//   other chair. A draw moves nothing. 400/106 (耍刁子: 400/110 on a win, then 400/106, 400/105).
//   Scores go to the seated accounts' coins, win/lost/draw counts and RoundsPlayed.
// - Service fee: at every round's end (win, draw or quit) each seated chair pays the room's fee, one
//   cell score (the room's entry limit / 100, at least 1): sent as lTax, taken off its score
//   (lGameScore, 耍刁子's 400/105 too) and so off its coins; the win/lost/draw count goes by the
//   score before the fee.
// - Stand-in players play plainly after StandInDelay: discard a card of their fewest index, pass
//   every cang and claim. A chair in 托管 (400/4 → 400/130, at every kind)
//   is played the same way.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Server
{
    /// <summary>
    /// A round: deals, runs the cang phase and the turns, settles. The table gives its chairs
    /// (accounts, which of them are stand-in players), a way to send to a chair and the lock its
    /// room is changed under; the client's 400/x messages come in through OnGameMessage; Ended
    /// runs once it is over.
    /// </summary>
    public sealed class TableRound
    {
        public const ushort NoChair = 0xFFFF;
        public const int HandCount = 25;

        const int CodeHu = 0x80;
        enum Phase { Cang, Discard, Claim, Over }

        private readonly object m_lock;
        private readonly RoundVariant m_variant;
        private readonly IGameLogic m_logic;
        private readonly Account[] m_accounts;          //by chair; null: an empty chair
        private readonly bool[] m_standIn;              //by chair: a stand-in player
        private readonly List<int> m_chairs = new List<int>();
        private readonly Action<int, int, int, byte[]> m_send;
        private readonly List<int> m_deck;
        private readonly List<int>[] m_hands;
        private readonly Dictionary<int, int>[] m_canged;   //by chair: card index -> 4 or 5
        private readonly HashSet<int> m_cangPassed = new HashSet<int>();
        private readonly int[] m_cangCount;
        private readonly int[] m_claims;
        private readonly int[] m_draws;
        private readonly bool[] m_tuoGuan;
        private readonly Queue<int> m_claimers = new Queue<int>();
        private Phase m_phase;
        private int m_current;
        private int m_outUser = NoChair;
        private int m_outCard;
        private int m_claimMask;
        private bool m_drawHu;

        public int Banker { get; private set; }
        public long CellScore { get; set; } = 1;
        public ushort KindID { get; set; }
        public ushort ServerID { get; set; }
        /// <summary>How long a stand-in player takes to act.</summary>
        public TimeSpan StandInDelay { get; set; } = TimeSpan.FromSeconds(1);
        /// <summary>Coins each chair won (negative: lost), set at the end.</summary>
        public long[] Scores { get; private set; }
        /// <summary>The service fee each seated chair paid at the end (in Scores): one cell score.</summary>
        public long Tax { get; private set; }
        public int Winner { get; private set; } = NoChair;
        public bool Over { get { return m_phase == Phase.Over; } }
        /// <summary>Runs once when the round is over (the table sends 202/111 and 202/112).</summary>
        public Action<TableRound> Ended;

        /// <param name="accounts">By chair (3, or 8 for 耍刁子): who sits there, null for a free chair.</param>
        /// <param name="standIn">By chair: a stand-in player, played by the round.</param>
        /// <param name="send">(chair, main, sub, payload); the table drops what goes to a stand-in.</param>
        /// <param name="sync">The lock the table is changed under; the stand-in players act under it.</param>
        /// <param name="deck">The deck in dealing order; null deals the game's cards shuffled.</param>
        public TableRound(RoundVariant variant, ushort kindID, Account[] accounts, bool[] standIn, int banker,
            Action<int, int, int, byte[]> send, object sync, int[] deck = null)
        {
            m_variant = variant;
            KindID = kindID;
            m_logic = variant == RoundVariant.Multi ? (IGameLogic)GameLogicSDZ.Instance
                : variant == RoundVariant.SBG ? (IGameLogic)GameLogicSBG.Instance : GameLogic3A.Instance;
            m_accounts = accounts;
            m_standIn = standIn;
            m_lock = sync;
            for (int chair = 0; chair < accounts.Length; chair++)
            {
                if (accounts[chair] != null)
                {
                    m_chairs.Add(chair);
                }
            }
            m_send = send;
            Banker = banker;
            m_deck = new List<int>(deck ?? Shuffle(m_logic.GetCardData()));
            int n = accounts.Length;
            m_hands = new List<int>[n];
            m_canged = new Dictionary<int, int>[n];
            m_cangCount = new int[n];
            m_claims = new int[n];
            m_draws = new int[n];
            m_tuoGuan = new bool[n];
            Scores = new long[n];
            for (int chair = 0; chair < n; chair++)
            {
                m_hands[chair] = new List<int>();
                m_canged[chair] = new Dictionary<int, int>();
            }
        }

        /// <summary>A chair's hand (a copy).</summary>
        public List<int> Hand(int chair)
        {
            lock (m_lock)
            {
                return new List<int>(m_hands[chair]);
            }
        }

        /// <summary>Cards a chair drew, claims it took, cangs it made; whether it is in 托管.</summary>
        public int Draws(int chair)
        {
            return m_draws[chair];
        }

        public int Claims(int chair)
        {
            return m_claims[chair];
        }

        public int Cangs(int chair)
        {
            return m_cangCount[chair];
        }

        public bool TuoGuan(int chair)
        {
            return m_tuoGuan[chair];
        }

        static int[] Shuffle(int[] cards)
        {
            int[] deck = (int[])cards.Clone();
            Random random = new Random();
            for (int i = deck.Length - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                int t = deck[i];
                deck[i] = deck[j];
                deck[j] = t;
            }
            return deck;
        }

        /// <summary>Deals and starts the cang phase (400/98 to each chair with its own cards).</summary>
        public void Start()
        {
            lock (m_lock)
            {
                int each = Math.Min(HandCount, (m_deck.Count - 1) / m_chairs.Count - 1);
                foreach (int chair in Order(Banker))
                {
                    for (int i = 0; i < each + (chair == Banker ? 1 : 0); i++)
                    {
                        m_hands[chair].Add(Take());
                    }
                }
                Console.WriteLine("[room] round of kind " + KindID + ": dealt " + each + " cards a chair, banker " + Banker + ", " + m_deck.Count + " left");
                m_phase = Phase.Cang;
                int first = NextCang();
                foreach (int chair in m_chairs)
                {
                    m_send(chair, CmdFrame.MDM_GF_GAME, 98, StartCang(chair, first == NoChair ? Banker : first, first == NoChair ? 0 : CangMask(first)));
                }
                if (first == NoChair)
                {
                    CangResult(NoChair, 0, 0);
                }
                else
                {
                    OfferCang(first);
                }
            }
        }

        /// <summary>A client's main-400 message: 1 out card, 2 cang, 3 operate, 4 托管, 10 cang info.</summary>
        public void OnGameMessage(int chair, int sub, byte[] data)
        {
            lock (m_lock)
            {
                switch (sub)
                {
                    case 1:
                        CmdHuapai.CMD_C_OutCard outCard = new CmdHuapai.CMD_C_OutCard();
                        outCard.Init(GameRoomServer.Pad(data, CmdHuapai.CMD_C_OutCard.Size));
                        OutCard(chair, outCard.cbCardData);
                        break;
                    case 2:
                        // 双别杆 adds three bytes after the two read here.
                        CmdHuapai.CMD_C_CangCard cang = new CmdHuapai.CMD_C_CangCard();
                        cang.Init(GameRoomServer.Pad(data, CmdHuapai.CMD_C_CangCard.Size));
                        Cang(chair, cang.cbOperateCode, cang.cbOperateCard);
                        break;
                    case 3:
                        CmdHuapai.CMD_C_OperateCard operate = new CmdHuapai.CMD_C_OperateCard();
                        operate.Init(GameRoomServer.Pad(data, CmdHuapai.CMD_C_OperateCard.Size));
                        Operate(chair, operate.cbOperateCode, operate.cbOperateCard);
                        break;
                    case SocketCmd.MeSubTuoGuan:
                        CmdHuapai.CMD_C_TUO_GUAN tuoGuan = new CmdHuapai.CMD_C_TUO_GUAN();
                        tuoGuan.Init(GameRoomServer.Pad(data, CmdHuapai.CMD_C_TUO_GUAN.Size));
                        TuoGuan(chair, tuoGuan.bTuoGuan != 0);
                        break;
                    case 10:
                        m_send(chair, CmdFrame.MDM_GF_GAME, 160, CangInfo());
                        break;
                    default:
                        Console.WriteLine("[room] 400/" + sub + " from chair " + chair + " not handled");
                        break;
                }
            }
        }

        /// <summary>A user left the table mid-round (called under the table's lock): the round ends, the leaver paying.</summary>
        public void Leave(int chair)
        {
            lock (m_lock)
            {
                if (m_phase != Phase.Over)
                {
                    End(NoChair, chair, 0, chair);
                }
            }
        }

        int Take()
        {
            int card = m_deck[0];
            m_deck.RemoveAt(0);
            return card;
        }

        /// <summary>Seated chairs in turn order, from the given one.</summary>
        List<int> Order(int from)
        {
            List<int> order = new List<int>();
            int start = m_chairs.IndexOf(from);
            for (int i = 0; i < m_chairs.Count; i++)
            {
                order.Add(m_chairs[(start + i) % m_chairs.Count]);
            }
            return order;
        }

        int Next(int chair)
        {
            return Order(chair)[1 % m_chairs.Count];
        }

        bool Plays(int chair)
        {
            return m_standIn[chair] || m_tuoGuan[chair];
        }

        void Later(Action action)
        {
            Task.Delay(StandInDelay).ContinueWith(t =>
            {
                lock (m_lock)
                {
                    if (m_phase != Phase.Over)
                    {
                        action();
                    }
                }
            });
        }

        int Index(int card)
        {
            return m_logic.SwitchToCardIndex(card);
        }

        static bool IsFlower(int card)
        {
            return (card & CmdHuapai.MASK_COLOR) == CmdHuapai.CT_CHARACTER;
        }

        int Count(int chair, int index)
        {
            int n = 0;
            foreach (int card in m_hands[chair])
            {
                if (Index(card) == index)
                {
                    n++;
                }
            }
            return n;
        }

        #region 藏牌

        int CangMask(int chair)
        {
            int mask = 0;
            Dictionary<int, int> counts = new Dictionary<int, int>();
            foreach (int card in m_hands[chair])
            {
                int index = Index(card);
                counts[index] = counts.TryGetValue(index, out int n) ? n + 1 : 1;
            }
            foreach (KeyValuePair<int, int> c in counts)
            {
                m_canged[chair].TryGetValue(c.Key, out int hidden);
                if (c.Value >= 4 && hidden == 0)
                {
                    mask |= CmdHuapai.WIK_SICANG;
                }
                if (c.Value == 5 && hidden < 5)
                {
                    mask |= CmdHuapai.WIK_WUCANG;
                }
            }
            return mask;
        }

        /// <summary>The next chair offered a cang, or NoChair when the phase is over.</summary>
        int NextCang()
        {
            foreach (int chair in Order(Banker))
            {
                if (!m_cangPassed.Contains(chair) && CangMask(chair) != 0)
                {
                    return chair;
                }
            }
            return NoChair;
        }

        void OfferCang(int chair)
        {
            if (Plays(chair))
            {
                Later(() =>
                {
                    if (m_phase == Phase.Cang && m_current == chair)
                    {
                        Cang(chair, 0, 0);
                    }
                });
            }
            m_current = chair;
        }

        void Cang(int chair, int code, int card)
        {
            if (m_phase != Phase.Cang || chair != m_current)
            {
                Console.WriteLine("[room] cang from chair " + chair + " out of turn");
                return;
            }
            int index = Index(card);
            int count = code != 0 ? Count(chair, index) : 0;
            if (code == CmdHuapai.WIK_SICANG && count >= 4 || code == CmdHuapai.WIK_WUCANG && count == 5)
            {
                m_canged[chair][index] = code == CmdHuapai.WIK_WUCANG ? 5 : 4;
                m_cangCount[chair]++;
            }
            else
            {
                code = 0;
                card = 0;
                m_cangPassed.Add(chair);
            }
            Console.WriteLine("[room] chair " + chair + (code == 0 ? " passes the cang" : " hides " + card + " (" + code + ")"));
            CangResult(chair, code, card);
        }

        /// <summary>400/124 with the next offer; with none left, the banker starts the turns.</summary>
        void CangResult(int chair, int code, int card)
        {
            int next = NextCang();
            int current = next == NoChair ? Banker : next;
            int action = next == NoChair ? 0 : CangMask(next);
            byte[] data;
            switch (m_variant)
            {
                case RoundVariant.Multi:
                    CmdHuapaiMulti.CMD_S_CangResult multi = new CmdHuapaiMulti.CMD_S_CangResult();
                    multi.wOperateUser = (ushort)chair;
                    multi.cbOperateCode = (byte)code;
                    multi.cbOperateCard = (byte)card;
                    multi.wCurrentUser = (ushort)current;
                    multi.cbCurrentAction = (byte)action;
                    multi.bFinishCang = next == NoChair;
                    data = multi.ToArray();
                    break;
                case RoundVariant.SBG:
                    CmdHuapaiSBG.CMD_S_CangResult sbg = new CmdHuapaiSBG.CMD_S_CangResult();
                    sbg.wOperateUser = (ushort)chair;
                    sbg.cbOperateCode = (byte)code;
                    sbg.cbOperateCard = (byte)card;
                    sbg.wCurrentUser = (ushort)current;
                    sbg.cbCurrentAction = (byte)action;
                    data = sbg.ToArray();
                    break;
                default:
                    CmdHuapai.CMD_S_CangResult result = new CmdHuapai.CMD_S_CangResult();
                    result.wOperateUser = (ushort)chair;
                    result.cbOperateCode = (byte)code;
                    result.cbOperateCard = (byte)card;
                    result.wCurrentUser = (ushort)current;
                    result.cbCurrentAction = (byte)action;
                    data = result.ToArray();
                    break;
            }
            SendAll(124, data);
            if (next == NoChair)
            {
                Turn(Banker);
            }
            else
            {
                OfferCang(next);
            }
        }

        byte[] CangInfo()
        {
            if (m_variant == RoundVariant.Multi)
            {
                CmdHuapaiMulti.CMD_CANG_INFO multi = new CmdHuapaiMulti.CMD_CANG_INFO();
                for (int i = 0; i < m_cangCount.Length; i++)
                {
                    multi.cbUserCangCount[i] = (byte)m_cangCount[i];
                }
                return multi.ToArray();
            }
            CmdHuapai.CMD_CANG_INFO info = new CmdHuapai.CMD_CANG_INFO();
            for (int i = 0; i < m_cangCount.Length; i++)
            {
                info.cbUserCangCount[i] = (byte)m_cangCount[i];
            }
            return info.ToArray();
        }

        byte[] StartCang(int chair, int first, int action)
        {
            byte[] cards = Cards(chair);
            if (m_variant == RoundVariant.SBG)
            {
                CmdHuapaiSBG.CMD_S_GameStartCang sbg = new CmdHuapaiSBG.CMD_S_GameStartCang();
                sbg.wBankerUser = (ushort)Banker;
                sbg.wFirstCurrentUser = (ushort)first;
                sbg.cbFirstCurrentAction = (byte)action;
                sbg.lCellScore = CellScore;
                sbg.cbCardData = cards;
                return sbg.ToArray();
            }
            CmdHuapai.CMD_S_GameStartCang start = new CmdHuapai.CMD_S_GameStartCang();
            start.wBankerUser = (ushort)Banker;
            start.wFirstCurrentUser = (ushort)first;
            start.cbFirstCurrentAction = (byte)action;
            start.lCellScore = CellScore;
            start.cbCardData = cards;
            return start.ToArray();
        }

        byte[] Cards(int chair)
        {
            byte[] cards = new byte[CmdHuapai.MaxCount];
            List<int> hand = m_hands[chair];
            for (int i = 0; i < hand.Count && i < cards.Length; i++)
            {
                cards[i] = (byte)hand[i];
            }
            return cards;
        }

        #endregion

        #region 出牌、操作、摸牌

        /// <summary>The chair is to discard; a stand-in (or 托管) does it after the delay.</summary>
        void Turn(int chair)
        {
            m_phase = Phase.Discard;
            m_current = chair;
            if (Plays(chair))
            {
                Later(() =>
                {
                    if (m_phase == Phase.Discard && m_current == chair && Plays(chair))
                    {
                        OutCard(chair, PlainDiscard(chair));
                    }
                });
            }
        }

        /// <summary>A card of the index the hand holds fewest of, not a hidden one where it can.</summary>
        int PlainDiscard(int chair)
        {
            int best = 0;
            int bestCount = int.MaxValue;
            foreach (int card in m_hands[chair])
            {
                int count = Count(chair, Index(card)) + (m_canged[chair].ContainsKey(Index(card)) ? 10 : 0);
                if (count < bestCount)
                {
                    best = card;
                    bestCount = count;
                }
            }
            return best;
        }

        void OutCard(int chair, int card)
        {
            if (m_phase != Phase.Discard || chair != m_current || !m_hands[chair].Contains(card))
            {
                Console.WriteLine("[room] out card " + card + " from chair " + chair + " refused");
                return;
            }
            m_hands[chair].Remove(card);
            Console.WriteLine("[room] chair " + chair + (m_tuoGuan[chair] ? " (托管, played by the server)" : string.Empty) + " discards " + card);
            m_drawHu = false;
            m_outUser = chair;
            m_outCard = card;
            CmdHuapai.CMD_S_OutCard outCard = new CmdHuapai.CMD_S_OutCard();
            outCard.wOutCardUser = (ushort)chair;
            outCard.cbOutCardData = (byte)card;
            SendAll(101, outCard.ToArray());
            m_claimers.Clear();
            foreach (int other in Order(chair))
            {
                if (other != chair && ClaimMask(other, card) != 0)
                {
                    m_claimers.Enqueue(other);
                }
            }
            NextClaim();
        }

        int ClaimMask(int chair, int card)
        {
            int count = Count(chair, Index(card));
            int mask = 0;
            if (count >= 2)
            {
                mask |= CmdHuapai.WIK_DUI;
            }
            if (count >= 3)
            {
                mask |= CmdHuapai.WIK_ZHAO;
            }
            if (count >= 4)
            {
                mask |= CmdHuapai.WIK_KAIFANG;
            }
            if (IsHu(chair, card))
            {
                mask |= CodeHu;
            }
            return mask;
        }

        /// <summary>胡: with the card (0: none), every index of the hand is held 2 or more times.</summary>
        bool IsHu(int chair, int card)
        {
            List<int> hand = new List<int>(m_hands[chair]);
            if (card != 0)
            {
                hand.Add(card);
            }
            Dictionary<int, int> counts = new Dictionary<int, int>();
            foreach (int c in hand)
            {
                counts[Index(c)] = counts.TryGetValue(Index(c), out int n) ? n + 1 : 1;
            }
            foreach (int n in counts.Values)
            {
                if (n < 2)
                {
                    return false;
                }
            }
            return hand.Count > 0;
        }

        /// <summary>Offers the discard to the next claimer; a stand-in passes; none left: the next chair draws.</summary>
        void NextClaim()
        {
            while (m_claimers.Count > 0)
            {
                int chair = m_claimers.Dequeue();
                if (Plays(chair))
                {
                    continue;
                }
                m_phase = Phase.Claim;
                m_current = chair;
                m_claimMask = ClaimMask(chair, m_outCard);
                SendTo(chair, 103, OperateNotify(chair, m_claimMask, m_outCard, m_claimMask & CodeHu));
                return;
            }
            Draw(Next(m_outUser));
        }

        void Operate(int chair, int code, int card)
        {
            if (m_phase == Phase.Discard && chair == m_current && code == CodeHu && m_drawHu)
            {
                End(chair, chair, m_hands[chair][m_hands[chair].Count - 1], NoChair);
                return;
            }
            if (m_phase != Phase.Claim || chair != m_current)
            {
                // A pass after declining the 胡 of an own draw leaves the turn as it is.
                return;
            }
            if (code == 0 || (code & m_claimMask) != code)
            {
                Console.WriteLine("[room] chair " + chair + " passes " + m_outCard);
                NextClaim();
                return;
            }
            if (code == CodeHu)
            {
                End(chair, m_outUser, m_outCard, NoChair);
                return;
            }
            int taken = code == CmdHuapai.WIK_DUI ? 2 : code == CmdHuapai.WIK_ZHAO ? 3 : 4;
            int index = Index(m_outCard);
            int flowers = IsFlower(m_outCard) ? 1 : 0;
            for (int i = m_hands[chair].Count - 1; i >= 0 && taken > 0; i--)
            {
                if (Index(m_hands[chair][i]) == index)
                {
                    flowers += IsFlower(m_hands[chair][i]) ? 1 : 0;
                    m_hands[chair].RemoveAt(i);
                    taken--;
                }
            }
            m_claims[chair]++;
            Console.WriteLine("[room] chair " + chair + " claims " + m_outCard + " (" + code + ")");
            CmdHuapai.CMD_S_OperateResult result = new CmdHuapai.CMD_S_OperateResult();
            result.wOperateUser = (ushort)chair;
            result.cbOperateCode = (byte)code;
            result.cbOperateCard = (byte)m_outCard;
            result.cbHuaCardCount = (byte)flowers;
            SendAll(104, result.ToArray());
            Turn(chair);
        }

        void Draw(int chair)
        {
            if (m_deck.Count == 0)
            {
                End(NoChair, NoChair, 0, NoChair);
                return;
            }
            int card = Take();
            m_hands[chair].Add(card);
            m_draws[chair]++;
            m_drawHu = !Plays(chair) && IsHu(chair, 0);
            foreach (int other in m_chairs)
            {
                m_send(other, CmdFrame.MDM_GF_GAME, 102, SendCard(chair, other == chair ? card : 0, other == chair && m_drawHu ? CodeHu : 0));
            }
            Turn(chair);
        }

        byte[] SendCard(int chair, int card, int mask)
        {
            if (m_variant == RoundVariant.SBG)
            {
                CmdHuapaiSBG.CMD_S_SendCard sbg = new CmdHuapaiSBG.CMD_S_SendCard();
                sbg.wCurrentUser = (ushort)chair;
                sbg.cbSendCount = 1;
                sbg.cbCardData[0] = (byte)card;
                sbg.cbActionMask = (byte)mask;
                sbg.HuCardItem.cbHuPoint = (byte)(mask != 0 ? Points(chair) : 0);
                return sbg.ToArray();
            }
            CmdHuapai.CMD_S_SendCard send = new CmdHuapai.CMD_S_SendCard();
            send.wCurrentUser = (ushort)chair;
            send.cbSendCount = 1;
            send.cbCardData[0] = (byte)card;
            send.cbActionMask = (byte)mask;
            send.HuCardItem.cbHuPoint = (byte)(mask != 0 ? Points(chair) : 0);
            return send.ToArray();
        }

        byte[] OperateNotify(int chair, int mask, int card, int hu)
        {
            if (m_variant == RoundVariant.SBG)
            {
                CmdHuapaiSBG.CMD_S_OperateNotify sbg = new CmdHuapaiSBG.CMD_S_OperateNotify();
                sbg.wResumeUser = (ushort)chair;
                sbg.cbActionMask = (byte)mask;
                sbg.cbActionCard = (byte)card;
                sbg.HuCardItem.cbHuPoint = (byte)(hu != 0 ? Points(chair) : 0);
                return sbg.ToArray();
            }
            CmdHuapai.CMD_S_OperateNotify notify = new CmdHuapai.CMD_S_OperateNotify();
            notify.wResumeUser = (ushort)chair;
            notify.cbActionMask = (byte)mask;
            notify.cbActionCard = (byte)card;
            notify.HuCardItem.cbHuPoint = (byte)(hu != 0 ? Points(chair) : 0);
            return notify.ToArray();
        }

        void TuoGuan(int chair, bool on)
        {
            m_tuoGuan[chair] = on;
            CmdHuapaiSBG.CMD_S_TUO_GUAN tuoGuan = new CmdHuapaiSBG.CMD_S_TUO_GUAN();
            tuoGuan.wChairID = on ? (ushort)chair : NoChair;
            tuoGuan.bTuoGuan = (byte)(on ? 1 : 0);
            SendTo(chair, 130, tuoGuan.ToArray());
            Console.WriteLine("[room] chair " + chair + (on ? " in" : " out of") + " 托管");
            if (on && m_current == chair)
            {
                if (m_phase == Phase.Discard)
                {
                    Turn(chair);
                }
                else if (m_phase == Phase.Claim)
                {
                    NextClaim();
                }
                else if (m_phase == Phase.Cang)
                {
                    OfferCang(chair);
                }
            }
        }

        #endregion

        #region 结束

        int Points(int chair)
        {
            return 1 + m_claims[chair] + m_cangCount[chair];
        }

        /// <summary>Settles: a 胡 (winner), a draw (no winner, no leaver) or a leaver's quit.</summary>
        void End(int winner, int provider, int huCard, int leaver)
        {
            m_phase = Phase.Over;
            Winner = winner;
            int points = winner != NoChair ? Points(winner) : 0;
            foreach (int chair in m_chairs)
            {
                if (winner != NoChair && chair != winner)
                {
                    Scores[chair] -= points * CellScore;
                    Scores[winner] += points * CellScore;
                }
                if (leaver != NoChair && chair != leaver)
                {
                    Scores[leaver] -= 2 * CellScore;
                    Scores[chair] += 2 * CellScore;
                }
            }
            Tax = CellScore;
            foreach (int chair in m_chairs)
            {
                Scores[chair] -= Tax;
            }
            if (winner != NoChair && provider == winner)
            {
                // A 胡 on an own draw: the card stays in the hand it was drawn into.
                m_hands[winner].Remove(huCard);
            }
            Console.WriteLine("[room] round of kind " + KindID + " over: " + (leaver != NoChair ? "chair " + leaver + " left" : winner == NoChair ? "draw" : "chair " + winner + " wins " + points + " points")
                + ", fee " + Tax + ", scores " + string.Join(" ", Scores));

            if (m_variant == RoundVariant.Multi)
            {
                byte[] end = MultiEnd(winner, provider, huCard, points, leaver != NoChair);
                if (winner != NoChair)
                {
                    SendAll(110, end);
                }
                SendAll(106, end);
                CmdHuapaiMulti.CMD_S_GameEndScore endScore = new CmdHuapaiMulti.CMD_S_GameEndScore();
                Array.Copy(Scores, endScore.lGameScore, Scores.Length);
                SendAll(105, endScore.ToArray());
            }
            else
            {
                SendAll(106, GameEnd(winner, provider, huCard, points, leaver != NoChair));
            }
            Keep(winner);
            if (Ended != null)
            {
                Ended(this);
            }
        }

        /// <summary>The scores into the seated accounts, and the round into their game record.</summary>
        void Keep(int winner)
        {
            foreach (int chair in m_chairs)
            {
                Account account = m_accounts[chair];
                lock (account)
                {
                    account.Score += Scores[chair];
                    if (Scores[chair] + Tax > 0)
                    {
                        account.WinCount++;
                    }
                    else if (Scores[chair] + Tax < 0)
                    {
                        account.LostCount++;
                    }
                    else
                    {
                        account.DrawCount++;
                    }
                    account.RoundsPlayed.Add(new PlayedRound { Time = DateTime.Now, KindID = KindID, ServerID = ServerID, Score = Scores[chair], Won = chair == winner });
                }
            }
        }

        byte[] GameEnd(int winner, int provider, int huCard, int points, bool quit)
        {
            if (m_variant == RoundVariant.SBG)
            {
                CmdHuapaiSBG.CMD_S_GameEnd sbg = new CmdHuapaiSBG.CMD_S_GameEnd();
                Array.Copy(Scores, sbg.lGameScore, Scores.Length);
                sbg.wWinner = (ushort)winner;
                sbg.wProvideUser = (ushort)provider;
                sbg.wChiHuUserCount = (ushort)(winner != NoChair ? 1 : 0);
                sbg.cbChiHuCard = (byte)huCard;
                sbg.bIsQuit = quit;
                sbg.lTax = Tax;
                sbg.lHuPoint = points;
                sbg.HuCardItem.cbHuPoint = (byte)points;
                sbg.HuCardItem.cbHuScore = (byte)Math.Min(255, points * CellScore);
                FillHands(sbg.cbCardCount, sbg.cbCardData, sbg.cbHuaHandCount);
                return sbg.ToArray();
            }
            CmdHuapai.CMD_S_GameEnd end = new CmdHuapai.CMD_S_GameEnd();
            Array.Copy(Scores, end.lGameScore, Scores.Length);
            end.wWinner = (ushort)winner;
            end.wProvideUser = (ushort)provider;
            end.wChiHuUserCount = (ushort)(winner != NoChair ? 1 : 0);
            end.cbChiHuCard = (byte)huCard;
            end.bIsQuit = quit;
            end.lTax = Tax;
            end.lHuPoint = points;
            end.HuCardItem.cbHuPoint = (byte)points;
            end.HuCardItem.cbHuScore = (byte)Math.Min(255, points * CellScore);
            FillHands(end.cbCardCount, end.cbCardData, end.cbHuaHandCount);
            return end.ToArray();
        }

        byte[] MultiEnd(int winner, int provider, int huCard, int points, bool quit)
        {
            CmdHuapaiMulti.CMD_S_GameEnd end = new CmdHuapaiMulti.CMD_S_GameEnd();
            Array.Copy(Scores, end.lGameScore, Scores.Length);
            if (winner != NoChair)
            {
                end.lHuPoint[winner] = points;
            }
            end.wWinner = (ushort)winner;
            end.wProvideUser = (ushort)provider;
            end.cbChiHuCard = (byte)huCard;
            end.bIsQuit = quit;
            end.lTax = Tax;
            end.HuCardItem.cbHuPoint = (byte)points;
            end.HuCardItem.cbHuScore = (byte)Math.Min(255, points * CellScore);
            FillHands(null, end.cbCardData, null);
            return end.ToArray();
        }

        void FillHands(byte[] counts, byte[] cards, byte[] flowers)
        {
            foreach (int chair in m_chairs)
            {
                List<int> hand = m_hands[chair];
                for (int i = 0; i < hand.Count && i < CmdHuapai.MaxCount; i++)
                {
                    cards[chair * CmdHuapai.MaxCount + i] = (byte)hand[i];
                    if (flowers != null && IsFlower(hand[i]))
                    {
                        flowers[chair]++;
                    }
                }
                if (counts != null)
                {
                    counts[chair] = (byte)Math.Min(hand.Count, CmdHuapai.MaxCount);
                }
            }
        }

        #endregion

        void SendTo(int chair, int sub, byte[] data)
        {
            m_send(chair, CmdFrame.MDM_GF_GAME, sub, data);
        }

        void SendAll(int sub, byte[] data)
        {
            foreach (int chair in m_chairs)
            {
                m_send(chair, CmdFrame.MDM_GF_GAME, sub, data);
            }
        }
    }
}
