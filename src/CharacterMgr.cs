/*
 * Keeps every character, whether maid or man and player-owned or NPC, as a Maid component on its
 * own GameObject. Each one sits in one of four stock lists and can also be placed in fixed-size
 * active slot arrays. Init must run first, because it builds the hierarchy the other methods
 * reparent into: Character holds Active, which holds AllOffset where active characters live, and
 * Stock, which holds one parent per stock list. AddStock creates characters under a stock parent,
 * SetActive moves them under AllOffset into a slot, and Deactivate moves them back. The class also
 * derives body-shape position offsets, reads and writes .maid and .preset files under
 * persistentDataPath, and serializes the stock lists to a save stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using UnityEngine;

/// <summary>
/// キャラマネージャー。
/// 切り替え始まり←非アクティブ中のメイドストック←アクティブスロットにい中のメイドたち→解除←
/// のオブジェクト管理をして、キャラストックとアクティブスロットのキャラを見れるようにする
/// アクティブスロットにはすでに使用中のメイドが入るので、ストックからアクチブスロットに入れ替わるときには
/// ごっそりGameObject構成が変わることに注意
/// </summary>
public class CharacterMgr : MonoBehaviour
{
    // キャラクタの最大ストック数
    public const int MaidStockMax = 200;   // メイド
    /// <summary>
    /// Length of the maid slot arrays; GetMaidCount returns this length, not the number of occupied
    /// slots.
    /// </summary>
    public const int ActiveMaidSlotCount = 18;
    /// <summary>
    /// Number of NPC maids LoadDefault adds and the number of NPC stock entries ActivateNpc scans,
    /// so at most this many NPC maids can be handed out by ActivateNpc at once; the NPC stock must
    /// already hold at least this many entries or ActivateNpc's indexing throws.
    /// </summary>
    public const int NpcMaidCreateCount = 3;      // 3人のSubメイド対応

    // 男
    public const int ActiveManSloatCount = 6;

    // NPCデータロード用
    public static Dictionary<string, NpcData> npcDatas { get; private set; }
    /// <summary>
    /// One CSV row describing an NPC, either a maid given by a preset file or a man given by a menu
    /// file; Apply resets a character and loads whichever of the two is set.
    /// </summary>
    public class NpcData
    {
        public readonly string uniqueName;
        public readonly string firstName;
        public readonly string lastName;
        public readonly string presetFileName;
        public readonly string menuFileName;

        /// <summary>
        /// True when the named preset is not found through GameUty.FileSystem, so Apply loads it
        /// from Unity Resources instead; it stays false when the preset cell is empty.
        /// </summary>
        private bool isResourcesLoad;

        /// <summary>
        /// Reads columns 0 to 4 of row lineY, incrementing x after each read, so the statement
        /// order fixes the column order: unique name, last name, first name, preset, menu. The last
        /// name comes before the first name.
        /// </summary>
        public NpcData(CsvParser csv, int lineY)
        {
            int x = 0;
            uniqueName = csv.GetCellAsString(x++, lineY);
            lastName = csv.GetCellAsString(x++, lineY);
            firstName = csv.GetCellAsString(x++, lineY);

            // Directory and extension are stripped, so a cell such as "dir/a.preset" is stored as
            // "a"; the file check here and Apply both append ".preset" again.
            presetFileName = Path.GetFileNameWithoutExtension(csv.GetCellAsString(x++, lineY));
            if (!string.IsNullOrEmpty(presetFileName))
            {
                // リソースからのロード判定
                isResourcesLoad = !GameUty.FileSystem.IsExistentFile(presetFileName + ".preset");
            }

            // Stripped the same way and then given ".menu", so a cell "m.txt" becomes "m.menu"; an
            // empty cell stays empty and counts as unset in the assertion below and in Apply.
            menuFileName = Path.GetFileNameWithoutExtension(csv.GetCellAsString(x++, lineY));
            if (!string.IsNullOrEmpty(menuFileName))
            {
                menuFileName += ".menu";
            }

            // Asserts that at most one of the two file names is set; a row with neither passes the
            // check.
            NDebug.Assert(!(!string.IsNullOrEmpty(presetFileName) && !string.IsNullOrEmpty(menuFileName)), "プリセットとメニューファイル両方が指定されています");
        }

        /// <summary>
        /// Returns with no change when maid is null or GameMain has no CharacterMgr yet;
        /// onlyPartsLoad is not read anywhere in the body.
        /// </summary>
        public void Apply(Maid maid, bool onlyPartsLoad = false)
        {
            if (maid == null || GameMain.Instance.CharacterMgr == null)
            {
                return;
            }
            var chara_mgr = GameMain.Instance.CharacterMgr;

            // プロパティを全部リセット
            maid.ResetAll();

            // Maids (boMAN false) take the preset path and men take the menu path, and each branch
            // asserts that the other kind of file name is empty. Both paths start from the state
            // ResetAll left.
            if (!maid.boMAN)
            {
                NDebug.Assert(string.IsNullOrEmpty(this.menuFileName), "メイドに対して男用のNPCデータを適用しようとしています");

                // プリセットからプロパティを読み込み
                if (isResourcesLoad)
                {
                    // ゲームリソース経由の場合はResourcesから
                    chara_mgr.PresetSet(maid, chara_mgr.PresetLoadFromResources(this.presetFileName));
                }
                else
                {
                    // Reads the whole preset into memory and parses it with the BinaryReader
                    // overload of PresetLoad before PresetSet applies it; when the file cannot be
                    // opened or is not valid, nothing is applied and the maid keeps her reset
                    // state.
                    byte[] data = null;
                    using (AFileBase fileBase = GameUty.FileOpen(this.presetFileName + ".preset", null))
                    {
                        if (fileBase != null && fileBase.IsValid())
                        {
                            data = fileBase.ReadAll();
                            using (BinaryReader reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
                            {
                                chara_mgr.PresetSet(maid, chara_mgr.PresetLoad(reader, presetFileName));
                            }
                        }
                    }
                }
            }
            else
            {
                NDebug.Assert(string.IsNullOrEmpty(this.presetFileName), "男に対してメイド用のNPCデータを適用しようとしています");
                // A man's whole look comes from the single menu file; no preset parsing happens on
                // this path.
                maid.SetUpModel(this.menuFileName);
            }
        }
    }

    static bool m_bEditMode = false;
    /// <summary>
    /// Static, so the flag is shared by all instances rather than stored per manager.
    /// </summary>
    public static bool EditModeLookHaveItem
    {
        get { return m_bEditMode; }
        set { m_bEditMode = value; }
    }

    /// <summary>
    /// Coefficients read by GetOffsetMaid and GetOffsetMan. Each pair has a Greater vector used
    /// when a body prop is 50 or above and a Less vector used below 50. The vecOffs fields feed a
    /// character's own offset and the vecHarem fields feed the shared AllOffset height.
    /// </summary>
    public class CharaPer
    {
        public Vector3 vecOffsDouParGreater;
        public Vector3 vecOffsDouParLess;
        public Vector3 vecOffsShinChoGreater;
        public Vector3 vecOffsShinChoLess;
        public Vector3 vecOffsMuneLGreater;
        public Vector3 vecOffsMuneLLess;
        public Vector3 vecHaremDouPerGreater;
        public Vector3 vecHaremDouPerLess;
        public Vector3 vecHaremShinChoGreater;
        public Vector3 vecHaremShinChoLess;
        public Vector3 vecHaremMuneLGreater;
        public Vector3 vecHaremMuneLLess;

        /// <summary>
        /// MemberwiseClone gives a fully independent copy here because every field is a Vector3
        /// value type, so the offset methods can scale the clone without touching the caller's
        /// instance.
        /// </summary>
        public CharaPer Clone()
        {
            return (CharaPer)MemberwiseClone();
        }
    }

    /// <summary>
    /// Coefficients for the vector SetManOffsetPos writes to body0.vecChinkoOffset: a common base,
    /// an additive amend term, and Greater/Less pairs for the DouPer and height props.
    /// </summary>
    public class PenisPer
    {
        public Vector3 vecPenisCommonBase;
        public Vector3 vecPenisAmend;
        public Vector3 vecPenisDouPerGreater;
        public Vector3 vecPenisDouPerLess;
        public Vector3 vecPenisShinchoGreater;
        public Vector3 vecPenisShinchoLess;

        /// <summary>
        /// Fields are all Vector3 values, so the clone shares nothing with the original.
        /// </summary>
        public PenisPer Clone()
        {
            return (PenisPer)MemberwiseClone();
        }
    }

    /// <summary>
    /// 全体位置調整
    /// </summary>
    GameObject m_goCharacter;
    /// <summary>
    /// アクティブのキャラを孫に持つ全体用のGameObject
    /// </summary>
    GameObject m_goActive;
    /// <summary>
    /// アクティブキャラ用のオフセット位置調整
    /// </summary>
    GameObject m_goAllOffset;
    /// <summary>
    /// 退避/非アクティブ中のメイド群(GameObj)
    /// </summary>
    GameObject m_goStock;
    /// <summary>
    /// One parent per stock list. AddStock creates characters under them, and Deactivate returns
    /// characters to them, choosing by the man flag and the character's boNPC.
    /// </summary>
    GameObject m_goStockMaid;
    GameObject m_goStockNpcMaid;
    GameObject m_goStockMan;
    GameObject m_goStockNpcMan;
    /// <summary>
    /// キャッシュオブジェクトの親
    /// </summary>
    GameObject m_goChaches;
    /// <summary>
    /// 外部からメイドをロード時に出来たキャッシュオブジェクト
    /// </summary>
    Dictionary<string, GameObject> m_dicCaches = new Dictionary<string, GameObject>();
    /// <summary>
    /// メイドのストック保持用
    /// </summary>
    List<Maid> m_listStockMaid = new List<Maid>();
    /// <summary>
    /// NPC maid stock; LoadDefault fills it and ActivateNpc scans its first NpcMaidCreateCount
    /// entries. Serialize does not write it.
    /// </summary>
    List<Maid> m_listStockNpcMaid = new List<Maid>();
    /// <summary>
    /// 男ののストック保持用
    /// </summary>
    List<Maid> m_listStockMan = new List<Maid>();
    /// <summary>
    /// NPC man stock; it has no index-based banish path and is not written by Serialize.
    /// </summary>
    List<Maid> m_listStockNpcMan = new List<Maid>();
    /// <summary>
    /// 現在有効になって使用できるキャラ達
    /// </summary>
    Maid[] m_gcActiveMaid = new Maid[ActiveMaidSlotCount];
    /// <summary>
    /// Parallel to m_gcActiveMaid: slot i holds that character's GameObject, or null when the slot
    /// is empty. SetActive, Deactivate and SwapActiveSlot update both arrays together.
    /// </summary>
    GameObject[] m_objActiveMaid = new GameObject[ActiveMaidSlotCount];
    /// <summary>
    /// Man slot arrays, kept paired by the same rule as the maid arrays.
    /// </summary>
    Maid[] m_gcActiveMan = new Maid[ActiveManSloatCount];
    GameObject[] m_objActiveMan = new GameObject[ActiveManSloatCount];

    /// <summary>
    /// キャラクター全体のGameObject
    /// </summary>
    public GameObject CharacterAll
    {
        get { return m_goCharacter; }
    }

    /// <summary>
    /// Returns null both for an index at or beyond the slot count and for an empty slot; a negative
    /// index is not checked and throws.
    /// </summary>
    public Maid GetMaid(int nMaidNo)
    {
        if (m_gcActiveMaid.Length <= nMaidNo)
        {
            return null;
        }
        return m_gcActiveMaid[nMaidNo];
    }
    /// <summary>
    /// Always 18 regardless of occupancy, so callers loop over it and skip null slots.
    /// </summary>
    public int GetMaidCount()
    {
        return m_gcActiveMaid.Length;
    }
	/// <summary>
	/// 男参照取得
	/// </summary>
    public Maid GetMan(int nManNo)
    {
        // Same bounds handling as GetMaid, applied to the man slots.
        if (m_gcActiveMan.Length <= nManNo)
        {
            return null;
        }
        return m_gcActiveMan[nManNo];
    }
    public int GetManCount()
    {
        return m_gcActiveMan.Length;
    }
    /// <summary>
    /// メイドストックリスト取得
    /// </summary>
    public List<Maid> GetStockMaidList()
    {
        // Returns the live list itself, so adding or removing through it bypasses AddStock and
        // BanishmentMaid and their GameObject handling.
        return m_listStockMaid;
    }
    /// <summary>
    /// メイドストック取得
    /// </summary>
    public Maid GetStockMaid(int nStockNo)
    {
        // Indexes the list directly, so an out-of-range number throws ArgumentOutOfRangeException;
        // the three getters below behave the same for their lists.
        return m_listStockMaid[nStockNo];
    }
    /// <summary>
    /// Npcメイドストック取得
    /// </summary>
    public Maid GetStockNpcMaid(int nStockNo)
    {
        return m_listStockNpcMaid[nStockNo];
    }
    /// <summary>
    /// 男ストック取得
    /// </summary>
    public Maid GetStockMan(int nStockNo)
    {
        return m_listStockMan[nStockNo];
    }
    /// <summary>
    /// 男Npcストック取得
    /// </summary>
    public Maid GetStockNpcMan(int nStockNo)
    {
        return m_listStockNpcMan[nStockNo];
    }
    /// <summary>
    /// メイドストック数
    /// </summary>
    public int GetStockMaidCount()
    {
        // Counts only the player maid stock. Deserialize's while loop depends on this count
        // shrinking each time BanishmentMaid removes an entry.
        return m_listStockMaid.Count;
    }
    public int GetStockManCount()
    {
        return m_listStockMan.Count;
    }

    /// <summary>
    /// Awake calls this on every instance; because npcDatas is static, the null check makes any
    /// call after the table exists return immediately.
    /// </summary>
    public static void CreateNpcData()
    {
        if (npcDatas != null) { return; }
        
    }

    /// <summary>
    /// AddComonentで呼び出されます
    /// </summary>
    void Awake()
    {
        CreateNpcData();
    }
    void Start()
    {
    }
    /// <summary>
    /// 破棄時、ストックメイド全部破棄
    /// </summary>
    public void OnDestroy()
    {
        // Each DestroyImmediate call receives a Maid component, so it removes that component from
        // its GameObject; each list is then emptied. The slot arrays are left as they are.
        foreach (Maid maid in m_listStockNpcMan)
        {
            DestroyImmediate(maid);
        }
        m_listStockNpcMan.Clear();
        foreach (Maid maid in m_listStockMan)
        {
            DestroyImmediate(maid);
        }
        m_listStockMan.Clear();
        foreach (Maid maid in m_listStockNpcMaid)
        {
            DestroyImmediate(maid);
        }
        m_listStockNpcMaid.Clear();
        foreach (Maid maid in m_listStockMaid)
        {
            DestroyImmediate(maid);
        }
        m_listStockMaid.Clear();
    }
    /// <summary>
    /// キャラマネージャー作成
    /// </summary>
    public void Init(GameMain f_gcGameMain)
    {
        // Must run before AddStock, SetActive, AddCacheObject or any position setter, since all of
        // them dereference the GameObjects created here.
        BoneMorph.Init();

        m_goCharacter = new GameObject("Character");
        // Character is parented to GameMain, Active and Stock to Character, and AllOffset to
        // Active. An active character's pose therefore composes Active's transform, then
        // AllOffset's, then its own; SetCharaAllPos moves Active and CharaAllOfsetPos moves
        // AllOffset.
        m_goCharacter.transform.parent = f_gcGameMain.transform;

        m_goActive = new GameObject("Active");
        m_goActive.transform.parent = m_goCharacter.transform;

        m_goAllOffset = new GameObject("AllOffset");
        m_goAllOffset.transform.parent = m_goActive.transform;

        m_goStock = new GameObject("Stock");
        m_goStock.transform.parent = m_goCharacter.transform;

        m_goStockMaid = new GameObject("Maid");
        // SetParent with false keeps the child's local position, rotation and scale as they are
        // rather than preserving its world pose.
        m_goStockMaid.transform.SetParent(m_goStock.transform, false);

        m_goStockNpcMaid = new GameObject("NpcMaid");
        m_goStockNpcMaid.transform.SetParent(m_goStock.transform, false);

        m_goStockMan = new GameObject("Man");
        m_goStockMan.transform.SetParent(m_goStock.transform, false);

        m_goStockNpcMan = new GameObject("NpcMan");
        m_goStockNpcMan.transform.SetParent(m_goStock.transform, false);

        // _Cachesゲームオブジェクト
        m_goChaches = new GameObject("_Caches");
        // Cached objects sit under this node, so they follow the Character root's transform.
        m_goChaches.transform.SetParent(m_goCharacter.transform, false);
    }
    /// <summary>
    /// キャッシュオブジェクト取得
    /// </summary>
    public bool TryGetCacheObject(string f_key, out GameObject f_outObj)
    {
        // When the key is absent this returns false and f_outObj is null.
        return m_dicCaches.TryGetValue(f_key, out f_outObj);
    }
    /// <summary>
    /// キャッシュオブジェクト登録
    /// </summary>
    public void AddCacheObject(string f_key, GameObject f_obj)
    {
        // Reparents the object under _Caches, keeping its local transform. Assigning through the
        // indexer replaces any earlier entry for the same key, and the earlier GameObject stays
        // under _Caches with no dictionary entry pointing to it.
        f_obj.transform.SetParent(m_goChaches.transform, false);
        m_dicCaches[f_key] = f_obj;
    }
    /// <summary>
    /// メイドストックを増やす
    /// </summary>
    public Maid AddStockMaid()
    {
        // The four public adders only choose the flags passed to AddStock: (false,false) for a
        // maid, (false,true) for an NPC maid, (true,true) for an NPC man and (true,false) for a
        // man.
        return this.AddStock(false, false);
    }
    /// <summary>
    /// NPCメイドストックを増やす
    /// </summary>
    public Maid AddStockNpcMaid()
    {
        return this.AddStock(false, true);
    }
    /// <summary>
    /// NPC男ストック増やす
    /// </summary>
    public Maid AddStockNpcMan()
    {
        return this.AddStock(true, true);
    }
    public Maid AddStockMan()
    {
        return this.AddStock(true, false);
    }
    /// <summary>
    /// ストックを増やす用 ここに内部実装
    /// </summary>
    private Maid AddStock(bool f_bMan, bool f_bNpc)
    {
        // Builds a named GameObject under the matching stock parent and then adds the Maid
        // component. The same two flags pick the name, the parent and the list, so this mapping
        // has to stay in step with the one Deactivate uses.
        GameObject goStock = new GameObject();
        goStock.name = (f_bMan ? ((f_bNpc) ? "StockNpcMan" : "StockMan") : ((f_bNpc) ? "StockNpcMaid" : "StockMaid"));
        goStock.transform.SetParent((f_bMan ? ((f_bNpc) ? m_goStockNpcMan.transform : m_goStockMan.transform) : ((f_bNpc) ? m_goStockNpcMaid.transform : m_goStockMaid.transform)) , false);
        Maid stock = goStock.AddComponent<Maid>();
        // boNPC is set before Initialize runs and is read later by Deactivate to choose which
        // stock parent the character goes back to.
        stock.boNPC = f_bNpc;

        List<Maid> tg = (f_bMan ? ((f_bNpc) ? m_listStockNpcMan : m_listStockMan) : ((f_bNpc) ? m_listStockNpcMaid : m_listStockMaid));
        tg.Add(stock);

        // Initialize receives "Man" or "Maid" together with the man flag; by now the character is
        // already in its list.
        stock.Initialize((f_bMan ? "Man" : "Maid"), f_bMan);

        // 見えないようにオフ
        stock.Visible = false;

        // Returned hidden and in no slot; a caller has to use SetActiveMaid, SetActiveMan or
        // Activate to place it.
        return stock;
    }
    /// <summary>
    /// 指定のスロットNoにActiveMaidとして、
    /// アクティブスロットのゲームオブジェクト階層に入れる
    /// </summary>
    public void SetActiveMaid(Maid f_maid, int f_nActiveSlotNo)
    {
        // Both wrappers forward to SetActive, differing only in which pair of slot arrays the man
        // flag selects.
        this.SetActive(f_maid, f_nActiveSlotNo, false);
    }
    public void SetActiveMan(Maid f_maid, int f_nActiveSlotNo)
    {
        this.SetActive(f_maid, f_nActiveSlotNo, true);
    }
    /// <summary>
    /// Puts a character into a slot: it frees the slot, reparents the character under AllOffset,
    /// clears any other slot the character held, then records the character and starts its prop
    /// processing.
    /// </summary>
    private void SetActive(Maid f_maid, int f_nActiveSlotNo, bool f_bMan)
    {
        GameObject[] tgObj = (f_bMan) ? m_objActiveMan : m_objActiveMaid;
        Maid[] tgGc = (f_bMan) ? m_gcActiveMan : m_gcActiveMaid;
        // スロットにすでにキャラが入っているかどうかと同じキャラかどうかを判定
        if (tgGc[f_nActiveSlotNo] == f_maid)
        {
            // Setting a slot to the character it already holds is a no-op, so DutPropAll and
            // AllProcPropSeqStart are not run again.
            return;
        }
        else
        {
            // A different occupant is first sent back to its stock through Deactivate. The test
            // reads the GameObject array, while the no-op test above reads the Maid array.
            if (tgObj[f_nActiveSlotNo] != null)
            {
                this.Deactivate(f_nActiveSlotNo, f_bMan);
            }
        }

        // メイドのアクティブスロットの番号を設定する
        f_maid.ActiveSlotNo = f_nActiveSlotNo;

        // Reparents under AllOffset with worldPositionStays false, so the character's local pose
        // is kept and the Active and AllOffset transforms now apply to it.
        GameObject obj = f_maid.gameObject;
        obj.transform.SetParent(m_goAllOffset.transform, false);

        // すでに同じものが配列に入っていたら除去して置かなければならない
        for (int i = 0; i < tgObj.Length; ++i)
        {
            // Clears any other slot holding this same GameObject. Moving a character from slot 2
            // to slot 5, for example, empties slot 2 in both arrays without deactivating the
            // character, so it is not listed twice.
            if (tgObj[i] == obj)
            {
                tgObj[i] = null;
                tgGc[i] = null;
            }
        }

        // Names become, for example, "Maid[3] Dummymaid" or "Man[1]"; SwapActiveSlot swaps these
        // names so each one keeps matching its slot index.
        obj.name = (f_bMan ? "Man[" : "Maid[") + f_nActiveSlotNo.ToString()+"]";
        if (!f_bMan)
        {
            obj.name = obj.name + " Dummymaid";
        }
        tgObj[f_nActiveSlotNo] = obj;
        tgGc[f_nActiveSlotNo] = f_maid;

        // Runs only after both arrays are updated, so the character is already registered in its
        // slot when these calls start.
        f_maid.DutPropAll();
        f_maid.AllProcPropSeqStart();
    }
    /// <summary>
    /// キャラクターストックからアクティブスロットに入れ替わる
    /// </summary>
    public Maid Activate(int f_nActiveSlot, int f_nStockSlot, bool f_bMan, bool f_bNpc)
    {
        // The two flags pick the stock list and f_nStockSlot indexes it, throwing when out of
        // range. Only the man flag decides which slot arrays receive the character; the NPC flag
        // only chooses the list.
        List<Maid> tg = (f_bMan) ? ((f_bNpc) ? m_listStockNpcMan : m_listStockMan) : ((f_bNpc) ? m_listStockNpcMaid : m_listStockMaid);
        Maid maidTg = tg[f_nStockSlot];
        if (f_bMan)
        {
            SetActiveMan(maidTg, f_nActiveSlot);
        }
        else
        {
            SetActiveMaid(maidTg, f_nActiveSlot);
        }
        return maidTg;
    }
    /// <summary>
    /// ストックに有るNPCメイドを引っ張ってくる
    /// </summary>
    public Maid ActivateNpc(int f_nActiveSlot)
    {
        // Activates the first of the first NpcMaidCreateCount NPC stock entries whose ActiveSlotNo
        // is -1, meaning it is in no slot. With entries 0 and 1 already placed and entry 2 free,
        // entry 2 goes to f_nActiveSlot.
        for (int nnpc = 0; nnpc < NpcMaidCreateCount; ++nnpc)
        {
            Maid stock = GetStockNpcMaid(nnpc);
            if (stock.ActiveSlotNo == -1)
            {
                return Activate(f_nActiveSlot, nnpc, false, true);
            }
        }
        // Reached only when all scanned NPC maids are already in slots; the assertion is raised
        // with a false condition and the method returns null.
        NDebug.Assert("Subメイドとして同時に扱える上限を超えています(" + NpcMaidCreateCount.ToString() + "体までです",false);
        return null;
    }

    /// <summary>
    /// 渡されたアクティブスロットのキャラクタを入れ替える
    /// </summary>
    public void SwapActiveSlot(int slotNoA, int slotNoB, bool isMan)
    {
        // Exchanges the characters in two slots of one kind without moving any transform, since
        // both already sit under AllOffset. Both slots must be occupied; otherwise the method logs
        // an error and changes nothing.
        var go = (isMan) ? m_objActiveMan : m_objActiveMaid;
        var maid = (isMan) ? m_gcActiveMan : m_gcActiveMaid;
        if (maid[slotNoA] == null || maid[slotNoB] == null)
        {
            Debug.LogError("ActiveSlot番号" + slotNoA + "と" + slotNoB + "を交換しようとしましたが、nullが入っています");
            return;
        }

        // ゲームオブジェクトのスワップ
        GameObject objTemp = go[slotNoA];
        // Slot contents, names and ActiveSlotNo values are all swapped. With A in slot 0 and B in
        // slot 3, slot 0 afterwards holds B, named "Maid[0] Dummymaid" with ActiveSlotNo 0.
        go[slotNoA] = go[slotNoB];
        go[slotNoB] = objTemp;

        // ゲームオブジェクトの名前スワップ
        var objName = maid[slotNoA].gameObject.name;
        maid[slotNoA].gameObject.name = maid[slotNoB].gameObject.name;
        maid[slotNoB].gameObject.name = objName;

        // メイドクラススワップ
        Maid maidTemp = maid[slotNoA];
        maid[slotNoA] = maid[slotNoB];
        maid[slotNoB] = maidTemp;

        // メイドクラスのアクティブスロットナンバースワップ
        var slotNo = maid[slotNoA].ActiveSlotNo;
        maid[slotNoA].ActiveSlotNo = maid[slotNoB].ActiveSlotNo;
        maid[slotNoB].ActiveSlotNo = slotNo;
    }

    /// <summary>
    /// アクティブ全員非表示に手続き。
    /// </summary>
    public void DeactivateCharaAll()
    {
        // Deactivates maids first and men second, then zeroes the Active and AllOffset transforms
        // along with the pose of every stock character.
        DeactivateMaidAll();
        DeactivateManAll();

        ResetCharaPosAll();
    }
    /// <summary>
    /// f_nActiveSlotNo に登録されているメイドを非アクティブ化して
    /// GameObjectの階層をアクティブスロットから
    /// ストックGameObjectに組み替える
    /// </summary>
    public void DeactivateMaid(int f_nActiveSlotNo)
    {
        this.Deactivate(f_nActiveSlotNo, false);
    }
    /// <summary>
    /// メイドを非アクティブ化して
    /// ストックに構成を戻す
    /// </summary>
    public void DeactivateMaid(Maid f_maidActive)
    {
        // Uses the character's own ActiveSlotNo; when it is -1 Deactivate returns with no change.
        this.Deactivate(f_maidActive.ActiveSlotNo, false);
    }
    /// <summary>
    /// 0番のメイドを非表示にし、それ以外のメイドをストックに戻す
    /// </summary>
    public void DeactivateMaidAll()
    {
        // Slot 0 keeps its occupant and is only hidden, while slots 1 to 17 go back to stock;
        // Deactivate skips empty slots on its own.
        this.CharaVisible(0, false, false);
        for (int i = 1; i < m_gcActiveMaid.Length; ++i)
        {
            this.Deactivate(i, false);
        }
    }
    /// <summary>
    /// f_nActiveSlotNo に登録されている男を非アクティブ化して
    /// GameObjectの階層をアクティブスロットから
    /// ストックGameObjectに組み替える
    /// </summary>
    public void DeactivateMan(int f_nActiveSlotNo)
    {
        this.Deactivate(f_nActiveSlotNo, true);
    }
    /// <summary>
    /// 男を非アクティブ化して
    /// ストックに構成を戻す
    /// </summary>
    public void DeactivateMan(Maid f_manActive)
    {
        this.Deactivate(f_manActive.ActiveSlotNo, true);
    }
    /// <summary>
    /// 男を全員非表示にする
    /// </summary>
    public void DeactivateManAll()
    {
        // Unlike the maid version, this only hides men: every man stays in his slot and under
        // AllOffset.
        for (int i = 0; i < this.GetManCount(); ++i )
        {
            this.CharaVisible(i, false, true);
        }
    }
    /// <summary>
    /// アクティブのキャラをストックしてアクティブリストから除去
    /// アクティブスロットから外されたキャラは
    /// ストックスロットに行く形で居続ける
    /// </summary>
    public void Deactivate(int f_nActiveSlotNo, bool f_bMan)
    {
        // -1 is the "in no slot" marker used across this class; any other out-of-range index
        // throws at the array access below.
        if (f_nActiveSlotNo == -1)
        {
            return;
        }
        GameObject[] tgObj = (f_bMan) ? m_objActiveMan : m_objActiveMaid;
        Maid[] tgGc = (f_bMan) ? m_gcActiveMan : m_gcActiveMaid;
        // When the slot is empty, the following check returns with no change.
        Maid maidActive = tgGc[f_nActiveSlotNo];
        GameObject objActive = tgObj[f_nActiveSlotNo];
        if (objActive == null ||  maidActive == null)
        {
            return;
        }
        Debug.Log("Deactivate Dummymaid");
        // The stock parent is chosen from the man flag and the character's own boNPC, the same
        // mapping AddStock uses when it creates the character.
        GameObject objStockParents = (f_bMan) ? ((maidActive.boNPC) ? m_goStockNpcMan : m_goStockMan) : ((maidActive.boNPC) ? m_goStockNpcMaid : m_goStockMaid);

        // Maids that have a body get both MuneYure settings put back to 1 before leaving the slot.
        if (!f_bMan && maidActive.body0 != null)
        {
            // 胸揺れをデフォルトに戻しておく
            maidActive.body0.MuneYureL(1f);
            maidActive.body0.MuneYureR(1f);
        }

        // ゲームオブジェクトビジブルオフ
        maidActive.Visible = false;

        // キャラ側の繋がりを解除する
        maidActive.ActiveSlotNo = -1;
        // ActiveSlotNo becomes -1 before Uninit, and ActivateNpc and BanishmentMaid read -1 as
        // "not in a slot"; lip sync is then enabled.
        maidActive.Uninit();
        maidActive.LipSyncEnabled(true);

        // ゲームオブジェクトの繋がりを解除する
        objActive.transform.SetParent(objStockParents.transform, false);
        //ゲームオブジェクトのリネーム
        objActive.name = (f_bMan ? ((maidActive.boNPC) ? "StockNpcMan" : "StockMan") : ((maidActive.boNPC) ? "StockNpcMaid" : "StockMaid"));
        // The name returns to the stock form, but maids also receive a " Dummymaid" suffix that
        // AddStock never gave them, for example "StockMaid Dummymaid".
        if (!f_bMan)
        {
            objActive.name = objActive.name + " Dummymaid";
        }
        // Both entries are cleared last, so from here on GetMaid and GetMan return null for this
        // slot.
        tgObj[f_nActiveSlotNo] = null;
        tgGc[f_nActiveSlotNo] = null;
    }
    public void BanishmentMaid(int f_nStockNo)
    {
        this.Banishment(f_nStockNo, false);
    }
	public void BanishmentMaid(Maid f_maid)
	{
		this.BanishmentMaid(f_maid, false);
	}
    public void BanishmentMan(int f_nStockNo)
    {
        this.Banishment(f_nStockNo, true);
    }
    /// <summary>
    /// Passes true as the man flag to the two-argument overload, so the man stock list is used even
    /// though the method name says maid.
    /// </summary>
    public void BanishmentMan(Maid f_maid)
    {
        this.BanishmentMaid(f_maid, true);
    }
    private void Banishment(int f_nStockNo, bool f_bMan)
    {
        // Only the player stock lists can be reached by index here; NPC stocks have no index-based
        // banish path. The two assertions report a bad index or an empty entry.
        List<Maid> tg = (f_bMan) ? m_listStockMan : m_listStockMaid;
        if (f_nStockNo < 0 || tg.Count <= f_nStockNo)
        {
            NDebug.Assert("Banishment メイドストック数より大きいIndexが設定されました。" + f_nStockNo, false);
        }

        Maid maidStock = tg[f_nStockNo];
        if (maidStock == null)
        {
            NDebug.Assert("Banishment メイドストックはあるのにメイドが居ません。" + f_nStockNo, false);
        }

        BanishmentMaid(maidStock, f_bMan);
    }
    /// <summary>
    /// メイド追放
    /// ストックスロットで保管中のメイドを消します
    /// </summary>
	public void BanishmentMaid(Maid f_maid, bool f_bMan)
    {
		// The man flag selects only the list; an active character is first deactivated back under
		// its stock parent, then removed from the list, then destroyed. List.Remove removes only
		// the first match and does nothing when the character is absent.
		List<Maid> tg = (f_bMan) ? m_listStockMan : m_listStockMaid;
		if (f_maid.ActiveSlotNo != -1)
        {
            Deactivate(f_maid.ActiveSlotNo, f_bMan);
        }

        // リストから除く
        tg.Remove(f_maid);

		if (f_maid != null)
		{
		    // Destroys the whole GameObject, not just the component, so its children are destroyed
		    // with it.
		    UnityEngine.Object.DestroyImmediate(f_maid.gameObject);
	    }
    }

    /// <summary>
    /// キャラの表示を切り替える
    /// </summary>
    public Maid CharaVisible(int f_nActiveSlot, bool f_bVisible, bool f_bMan)
    {
        // Returns the character whose visibility was changed, or null for an empty slot; an
        // out-of-range index throws.
        Maid[] target = (f_bMan) ? m_gcActiveMan : m_gcActiveMaid;
        Maid maidActive = target[f_nActiveSlot];
        if (maidActive == null)
        {
            return null;
        }
        maidActive.Visible = f_bVisible;
        return maidActive;
    }
    /// <summary>
    /// 男の透明度更新
    /// </summary>
    public void ManAlphaUpdate()
    {
        // Walks the player man stock rather than the slot array, so every stocked man is updated
        // whether or not he is active; NPC men are not included.
        for (int i = 0; i < m_listStockMan.Count; ++i)
        {
            m_listStockMan[i].ManColorUpdate();
        }
    }
	/// <summary>
	/// デフォルトのNPCメイドの読み込み
	/// </summary>
	public void LoadDefault()
	{
		// ビジー状態でなければ
		if (!IsBusy())
        {
            // Runs only when no active character is busy. Each call adds NpcMaidCreateCount more
            // NPC maids, but ActivateNpc only ever scans the first NpcMaidCreateCount entries.
            Maid stockMaid = null;
            for (int nSubNum = 0; nSubNum < CharacterMgr.NpcMaidCreateCount; ++nSubNum)
            {
                stockMaid = this.AddStockNpcMaid();
                stockMaid.Visible = false;
            }
        }
    }

    /// <summary>
    /// アクティブスロットのキャラ全ての表示状態を切り替える
    /// </summary>
    public void VisibleAll(bool f_bVisible)
    {
        // Only occupied slots are changed; characters that are only in stock keep their current
        // visibility.
        for (int i = 0; i < GetMaidCount(); ++i)
        {
            Maid maid = GetMaid(i);
            if (maid != null)
            {
                maid.Visible = f_bVisible;
            }
        }
        for (int i = 0; i < GetManCount(); ++i)
        {
            Maid man = GetMan(i);
            if (man != null)
            {
                man.Visible = f_bVisible;
            }
        }
    }

    /// <summary>
    /// アクティブ中のキャラの誰かが忙しくしているとtrueを返却
    /// </summary>
    public bool IsBusy()
    {
        // ORs together the IsBusy value of every occupied slot rather than stopping early; the
        // result is false when every slot is empty.
        bool boRet = false;
        for (int i = 0; i < m_gcActiveMaid.Length; ++i)
        {
            Maid maid = GetMaid(i);
            if (maid != null)
            {
                boRet |= maid.IsBusy;
            }
        }
        for (int i = 0; i < m_gcActiveMan.Length; ++i)
        {
            Maid man = GetMan(i);
            if (man != null)
            {
                boRet |= man.IsBusy;
            }
        }
        return boRet;
    }
    /// <summary>
    /// キャラクターの位置とかリセットしますね
    /// </summary>
    public void ResetCharaPosAll()
    {
        // Zeroes the whole-group transforms first, then the position, rotation, offset and hit
        // height of every character in all four stock lists.
        this.SetCharaAllPos(Vector3.zero);
        this.SetCharaAllRot(Vector3.zero);
        this.CharaAllOfsetPos(Vector3.zero);
        this.CharaAllOfsetRot(Vector3.zero);
        // 全てのキャラを原点に戻します
        for (int i = 0; i < m_listStockMaid.Count; ++i)
        {
            Maid maid = m_listStockMaid[i];
            maid.SetPos(Vector3.zero);
            maid.SetRot(Vector3.zero);
            maid.SetPosOffset(Vector3.zero);
            if (maid.body0 != null)
            {
                // The hit-height reset only applies to characters that have a body; those without
                // one get only the three pose resets.
                maid.body0.SetBoneHitHeightY(0f);
            }
        }
        for (int i = 0; i < m_listStockNpcMaid.Count; ++i)
        {
            Maid maid = m_listStockNpcMaid[i];
            maid.SetPos(Vector3.zero);
            maid.SetRot(Vector3.zero);
            maid.SetPosOffset(Vector3.zero);
            if (maid.body0 != null)
            {
                maid.body0.SetBoneHitHeightY(0f);
            }
        }
        for (int i = 0; i < m_listStockMan.Count; ++i)
        {
            Maid maid = m_listStockMan[i];
            maid.SetPos(Vector3.zero);
            maid.SetRot(Vector3.zero);
            maid.SetPosOffset(Vector3.zero);
            if (maid.body0 != null)
            {
                maid.body0.SetBoneHitHeightY(0f);
            }
        }
        for (int i = 0; i < m_listStockNpcMan.Count; ++i)
        {
            Maid maid = m_listStockNpcMan[i];
            maid.SetPos(Vector3.zero);
            maid.SetRot(Vector3.zero);
            maid.SetPosOffset(Vector3.zero);
            if (maid.body0 != null)
            {
                maid.body0.SetBoneHitHeightY(0f);
            }
        }
    }

    /// <summary>
    /// キャラ位置指定
    /// </summary>
    public void SetCharaAllPos(Vector3 f_vecLocalPos)
    {
        // Moves Active, which carries every active character through AllOffset; the position is
        // local to the Character root.
        m_goActive.transform.localPosition = f_vecLocalPos;
    }
    /// <summary>
    /// キャラ位置取得
    /// </summary>
    public Vector3 GetCharaAllPos()
    {
        return m_goActive.transform.localPosition;
    }
    /// <summary>
    /// キャラ角度指定
    /// </summary>
    public void SetCharaAllRot(Vector3 f_vecLocalRot)
    {
        // Stored as a quaternion, so GetCharaAllRot returns eulerAngles in the 0 to 360 range:
        // setting (0,-90,0) reads back as (0,270,0).
        m_goActive.transform.localRotation = Quaternion.Euler(f_vecLocalRot);
    }
    /// <summary>
    /// キャラ角度取得
    /// </summary>
    public Vector3 GetCharaAllRot()
    {
        return m_goActive.transform.localRotation.eulerAngles;
    }
    /// <summary>
    ///  一括オフセット位置指定
    /// </summary>
    public void CharaAllOfsetPos(Vector3 f_vecLocalPos)
    {
        // AllOffset sits between Active and each character; SetMaidOffsetOther also writes this
        // same localPosition.
        m_goAllOffset.transform.localPosition = f_vecLocalPos;
    }
    /// <summary>
    /// 一括オフセット位置取得
    /// </summary>
    public Vector3 GetCharaAllOfsetPos()
    {
        return m_goAllOffset.transform.localPosition;
    }
    /// <summary>
    ///  一括オフセット角度指定
    /// </summary>
    public void CharaAllOfsetRot(Vector3 f_vecLocalRot)
    {
        m_goAllOffset.transform.localRotation = Quaternion.Euler(f_vecLocalRot);
    }
    /// <summary>
    /// 一括オフセット角度取得
    /// </summary>
    public Vector3 GetCharaAllOfsetRot()
    {
        return m_goAllOffset.transform.localRotation.eulerAngles;
    }
    /// <summary>
    /// メイドのオフセット取得
    /// 体型のプロパティ値を分割数で割ってキャラのオフセットと全体オフセットを計算します。
    /// </summary>
    public void GetOffsetMaid(Maid f_maidMy, int f_nCSTSplitNum, out Vector3 f_vecOutCharOffset, out Vector3 f_vecOutAllOfs, CharaPer f_cIn)
    {
        // 100000 を掛けて計算します
        // (on a copy, so the caller's values are the same on the next call)
        f_cIn = f_cIn.Clone();
        // Every coefficient is scaled by 100000 here and the sums are divided by 100000 at the
        // end. With DouPer at 70 and a split of 50, a Greater y of 0.01 gives 20 × 1000 / 50 =
        // 400, and 400 / 100000 = 0.008.
        f_cIn.vecOffsDouParGreater *= 100000f;
        f_cIn.vecOffsDouParLess *= 100000f;
        f_cIn.vecOffsShinChoGreater *= 100000f;
        f_cIn.vecOffsShinChoLess *= 100000f;
        f_cIn.vecOffsMuneLGreater *= 100000f;
        f_cIn.vecOffsMuneLLess *= 100000f;
        f_cIn.vecHaremDouPerGreater *= 100000f;
        f_cIn.vecHaremDouPerLess *= 100000f;
        f_cIn.vecHaremShinChoGreater *= 100000f;
        f_cIn.vecHaremShinChoLess *= 100000f;
        f_cIn.vecHaremMuneLGreater *= 100000f;
        f_cIn.vecHaremMuneLLess *= 100000f;

        // With float vectors a zero split would not throw; it would give infinite or NaN
        // components instead.
        NDebug.Assert(f_nCSTSplitNum != 0, "分割数は0以外でなければいけません。");

        // 胴
        int nDou = 0;
        // Each body prop is turned into a signed distance from 50, and temp_value is used while
        // boTempDut is set. DouPer 70 gives 20 and DouPer 30 gives -20.
        MaidProp mp = f_maidMy.GetProp(MPN.DouPer);
        if (mp.boTempDut)
        {
            nDou = mp.temp_value - 50;
        }
        else
        {
            nDou = mp.value - 50;
        }
        // 身長
        int nShin = 0;
        mp = f_maidMy.GetProp(MPN.sintyou);
        if (mp.boTempDut)
        {
            nShin = mp.temp_value - 50;
        }
        else
        {
            nShin = mp.value - 50;
        }

        // 胴
        Vector3 vecDou;
        Vector3 vecDouHarem;
        int nDevDouDiv = 0;
        // At 50 or above the Greater vector is scaled by distance / split; below 50 the Less
        // vector is used instead.
        if (0 <= nDou)
        {
            nDevDouDiv = f_nCSTSplitNum;
            vecDou = ((float)nDou * f_cIn.vecOffsDouParGreater) / nDevDouDiv;
            vecDouHarem = ((float)nDou * f_cIn.vecHaremDouPerGreater) / nDevDouDiv;
        }
        else
        {
            // Both the distance and the divisor are negative here, so the Less vector is scaled by
            // a positive factor. DouPer 30 with a split of 50 gives -20 / -50 = 0.4 times
            // vecOffsDouParLess.
            nDevDouDiv = f_nCSTSplitNum * -1;
            vecDou = ((float)nDou * f_cIn.vecOffsDouParLess) / nDevDouDiv;
            vecDouHarem = ((float)nDou * f_cIn.vecHaremDouPerLess) / nDevDouDiv;
        }

        // 身長
        Vector3 vecShin;
        Vector3 vecShinHarem;
        int nDevShinDiv = 0;
        if (0 <= nShin)
        {
            nDevShinDiv = f_nCSTSplitNum;
            vecShin = ((float)nShin * f_cIn.vecOffsShinChoGreater) / nDevShinDiv;
            vecShinHarem = ((float)nShin * f_cIn.vecHaremShinChoGreater) / nDevShinDiv;
        }
        else
        {
            nDevShinDiv = f_nCSTSplitNum * -1;
            vecShin = ((float)nShin * f_cIn.vecOffsShinChoLess) / nDevShinDiv;
            vecShinHarem = ((float)nShin * f_cIn.vecHaremShinChoLess) / nDevShinDiv;
        }

        // 胸
        mp = f_maidMy.GetProp(MPN.MuneL);
        int nMuneL = 0;
        if (mp.boTempDut)
        {
            nMuneL = mp.temp_value - 50;
        }
        else
        {
            nMuneL = mp.value - 50;
        }
        Vector3 vecMuneL;
        Vector3 vecMuneLHarem;
        int nDevMuneLDiv = 0;
        if (0 <= nMuneL)
        {
            nDevMuneLDiv = f_nCSTSplitNum;
            vecMuneL = ((float)nMuneL * f_cIn.vecOffsMuneLGreater) / nDevMuneLDiv;
            vecMuneLHarem = ((float)nMuneL * f_cIn.vecHaremMuneLGreater) / nDevMuneLDiv;
        }
        else
        {
            nDevMuneLDiv = f_nCSTSplitNum * -1;
            vecMuneL = ((float)nMuneL * f_cIn.vecOffsMuneLLess) / nDevMuneLDiv;
            vecMuneLHarem = ((float)nMuneL * f_cIn.vecHaremMuneLLess) / nDevMuneLDiv;
        }

        // vec計算
        f_vecOutCharOffset = vecDou + vecShin + vecMuneL;
        // 掛けていた値を元に戻します
        f_vecOutCharOffset = f_vecOutCharOffset / 100000f;

        // The shared offset adds the matching vecHarem terms computed alongside the character's
        // own offset from the same three distances.
        f_vecOutAllOfs = vecDouHarem + vecShinHarem + vecMuneLHarem;
        // 掛けていた値を元に戻します
        f_vecOutAllOfs = f_vecOutAllOfs / 100000f;
    }

    /// <summary>
    /// 男のオフセット取得
    /// 相手の体型のプロパティ値からキャラのオフセットと位置補正を計算します。
    /// </summary>
    public void GetOffsetMan(Maid f_maidTarget, int f_nCSTSplitNum, bool f_bPenisDetailMode,
            out Vector3 f_vecOutPenis, out Vector3 f_vecOutCharOffset, CharaPer f_cIn, PenisPer f_cPenisPer)
    {
        // 同上
        f_cIn = f_cIn.Clone();
        // Copies both inputs before scaling them, like GetOffsetMaid, so the caller's objects stay
        // unchanged.
        f_cPenisPer = f_cPenisPer.Clone();
        f_cIn.vecOffsDouParGreater *= 100000f;
        f_cIn.vecOffsDouParLess *= 100000f;
        f_cIn.vecOffsShinChoGreater *= 100000f;
        f_cIn.vecOffsShinChoLess *= 100000f;
        f_cIn.vecOffsMuneLGreater *= 100000f;
        f_cIn.vecOffsMuneLLess *= 100000f;
        f_cIn.vecHaremDouPerGreater *= 100000f;
        f_cIn.vecHaremDouPerLess *= 100000f;
        f_cIn.vecHaremShinChoGreater *= 100000f;
        f_cIn.vecHaremShinChoLess *= 100000f;
        f_cIn.vecHaremMuneLGreater *= 100000f;
        f_cIn.vecHaremMuneLLess *= 100000f;

        f_cPenisPer.vecPenisCommonBase *= 100000f;
        f_cPenisPer.vecPenisAmend *= 100000f;
        f_cPenisPer.vecPenisDouPerGreater *= 100000f;
        f_cPenisPer.vecPenisDouPerLess *= 100000f;
        f_cPenisPer.vecPenisShinchoGreater *= 100000f;
        f_cPenisPer.vecPenisShinchoLess *= 100000f;

        // 胴
        int nDou = 0;
        // Reads the body props of the target passed in, not those of the man who receives the
        // offset.
        MaidProp mp = f_maidTarget.GetProp(MPN.DouPer);
        if (mp.boTempDut)
        {
            nDou = mp.temp_value - 50;
        }
        else
        {
            nDou = mp.value - 50;
        }
        // 身長
        int nShin = 0;
        mp = f_maidTarget.GetProp(MPN.sintyou);
        if (mp.boTempDut)
        {
            nShin = mp.temp_value - 50;
        }
        else
        {
            nShin = mp.value - 50;
        }

        // 胴
        Vector3 vecDou;
        int nDevDouDiv = 0;
        // The character offset uses the same Greater/Less rule as GetOffsetMaid, built only from
        // the vecOffs fields.
        if (0 <= nDou)
        {
            nDevDouDiv = f_nCSTSplitNum;
            vecDou = ((float)nDou * f_cIn.vecOffsDouParGreater) / nDevDouDiv;
        }
        else
        {
            nDevDouDiv = f_nCSTSplitNum * -1;
            vecDou = ((float)nDou * f_cIn.vecOffsDouParLess) / nDevDouDiv;
        }

        // 身長
        Vector3 vecShin;
        int nDevShinDiv = 0;
        if (0 <= nShin)
        {
            nDevShinDiv = f_nCSTSplitNum;
            vecShin = ((float)nShin * f_cIn.vecOffsShinChoGreater) / nDevShinDiv;
        }
        else
        {
            nDevShinDiv = f_nCSTSplitNum * -1;
            vecShin = ((float)nShin * f_cIn.vecOffsShinChoLess) / nDevShinDiv;
        }

        // 胸
        mp = f_maidTarget.GetProp(MPN.MuneL);
        int nMuneL = 0;
        if (mp.boTempDut)
        {
            nMuneL = mp.temp_value - 50;
        }
        else
        {
            nMuneL = mp.value - 50;
        }
        Vector3 vecMuneL;
        int nDevMuneLDiv = 0;
        if (0 <= nMuneL)
        {
            nDevMuneLDiv = f_nCSTSplitNum;
            vecMuneL = ((float)nMuneL * f_cIn.vecOffsMuneLGreater) / nDevMuneLDiv;
        }
        else
        {
            nDevMuneLDiv = f_nCSTSplitNum * -1;
            vecMuneL = ((float)nMuneL * f_cIn.vecOffsMuneLLess) / nDevMuneLDiv;
        }

        // vec計算
        Vector3 vecChara = vecDou + vecShin + vecMuneL;

        // These stay zero unless detail mode is on, and MuneL never contributes to the penis
        // vector.
        Vector3 vecPenisDou = Vector3.zero;
        Vector3 vecPenisShin = Vector3.zero;

        // In detail mode each of DouPer and height adds distance × (Greater or Less minus the
        // common base) / split, so at exactly 50 only the base remains.
        if (f_bPenisDetailMode)
        {
            // 胴
            if (0 <= nDou)
            {
                nDevDouDiv = f_nCSTSplitNum;
                vecPenisDou = ((float)nDou * (f_cPenisPer.vecPenisDouPerGreater - f_cPenisPer.vecPenisCommonBase)) / nDevDouDiv;
            }
            else
            {
                nDevDouDiv = f_nCSTSplitNum * -1;
                vecPenisDou = ((float)nDou * (f_cPenisPer.vecPenisDouPerLess - f_cPenisPer.vecPenisCommonBase)) / nDevDouDiv;
            }

            // 身長
            if (0 <= nShin)
            {
                nDevShinDiv = f_nCSTSplitNum;
                vecPenisShin = ((float)nShin * (f_cPenisPer.vecPenisShinchoGreater - f_cPenisPer.vecPenisCommonBase)) / nDevShinDiv;
            }
            else
            {
                nDevShinDiv = f_nCSTSplitNum * -1;
                vecPenisShin = ((float)nShin * (f_cPenisPer.vecPenisShinchoLess - f_cPenisPer.vecPenisCommonBase)) / nDevShinDiv;
            }
        }

        // Without detail mode this is just base plus amend: a base of (0,1,0) and an amend of
        // (0,0.1,0) give (0,1.1,0) once the scaling is undone.
        Vector3 vecPenis = (vecPenisDou + vecPenisShin + f_cPenisPer.vecPenisCommonBase) + f_cPenisPer.vecPenisAmend;

        // 掛けていた値を元に戻します
        f_vecOutPenis = vecPenis / 100000f;
        // The offset is the sum of the three vecOffs terms, divided back by the same factor.
        f_vecOutCharOffset = vecChara;
        f_vecOutCharOffset = f_vecOutCharOffset / 100000f;
    }

    /// <summary>
    /// 渡されたメイドクラスにオフセットを設定
    /// </summary>
    public Vector3 SetMaidOffsetPos(Maid f_maid, int f_nCSTSplitNum, CharaPer f_cIn)
    {
        // Applies only the character's own offset through SetPos; the shared offset is returned
        // for the caller to combine.
        Vector3 vecCharOffset = Vector3.zero;
        Vector3 vecAllOfs = Vector3.zero;
        this.GetOffsetMaid(f_maid, f_nCSTSplitNum, out vecCharOffset, out vecAllOfs, f_cIn);

        f_maid.SetPos(vecCharOffset);

        return vecAllOfs;
    }

    /// <summary>
    /// 渡されたメイド全部のオフセット位置補正を設定する。
    /// </summary>
    public void SetMaidOffsetOther(List<KeyValuePair<Maid, CharaPer>> f_listMaid, int f_nCSTSplitNum)
    {
        // Keeps the returned vector with the largest y, starting from zero, so a negative y never
        // wins. Returned y values of -0.01, 0.02 and 0.015 give AllOffset (0, 0.02, 0); an empty
        // list gives (0, 0, 0).
        Vector3 v = Vector3.zero;
        Vector3 vecMax = Vector3.zero;
        for (int i = 0; i < f_listMaid.Count; ++i)
        {
            v = SetMaidOffsetPos(f_listMaid[i].Key, f_nCSTSplitNum, f_listMaid[i].Value);

            if (vecMax.y < v.y)
            {
                vecMax = v;
            }
        }

        // Only the height is used, and any x and z in the winning vector are dropped.
        m_goAllOffset.transform.localPosition = new Vector3(0f, vecMax.y, 0f);
    }

    /// <summary>
    /// 男にオフセットを設定する。
    /// </summary>
    public void SetManOffsetPos(Maid f_manMy, Maid f_maidTarget, int f_nCSTSplitNum, bool f_bPenisDetailMode, CharaPer f_cIn, PenisPer f_cPenisPer)
    {
        // f_manMy.body0 must not be null, since the penis vector is written to it.
        Vector3 vecPenis = Vector3.zero;
        Vector3 vecCharOffset = Vector3.zero;
        this.GetOffsetMan(f_maidTarget, f_nCSTSplitNum, f_bPenisDetailMode, out vecPenis, out vecCharOffset, f_cIn, f_cPenisPer);

        // vecPenis
        f_manMy.body0.vecChinkoOffset = vecPenis;

        // vecCharOffset
        f_manMy.SetPos(vecCharOffset);
    }

    /// <summary>
    /// サムネイルの作成
    /// </summary>
    public Texture2D ThumShot(Maid f_maid)
    {
        // The ThumShot component is taken from GameMain's thumbnail camera; the savers below
        // accept a null result and write a zero thumbnail length.
        return GameMain.Instance.ThumCamera.GetComponent<ThumShot>().ShotThumPreset(f_maid);
    }
    /// <summary>
    /// 渡されたファイル名でメイドを保存
    /// </summary>
    public bool MaidFileSave(string fileName, Maid f_maid)
    {
        // Builds the whole file in memory before writing it in one call; an IO failure throws, and
        // the method returns true only after the write succeeds.
        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);

        Texture2D tx = ThumShot(f_maid);

        // The layout is header string, version, status, thumbnail length plus PNG bytes (a length
        // of 0 means no thumbnail), props, colors, then body; MaidFileLoadPre reads the fields
        // back in the same order.
        bw.Write("CC_MAIDSAVE");
        bw.Write(Misc.GAME_VERSION);
        f_maid.Status.Serialize(bw);
        if (tx != null)
        {
            byte[] b = tx.EncodeToPNG();
            bw.Write(b.Length);
            bw.Write(b);
        }
        else
        {
            bw.Write(0);
        }
        f_maid.SerializeProp(bw);
        f_maid.SerializeMultiColor(bw);
        f_maid.SerializeBody(bw);
       
        // ファイル名のエスケープ
        string escapedFileName = fileName;
        // The name is escaped before ".maid" is appended, so the extension itself is never altered
        // by escaping.
        escapedFileName = UTY.FileNameEscape(escapedFileName);
        escapedFileName += ".maid";

        // Files go to persistentDataPath/Maid, and the folder is created when missing.
        string dataPath = Application.persistentDataPath;
        string savePath = Path.Combine(dataPath, "Maid");
        if (!Directory.Exists(savePath))
        {
            Directory.CreateDirectory(savePath);
        }

        // File.WriteAllBytes overwrites an existing file with the same name.
        File.WriteAllBytes(Path.Combine(savePath, escapedFileName), ms.ToArray());
        bw = null;
        ms.Dispose();
        ms = null;

        return true;
    }

    /// <summary>
    /// メイドファイル一覧を作成する
    /// </summary>
    public List<MaidFileData> MaidFileListLoad()
    {
        // Parses every .maid file in the save folder into a list; entries for files whose names
        // fail the GUID check are null.
        List<MaidFileData> list = new List<MaidFileData>();
        string dataPath = Application.persistentDataPath;
        string path = Path.Combine(dataPath, "Maid");
        // Default saves are written only when the folder does not exist yet; an existing but empty
        // folder gets none.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);

            // デフォルトメイドの書き出し
            {
                // Each default is copied out of Resources under a new name of the form
                // "<timestamp>_DnMaidData_<guid>", which is three parts split by underscores as
                // MaidFileLoadPre needs.
                TextAsset ta = Resources.Load("MaidSaveData/_default_muku") as TextAsset;
                NDebug.Assert(ta != null, "内部Resourcesからファイル[_default_muku]を読み込めませんでした");
                using (MemoryStream ms = new MemoryStream(ta.bytes))
                {
                    // The timestamp is digits only and the GUID "N" format has no hyphens or
                    // underscores, so splitting on '_' yields exactly three parts.
                    string escapedFileName = DateTime.Now.ToString("yyyyMMddHHmmss") + "_";
                    escapedFileName += "D1MaidData_";
                    escapedFileName += Guid.NewGuid().ToString("N");
                    escapedFileName = UTY.FileNameEscape(escapedFileName);
                    escapedFileName += ".maid";
                    File.WriteAllBytes(Path.Combine(path, escapedFileName), ms.ToArray());
                }
                ta = Resources.Load("MaidSaveData/_default_rindere") as TextAsset;
                NDebug.Assert(ta != null, "内部Resourcesからファイル[_default_rindere]を読み込めませんでした");
                using (MemoryStream ms = new MemoryStream(ta.bytes))
                {
                    string escapedFileName = DateTime.Now.ToString("yyyyMMddHHmmss") + "_";
                    escapedFileName += "D2MaidData_";
                    escapedFileName += Guid.NewGuid().ToString("N");
                    escapedFileName = UTY.FileNameEscape(escapedFileName);
                    escapedFileName += ".maid";
                    File.WriteAllBytes(Path.Combine(path, escapedFileName), ms.ToArray());
                }
                ta = Resources.Load("MaidSaveData/_default_mazime") as TextAsset;
                NDebug.Assert(ta != null, "内部Resourcesからファイル[_default_mazime]を読み込めませんでした");
                using (MemoryStream ms = new MemoryStream(ta.bytes))
                {
                    string escapedFileName = DateTime.Now.ToString("yyyyMMddHHmmss") + "_";
                    escapedFileName += "D3MaidData_";
                    escapedFileName += Guid.NewGuid().ToString("N");
                    escapedFileName = UTY.FileNameEscape(escapedFileName);
                    escapedFileName += ".maid";
                    File.WriteAllBytes(Path.Combine(path, escapedFileName), ms.ToArray());
                }

                Resources.UnloadAsset(ta);
            }
        }

        // Nulls are still added, so callers of this list must skip null entries, as the GUID
        // methods do.
        foreach (string f in Directory.GetFiles(path, "*.maid"))
        {
            // だめならnullが返却される
            MaidFileData fileData = MaidFileLoadPre(f);
            list.Add(fileData);
        }

        return list;
    }

    /// <summary>
    /// 渡されたファイルパスから、メイドのステータス、サムネイル、プリセットを読み込む。
    /// ファイル名が不正な場合はnullを返却する。
    /// </summary>
    public MaidFileData MaidFileLoadPre(string fileName)
    {
        // The file is read whole and closed at once, so a save that fails to read leaves no handle
        // open.
        MemoryStream fs;
        fs = new MemoryStream(File.ReadAllBytes(fileName));
        BinaryReader r = new BinaryReader(fs);
        string buf;
        // The header string is asserted first, then every field is read in the order MaidFileSave
        // wrote it.
        buf = r.ReadString();
        NDebug.Assert(buf == "CC_MAIDSAVE", "メイドファイルのヘッダーが不正です。");

        MaidFileData fileData = new MaidFileData();
        Preset pr = new Preset();
        pr.strFileName = fileName;
        fileData.fileName = fileName;
        int version;
        version = r.ReadInt32();
        pr.nVersion = version;

        // The status is kept in the file data while the remaining fields go into a Preset.
        fileData.status = MaidStatus.DeserializePre(r);
        int thumbnailSize;
        // A thumbnail length of 0 means no image; otherwise the PNG bytes are decoded into a new
        // clamped texture.
        thumbnailSize = r.ReadInt32();
        if (thumbnailSize != 0)
        {
            byte[] thumbnail;
            thumbnail = r.ReadBytes(thumbnailSize);
            pr.texThum = new Texture2D(1, 1);
            pr.texThum.LoadImage(thumbnail);
            pr.texThum.wrapMode = TextureWrapMode.Clamp;
            thumbnail = null;
        }
        else
        {
            pr.texThum = null;
        }

        pr.listMprop = Maid.DeserializePropPre(r);
        pr.aryPartsColor = Maid.DeserializeMultiColorPre(r);

        // ボディ情報
        Maid.DeserializeBodyPre(r);

        // The body block above is read only to move the stream past it, and its result is not
        // stored; the preset is marked All so PresetSet applies every range and the colors.
        pr.ePreType = CharacterMgr.PresetType.All;
        fileData.preset = pr;

        r.Close();
        r = null;

        // ファイル名からGUIDを取得する
        string baseName = Path.GetFileNameWithoutExtension(fileName);
        // The GUID is the third part of the file name. "12345_D1MaidData_abcdef" gives "abcdef",
        // while a name without underscores gives one part and returns null after the whole file
        // has been parsed.
        var splitData = baseName.Split(new Char[] { '_' });
        if (splitData.Length != 3)
        {
            Debug.LogWarningFormat("このセーブデータはファイル名が不正のためロードできません。null を返却します。\nfileName : {0}", baseName);
            return null;
        }
        fileData.guid = splitData[2];

        return fileData;
    }
    
    public MaidFileData GetMaidDataByGuid(string f_guid)
    {
        // Rebuilds the full list on every call, parsing each file and possibly writing the
        // defaults; the first entry whose name holds the GUID is returned.
        List<MaidFileData> maidList = MaidFileListLoad();
        foreach (MaidFileData maidData in maidList)
        {
            if (maidData == null) { continue; }
            string baseName = Path.GetFileNameWithoutExtension(maidData.fileName);
            string[] splitName = baseName.Split(new char[] { '_' });
            if (splitName.Length != 3) { continue; }
            string guidStr = splitName[2];
            if (guidStr == f_guid) { return maidData; }
        }
        
        Debug.LogWarningFormat("指定の GUID が含まれるセーブデータは存在しません。null を返却します。\nGUID : {0}", f_guid);
        return null;
    }
    /// <summary>
    /// Finds the file the same way as GetMaidDataByGuid and rewrites it with a new thumbnail;
    /// returns false and logs when no name carries the GUID.
    /// </summary>
    public bool SaveMaidDataByGuid(string f_guid, Maid f_maid)
    {
        List<MaidFileData> maidList = MaidFileListLoad();
        foreach (MaidFileData maidData in maidList)
        {
            if (maidData == null) { continue; }
            string baseName = Path.GetFileNameWithoutExtension(maidData.fileName);
            string[] splitName = baseName.Split(new char[] { '_' });
            if (splitName.Length != 3) { continue; }
            string guidStr = splitName[2];
            if (guidStr == f_guid)
            {
                // baseName has no extension here; MaidFileSave appends ".maid" again, so the same
                // file is overwritten in place.
                MaidFileSave(baseName, f_maid);
                return true;
            }
        }
        Debug.LogWarningFormat("指定の GUID が含まれるセーブデータは存在しないのでセーブができませんでした。\nGUID : {0}", f_guid);
        return false;
    }
	public bool MaidFileLoad(MaidFileData maidSaveData, Maid maid)
    {
        // Assigns the loaded status object to the maid and applies the preset; the result is
        // always true.
        maid.Status = maidSaveData.status;
        
        PresetSet(maid, maidSaveData.preset);

        return true;
    }

    /// <summary>
    /// ファイルの削除
    /// </summary>
    public void MaidFileDelete(MaidFileData maidSaveData)
    {
        try
        {
            string dataPath = Application.persistentDataPath;
            string savePath = Path.Combine(dataPath, "Maid");
            // fileName from the list is the full path Directory.GetFiles returned, and
            // Path.Combine returns its second argument when that argument is rooted, so the file
            // is found either way.
            string filePath = Path.Combine(savePath, maidSaveData.fileName);
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            else
            {
                Debug.LogWarning("MaidFileData削除失敗 ファイルがありません。" + filePath);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("MaidFileData削除失敗 " + e.Message);
        }
    }
    /// <summary> プリセットセーブ </summary>
    public Preset PresetSave(Maid f_maid, PresetType f_type)
    {
        // Writes a new preset file; the Preset returned carries the thumbnail, file name and type,
        // but its prop list is empty and its version is 0.
        Preset pre = new Preset();
        Texture2D tx = ThumShot(f_maid);

        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);
        // The layout is header string, version, type as an int, thumbnail length plus bytes,
        // props, colors, body; PresetLoad reads the same order back.
        bw.Write("CM3D2_PRESET");
        bw.Write(Misc.GAME_VERSION);
        bw.Write((int)f_type);
        if (tx != null)
        {
            byte[] b = tx.EncodeToPNG();
            bw.Write(b.Length);
            bw.Write(b);
        }
        else
        {
            bw.Write(0);
        }
        f_maid.SerializeProp(bw);
        f_maid.SerializeMultiColor(bw);
        f_maid.SerializeBody(bw);

        // The name is "pre_Dummymaid_" plus the time to the second, so two saves within the same
        // second write to the same file.
        string escapedFileName = "pre_Dummymaid_" + DateTime.Now.ToString("yyyyMMddHHmmss");
        escapedFileName = UTY.FileNameEscape(escapedFileName);
        escapedFileName += ".preset";

        // データ保存先
        string dataPath = Application.persistentDataPath;

        // ファイルへの保存
        string path = Path.Combine(dataPath, "Preset");
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        File.WriteAllBytes(Path.Combine(path, escapedFileName), ms.ToArray());
        bw = null;
        ms.Dispose();
        ms = null;

        // プリセットクラス
        pre.texThum = tx;
        // Only the file name is stored, not the full path; PresetDelete and PresetOverWriteSave
        // later combine it with the Preset folder.
        pre.strFileName = escapedFileName;
        pre.ePreType = f_type;

        return pre;
    }

    /// <summary> プリセット上書きセーブ </summary>
    public Preset PresetOverWriteSave(Maid f_maid, PresetType f_type, string f_strOrgFileName)
    {
        // データ保存先
        string dataPath = Application.persistentDataPath;
        // Writes to the named file in the Preset folder, or falls back to a brand-new file through
        // PresetSave.
        string path = Path.Combine(dataPath, "Preset");
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        // ファイルがない場合は新規にセーブします
        string filePath = Path.Combine(path, f_strOrgFileName);
        // A missing file falls back to PresetSave, which picks a new timestamped name instead of
        // the requested one.
        if (!File.Exists(filePath) || PresetLoad(filePath) == null)
        {
            return PresetSave(f_maid, f_type);
        }

        // Writes the same layout as PresetSave, then replaces the whole existing file.
        Preset pre = new Preset();
        Texture2D tx = ThumShot(f_maid);

        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);
        bw.Write("CM3D2_PRESET");
        bw.Write(Misc.GAME_VERSION);
        bw.Write((int)f_type);
        if (tx != null)
        {
            byte[] b = tx.EncodeToPNG();
            bw.Write(b.Length);
            bw.Write(b);
        }
        else
        {
            bw.Write(0);
        }
        f_maid.SerializeProp(bw);
        f_maid.SerializeMultiColor(bw);
        f_maid.SerializeBody(bw);

        // ファイルへの保存
        File.WriteAllBytes(filePath, ms.ToArray());
        bw = null;
        ms.Dispose();
        ms = null;

        // プリセットクラス
        pre.texThum = tx;
        pre.strFileName = f_strOrgFileName;
        pre.ePreType = f_type;

        return pre;
    }
    /// <summary>
    /// ファイルからプリセットのパース
    /// </summary>
    public Preset PresetLoad(string f_strFileName)
    {
        // Reads the whole file into memory and closes it before parsing, then parses from a
        // MemoryStream.
        FileStream fs;
        fs = new FileStream(f_strFileName, FileMode.Open, FileAccess.Read);

        byte[] b = new byte[fs.Length];
        fs.Read(b, 0, (int)fs.Length);
        fs.Close();
        fs.Dispose();
        fs = null;

        BinaryReader r = new BinaryReader(new MemoryStream(b));
        // The stored name is the file name without its directory.
        Preset ret = PresetLoad(r, Path.GetFileName(f_strFileName));
        r.Close();
        r = null;
        return ret;
    }
    /// <summary>
    /// リソース（ビルドに含まれるやつ）からのパース
    /// </summary>
    public Preset PresetLoadFromResources(string f_strFileName)
    {
        // The path is "Preset/" plus the name passed in, with no extension; NpcData passes a name
        // with its extension already stripped.
        TextAsset ta = Resources.Load("Preset/" + f_strFileName) as TextAsset;
        NDebug.Assert(ta != null, "内部Resourcesからファイル[" + f_strFileName + "]を読み込めませんでした");
        BinaryReader r = new BinaryReader(new MemoryStream(ta.bytes));

        Preset ret = PresetLoad(r, Path.GetFileName(f_strFileName));
        r.Close();
        r = null;

        // Parsing has already finished before the asset is unloaded.
        Resources.UnloadAsset(ta);

        return ret;
    }

    /// <summary>
    ///　プリセットのパースのコア実装
    /// </summary>
    public Preset PresetLoad(BinaryReader brRead, string f_strFileName)
    {
        // Core parser shared by file, Resources and NpcData loading.
        Preset pre = new Preset();
        pre.strFileName = f_strFileName;

        string buf;
        // A wrong header string is reported by an assertion before any other field is read.
        buf = brRead.ReadString();
        NDebug.Assert(buf == "CM3D2_PRESET", "プリセットファイルのヘッダーが不正です。");
        int version;
        version = brRead.ReadInt32();
        pre.nVersion = version;

        // The stored int becomes a PresetType, matching the (int) cast the savers write.
        int nPreType = brRead.ReadInt32();
        pre.ePreType = (CharacterMgr.PresetType)nPreType;

        int thumbnailSize;
        thumbnailSize = brRead.ReadInt32();
        // A thumbnail length of 0 means no image and leaves texThum null.
        if (thumbnailSize != 0)
        {
            byte[] thumbnail;
            thumbnail = brRead.ReadBytes(thumbnailSize);
            pre.texThum = new Texture2D(1, 1);
            pre.texThum.LoadImage(thumbnail);
            pre.texThum.wrapMode = TextureWrapMode.Clamp;
            thumbnail = null;
        }
        else
        {
            pre.texThum = null;
        }

        // Props are always present; later blocks depend on the file version.
        pre.listMprop = Maid.DeserializePropPre(brRead);
        // Colors are read only from version 2 upward; for a version 1 file aryPartsColor stays
        // null and PresetSet skips colors.
        if (version >= 2)
        {
            pre.aryPartsColor = Maid.DeserializeMultiColorPre(brRead);
        }
        // The body block exists only from version 200 upward and is read just to move past it.
        if (version >= 200)
        {
            Maid.DeserializeBodyPre(brRead);
        }

        return pre;
    }
    /// <summary> プリセット削除 </summary>
    public void PresetDelete(Preset f_pre)
    {
        try
        {
            string dataPath = Application.persistentDataPath;
            string path = Path.Combine(dataPath, "Preset");
            // Combines the Preset folder with strFileName, which PresetLoad and the savers store
            // without a directory. Exceptions are caught and only logged.
            string filePath = Path.Combine(path, f_pre.strFileName);
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            else
            {
                Debug.LogWarning("PresetDelete削除失敗 ファイルがありません。" + filePath);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("PresetDelete削除失敗 " + e.Message);
        }
    }
    /// <summary>
    /// プリセットのリスト
    /// </summary>
    public List<Preset> PresetListLoad()
    {
        // Parses every .preset file in the folder, first writing three defaults when the folder
        // did not exist.
        List<Preset> list = new List<Preset>();
        string dataPath = Application.persistentDataPath;
        string path = Path.Combine(dataPath, "Preset");
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
            // デフォルトプリセットの書き出し
            {

                TextAsset ta = Resources.Load("Preset/pre_default_muku") as TextAsset;
                NDebug.Assert(ta != null, "内部Resourcesからファイル[pre_default_muku]を読み込めませんでした");
                // The defaults are named "_pre_<kind>_<timestamp>"; all three share the same
                // second but differ in the middle part, so they do not overwrite each other.
                string escapedFileName = "_pre_muku_" + DateTime.Now.ToString("yyyyMMddHHmmss");
                escapedFileName = UTY.FileNameEscape(escapedFileName);
                escapedFileName += ".preset";
                using (MemoryStream ms = new MemoryStream(ta.bytes))
                {
                    File.WriteAllBytes(Path.Combine(path, escapedFileName), ms.ToArray());
                }

                ta = Resources.Load("Preset/pre_default_mazime") as TextAsset;
                NDebug.Assert(ta != null, "内部Resourcesからファイル[pre_default_mazime]を読み込めませんでした");
                escapedFileName = "_pre_mazime_" + DateTime.Now.ToString("yyyyMMddHHmmss");
                escapedFileName = UTY.FileNameEscape(escapedFileName);
                escapedFileName += ".preset";
                using (MemoryStream ms = new MemoryStream(ta.bytes))
                {
                    File.WriteAllBytes(Path.Combine(path, escapedFileName), ms.ToArray());
                }

                ta = Resources.Load("Preset/pre_default_rindere") as TextAsset;
                NDebug.Assert(ta != null, "内部Resourcesからファイル[pre_default_rindere]を読み込めませんでした");
                escapedFileName = "_pre_rindere_" + DateTime.Now.ToString("yyyyMMddHHmmss");
                escapedFileName = UTY.FileNameEscape(escapedFileName);
                escapedFileName += ".preset";
                using (MemoryStream ms = new MemoryStream(ta.bytes))
                {
                    File.WriteAllBytes(Path.Combine(path, escapedFileName), ms.ToArray());
                }

                Resources.UnloadAsset(ta);
            }
        }

        // Each file goes through PresetLoad, so a file with a bad header is reported by the
        // assertion there.
        foreach (string f in Directory.GetFiles(path, "*.preset"))
        {
            list.Add(PresetLoad(f));
        }

        return list;
    }

    private bool IsEnableMenu(string f_strFileName)
    {
        // A menu counts as usable when GameUty finds a file with that name.
        return GameUty.IsExistFile(f_strFileName, null);
    }

    /// <summary>
    /// プリセットを渡されたメイドに適用する
    /// </summary>
    public void PresetSet(Maid f_maid, Preset f_prest)
    {
        // Chooses props by the index range of the MPN enum, so the result depends on MPN's
        // declaration order.
        List<MaidProp> listMprop = f_prest.listMprop;

        // プリセットの種類で適用するプロパティを選ぶ
        MaidProp[] maidPropSelect;
        // Body uses MuneL through acckamisub plus folder_eye through folder_skin.
        if (f_prest.ePreType == PresetType.Body)
        {
            maidPropSelect = listMprop.Where(mp => (((int)MPN.MuneL <= mp.idx && mp.idx <= (int)MPN.acckamisub) || ((int)MPN.folder_eye <= mp.idx && mp.idx <= (int)MPN.folder_skin))).ToArray();
        }
		else if (f_prest.ePreType == PresetType.Wear)
        {
            // Wear uses acckami through onepiece only, and the folder range is not included.
            maidPropSelect = listMprop.Where(mp => ((int)MPN.acckami <= mp.idx && mp.idx <= (int)MPN.onepiece)).ToArray();
        }
        else
        {
            // All, and any other type value, covers MuneL through onepiece plus the folder range.
            maidPropSelect = listMprop.Where(mp => (((int)MPN.MuneL <= mp.idx && mp.idx <= (int)MPN.onepiece) || ((int)MPN.folder_eye <= mp.idx && mp.idx <= (int)MPN.folder_skin))).ToArray();
        }

        NDebug.Assert(maidPropSelect != null, "プリセットを実行する配列が空です。");

        for (int i = 0; i < maidPropSelect.Length; ++i)
        {
            MaidProp maidProp = maidPropSelect[i];
            // Type 3 props carry a menu file name and take the file path below; every other type
            // sets only the numeric value.
            if (maidProp.type != 3)
            {
                f_maid.SetProp((MPN)maidProp.idx, maidProp.value, false);
            }
            else
            {
                // メニューファイル名が入ってない場合は、削除用アイテムのファイル名を入れます。
                if (String.IsNullOrEmpty(maidProp.strFileName))
                {
                    // The initial value is overwritten by TryGetValue's out parameter, and it is
                    // written back only on a hit, so an empty name stays empty when the slot has
                    // no removal item.
                    var strLessFileName = maidProp.strFileName;
                    if (CM3.dicDelItem.TryGetValue((MPN)maidProp.idx, out strLessFileName))
                    {
                        maidProp.strFileName = strLessFileName;
                    }
                }

                // A prop whose menu file cannot be found is deleted from the maid rather than left
                // as it was.
                if (IsEnableMenu(maidProp.strFileName))
                {
                    f_maid.SetProp(maidProp);
                }
                else
                {
                    f_maid.DelProp((MPN)maidProp.idx, false);
                }

                // When sub-props exist, the main item is deleted even if it was just set, and each
                // sub-item index is then set or deleted on its own.
                if (maidProp.listSubProp != null && maidProp.listSubProp.Count > 0)
                {
                    // メニューファイルを先に削除してしまう
                    f_maid.DelProp((MPN)maidProp.idx, false);

                    // サブ項目が当たる場合処理をする
                    for (int nSubCount = 0; nSubCount < maidProp.listSubProp.Count; ++nSubCount)
                    {
                        // Null sub-props are skipped, keeping their index, and the alpha is copied
                        // only after SetSubProp has created the entry.
                        SubProp subProp = maidProp.listSubProp[nSubCount];
                        if (subProp == null)
                        {
                            continue;
                        }

                        if (IsEnableMenu(subProp.strFileName))
                        {
                            f_maid.SetSubProp((MPN)maidProp.idx, nSubCount, subProp.strFileName, subProp.nFileNameRID);
                            f_maid.GetSubProp((MPN)maidProp.idx, nSubCount).fTexMulAlpha = subProp.fTexMulAlpha;
                        }
                        else
                        {
                            f_maid.DelSubProp((MPN)maidProp.idx, nSubCount);
                        }
                    }
                }
            }
        }

        // ボディを含む場合のみパーツカラーを適用
        if (f_prest.ePreType == PresetType.Body || f_prest.ePreType == PresetType.All)
        {
            // Colors apply only to Body and All presets and only when present; index i is cast
            // directly to a PARTS_COLOR value.
            if (f_prest.aryPartsColor != null)
            {
                for (int i = 0; i < f_prest.aryPartsColor.Length; ++i)
                {
					f_maid.Parts.SetPartsColor((MaidParts.PARTS_COLOR)i, f_prest.aryPartsColor[i]);
                }
            }
        }

        // The bra and panz slots are set to fixed menu files after every preset, whatever the
        // preset held for them.
        f_maid.SetProp(MPN.bra, "bra030_i_.menu", 0, false, false);
        f_maid.SetProp(MPN.panz, "Pants030_i_.menu", 0, false, false);

        // 胸の柔らかさを 0 に初期化
        f_maid.SetProp(MPN.MuneYawaraka, 0, false);

        // The prop changes above are applied only by this final call.
        f_maid.AllProcProp();
    }
    /// <summary>
    /// ストック情報のシリアライズ
    /// </summary>
    public bool Serialize(BinaryWriter bwWrite)
    {
        // Writes the header and version, then the man stock count and each man's props and misc,
        // then the maid stock count and each maid's props, colors, misc and body; NPC stocks are
        // not written.
        bwWrite.Write("CM3D2_CHR_MGR");
        bwWrite.Write(Misc.GAME_VERSION);

        // ストック情報１
        bwWrite.Write(m_listStockMan.Count);
        // Man entries omit colors and body, and Deserialize reads them back with the same shorter
        // layout.
        for (int i = 0; i < m_listStockMan.Count; ++i)
        {
            Maid stockMan = m_listStockMan[i];
            stockMan.SerializeProp(bwWrite);
            stockMan.SerializeMisc(bwWrite);
        }

        // ストック情報２
        bwWrite.Write(m_listStockMaid.Count);
        // The per-maid order here must match the read order in Deserialize.
        for (int i = 0; i < m_listStockMaid.Count; ++i)
        {
            Maid stockMaid = m_listStockMaid[i];
            stockMaid.SerializeProp(bwWrite);
            stockMaid.SerializeMultiColor(bwWrite);
            stockMaid.SerializeMisc(bwWrite);
            stockMaid.SerializeBody(bwWrite);
        }

        return true;
    }
    /// <summary>
    /// Deserialize expects data in the layout Serialize writes, and the man stock must already hold
    /// at least as many men as were saved.
    /// </summary>
    public bool Deserialize(BinaryReader brRead)
    {
        // アクティブにいるメイドを外す
        for (int i = 0; i < this.GetMaidCount(); ++i )
        {
            Maid maid = this.GetMaid(i);
            if (maid == null)
            {
                continue;
            }
            this.DeactivateMaid(maid);
        }
        // Always removes entry 0, because each removal shifts the list; the loop ends when the
        // player maid stock is empty.
        while (this.GetStockMaidCount() > 0)
        {
            this.BanishmentMaid(0);
        }

        // 男も全部外す
        for (int i = 0, end = this.GetManCount(); i < end; ++i)
        {
            // Men are only returned to stock and are never banished, because their saved data is
            // read into the existing stock entries.
            Maid man = this.GetMan(i);
            if (man == null)
            {
                continue;
            }
            this.DeactivateMan(man);
        }

        // パース開始
        string buf;
        // A wrong header string is reported by the assertion before the version and counts are
        // read.
        buf = brRead.ReadString();
        NDebug.Assert(buf == "CM3D2_CHR_MGR", "セーブデータファイルのヘッダーが不正です。CHR_MGR");
        // バージョン
        int version;
        version = brRead.ReadInt32();

        // 男
        int nSaveDataMan = brRead.ReadInt32();
        // Tracks the highest slot any restored man occupies, and the refill loop below starts
        // right after it.
        int nActiveAfterNo = 0;
        for (int i = 0; i < nSaveDataMan; ++i)
        {
            // Entries are reused by index, not created, so the i-th saved man overwrites the i-th
            // stock man.
            Maid man = this.m_listStockMan[i];
            man.DeserializeProp(brRead);
            man.DeserializeMisc(brRead);

            // アクティブスロットになっている奴はアクティブスロットに移動させる
            if (man.ActiveSlotNo != -1)
            {
                // A man whose restored ActiveSlotNo is not -1 goes back into that slot.
                this.SetActiveMan(man, man.ActiveSlotNo);
                nActiveAfterNo = Math.Max(nActiveAfterNo, man.ActiveSlotNo);
            }
        }
        // 残りのアクティブスロットも追加する
        for (int end = this.GetManCount() - 2, i = nActiveAfterNo + 1; i < end; ++i)
        {
            // Fills slots from nActiveAfterNo + 1 up to, but not including, GetManCount() - 2 with
            // the stock man of the same index. With 6 slots and only slot 0 restored, slots 1, 2
            // and 3 get stock men 1, 2 and 3.
            this.SetActiveMan(GetStockMan(i), i);
        }

        //メイドの数
        int nSaveData = brRead.ReadInt32();
        // Each saved maid becomes a new stock entry created through AddStockMaid.
        for (int i = 0; i < nSaveData; ++i)
        {
            Maid stockMaid = AddStockMaid();
            stockMaid.DeserializeProp(brRead);
            stockMaid.DeserializeMultiColor(brRead);
            stockMaid.DeserializeMisc(brRead);
            // The body block is read only for saves of version 200 or higher, matching the version
            // check in PresetLoad.
            if (version >= 200)
            {
                stockMaid.DeserializeBody(brRead);
            }

            // アクティブスロットになっている奴はアクティブスロットに移動させる
            if (stockMaid.ActiveSlotNo != -1)
            {
                // A maid whose restored ActiveSlotNo is not -1 returns to that slot straight away.
                this.SetActiveMaid(stockMaid, stockMaid.ActiveSlotNo);
            }
        }

        // Runs once after every maid has been restored.
        Maid.DeletedTmpThumCards();

        return true;
    }

    /// <summary>
    /// Filled by the PresetLoad overloads and MaidFileLoadPre. aryPartsColor may stay null, and
    /// PresetSet then skips colors.
    /// </summary>
    public class Preset
    {
        public int nVersion;
        public Texture2D texThum;
        /// <summary>
        /// プリセットのファイル名
        /// </summary>
        public string strFileName;
        /// <summary>
        /// プリセット適用範囲のタイプ
        /// </summary>
        public CharacterMgr.PresetType ePreType;
        /// <summary>
        /// Indexed by the PARTS_COLOR values when PresetSet applies them.
        /// </summary>
        public MaidParts.PartsColor[] aryPartsColor;
        public List<MaidProp> listMprop = new List<MaidProp>();
    }
    /// <summary>
    /// One entry from MaidFileListLoad; guid is the third underscore-separated part of the file
    /// name.
    /// </summary>
    public class MaidFileData
    {
        public string fileName;
        public Preset preset;
        public MaidStatus status;
        public string guid;
    }
    /// <summary>
    /// These int values are written into preset files, so changing them changes how existing files
    /// are read.
    /// </summary>
    public enum PresetType
    {
        Wear = 0,
        Body = 1,
        All = 2,
    }
}
