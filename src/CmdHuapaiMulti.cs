/// <summary>
/// Protocol of the multi-player Huapai table (SDZ, up to 8 chairs, GameMultiManager). Same message
/// family as CmdHuapai with per-chair arrays sized for 8; every HuCardItem is a CmdHuapai.CMD_HuCardItem.
/// Adds the routers for 400/110 (table card: the winner's hand, carried in CMD_S_GameEnd) and
/// 400/105 (game-end score), each forwarding the raw payload to its EventGameDispatcher event.
/// </summary>
public static class CmdHuapaiMulti
{
    /// <summary>
    /// Chair count that sizes every per-chair array below. Changing it changes every Size and the
    /// byte layout shared with the server.
    /// </summary>
    public const int GAME_PLAYER = 8;                   //游戏人数
    /// <summary>
    /// Used for a single hand in CMD_S_StatusPlay.cbCardData and as the per-chair block length in
    /// CMD_S_GameEnd.cbCardData.
    /// </summary>
    public const int MaxCount = 36;                     //每个玩家手牌块的长度

    // Game status (CMD_GF_Option.bGameStatus)
    public const int GS_HP_FREE = 0;                    //空闲
    public const int GS_HP_CANG = 101;                  //藏牌
    public const int GS_HP_PLAY = 102;                  //游戏

    // ---- routers (main 400) ----

    public static void On_SUB_S_TABLE_CARD(byte[] data)
    {
        // Nothing is parsed or length-checked here, so subscribers get the byte array exactly as
        // it arrived.
        EventGameDispatcher.EventGameTableCard(data);
    }

    public static void On_SUB_S_GAME_END_SCORE(byte[] data)
    {
        EventGameDispatcher.EventGameEndScore(data);
    }

    /// <summary>
    /// Builds an array in which every slot holds a fresh CMD_WeaveItem. A new array of a class type
    /// starts with null slots, and calling Init or ToArray on a null slot would throw. A count of 0
    /// gives an empty array, and a negative count makes the allocation throw.
    /// </summary>
    internal static CMD_WeaveItem[] NewWeaveItems(int count)
    {
        CMD_WeaveItem[] items = new CMD_WeaveItem[count];
        for (int i = 0; i < count; i++)
        {
            items[i] = new CMD_WeaveItem();
        }
        return items;
    }

    // ---- structs ----

    public class CMD_WeaveItem : CmdHuapai.CMD_WeaveItem { }

    //空闲状态（场景）
    public class CMD_S_StatusFree : CmdHuapai.CMD_S_StatusFree { }

    //藏牌状态（场景）
    public class CMD_S_StatusCang : CmdHuapai.CMD_S_StatusCang { }

    //游戏状态（场景）：弃牌每座 34 张，组合每座 8 个，bHu 为各座是否已胡
    public class CMD_S_StatusPlay : StructBase
    {
        public long lCellScore;
        public ushort wBankerUser;
        public byte cbLeftCardCount;
        public ushort wCurrentUser;
        public byte cbActionMask;
        public byte cbActionCard;
        public ushort wOutCardUser;
        public byte cbOutCardData;
        /// <summary>
        /// Init, ToArray and Size must list these fields in the same order and with the same
        /// widths. If one field's width differs, every later field is read at the wrong offset.
        /// </summary>
        public byte[] cbCardData = new byte[MaxCount];
        /// <summary>
        /// Held as ints in memory but carried as one byte per entry. Init widens them with ToInts,
        /// ToArray narrows them with ToBytes, and Size counts MAX_INDEX bytes for each of the two
        /// arrays.
        /// </summary>
        public int[] bSiCangIndex = new int[CmdHuapai.MAX_INDEX];
        public int[] bWuCangIndex = new int[CmdHuapai.MAX_INDEX];
        public byte[] cbDiscardCard = new byte[GAME_PLAYER * CmdHuapai.DISCARD_PER_CHAIR];
        /// <summary>
        /// Flat array of GAME_PLAYER × WEAVE_PER_CHAIR items. ToArray indexes it up to that count,
        /// so assigning a shorter array makes serialization throw.
        /// </summary>
        public CMD_WeaveItem[] WeaveItemArray = NewWeaveItems(GAME_PLAYER * CmdHuapai.WEAVE_PER_CHAIR);
        public CmdHuapai.CMD_HuCardItem HuCardItem = new CmdHuapai.CMD_HuCardItem();
        public byte[] bHu = new byte[GAME_PLAYER];

        public static int Size
        {
            get
            {
                // The fixed header is 8+2+1+2+1+1+2+1 = 18 bytes, and 36 hand bytes bring it to
                // 54. The index arrays, discards, weaves, the hu item and one bHu byte per chair
                // come after.
                return 8 + 2 + 1 + 2 + 1 + 1 + 2 + 1 + MaxCount + 2 * CmdHuapai.MAX_INDEX
                    + GAME_PLAYER * CmdHuapai.DISCARD_PER_CHAIR
                    + GAME_PLAYER * CmdHuapai.WEAVE_PER_CHAIR * CMD_WeaveItem.Size
                    + CmdHuapai.CMD_HuCardItem.Size + GAME_PLAYER;
            }
        }

        /// <summary>
        /// The Read calls take no argument, so they consume the buffer given to base.Init in
        /// sequence. That call must come first, and the reads must keep the order ToArray writes.
        /// </summary>
        public override void Init(byte[] data)
        {
            base.Init(data);
            lCellScore = ReadLongLong();
            wBankerUser = ReadWord();
            cbLeftCardCount = ReadByte();
            wCurrentUser = ReadWord();
            cbActionMask = ReadByte();
            cbActionCard = ReadByte();
            wOutCardUser = ReadWord();
            cbOutCardData = ReadByte();
            cbCardData = ReadBytes(MaxCount);
            bSiCangIndex = CmdHuapai.ToInts(ReadBytes(CmdHuapai.MAX_INDEX));
            bWuCangIndex = CmdHuapai.ToInts(ReadBytes(CmdHuapai.MAX_INDEX));
            cbDiscardCard = ReadBytes(GAME_PLAYER * CmdHuapai.DISCARD_PER_CHAIR);
            // A fresh array is allocated on every Init, so no item from an earlier decode
            // survives. Each item then decodes its own slice of CMD_WeaveItem.Size bytes.
            WeaveItemArray = NewWeaveItems(GAME_PLAYER * CmdHuapai.WEAVE_PER_CHAIR);
            for (int i = 0; i < WeaveItemArray.Length; i++)
            {
                WeaveItemArray[i].Init(ReadBytes(CMD_WeaveItem.Size));
            }
            // Replaced rather than reused, then filled from a slice of exactly CMD_HuCardItem.Size
            // bytes.
            HuCardItem = new CmdHuapai.CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CmdHuapai.CMD_HuCardItem.Size));
            bHu = ReadBytes(GAME_PLAYER);
        }

        /// <summary>
        /// Appends the fields in the same order Init reads them. base.ToArray() is called only
        /// after every field has been written.
        /// </summary>
        public override byte[] ToArray()
        {
            WriteLongLong(lCellScore);
            WriteWord(wBankerUser);
            WriteByte(cbLeftCardCount);
            WriteWord(wCurrentUser);
            WriteByte(cbActionMask);
            WriteByte(cbActionCard);
            WriteWord(wOutCardUser);
            WriteByte(cbOutCardData);
            WriteBytes(cbCardData, MaxCount);
            WriteBytes(CmdHuapai.ToBytes(bSiCangIndex), CmdHuapai.MAX_INDEX);
            WriteBytes(CmdHuapai.ToBytes(bWuCangIndex), CmdHuapai.MAX_INDEX);
            WriteBytes(cbDiscardCard, GAME_PLAYER * CmdHuapai.DISCARD_PER_CHAIR);
            // Loops by the fixed count, not by WeaveItemArray.Length, so the output length stays
            // constant as long as the array is long enough.
            for (int i = 0; i < GAME_PLAYER * CmdHuapai.WEAVE_PER_CHAIR; i++)
            {
                WriteBytes(WeaveItemArray[i].ToArray(), CMD_WeaveItem.Size);
            }
            WriteBytes(HuCardItem.ToArray(), CmdHuapai.CMD_HuCardItem.Size);
            WriteBytes(bHu, GAME_PLAYER);
            return base.ToArray();
        }
    }

    //开始藏牌 (98)
    public class CMD_S_GameStartCang : CmdHuapai.CMD_S_GameStartCang { }

    //开始游戏 (99)
    public class CMD_S_GameStartPlay : CmdHuapai.CMD_S_GameStartPlay { }

    //首轮藏牌发牌 (112)
    public class CMD_S_SendCangCard : CmdHuapai.CMD_S_SendCangCard { }

    //发牌 (102)
    public class CMD_S_SendCard : CmdHuapai.CMD_S_SendCard { }

    //出牌 (101)
    public class CMD_S_OutCard : CmdHuapai.CMD_S_OutCard { }

    //操作提示 (103)
    public class CMD_S_OperateNotify : CmdHuapai.CMD_S_OperateNotify { }

    //操作结果 (104)
    public class CMD_S_OperateResult : CmdHuapai.CMD_S_OperateResult { }

    //藏牌结果 (124)：bFinishCang 结束藏牌阶段，bBankerHu 庄家可胡
    public class CMD_S_CangResult : StructBase
    {
        public ushort wOperateUser;
        public byte cbOperateCode;
        public byte cbOperateCard;
        public ushort wCurrentUser;
        public byte cbCurrentAction;
        /// <summary>
        /// HuCardItem sits between the action byte and the two flags, so its encoded size decides
        /// where bFinishCang and bBankerHu are read.
        /// </summary>
        public CmdHuapai.CMD_HuCardItem HuCardItem = new CmdHuapai.CMD_HuCardItem();
        public bool bFinishCang;
        public bool bBankerHu;

        public static int Size
        {
            // 2+1+1+2+1 = 7 header bytes, then the hu item, then one byte for each boolean flag.
            get { return 2 + 1 + 1 + 2 + 1 + CmdHuapai.CMD_HuCardItem.Size + 1 + 1; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wOperateUser = ReadWord();
            cbOperateCode = ReadByte();
            cbOperateCard = ReadByte();
            wCurrentUser = ReadWord();
            cbCurrentAction = ReadByte();
            HuCardItem = new CmdHuapai.CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CmdHuapai.CMD_HuCardItem.Size));
            // Each flag is a single byte on the wire, matching the two trailing 1s in Size.
            bFinishCang = ReadBoolean();
            bBankerHu = ReadBoolean();
        }

        public override byte[] ToArray()
        {
            WriteWord(wOperateUser);
            WriteByte(cbOperateCode);
            WriteByte(cbOperateCard);
            WriteWord(wCurrentUser);
            WriteByte(cbCurrentAction);
            WriteBytes(HuCardItem.ToArray(), CmdHuapai.CMD_HuCardItem.Size);
            WriteBoolean(bFinishCang);
            WriteBoolean(bBankerHu);
            return base.ToArray();
        }
    }

    //游戏结束 (106) 与胡牌亮牌 (110)：cbCardData 每座 36 张；wWinner 0xFFFF 为黄牌
    public class CMD_S_GameEnd : StructBase
    {
        /// <summary>
        /// Scores take 8 bytes per chair and hu points 4 bytes per chair (ReadLongLong versus
        /// ReadLong). Each is stored as a run of GAME_PLAYER values.
        /// </summary>
        public long[] lGameScore = new long[GAME_PLAYER];
        public int[] lHuPoint = new int[GAME_PLAYER];
        public long lTax;
        public ushort wWinner;
        public ushort wProvideUser;
        public byte cbChiHuCard;
        public byte bGoldCard;
        public bool bIsQuit;
        /// <summary>
        /// One flat block of GAME_PLAYER × MaxCount = 8 × 36 = 288 bytes.
        /// </summary>
        public byte[] cbCardData = new byte[GAME_PLAYER * MaxCount];
        public CmdHuapai.CMD_HuCardItem HuCardItem = new CmdHuapai.CMD_HuCardItem();

        public static int Size
        {
            get
            {
                // Worked total without the hu item: 64 + 32 + 8 + 2 + 2 + 1 + 1 + 1 + 288 = 399
                // bytes.
                return 8 * GAME_PLAYER + 4 * GAME_PLAYER + 8 + 2 + 2 + 1 + 1 + 1
                    + GAME_PLAYER * MaxCount + CmdHuapai.CMD_HuCardItem.Size;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            // Arrays are recreated before filling, so a decode never writes into arrays left over
            // from an earlier one.
            lGameScore = new long[GAME_PLAYER];
            for (int i = 0; i < GAME_PLAYER; i++)
            {
                lGameScore[i] = ReadLongLong();
            }
            lHuPoint = new int[GAME_PLAYER];
            for (int i = 0; i < GAME_PLAYER; i++)
            {
                lHuPoint[i] = ReadLong();
            }
            lTax = ReadLongLong();
            wWinner = ReadWord();
            wProvideUser = ReadWord();
            cbChiHuCard = ReadByte();
            bGoldCard = ReadByte();
            // bIsQuit is a single byte, and the card block follows directly after it.
            bIsQuit = ReadBoolean();
            cbCardData = ReadBytes(GAME_PLAYER * MaxCount);
            HuCardItem = new CmdHuapai.CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CmdHuapai.CMD_HuCardItem.Size));
        }

        /// <summary>
        /// Writes the same sequence Init reads. lGameScore and lHuPoint need at least GAME_PLAYER
        /// entries each, or the loops throw.
        /// </summary>
        public override byte[] ToArray()
        {
            for (int i = 0; i < GAME_PLAYER; i++)
            {
                WriteLongLong(lGameScore[i]);
            }
            for (int i = 0; i < GAME_PLAYER; i++)
            {
                WriteLong(lHuPoint[i]);
            }
            WriteLongLong(lTax);
            WriteWord(wWinner);
            WriteWord(wProvideUser);
            WriteByte(cbChiHuCard);
            WriteByte(bGoldCard);
            WriteBoolean(bIsQuit);
            WriteBytes(cbCardData, GAME_PLAYER * MaxCount);
            WriteBytes(HuCardItem.ToArray(), CmdHuapai.CMD_HuCardItem.Size);
            return base.ToArray();
        }
    }

    //结束分数 (105)
    public class CMD_S_GameEndScore : StructBase
    {
        /// <summary>
        /// Filled by Init one value per chair. ToArray needs at least GAME_PLAYER entries here.
        /// </summary>
        public long[] lGameScore = new long[GAME_PLAYER];

        public static int Size
        {
            // 8 chairs × 8 bytes = 64 bytes, one score per chair and nothing else.
            get { return 8 * GAME_PLAYER; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            // Recreated on every decode, then filled with GAME_PLAYER consecutive 8-byte values.
            lGameScore = new long[GAME_PLAYER];
            for (int i = 0; i < GAME_PLAYER; i++)
            {
                lGameScore[i] = ReadLongLong();
            }
        }

        public override byte[] ToArray()
        {
            for (int i = 0; i < GAME_PLAYER; i++)
            {
                WriteLongLong(lGameScore[i]);
            }
            return base.ToArray();
        }
    }

    //藏牌信息 (160)：每座藏数
    public class CMD_CANG_INFO : StructBase
    {
        /// <summary>
        /// One count byte per chair, GAME_PLAYER bytes in total.
        /// </summary>
        public byte[] cbUserCangCount = new byte[GAME_PLAYER];

        public static int Size
        {
            get { return GAME_PLAYER; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            cbUserCangCount = ReadBytes(GAME_PLAYER);
        }

        /// <summary>
        /// Writes exactly GAME_PLAYER bytes, matching Size and Init.
        /// </summary>
        public override byte[] ToArray()
        {
            WriteBytes(cbUserCangCount, GAME_PLAYER);
            return base.ToArray();
        }
    }

    //出牌 (C→S 400/1)
    public class CMD_C_OutCard : CmdHuapai.CMD_C_OutCard { }

    //藏牌 (C→S 400/2)
    public class CMD_C_CangCard : CmdHuapai.CMD_C_CangCard { }

    //操作 (C→S 400/3)
    public class CMD_C_OperateCard : CmdHuapai.CMD_C_OperateCard { }
}
