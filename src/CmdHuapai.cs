/// <summary>
/// Protocol of the Huapai (花牌) table game, 3 players: 3A/5A rooms (GameMELRATORManager), matches
/// (GameMatchManager) and the shared panels. Holds the action flags, the game structs (server to
/// client CMD_S_*, client to server CMD_C_*) and the On_SUB_S_* routers that CmdFrame.MDM_GF_GAME_Handler
/// calls for main 400. Every router forwards the raw payload to its EventGameDispatcher event; each
/// listening manager parses it with its own family (CmdHuapai, CmdHuapaiMulti or CmdHuapaiSBG).
/// Wire layout: packed little-endian; BYTE arrays the managers read as int[] carry one byte per entry.
/// </summary>
public static class CmdHuapai
{
    /// <summary>
    /// Every per-seat block below (scores, card counts, discards, weaves, cang counts) is sized as
    /// a multiple of this, so changing it changes the Size of several server structs at once.
    /// </summary>
    public const int GAME_PLAYER = 3;                   //游戏人数
    /// <summary>
    /// Also the width of cbCardData in the scene and start messages. In CMD_S_GameEnd it is
    /// multiplied by GAME_PLAYER, giving 3 * 36 = 108 bytes.
    /// </summary>
    public const int MaxCount = 36;                     //每个玩家手牌块的长度（结束消息中）

    /// <summary>
    /// ANDing a card byte with 0xF0 keeps its high nibble; a result equal to CT_CHARACTER marks
    /// that suit, for example 0x13 &amp; 0xF0 = 0x10.
    /// </summary>
    public const int MASK_COLOR = 0xF0;                 //花色掩码
    public const int CT_CHARACTER = 0x10;               //花牌花色（高半字节为1）

    // Action flags, the same bits as GameLogicHuapai.WIK_* and enOperateResult
    public const int WIK_DUI = 0x01;                    //对
    /// <summary>
    /// Shares 0x02 with WIK_PENG, just as WIK_WUCANG shares 0x20 with WIK_GANG; a mask test for one
    /// of each pair always matches the other too, so the game state must tell them apart.
    /// </summary>
    public const int WIK_ZHAO = 0x02;                   //招
    public const int WIK_PENG = 0x02;                   //招（已摆出的三张组，可升为五藏）
    /// <summary>
    /// The flags are separate bits, so one cbActionMask can offer several at once, for example 0x01
    /// | 0x80 = 0x81 for 对 and 胡 together.
    /// </summary>
    public const int WIK_KAIFANG = 0x04;                //开放
    public const int WIK_SICANG = 0x10;                 //四藏
    public const int WIK_WUCANG = 0x20;                 //五藏
    public const int WIK_GANG = 0x20;                   //五藏（升级已摆出的招组）
    public const int WIK_HU = 0x80;                     //胡

    // Array widths the client does not fix, shared by the three families
    internal const int MAX_INDEX = 22;                  //藏索引数组长度，0 为空位
    /// <summary>
    /// CMD_HuCardItem holds three arrays of this width, 30 bytes in all.
    /// </summary>
    internal const int HU_WEAVE = 10;                   //胡牌组合数
    internal const int YA_KOU = 2;                      //压口牌数
    /// <summary>
    /// The send messages always carry 8 card bytes on the wire, whatever cbSendCount holds.
    /// </summary>
    internal const int SEND_COUNT = 8;                  //一次发牌最多张数
    /// <summary>
    /// 3 * 34 = 102 discard bytes in CMD_S_StatusPlay.
    /// </summary>
    internal const int DISCARD_PER_CHAIR = 34;          //每个座位的弃牌块
    /// <summary>
    /// 3 * 8 = 24 weave items of 3 bytes each, 72 bytes, in CMD_S_StatusPlay.
    /// </summary>
    internal const int WEAVE_PER_CHAIR = 8;             //每个座位的组合块

    /// <summary>
    /// Operate codes, by meaning equal to the WIK_* flags.
    /// </summary>
    public enum enOperateResult
    {
        /// <summary>
        /// The values repeat the WIK_* bits (AnGang = WIK_DUI, ChengGang = WIK_ZHAO, HeapCard =
        /// WIK_KAIFANG), so an operate code can be cast to this enum or tested against the flags
        /// alike; 0 means no operation.
        /// </summary>
        OperateResult_NULL = 0,
        OperateResult_AnGang = 0x01,
        OperateResult_ChengGang = 0x02,
        OperateResult_HeapCard = 0x04,
        OperateResult_SiCang = 0x10,
        OperateResult_WuCang = 0x20,
        OperateResult_ChiHu = 0x80,
    }

    // ---- routers (main 400) ----

    public static void On_SUB_S_GAME_STARTCANG(byte[] data)
    {
        // Each router hands the undecoded payload straight to its event and parses nothing, so a
        // wrong struct Size shows up in the listening manager, not here.
        EventGameDispatcher.EventGameStartCang(data);
    }

    public static void On_SUB_S_GAME_STARTPLAY(byte[] data)
    {
        EventGameDispatcher.EventGameStartPlay(data);
    }

    public static void On_SUB_S_OUT_CARD(byte[] data)
    {
        EventGameDispatcher.EventGameOutCard(data);
    }

    public static void On_SUB_S_SEND_CANGCARD(byte[] data)
    {
        EventGameDispatcher.EventGameSendCangCard(data);
    }

    public static void On_SUB_S_SEND_CARD(byte[] data)
    {
        EventGameDispatcher.EventGameSendCard(data);
    }

    public static void On_SUB_S_OPERATE_NOTIFY(byte[] data)
    {
        EventGameDispatcher.EventGameOperateNotify(data);
    }

    public static void On_SUB_S_CANG_RESULT(byte[] data)
    {
        EventGameDispatcher.EventGameCangResult(data);
    }

    public static void On_SUB_S_OPERATE_RESULT(byte[] data)
    {
        EventGameDispatcher.EventGameOperateResult(data);
    }

    public static void On_SUB_S_GAME_END(byte[] data)
    {
        // The end payload also goes out raw; CMD_S_GameEnd below is one layout a listener can
        // parse it with.
        EventGameDispatcher.EventGameEnd(data);
    }

    public static void On_SUB_S_TUO_GUAN(byte[] data)
    {
        // The last router; each sub command handled for main 400 has exactly one event here.
        EventGameDispatcher.EventGameTuoGuan(data);
    }

    // ---- helpers for BYTE arrays held as int[] ----

    internal static int[] ToInts(byte[] b)
    {
        // Each byte widens to 0..255 with no sign, so 0xF0 becomes 240, and the result has the
        // same length as the input.
        int[] result = new int[b.Length];
        for (int i = 0; i < b.Length; i++)
        {
            result[i] = b[i];
        }
        return result;
    }

    /// <summary>
    /// null stays null, which WriteBytes pads with zeros.
    /// </summary>
    internal static byte[] ToBytes(int[] a)
    {
        // The (byte) cast keeps only the low 8 bits, so 256 becomes 0 and -1 becomes 255.
        if (a == null)
        {
            return null;
        }
        byte[] result = new byte[a.Length];
        for (int i = 0; i < a.Length; i++)
        {
            result[i] = (byte)a[i];
        }
        return result;
    }

    /// <summary>
    /// Every slot gets a new item, so Init can call Init on each one and ToArray can call ToArray
    /// without null checks; count 0 gives an empty array.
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

    /// <summary>
    /// A winning hand: meld kinds, centre card indexes and flower counts per meld, the ya-kou card
    /// indexes, the gold card index, points and score.
    /// </summary>
    public class CMD_HuCardItem : StructBase
    {
        public int[] cbWeaveKind = new int[HU_WEAVE];
        public int[] cbCenterCard = new int[HU_WEAVE];
        public int[] cbHuaCardCount = new int[HU_WEAVE];
        /// <summary>
        /// Two ya-kou indexes, each one byte on the wire.
        /// </summary>
        public int[] cbYaKou = new int[YA_KOU];
        public byte cbGoldCard;
        public byte cbHuPoint;
        public byte cbHuScore;

        /// <summary>
        /// 3 * 10 + 2 + 3 = 35 bytes; every struct that embeds a hu item adds this amount to its
        /// own Size.
        /// </summary>
        public static int Size
        {
            get { return 3 * HU_WEAVE + YA_KOU + 3; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            // Each byte array becomes an int[] through ToInts, one entry per byte, so after Init
            // every array has exactly its fixed width.
            cbWeaveKind = ToInts(ReadBytes(HU_WEAVE));
            cbCenterCard = ToInts(ReadBytes(HU_WEAVE));
            cbHuaCardCount = ToInts(ReadBytes(HU_WEAVE));
            cbYaKou = ToInts(ReadBytes(YA_KOU));
            cbGoldCard = ReadByte();
            cbHuPoint = ReadByte();
            cbHuScore = ReadByte();
        }

        public override byte[] ToArray()
        {
            // ToBytes truncates each int back to one byte, so values above 255 do not survive a
            // round trip.
            WriteBytes(ToBytes(cbWeaveKind), HU_WEAVE);
            WriteBytes(ToBytes(cbCenterCard), HU_WEAVE);
            WriteBytes(ToBytes(cbHuaCardCount), HU_WEAVE);
            WriteBytes(ToBytes(cbYaKou), YA_KOU);
            WriteByte(cbGoldCard);
            WriteByte(cbHuPoint);
            WriteByte(cbHuScore);
            return base.ToArray();
        }
    }

    /// <summary>
    /// One laid-down meld; cbCenterCard is card data.
    /// </summary>
    public class CMD_WeaveItem : StructBase
    {
        /// <summary>
        /// Three plain bytes kept as bytes, so unlike CMD_HuCardItem no ToInts or ToBytes
        /// conversion is involved.
        /// </summary>
        public byte cbWeaveKind;
        public byte cbCenterCard;
        public byte cbHuaCardCount;

        public static int Size
        {
            get { return 3; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            cbWeaveKind = ReadByte();
            cbCenterCard = ReadByte();
            cbHuaCardCount = ReadByte();
        }

        public override byte[] ToArray()
        {
            WriteByte(cbWeaveKind);
            WriteByte(cbCenterCard);
            WriteByte(cbHuaCardCount);
            return base.ToArray();
        }
    }

    //空闲状态（场景）
    public class CMD_S_StatusFree : StructBase
    {
        public long lCellScore;
        public ushort wBankerUser;

        public static int Size
        {
            // 8 + 2 = 10: the 8-byte cell score, then the banker's chair.
            get { return 8 + 2; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            lCellScore = ReadLongLong();
            wBankerUser = ReadWord();
        }

        public override byte[] ToArray()
        {
            WriteLongLong(lCellScore);
            WriteWord(wBankerUser);
            return base.ToArray();
        }
    }

    //藏牌状态（场景）
    public class CMD_S_StatusCang : StructBase
    {
        public long lCellScore;
        public ushort wBankerUser;
        public byte cbLeftCardCount;
        public ushort wFirstCurrentUser;
        public byte cbFirstCurrentAction;
        /// <summary>
        /// The hand cards stay raw bytes while the two index arrays become int[], so hand cards and
        /// cang indexes are reached through different types.
        /// </summary>
        public byte[] cbCardData = new byte[MaxCount];
        public int[] bSiCangIndex = new int[MAX_INDEX];
        public int[] bWuCangIndex = new int[MAX_INDEX];
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();

        public static int Size
        {
            // 8 + 2 + 1 + 2 + 1 + 36 + 44 + 35 = 129 bytes.
            get { return 8 + 2 + 1 + 2 + 1 + MaxCount + 2 * MAX_INDEX + CMD_HuCardItem.Size; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            lCellScore = ReadLongLong();
            wBankerUser = ReadWord();
            cbLeftCardCount = ReadByte();
            wFirstCurrentUser = ReadWord();
            cbFirstCurrentAction = ReadByte();
            cbCardData = ReadBytes(MaxCount);
            bSiCangIndex = ToInts(ReadBytes(MAX_INDEX));
            bWuCangIndex = ToInts(ReadBytes(MAX_INDEX));
            // The hu item is rebuilt and parsed from a slice of exactly its Size, so it reads its
            // own fields from the start of that slice.
            HuCardItem = new CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
        }

        public override byte[] ToArray()
        {
            WriteLongLong(lCellScore);
            WriteWord(wBankerUser);
            WriteByte(cbLeftCardCount);
            WriteWord(wFirstCurrentUser);
            WriteByte(cbFirstCurrentAction);
            WriteBytes(cbCardData, MaxCount);
            WriteBytes(ToBytes(bSiCangIndex), MAX_INDEX);
            WriteBytes(ToBytes(bWuCangIndex), MAX_INDEX);
            WriteBytes(HuCardItem.ToArray(), CMD_HuCardItem.Size);
            return base.ToArray();
        }
    }

    //游戏状态（场景）：弃牌每座 34 张，组合每座 8 个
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
        public byte[] cbCardData = new byte[MaxCount];
        public int[] bSiCangIndex = new int[MAX_INDEX];
        public int[] bWuCangIndex = new int[MAX_INDEX];
        /// <summary>
        /// One 34-byte block per chair, so chair 2's discards start at byte 68.
        /// </summary>
        public byte[] cbDiscardCard = new byte[GAME_PLAYER * DISCARD_PER_CHAIR];
        /// <summary>
        /// Chair c's weaves are items c * 8 to c * 8 + 7, so chair 1's start at index 8.
        /// </summary>
        public CMD_WeaveItem[] WeaveItemArray = NewWeaveItems(GAME_PLAYER * WEAVE_PER_CHAIR);
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();

        public static int Size
        {
            get
            {
                // 18 bytes of scalars + 36 + 44 + 102 + 72 + 35 = 307 bytes.
                return 8 + 2 + 1 + 2 + 1 + 1 + 2 + 1 + MaxCount + 2 * MAX_INDEX
                    + GAME_PLAYER * DISCARD_PER_CHAIR + GAME_PLAYER * WEAVE_PER_CHAIR * CMD_WeaveItem.Size
                    + CMD_HuCardItem.Size;
            }
        }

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
            bSiCangIndex = ToInts(ReadBytes(MAX_INDEX));
            bWuCangIndex = ToInts(ReadBytes(MAX_INDEX));
            cbDiscardCard = ReadBytes(GAME_PLAYER * DISCARD_PER_CHAIR);
            // NewWeaveItems gives 24 non-null items of 3 bytes each, so after the loop the read
            // position sits exactly on the hu item.
            WeaveItemArray = NewWeaveItems(GAME_PLAYER * WEAVE_PER_CHAIR);
            for (int i = 0; i < WeaveItemArray.Length; i++)
            {
                WeaveItemArray[i].Init(ReadBytes(CMD_WeaveItem.Size));
            }
            HuCardItem = new CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
        }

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
            WriteBytes(ToBytes(bSiCangIndex), MAX_INDEX);
            WriteBytes(ToBytes(bWuCangIndex), MAX_INDEX);
            WriteBytes(cbDiscardCard, GAME_PLAYER * DISCARD_PER_CHAIR);
            // Loops a fixed 24 times rather than over WeaveItemArray.Length, so the array must
            // hold at least 24 items.
            for (int i = 0; i < GAME_PLAYER * WEAVE_PER_CHAIR; i++)
            {
                WriteBytes(WeaveItemArray[i].ToArray(), CMD_WeaveItem.Size);
            }
            WriteBytes(HuCardItem.ToArray(), CMD_HuCardItem.Size);
            return base.ToArray();
        }
    }

    //开始藏牌 (98)
    public class CMD_S_GameStartCang : StructBase
    {
        public ushort wBankerUser;
        public ushort wFirstCurrentUser;
        public byte cbFirstCurrentAction;
        public long lCellScore;
        public byte[] cbCardData = new byte[MaxCount];
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();

        public static int Size
        {
            // 2 + 2 + 1 + 8 + 36 + 35 = 84 bytes.
            get { return 2 + 2 + 1 + 8 + MaxCount + CMD_HuCardItem.Size; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wBankerUser = ReadWord();
            wFirstCurrentUser = ReadWord();
            cbFirstCurrentAction = ReadByte();
            // Here the cell score follows the chair and action fields, whereas the scene structs
            // put it first; each struct must keep its own order.
            lCellScore = ReadLongLong();
            cbCardData = ReadBytes(MaxCount);
            HuCardItem = new CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
        }

        public override byte[] ToArray()
        {
            WriteWord(wBankerUser);
            WriteWord(wFirstCurrentUser);
            WriteByte(cbFirstCurrentAction);
            WriteLongLong(lCellScore);
            WriteBytes(cbCardData, MaxCount);
            WriteBytes(HuCardItem.ToArray(), CMD_HuCardItem.Size);
            return base.ToArray();
        }
    }

    //开始游戏 (99)
    public class CMD_S_GameStartPlay : StructBase
    {
        public ushort wBankerUser;
        public ushort wCurrentUser;
        public long lCellScore;
        public byte[] cbCardData = new byte[MaxCount];

        public static int Size
        {
            // 2 + 2 + 8 + 36 = 48 bytes.
            get { return 2 + 2 + 8 + MaxCount; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wBankerUser = ReadWord();
            wCurrentUser = ReadWord();
            lCellScore = ReadLongLong();
            cbCardData = ReadBytes(MaxCount);
        }

        public override byte[] ToArray()
        {
            WriteWord(wBankerUser);
            WriteWord(wCurrentUser);
            WriteLongLong(lCellScore);
            WriteBytes(cbCardData, MaxCount);
            return base.ToArray();
        }
    }

    //首轮藏牌发牌 (112)
    public class CMD_S_SendCangCard : StructBase
    {
        public ushort wCurrentUser;
        public byte cbSendCount;
        public byte[] cbCardData = new byte[SEND_COUNT];

        public static int Size
        {
            // 2 + 1 + 8 = 11 bytes.
            get { return 2 + 1 + SEND_COUNT; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wCurrentUser = ReadWord();
            cbSendCount = ReadByte();
            cbCardData = ReadBytes(SEND_COUNT);
        }

        public override byte[] ToArray()
        {
            WriteWord(wCurrentUser);
            WriteByte(cbSendCount);
            WriteBytes(cbCardData, SEND_COUNT);
            return base.ToArray();
        }
    }

    //发牌 (102)
    public class CMD_S_SendCard : StructBase
    {
        public ushort wCurrentUser;
        public byte cbSendCount;
        public byte[] cbCardData = new byte[SEND_COUNT];
        public byte cbActionMask;
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();

        public static int Size
        {
            // 2 + 1 + 8 + 1 + 35 = 47 bytes.
            get { return 2 + 1 + SEND_COUNT + 1 + CMD_HuCardItem.Size; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wCurrentUser = ReadWord();
            cbSendCount = ReadByte();
            cbCardData = ReadBytes(SEND_COUNT);
            // The action mask follows the fixed 8-byte card block, so it is always at offset 11.
            cbActionMask = ReadByte();
            HuCardItem = new CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
        }

        public override byte[] ToArray()
        {
            WriteWord(wCurrentUser);
            WriteByte(cbSendCount);
            WriteBytes(cbCardData, SEND_COUNT);
            WriteByte(cbActionMask);
            WriteBytes(HuCardItem.ToArray(), CMD_HuCardItem.Size);
            return base.ToArray();
        }
    }

    //出牌 (101)
    public class CMD_S_OutCard : StructBase
    {
        public ushort wOutCardUser;
        public byte cbOutCardData;

        public static int Size
        {
            // The 2-byte chair and the 1-byte card, 3 in all.
            get { return 3; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wOutCardUser = ReadWord();
            cbOutCardData = ReadByte();
        }

        public override byte[] ToArray()
        {
            WriteWord(wOutCardUser);
            WriteByte(cbOutCardData);
            return base.ToArray();
        }
    }

    //操作提示 (103)
    public class CMD_S_OperateNotify : StructBase
    {
        public ushort wResumeUser;
        public byte cbActionMask;
        public byte cbActionCard;
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();

        public static int Size
        {
            // 2 + 1 + 1 + 35 = 39 bytes.
            get { return 2 + 1 + 1 + CMD_HuCardItem.Size; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wResumeUser = ReadWord();
            cbActionMask = ReadByte();
            cbActionCard = ReadByte();
            HuCardItem = new CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
        }

        public override byte[] ToArray()
        {
            WriteWord(wResumeUser);
            WriteByte(cbActionMask);
            WriteByte(cbActionCard);
            WriteBytes(HuCardItem.ToArray(), CMD_HuCardItem.Size);
            return base.ToArray();
        }
    }

    //操作结果 (104)
    public class CMD_S_OperateResult : StructBase
    {
        public ushort wOperateUser;
        public byte cbOperateCode;
        public byte cbOperateCard;
        public byte cbHuaCardCount;

        public static int Size
        {
            // 2 + 1 + 1 + 1 = 5 bytes.
            get { return 5; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wOperateUser = ReadWord();
            // A WIK_* value such as 0x10 for 四藏, carried in one byte.
            cbOperateCode = ReadByte();
            cbOperateCard = ReadByte();
            cbHuaCardCount = ReadByte();
        }

        public override byte[] ToArray()
        {
            WriteWord(wOperateUser);
            WriteByte(cbOperateCode);
            WriteByte(cbOperateCard);
            WriteByte(cbHuaCardCount);
            return base.ToArray();
        }
    }

    //藏牌结果 (124)：cbCurrentAction 为 0 时藏牌阶段结束
    public class CMD_S_CangResult : StructBase
    {
        public ushort wOperateUser;
        public byte cbOperateCode;
        public byte cbOperateCard;
        public ushort wCurrentUser;
        public byte cbCurrentAction;
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();

        public static int Size
        {
            // 2 + 1 + 1 + 2 + 1 + 35 = 42 bytes.
            get { return 2 + 1 + 1 + 2 + 1 + CMD_HuCardItem.Size; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wOperateUser = ReadWord();
            cbOperateCode = ReadByte();
            cbOperateCard = ReadByte();
            wCurrentUser = ReadWord();
            cbCurrentAction = ReadByte();
            HuCardItem = new CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
        }

        public override byte[] ToArray()
        {
            WriteWord(wOperateUser);
            WriteByte(cbOperateCode);
            WriteByte(cbOperateCard);
            WriteWord(wCurrentUser);
            WriteByte(cbCurrentAction);
            WriteBytes(HuCardItem.ToArray(), CMD_HuCardItem.Size);
            return base.ToArray();
        }
    }

    //游戏结束 (106)：cbCardData 每座 MaxCount 张；wWinner 0xFFFF 为黄牌
    public class CMD_S_GameEnd : StructBase
    {
        public long[] lGameScore = new long[GAME_PLAYER];
        public long lTax;
        public ushort wWinner;
        public ushort wProvideUser;
        public ushort wChiHuUserCount;
        public byte cbChiHuCard;
        public byte bGoldCard;
        public bool bIsQuit;
        public int lHuPoint;
        public byte[] cbCardCount = new byte[GAME_PLAYER];
        public byte[] cbCardData = new byte[GAME_PLAYER * MaxCount];
        public byte[] cbHuaHandCount = new byte[GAME_PLAYER];
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();

        public static int Size
        {
            get
            {
                // 24 + 8 + 2 + 2 + 2 + 1 + 1 + 1 + 4 + 3 + 108 + 3 + 35 = 194 bytes.
                return 8 * GAME_PLAYER + 8 + 2 + 2 + 2 + 1 + 1 + 1 + 4 + GAME_PLAYER
                    + GAME_PLAYER * MaxCount + GAME_PLAYER + CMD_HuCardItem.Size;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            // The score array is reallocated at GAME_PLAYER before reading; each seat's score is a
            // signed 8-byte value, seat 0 first.
            lGameScore = new long[GAME_PLAYER];
            for (int i = 0; i < GAME_PLAYER; i++)
            {
                lGameScore[i] = ReadLongLong();
            }
            lTax = ReadLongLong();
            wWinner = ReadWord();
            wProvideUser = ReadWord();
            wChiHuUserCount = ReadWord();
            cbChiHuCard = ReadByte();
            bGoldCard = ReadByte();
            bIsQuit = ReadBoolean();
            // lHuPoint is a signed 4-byte value.
            lHuPoint = ReadLong();
            cbCardCount = ReadBytes(GAME_PLAYER);
            // Seat n's block is cbCardData[n * 36] to cbCardData[n * 36 + 35], so seat 1's starts
            // at 36.
            cbCardData = ReadBytes(GAME_PLAYER * MaxCount);
            cbHuaHandCount = ReadBytes(GAME_PLAYER);
            HuCardItem = new CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
        }

        public override byte[] ToArray()
        {
            // Writes exactly GAME_PLAYER scores, so lGameScore must hold at least three entries.
            for (int i = 0; i < GAME_PLAYER; i++)
            {
                WriteLongLong(lGameScore[i]);
            }
            WriteLongLong(lTax);
            WriteWord(wWinner);
            WriteWord(wProvideUser);
            WriteWord(wChiHuUserCount);
            WriteByte(cbChiHuCard);
            WriteByte(bGoldCard);
            WriteBoolean(bIsQuit);
            WriteLong(lHuPoint);
            WriteBytes(cbCardCount, GAME_PLAYER);
            WriteBytes(cbCardData, GAME_PLAYER * MaxCount);
            WriteBytes(cbHuaHandCount, GAME_PLAYER);
            WriteBytes(HuCardItem.ToArray(), CMD_HuCardItem.Size);
            return base.ToArray();
        }
    }

    //藏牌信息 (160)：每座藏数（SBG 也用这个）
    public class CMD_CANG_INFO : StructBase
    {
        public byte[] cbUserCangCount = new byte[GAME_PLAYER];

        public static int Size
        {
            // One byte per chair, 3 in all, so a count above 255 cannot be carried.
            get { return GAME_PLAYER; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            cbUserCangCount = ReadBytes(GAME_PLAYER);
        }

        public override byte[] ToArray()
        {
            WriteBytes(cbUserCangCount, GAME_PLAYER);
            return base.ToArray();
        }
    }

    //出牌 (C→S 400/1)
    public class CMD_C_OutCard : StructBase
    {
        /// <summary>
        /// The whole message is this one card byte.
        /// </summary>
        public byte cbCardData;

        public static int Size
        {
            get { return 1; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            cbCardData = ReadByte();
        }

        public override byte[] ToArray()
        {
            WriteByte(cbCardData);
            return base.ToArray();
        }
    }

    //藏牌 (C→S 400/2)：码 0 为不藏
    public class CMD_C_CangCard : StructBase
    {
        /// <summary>
        /// Held as int but sent as one byte each, so Size is 2; the (byte) casts in ToArray drop
        /// any bits above the low 8.
        /// </summary>
        public int cbOperateCode;
        public int cbOperateCard;

        public static int Size
        {
            get { return 2; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            cbOperateCode = ReadByte();
            cbOperateCard = ReadByte();
        }

        public override byte[] ToArray()
        {
            WriteByte((byte)cbOperateCode);
            WriteByte((byte)cbOperateCard);
            return base.ToArray();
        }
    }

    //操作 (C→S 400/3)：码 0 为过
    public class CMD_C_OperateCard : StructBase
    {
        /// <summary>
        /// The same two-byte layout as CMD_C_CangCard; only the sub command id tells them apart on
        /// the wire.
        /// </summary>
        public int cbOperateCode;
        public int cbOperateCard;

        public static int Size
        {
            get { return 2; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            cbOperateCode = ReadByte();
            cbOperateCard = ReadByte();
        }

        public override byte[] ToArray()
        {
            WriteByte((byte)cbOperateCode);
            WriteByte((byte)cbOperateCard);
            return base.ToArray();
        }
    }

    //托管 (C→S 400/SocketCmd.MeSubTuoGuan)
    public class CMD_C_TUO_GUAN : StructBase
    {
        public byte bTuoGuan;
        public ushort wChairID;

        public static int Size
        {
            // 1 + 2 = 3: the flag byte comes before the 2-byte chair, so under the packed layout
            // wChairID starts at offset 1.
            get { return 3; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            bTuoGuan = ReadByte();
            wChairID = ReadWord();
        }

        public override byte[] ToArray()
        {
            WriteByte(bTuoGuan);
            WriteWord(wChairID);
            return base.ToArray();
        }
    }
}
