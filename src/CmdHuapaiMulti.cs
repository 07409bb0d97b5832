/// <summary>
/// Protocol of the multi-player Huapai table (SDZ, up to 8 chairs, GameMultiManager). Same message
/// family as CmdHuapai with per-chair arrays sized for 8; every HuCardItem is a CmdHuapai.CMD_HuCardItem.
/// Adds the routers for 400/110 (table card: the winner's hand, carried in CMD_S_GameEnd) and
/// 400/105 (game-end score), each forwarding the raw payload to its EventGameDispatcher event.
/// </summary>
public static class CmdHuapaiMulti
{
    public const int GAME_PLAYER = 8;                   //游戏人数
    public const int MaxCount = 36;                     //每个玩家手牌块的长度

    // Game status (CMD_GF_Option.bGameStatus)
    public const int GS_HP_FREE = 0;                    //空闲
    public const int GS_HP_CANG = 101;                  //藏牌
    public const int GS_HP_PLAY = 102;                  //游戏

    // ---- routers (main 400) ----

    public static void On_SUB_S_TABLE_CARD(byte[] data)
    {
        EventGameDispatcher.EventGameTableCard(data);
    }

    public static void On_SUB_S_GAME_END_SCORE(byte[] data)
    {
        EventGameDispatcher.EventGameEndScore(data);
    }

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

    public class CMD_WeaveItem : StructBase
    {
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
        public byte[] cbCardData = new byte[MaxCount];
        public int[] bSiCangIndex = new int[CmdHuapai.MAX_INDEX];
        public int[] bWuCangIndex = new int[CmdHuapai.MAX_INDEX];
        public CmdHuapai.CMD_HuCardItem HuCardItem = new CmdHuapai.CMD_HuCardItem();

        public static int Size
        {
            get { return 8 + 2 + 1 + 2 + 1 + MaxCount + 2 * CmdHuapai.MAX_INDEX + CmdHuapai.CMD_HuCardItem.Size; }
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
            bSiCangIndex = CmdHuapai.ToInts(ReadBytes(CmdHuapai.MAX_INDEX));
            bWuCangIndex = CmdHuapai.ToInts(ReadBytes(CmdHuapai.MAX_INDEX));
            HuCardItem = new CmdHuapai.CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CmdHuapai.CMD_HuCardItem.Size));
        }

        public override byte[] ToArray()
        {
            WriteLongLong(lCellScore);
            WriteWord(wBankerUser);
            WriteByte(cbLeftCardCount);
            WriteWord(wFirstCurrentUser);
            WriteByte(cbFirstCurrentAction);
            WriteBytes(cbCardData, MaxCount);
            WriteBytes(CmdHuapai.ToBytes(bSiCangIndex), CmdHuapai.MAX_INDEX);
            WriteBytes(CmdHuapai.ToBytes(bWuCangIndex), CmdHuapai.MAX_INDEX);
            WriteBytes(HuCardItem.ToArray(), CmdHuapai.CMD_HuCardItem.Size);
            return base.ToArray();
        }
    }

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
        public byte[] cbCardData = new byte[MaxCount];
        public int[] bSiCangIndex = new int[CmdHuapai.MAX_INDEX];
        public int[] bWuCangIndex = new int[CmdHuapai.MAX_INDEX];
        public byte[] cbDiscardCard = new byte[GAME_PLAYER * CmdHuapai.DISCARD_PER_CHAIR];
        public CMD_WeaveItem[] WeaveItemArray = NewWeaveItems(GAME_PLAYER * CmdHuapai.WEAVE_PER_CHAIR);
        public CmdHuapai.CMD_HuCardItem HuCardItem = new CmdHuapai.CMD_HuCardItem();
        public byte[] bHu = new byte[GAME_PLAYER];

        public static int Size
        {
            get
            {
                return 8 + 2 + 1 + 2 + 1 + 1 + 2 + 1 + MaxCount + 2 * CmdHuapai.MAX_INDEX
                    + GAME_PLAYER * CmdHuapai.DISCARD_PER_CHAIR
                    + GAME_PLAYER * CmdHuapai.WEAVE_PER_CHAIR * CMD_WeaveItem.Size
                    + CmdHuapai.CMD_HuCardItem.Size + GAME_PLAYER;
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
            bSiCangIndex = CmdHuapai.ToInts(ReadBytes(CmdHuapai.MAX_INDEX));
            bWuCangIndex = CmdHuapai.ToInts(ReadBytes(CmdHuapai.MAX_INDEX));
            cbDiscardCard = ReadBytes(GAME_PLAYER * CmdHuapai.DISCARD_PER_CHAIR);
            WeaveItemArray = NewWeaveItems(GAME_PLAYER * CmdHuapai.WEAVE_PER_CHAIR);
            for (int i = 0; i < WeaveItemArray.Length; i++)
            {
                WeaveItemArray[i].Init(ReadBytes(CMD_WeaveItem.Size));
            }
            HuCardItem = new CmdHuapai.CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CmdHuapai.CMD_HuCardItem.Size));
            bHu = ReadBytes(GAME_PLAYER);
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
            WriteBytes(CmdHuapai.ToBytes(bSiCangIndex), CmdHuapai.MAX_INDEX);
            WriteBytes(CmdHuapai.ToBytes(bWuCangIndex), CmdHuapai.MAX_INDEX);
            WriteBytes(cbDiscardCard, GAME_PLAYER * CmdHuapai.DISCARD_PER_CHAIR);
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
    public class CMD_S_GameStartCang : StructBase
    {
        public ushort wBankerUser;
        public ushort wFirstCurrentUser;
        public byte cbFirstCurrentAction;
        public long lCellScore;
        public byte[] cbCardData = new byte[MaxCount];
        public CmdHuapai.CMD_HuCardItem HuCardItem = new CmdHuapai.CMD_HuCardItem();

        public static int Size
        {
            get { return 2 + 2 + 1 + 8 + MaxCount + CmdHuapai.CMD_HuCardItem.Size; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wBankerUser = ReadWord();
            wFirstCurrentUser = ReadWord();
            cbFirstCurrentAction = ReadByte();
            lCellScore = ReadLongLong();
            cbCardData = ReadBytes(MaxCount);
            HuCardItem = new CmdHuapai.CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CmdHuapai.CMD_HuCardItem.Size));
        }

        public override byte[] ToArray()
        {
            WriteWord(wBankerUser);
            WriteWord(wFirstCurrentUser);
            WriteByte(cbFirstCurrentAction);
            WriteLongLong(lCellScore);
            WriteBytes(cbCardData, MaxCount);
            WriteBytes(HuCardItem.ToArray(), CmdHuapai.CMD_HuCardItem.Size);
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
        public byte[] cbCardData = new byte[CmdHuapai.SEND_COUNT];

        public static int Size
        {
            get { return 2 + 1 + CmdHuapai.SEND_COUNT; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wCurrentUser = ReadWord();
            cbSendCount = ReadByte();
            cbCardData = ReadBytes(CmdHuapai.SEND_COUNT);
        }

        public override byte[] ToArray()
        {
            WriteWord(wCurrentUser);
            WriteByte(cbSendCount);
            WriteBytes(cbCardData, CmdHuapai.SEND_COUNT);
            return base.ToArray();
        }
    }

    //发牌 (102)
    public class CMD_S_SendCard : StructBase
    {
        public ushort wCurrentUser;
        public byte cbSendCount;
        public byte[] cbCardData = new byte[CmdHuapai.SEND_COUNT];
        public byte cbActionMask;
        public CmdHuapai.CMD_HuCardItem HuCardItem = new CmdHuapai.CMD_HuCardItem();

        public static int Size
        {
            get { return 2 + 1 + CmdHuapai.SEND_COUNT + 1 + CmdHuapai.CMD_HuCardItem.Size; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wCurrentUser = ReadWord();
            cbSendCount = ReadByte();
            cbCardData = ReadBytes(CmdHuapai.SEND_COUNT);
            cbActionMask = ReadByte();
            HuCardItem = new CmdHuapai.CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CmdHuapai.CMD_HuCardItem.Size));
        }

        public override byte[] ToArray()
        {
            WriteWord(wCurrentUser);
            WriteByte(cbSendCount);
            WriteBytes(cbCardData, CmdHuapai.SEND_COUNT);
            WriteByte(cbActionMask);
            WriteBytes(HuCardItem.ToArray(), CmdHuapai.CMD_HuCardItem.Size);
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
        public CmdHuapai.CMD_HuCardItem HuCardItem = new CmdHuapai.CMD_HuCardItem();

        public static int Size
        {
            get { return 2 + 1 + 1 + CmdHuapai.CMD_HuCardItem.Size; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wResumeUser = ReadWord();
            cbActionMask = ReadByte();
            cbActionCard = ReadByte();
            HuCardItem = new CmdHuapai.CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CmdHuapai.CMD_HuCardItem.Size));
        }

        public override byte[] ToArray()
        {
            WriteWord(wResumeUser);
            WriteByte(cbActionMask);
            WriteByte(cbActionCard);
            WriteBytes(HuCardItem.ToArray(), CmdHuapai.CMD_HuCardItem.Size);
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
            get { return 5; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wOperateUser = ReadWord();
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

    //藏牌结果 (124)：bFinishCang 结束藏牌阶段，bBankerHu 庄家可胡
    public class CMD_S_CangResult : StructBase
    {
        public ushort wOperateUser;
        public byte cbOperateCode;
        public byte cbOperateCard;
        public ushort wCurrentUser;
        public byte cbCurrentAction;
        public CmdHuapai.CMD_HuCardItem HuCardItem = new CmdHuapai.CMD_HuCardItem();
        public bool bFinishCang;
        public bool bBankerHu;

        public static int Size
        {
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
        public long[] lGameScore = new long[GAME_PLAYER];
        public int[] lHuPoint = new int[GAME_PLAYER];
        public long lTax;
        public ushort wWinner;
        public ushort wProvideUser;
        public byte cbChiHuCard;
        public byte bGoldCard;
        public bool bIsQuit;
        public byte[] cbCardData = new byte[GAME_PLAYER * MaxCount];
        public CmdHuapai.CMD_HuCardItem HuCardItem = new CmdHuapai.CMD_HuCardItem();

        public static int Size
        {
            get
            {
                return 8 * GAME_PLAYER + 4 * GAME_PLAYER + 8 + 2 + 2 + 1 + 1 + 1
                    + GAME_PLAYER * MaxCount + CmdHuapai.CMD_HuCardItem.Size;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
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
            bIsQuit = ReadBoolean();
            cbCardData = ReadBytes(GAME_PLAYER * MaxCount);
            HuCardItem = new CmdHuapai.CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CmdHuapai.CMD_HuCardItem.Size));
        }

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
        public long[] lGameScore = new long[GAME_PLAYER];

        public static int Size
        {
            get { return 8 * GAME_PLAYER; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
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

        public override byte[] ToArray()
        {
            WriteBytes(cbUserCangCount, GAME_PLAYER);
            return base.ToArray();
        }
    }

    //出牌 (C→S 400/1)
    public class CMD_C_OutCard : StructBase
    {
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

    //藏牌 (C→S 400/2)
    public class CMD_C_CangCard : StructBase
    {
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

    //操作 (C→S 400/3)
    public class CMD_C_OperateCard : StructBase
    {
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
}
