/// <summary>
/// Protocol of the SBG Huapai table (3 players with wild cards, GameSBGManager). Same message family
/// as CmdHuapai: its constants, routers, CMD_CANG_INFO and CMD_C_TUO_GUAN are CmdHuapai's. Differences:
/// the hu item carries the wild-card replacements (cbLZReplace), the claim/cang requests carry the
/// wild-card fields (5 bytes), the scene structs carry cbLReplace/bTuoGuan, and 400/130 carries
/// CMD_S_TUO_GUAN.
/// </summary>
public static class CmdHuapaiSBG
{
    /// <summary>
    /// Length of the wild-card replacement arrays: cbLZReplace in CMD_HuCardItem and cbLReplace in
    /// CMD_S_StatusCang. Changing it changes CMD_HuCardItem.Size, and with it the Size of every
    /// struct here that embeds a hu item.
    /// </summary>
    internal const int LAI_ZI_COUNT = 2;                //癞子数（GameLogicSBG.LAI_ZI_COUNT）

    /// <summary>
    /// Returns an array with a fresh CMD_WeaveItem in every slot, because a new array of a class
    /// type holds only nulls. The Init and ToArray loops of CMD_S_StatusPlay call methods on each
    /// slot. A count of zero gives an empty array.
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
    /// CmdHuapai.CMD_HuCardItem plus the card each wild card stands for.
    /// </summary>
    public class CMD_HuCardItem : StructBase
    {
        /// <summary>
        /// Each int in these arrays occupies one byte on the wire. Init reads HU_WEAVE (or YA_KOU)
        /// bytes and widens them with ToInts, and ToArray converts back with ToBytes.
        /// </summary>
        public int[] cbWeaveKind = new int[CmdHuapai.HU_WEAVE];
        public int[] cbCenterCard = new int[CmdHuapai.HU_WEAVE];
        public int[] cbHuaCardCount = new int[CmdHuapai.HU_WEAVE];
        public int[] cbYaKou = new int[CmdHuapai.YA_KOU];
        public byte cbGoldCard;
        public byte cbHuPoint;
        public byte cbHuScore;
        public byte[] cbLZReplace = new byte[LAI_ZI_COUNT];

        /// <summary>
        /// The base hu item's size plus LAI_ZI_COUNT replacement bytes, so with LAI_ZI_COUNT 2 it
        /// is two bytes more than CmdHuapai.CMD_HuCardItem.Size. Enclosing structs slice exactly
        /// this many bytes before calling Init, so it must equal what Init consumes.
        /// </summary>
        public static int Size
        {
            get { return CmdHuapai.CMD_HuCardItem.Size + LAI_ZI_COUNT; }
        }

        /// <summary>
        /// Fields are read in exactly the order ToArray writes them. Init, ToArray and Size must
        /// change together, or every later field of an enclosing struct is read from the wrong
        /// offset.
        /// </summary>
        public override void Init(byte[] data)
        {
            base.Init(data);
            cbWeaveKind = CmdHuapai.ToInts(ReadBytes(CmdHuapai.HU_WEAVE));
            cbCenterCard = CmdHuapai.ToInts(ReadBytes(CmdHuapai.HU_WEAVE));
            cbHuaCardCount = CmdHuapai.ToInts(ReadBytes(CmdHuapai.HU_WEAVE));
            cbYaKou = CmdHuapai.ToInts(ReadBytes(CmdHuapai.YA_KOU));
            cbGoldCard = ReadByte();
            cbHuPoint = ReadByte();
            cbHuScore = ReadByte();
            // The replacement bytes come last, after the three single-byte scores. Everything
            // before them keeps the base item's order.
            cbLZReplace = ReadBytes(LAI_ZI_COUNT);
        }

        /// <summary>
        /// Mirrors Init field for field. Each int array is narrowed with ToBytes and written at its
        /// fixed count.
        /// </summary>
        public override byte[] ToArray()
        {
            WriteBytes(CmdHuapai.ToBytes(cbWeaveKind), CmdHuapai.HU_WEAVE);
            WriteBytes(CmdHuapai.ToBytes(cbCenterCard), CmdHuapai.HU_WEAVE);
            WriteBytes(CmdHuapai.ToBytes(cbHuaCardCount), CmdHuapai.HU_WEAVE);
            WriteBytes(CmdHuapai.ToBytes(cbYaKou), CmdHuapai.YA_KOU);
            WriteByte(cbGoldCard);
            WriteByte(cbHuPoint);
            WriteByte(cbHuScore);
            WriteBytes(cbLZReplace, LAI_ZI_COUNT);
            return base.ToArray();
        }
    }

    /// <summary>
    /// Adds nothing, so its layout and its static Size are those of CmdHuapai.CMD_WeaveItem.
    /// </summary>
    public class CMD_WeaveItem : CmdHuapai.CMD_WeaveItem { }

    //空闲状态（场景）
    public class CMD_S_StatusFree : CmdHuapai.CMD_S_StatusFree { }

    //藏牌状态（场景）：cbLReplace 癞子替换，bTuoGuan 各座托管
    public class CMD_S_StatusCang : StructBase
    {
        public long lCellScore;
        public ushort wBankerUser;
        public byte cbLeftCardCount;
        public ushort wFirstCurrentUser;
        public byte cbFirstCurrentAction;
        public byte[] cbCardData = new byte[CmdHuapai.MaxCount];
        public int[] bSiCangIndex = new int[CmdHuapai.MAX_INDEX];
        public int[] bWuCangIndex = new int[CmdHuapai.MAX_INDEX];
        /// <summary>
        /// Created up front so that ToArray on a new, never-initialised instance still has an item
        /// to serialise.
        /// </summary>
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();
        public byte[] cbLReplace = new byte[LAI_ZI_COUNT];
        public byte[] bTuoGuan = new byte[CmdHuapai.GAME_PLAYER];

        public static int Size
        {
            get
            {
                // 8+2+1+2+1 = 14 bytes for lCellScore, wBankerUser, cbLeftCardCount,
                // wFirstCurrentUser and cbFirstCurrentAction. Then come the hand, one byte per
                // index in each of the two cang arrays, the hu item, LAI_ZI_COUNT replacement
                // bytes and one tuo-guan byte per seat.
                return 8 + 2 + 1 + 2 + 1 + CmdHuapai.MaxCount + 2 * CmdHuapai.MAX_INDEX + CMD_HuCardItem.Size
                    + LAI_ZI_COUNT + CmdHuapai.GAME_PLAYER;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            lCellScore = ReadLongLong();
            wBankerUser = ReadWord();
            cbLeftCardCount = ReadByte();
            wFirstCurrentUser = ReadWord();
            cbFirstCurrentAction = ReadByte();
            cbCardData = ReadBytes(CmdHuapai.MaxCount);
            bSiCangIndex = CmdHuapai.ToInts(ReadBytes(CmdHuapai.MAX_INDEX));
            bWuCangIndex = CmdHuapai.ToInts(ReadBytes(CmdHuapai.MAX_INDEX));
            // A new item is handed exactly CMD_HuCardItem.Size bytes. Its own Init therefore
            // starts at its first field, and the reads that follow here continue at cbLReplace.
            HuCardItem = new CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
            // Separate from HuCardItem.cbLZReplace and placed after the whole hu item; both are
            // LAI_ZI_COUNT bytes long.
            cbLReplace = ReadBytes(LAI_ZI_COUNT);
            // One byte per seat, GAME_PLAYER in all.
            bTuoGuan = ReadBytes(CmdHuapai.GAME_PLAYER);
        }

        public override byte[] ToArray()
        {
            WriteLongLong(lCellScore);
            WriteWord(wBankerUser);
            WriteByte(cbLeftCardCount);
            WriteWord(wFirstCurrentUser);
            WriteByte(cbFirstCurrentAction);
            WriteBytes(cbCardData, CmdHuapai.MaxCount);
            WriteBytes(CmdHuapai.ToBytes(bSiCangIndex), CmdHuapai.MAX_INDEX);
            WriteBytes(CmdHuapai.ToBytes(bWuCangIndex), CmdHuapai.MAX_INDEX);
            // The hu item is serialised on its own and written as one block of exactly its Size.
            // This keeps the fields after it aligned with Init.
            WriteBytes(HuCardItem.ToArray(), CMD_HuCardItem.Size);
            WriteBytes(cbLReplace, LAI_ZI_COUNT);
            WriteBytes(bTuoGuan, CmdHuapai.GAME_PLAYER);
            return base.ToArray();
        }
    }

    //游戏状态（场景）：弃牌每座 34 张，组合每座 8 个，bTuoGuan 各座托管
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
        public byte[] cbCardData = new byte[CmdHuapai.MaxCount];
        public int[] bSiCangIndex = new int[CmdHuapai.MAX_INDEX];
        public int[] bWuCangIndex = new int[CmdHuapai.MAX_INDEX];
        public byte[] cbDiscardCard = new byte[CmdHuapai.GAME_PLAYER * CmdHuapai.DISCARD_PER_CHAIR];
        /// <summary>
        /// Filled with non-null items from the start, so ToArray works on a fresh instance.
        /// </summary>
        public CMD_WeaveItem[] WeaveItemArray = NewWeaveItems(CmdHuapai.GAME_PLAYER * CmdHuapai.WEAVE_PER_CHAIR);
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();
        public byte[] bTuoGuan = new byte[CmdHuapai.GAME_PLAYER];

        public static int Size
        {
            get
            {
                // 8+2+1+2+1+1+2+1 = 18 bytes of scalars come first. Then the hand, one byte per
                // index in each of the two cang arrays, DISCARD_PER_CHAIR discard bytes per seat,
                // WEAVE_PER_CHAIR weave items per seat, the hu item and one tuo-guan byte per
                // seat.
                return 8 + 2 + 1 + 2 + 1 + 1 + 2 + 1 + CmdHuapai.MaxCount + 2 * CmdHuapai.MAX_INDEX
                    + CmdHuapai.GAME_PLAYER * CmdHuapai.DISCARD_PER_CHAIR
                    + CmdHuapai.GAME_PLAYER * CmdHuapai.WEAVE_PER_CHAIR * CMD_WeaveItem.Size
                    + CMD_HuCardItem.Size + CmdHuapai.GAME_PLAYER;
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
            cbCardData = ReadBytes(CmdHuapai.MaxCount);
            bSiCangIndex = CmdHuapai.ToInts(ReadBytes(CmdHuapai.MAX_INDEX));
            bWuCangIndex = CmdHuapai.ToInts(ReadBytes(CmdHuapai.MAX_INDEX));
            // Discards of all seats arrive as one flat block of GAME_PLAYER * DISCARD_PER_CHAIR
            // bytes.
            cbDiscardCard = ReadBytes(CmdHuapai.GAME_PLAYER * CmdHuapai.DISCARD_PER_CHAIR);
            // Rebuilt at the fixed count so the loop below can call Init on every slot. Each item
            // gets exactly CMD_WeaveItem.Size bytes.
            WeaveItemArray = NewWeaveItems(CmdHuapai.GAME_PLAYER * CmdHuapai.WEAVE_PER_CHAIR);
            for (int i = 0; i < WeaveItemArray.Length; i++)
            {
                WeaveItemArray[i].Init(ReadBytes(CMD_WeaveItem.Size));
            }
            HuCardItem = new CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
            bTuoGuan = ReadBytes(CmdHuapai.GAME_PLAYER);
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
            WriteBytes(cbCardData, CmdHuapai.MaxCount);
            WriteBytes(CmdHuapai.ToBytes(bSiCangIndex), CmdHuapai.MAX_INDEX);
            WriteBytes(CmdHuapai.ToBytes(bWuCangIndex), CmdHuapai.MAX_INDEX);
            WriteBytes(cbDiscardCard, CmdHuapai.GAME_PLAYER * CmdHuapai.DISCARD_PER_CHAIR);
            // The loop runs to the fixed count rather than WeaveItemArray.Length. The array
            // therefore needs at least GAME_PLAYER * WEAVE_PER_CHAIR non-null items before
            // ToArray, and any items beyond that are not written.
            for (int i = 0; i < CmdHuapai.GAME_PLAYER * CmdHuapai.WEAVE_PER_CHAIR; i++)
            {
                WriteBytes(WeaveItemArray[i].ToArray(), CMD_WeaveItem.Size);
            }
            WriteBytes(HuCardItem.ToArray(), CMD_HuCardItem.Size);
            WriteBytes(bTuoGuan, CmdHuapai.GAME_PLAYER);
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
        public byte[] cbCardData = new byte[CmdHuapai.MaxCount];
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();

        public static int Size
        {
            // 2+2+1+8 = 13 bytes of scalars, then the hand and the hu item. Here lCellScore
            // follows the two user words, unlike the scene structs, where it leads.
            get { return 2 + 2 + 1 + 8 + CmdHuapai.MaxCount + CMD_HuCardItem.Size; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wBankerUser = ReadWord();
            wFirstCurrentUser = ReadWord();
            cbFirstCurrentAction = ReadByte();
            lCellScore = ReadLongLong();
            cbCardData = ReadBytes(CmdHuapai.MaxCount);
            HuCardItem = new CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
        }

        public override byte[] ToArray()
        {
            WriteWord(wBankerUser);
            WriteWord(wFirstCurrentUser);
            WriteByte(cbFirstCurrentAction);
            WriteLongLong(lCellScore);
            WriteBytes(cbCardData, CmdHuapai.MaxCount);
            WriteBytes(HuCardItem.ToArray(), CMD_HuCardItem.Size);
            return base.ToArray();
        }
    }

    //开始游戏 (99)
    public class CMD_S_GameStartPlay : CmdHuapai.CMD_S_GameStartPlay { }

    //首轮藏牌发牌 (112)
    public class CMD_S_SendCangCard : CmdHuapai.CMD_S_SendCangCard { }

    //发牌 (102)
    public class CMD_S_SendCard : StructBase
    {
        public ushort wCurrentUser;
        public byte cbSendCount;
        public byte[] cbCardData = new byte[CmdHuapai.SEND_COUNT];
        public byte cbActionMask;
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();

        public static int Size
        {
            // The card block has a fixed length of SEND_COUNT bytes whatever cbSendCount holds, so
            // the packet size never depends on that count.
            get { return 2 + 1 + CmdHuapai.SEND_COUNT + 1 + CMD_HuCardItem.Size; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wCurrentUser = ReadWord();
            cbSendCount = ReadByte();
            // Always reads SEND_COUNT bytes, even when cbSendCount is smaller.
            cbCardData = ReadBytes(CmdHuapai.SEND_COUNT);
            cbActionMask = ReadByte();
            HuCardItem = new CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
        }

        public override byte[] ToArray()
        {
            WriteWord(wCurrentUser);
            WriteByte(cbSendCount);
            WriteBytes(cbCardData, CmdHuapai.SEND_COUNT);
            WriteByte(cbActionMask);
            WriteBytes(HuCardItem.ToArray(), CMD_HuCardItem.Size);
            return base.ToArray();
        }
    }

    //出牌 (101)
    public class CMD_S_OutCard : CmdHuapai.CMD_S_OutCard { }

    //操作提示 (103)
    public class CMD_S_OperateNotify : StructBase
    {
        public ushort wResumeUser;
        public byte cbActionMask;
        public byte cbActionCard;
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();

        public static int Size
        {
            // 2+1+1 = 4 bytes (resume user, mask, card) ahead of the hu item.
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
    public class CMD_S_OperateResult : CmdHuapai.CMD_S_OperateResult { }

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
            // 2+1+1+2+1 = 7 bytes ahead of the hu item: operate user, code, card, current user and
            // current action.
            get { return 2 + 1 + 1 + 2 + 1 + CMD_HuCardItem.Size; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wOperateUser = ReadWord();
            cbOperateCode = ReadByte();
            cbOperateCard = ReadByte();
            wCurrentUser = ReadWord();
            // Read before the hu item, so the item follows at byte offset 7 of the payload.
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
        public long[] lGameScore = new long[CmdHuapai.GAME_PLAYER];
        public long lTax;
        public ushort wWinner;
        public ushort wProvideUser;
        public ushort wChiHuUserCount;
        public byte cbChiHuCard;
        public byte bGoldCard;
        public bool bIsQuit;
        public int lHuPoint;
        public byte[] cbCardCount = new byte[CmdHuapai.GAME_PLAYER];
        public byte[] cbCardData = new byte[CmdHuapai.GAME_PLAYER * CmdHuapai.MaxCount];
        public byte[] cbHuaHandCount = new byte[CmdHuapai.GAME_PLAYER];
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();

        public static int Size
        {
            get
            {
                // 8 bytes per seat score, then 8 for tax, 2+2+2 for the three words, 1+1+1 for the
                // two bytes and the boolean, and 4 for lHuPoint, which makes 21. After that come
                // per-seat card counts, all hands at MaxCount bytes each, per-seat hua counts and
                // the hu item.
                return 8 * CmdHuapai.GAME_PLAYER + 8 + 2 + 2 + 2 + 1 + 1 + 1 + 4 + CmdHuapai.GAME_PLAYER
                    + CmdHuapai.GAME_PLAYER * CmdHuapai.MaxCount + CmdHuapai.GAME_PLAYER + CMD_HuCardItem.Size;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            // Allocated fresh so the loop fills exactly GAME_PLAYER scores, whatever array the
            // field held before.
            lGameScore = new long[CmdHuapai.GAME_PLAYER];
            for (int i = 0; i < CmdHuapai.GAME_PLAYER; i++)
            {
                lGameScore[i] = ReadLongLong();
            }
            lTax = ReadLongLong();
            wWinner = ReadWord();
            wProvideUser = ReadWord();
            wChiHuUserCount = ReadWord();
            cbChiHuCard = ReadByte();
            bGoldCard = ReadByte();
            // The boolean is counted as one byte in Size.
            bIsQuit = ReadBoolean();
            // lHuPoint is an int and is read with ReadLong, which takes the 4 bytes Size counts
            // for it. The 64-bit fields use ReadLongLong.
            lHuPoint = ReadLong();
            cbCardCount = ReadBytes(CmdHuapai.GAME_PLAYER);
            cbCardData = ReadBytes(CmdHuapai.GAME_PLAYER * CmdHuapai.MaxCount);
            cbHuaHandCount = ReadBytes(CmdHuapai.GAME_PLAYER);
            HuCardItem = new CMD_HuCardItem();
            HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
        }

        public override byte[] ToArray()
        {
            // ToArray indexes lGameScore up to GAME_PLAYER, so a caller that replaces the array
            // must give it at least that many entries.
            for (int i = 0; i < CmdHuapai.GAME_PLAYER; i++)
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
            WriteBytes(cbCardCount, CmdHuapai.GAME_PLAYER);
            // All seats' hands go out as one block of GAME_PLAYER * MaxCount bytes, matching Init.
            WriteBytes(cbCardData, CmdHuapai.GAME_PLAYER * CmdHuapai.MaxCount);
            WriteBytes(cbHuaHandCount, CmdHuapai.GAME_PLAYER);
            WriteBytes(HuCardItem.ToArray(), CMD_HuCardItem.Size);
            return base.ToArray();
        }
    }

    //托管 (130)：wChairID 为被托管的座位
    public class CMD_S_TUO_GUAN : StructBase
    {
        public ushort wChairID;
        public byte bTuoGuan;

        public static int Size
        {
            // A 2-byte chair word followed by a 1-byte flag.
            get { return 3; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            wChairID = ReadWord();
            bTuoGuan = ReadByte();
        }

        public override byte[] ToArray()
        {
            WriteWord(wChairID);
            WriteByte(bTuoGuan);
            return base.ToArray();
        }
    }

    //出牌 (C→S 400/1)
    public class CMD_C_OutCard : CmdHuapai.CMD_C_OutCard { }

    //藏牌 (C→S 400/2)：cbLZReplace 255 为不替换（GameConstants.DELETE_LaiZi）
    public class CMD_C_CangCard : StructBase
    {
        /// <summary>
        /// These int fields travel as single bytes. Init reads them back as 0 to 255, and ToArray
        /// casts each to byte.
        /// </summary>
        public int cbOperateCode;
        public int cbOperateCard;
        public byte bFourToFive;
        public int cbLaiZiCount;
        public int cbLZReplace;

        public static int Size
        {
            // Five single-byte fields in the order Init reads them. This is the same layout as
            // CMD_C_OperateCard.
            get { return 5; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            cbOperateCode = ReadByte();
            cbOperateCard = ReadByte();
            // bFourToFive is already a byte, so it needs no cast in either direction.
            bFourToFive = ReadByte();
            cbLaiZiCount = ReadByte();
            cbLZReplace = ReadByte();
        }

        public override byte[] ToArray()
        {
            // In C#'s default unchecked context the byte cast keeps only the low 8 bits. For
            // example, an operate code of 257 goes out as 1.
            WriteByte((byte)cbOperateCode);
            WriteByte((byte)cbOperateCard);
            WriteByte(bFourToFive);
            WriteByte((byte)cbLaiZiCount);
            // The int value is narrowed here, so any value from 0 to 255 survives the round trip
            // through Init unchanged.
            WriteByte((byte)cbLZReplace);
            return base.ToArray();
        }
    }

    //操作 (C→S 400/3)：cbLZReplace 255 为不替换
    public class CMD_C_OperateCard : StructBase
    {
        /// <summary>
        /// Same five-byte layout and read/write order as CMD_C_CangCard. The two are separate
        /// types, so a layout change has to be made in both.
        /// </summary>
        public int cbOperateCode;
        public int cbOperateCard;
        public byte bFourToFive;
        public int cbLaiZiCount;
        public int cbLZReplace;

        public static int Size
        {
            // One byte each for code, card, bFourToFive, cbLaiZiCount and cbLZReplace.
            get { return 5; }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            // Each byte widens into an int field, so values after Init always lie between 0 and
            // 255.
            cbOperateCode = ReadByte();
            cbOperateCard = ReadByte();
            bFourToFive = ReadByte();
            cbLaiZiCount = ReadByte();
            cbLZReplace = ReadByte();
        }

        public override byte[] ToArray()
        {
            // As in CMD_C_CangCard, each int is cast to byte and loses any bits above the low
            // eight. A value of 256 is sent as 0.
            WriteByte((byte)cbOperateCode);
            WriteByte((byte)cbOperateCard);
            WriteByte(bFourToFive);
            WriteByte((byte)cbLaiZiCount);
            // The replacement goes last, after cbLaiZiCount, matching the read order in Init.
            WriteByte((byte)cbLZReplace);
            return base.ToArray();
        }
    }
}
