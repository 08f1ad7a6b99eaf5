/*
 * Holds the game's static data tables as a singleton and exposes lookups over them.
 * GetResourceVersion fetches version files to choose the table version folder. Initialize then
 * queues one GameFileLoader per table file. _OnFileLoaded decodes each download and hands it
 * either to a whole-text parser or, through GUtTableLoader, to a per-row parser that fills one of
 * the dictionaries. Pending loaders are tracked in m_LoadingTasks so a caller can poll
 * IsAllTasksDone. MakeAssociation then links the parsed tables (stages to levels, levels to
 * rounds, rounds to enemy groups, drops, skill cooldowns, gacha effects, helper text) and sets
 * Initialized.
 */
namespace Game
{
    using UnityEngine;
    using System;
    using System.Text;
    using System.Collections.Generic;
    using System.Reflection;
    using GLib;
    using System.Linq;

    public sealed class StaticData
    {
        /// <summary>
        /// Private, so the static instance below is the only object; creating every collection here
        /// means lookups return "not found" rather than hitting null before any table has loaded.
        /// </summary>
        private StaticData()
        {
            _createDataMemebers();
        }

        /// <summary>
        /// Built once during type initialization and returned by Instance for the lifetime of the
        /// process.
        /// </summary>
        private static readonly StaticData instance = new StaticData();

        /// <summary>
        /// Set to true only at the end of MakeAssociation; Initialize and GetResourceVersion do
        /// nothing once it is true.
        /// </summary>
        public bool Initialized = false;
        public bool GamePreloadAssetLoaded = false;

        /// <summary>
        /// Replaced by the text of version.txt, or by the fallback string in _OnVersionFileLoaded
        /// when that file is empty or fails.
        /// </summary>
        private string m_MinimumTableVersion = "1.0.0";
        public string MinimumTableVersion
        {
            get { return m_MinimumTableVersion; }
            set { m_MinimumTableVersion = value; }
        }

        /// <summary>
        /// Stays empty until _OnAvailVersionFileLoaded runs; _LoadTableWithOS puts it in every
        /// table path, so it needs to be resolved before Initialize.
        /// </summary>
        private string m_AvailableTableVersion = String.Empty;
        public string AvailableTableVersion
        {
            get { return m_AvailableTableVersion; }
            set { m_AvailableTableVersion = value; }
        }

        private List<PlayerLevelData> m_PlayerLevelData;
        /// <summary>
        /// UI strings keyed by ID, filled from the localized UI_content table and read by
        /// FindString.
        /// </summary>
        private Dictionary<int, string> m_StringTable;
        public Dictionary<int, GameTipsInfo> m_TipsTable;
		private Dictionary<int, string> m_DropTable;
        public Dictionary<int, LevelGroupInfo> LevelGroupInfos
        {
            get { return m_LevelGroupInfos; }
            set { m_LevelGroupInfos = value; }
        }
        private Dictionary<int, LevelGroupInfo> m_LevelGroupInfos;

        public Dictionary<int, LevelInfo> LevelInfos
        {
            get { return m_LevelInfos; }
            set { m_LevelInfos = value; }
        }
        private Dictionary<int, LevelInfo> m_LevelInfos;

        /// <summary>
        /// Keyed by the first column of PropertyRestraint.txt; each list holds every column of that
        /// row divided by 100 (see _ParseElementRelation).
        /// </summary>
        public Dictionary<int, List<float>> ElementRelation
        {
            get { return m_ElementRelation; }
            set { m_ElementRelation = value; }
        }
        private Dictionary<int, List<float>> m_ElementRelation;

        public int PlayerBuyCount = 0;

        private Dictionary<int, RoundInfo> m_RoundInfos;
        private Dictionary<int, List<EnemyInfo>> m_EnemyGroups;
        private Dictionary<int, CardInfo> m_CardInfos;
        private Dictionary<int, MonsterInfo> m_MonsterInfos;
        private Dictionary<int, List<RankupData>> m_RankupDataListMap;
        private Dictionary<int, SkillInfo> m_SkillInfos;
        /// <summary>
        /// One list per row of CharacterLevelData.tab in file order, with every column as an int;
        /// GetCadRequiredExp indexes it as [row][column].
        /// </summary>
        private List<List<int>> m_CardExpData;
        /// <summary>
        /// Keyed by the quoted name at the start of each MiscTable line; the value is that line's
        /// second field parsed as JSON.
        /// </summary>
        private Dictionary<String, JSONObject> m_GameSettings;
        /// <summary>
        /// General drop groups keyed by group ID; after _MakeLevelGroupAssociations it also holds
        /// the material groups.
        /// </summary>
        private Dictionary<int, List<IDropSetting>> m_CardDropSettings;
        /// <summary>
        /// Filled only while tables load; _MakeLevelGroupAssociations copies its entries into
        /// m_CardDropSettings and then sets it to null.
        /// </summary>
        private Dictionary<int, List<IDropSetting>> m_MaterialDropSettings;
        public Dictionary<int, HelperInfo> HelperInfoList { get { return m_HelperInfoList; } }
        private Dictionary<int, ActivityInfo> m_ActivityInfos;
        public Dictionary<int, ActivityInfo> ActivityInfos
        {
            get { return m_ActivityInfos; }
            set { m_ActivityInfos = value; }
        }
        private Dictionary<int, List<ShowPhotoInfo>> m_PhotoInfos;
        /// <summary>
        /// Stage index, then part index, then the texts of that part in the order their rows
        /// appear.
        /// </summary>
        private Dictionary<int, Dictionary<int, List<String>>> m_NoviceInfos;
        private Dictionary<int, GRLoadingInfo> m_GRLoadingInfo;
        private Dictionary<int, ComboTypeInfo> m_ComboTypes;
        /// <summary>
        /// Filled from a Resources asset by LoadOfflineStringTable rather than downloaded;
        /// _createDataMemebers keeps it when it already exists.
        /// </summary>
        private Dictionary<int, String> m_OfflineString;
        private Dictionary<int, HelperInfo> m_HelperInfoList;
        private Dictionary<int, string> m_HelperContentList;

        private Dictionary<int, GachaEffect> m_ActivityGacha;
        // key --> Announcement.Type
        private Dictionary<int, List<AnnouncementInfo>> m_AnnouncementInfos;

        private PoseTable m_PosTable;
        public PoseTable PoseTableList
        {
            get { return m_PosTable; }
            set { m_PosTable = value; }
        }

        /// <summary>
        /// Character type IDs read from the header row of pose.txt; index 0 holds a placeholder 0
        /// so index i lines up with column i of later rows.
        /// </summary>
        List<int> charTypeID;
        private Dictionary<int, AtkBonusInfo> m_AtkBonusTable;
        public Dictionary<int, AtkBonusInfo> AtkBonusTable
        {
            get { return m_AtkBonusTable; }
            set { m_AtkBonusTable = value; }
        }

        private Dictionary<int, BuyPrice> m_BuyPriceTable;
        public Dictionary<int, BuyPrice> BuyPriceTable
        {
            get { return m_BuyPriceTable; }
            set { m_BuyPriceTable = value; }
        }

        private Dictionary<int, string> m_ExplorePicLoadingTable;
        public Dictionary<int, string> ExplorePicLoadingTable
        {
            get { return m_ExplorePicLoadingTable; }
            set { m_ExplorePicLoadingTable = value; }
        }

        private Dictionary<string, HpInfo> m_HpInfoTable;
        public Dictionary<string, HpInfo> HpInfoTable
        {
            get { return m_HpInfoTable; }
            set { m_HpInfoTable = value; }
        }

        //Onile Gift 的集合
        private List<OnlineGift>                    m_OnlineGifts;
        public List<OnlineGift> OnlineGifts
        {
            get { return m_OnlineGifts; }
            set { m_OnlineGifts = value; }
        }

        private Dictionary<int, InvitationReward> m_InvitationReward;
        public Dictionary<int, InvitationReward> InvitationRewardData
        {
            get { return m_InvitationReward; }
            set { m_InvitationReward = value; }
        }

        private bool m_AsynchronouslyLoadFile = true;
        /// <summary>
        /// Its meaning is "Initialize static data object without wait".
        /// </summary>
        public bool AsynchronouslyLoadFile
        {
            get { return m_AsynchronouslyLoadFile; }
            set { m_AsynchronouslyLoadFile = value; }
        }


        /// <summary>
        /// Replaces every table with a new empty collection, which is how ClearAllData drops loaded
        /// data; m_OfflineString is kept and m_LoadingTasks is not touched.
        /// </summary>
        private void _createDataMemebers()
        {
            m_PlayerLevelData = new List<PlayerLevelData>();
            m_LevelGroupInfos = new Dictionary<int, LevelGroupInfo>();
            m_LevelInfos = new Dictionary<int, LevelInfo>();
            m_RoundInfos = new Dictionary<int, RoundInfo>();
            m_EnemyGroups = new Dictionary<int, List<EnemyInfo>>();
            m_CardInfos = new Dictionary<int, CardInfo>();
            m_MonsterInfos = new Dictionary<int, MonsterInfo>();
            m_RankupDataListMap = new Dictionary<int, List<RankupData>>();
            m_SkillInfos = new Dictionary<int, SkillInfo>();
            m_StringTable = new Dictionary<int, string>();
            m_TipsTable = new Dictionary<int, GameTipsInfo>();
			m_DropTable = new Dictionary<int, string>();
            m_CardExpData = new List<List<int>>();
            m_GameSettings = new Dictionary<string, JSONObject>();
            m_CardDropSettings = new Dictionary<int, List<IDropSetting>>();
            m_MaterialDropSettings = new Dictionary<int, List<IDropSetting>>();
            m_ElementRelation = new Dictionary<int, List<float>>();
            m_ActivityInfos = new Dictionary<int, ActivityInfo>();
            m_ActivityGacha = new Dictionary<int, GachaEffect>();
            m_AnnouncementInfos = new Dictionary<int, List<AnnouncementInfo>>();
            m_PosTable = new PoseTable();
            m_AtkBonusTable = new Dictionary<int, AtkBonusInfo>();
            m_HpInfoTable = new Dictionary<string, HpInfo>();
            m_BuyPriceTable = new Dictionary<int, BuyPrice>();
            m_ExplorePicLoadingTable = new Dictionary<int, string>();
            charTypeID = new List<int>();
            m_OnlineGifts = new List<OnlineGift>();
            m_PhotoInfos = new Dictionary<int, List<ShowPhotoInfo>>();
            m_NoviceInfos = new Dictionary<int, Dictionary<int, List<string>>>();
            m_GRLoadingInfo = new Dictionary<int, GRLoadingInfo>();
            m_ComboTypes = new Dictionary<int, ComboTypeInfo>();
            // Only created when absent, so offline strings loaded from Resources survive
            // ClearAllData and stay usable before network tables arrive.
            if (null == m_OfflineString)
            {
                m_OfflineString = new Dictionary<int, string>();
            }
            m_HelperInfoList = new Dictionary<int, HelperInfo>();
            m_HelperContentList = new Dictionary<int, string>();
            m_InvitationReward = new Dictionary<int, InvitationReward>();
        }

        public static StaticData Instance
        {
            get { return instance; }
        }

        private string m_ConfigDirectory;
        public string ConfigDirectory
        {
            get { return m_ConfigDirectory; }
            set { m_ConfigDirectory = value; }
        }

        private string m_TableDirectory;
        public string TableDirectory
        {
            get { return m_TableDirectory; }
            set { m_TableDirectory = value; }
        }

        /// <summary>
        /// Given to every GameFileLoader as its CreateLoader, so it must be assigned before
        /// Initialize or any other load is started.
        /// </summary>
        private GUtFileLoader.FnLoaderCreator              m_FileLoaderCreator;
        public GUtFileLoader.FnLoaderCreator FileLoaderCreator
        {
            get { return m_FileLoaderCreator; }
            set { m_FileLoaderCreator = value; }
        }

        /// <summary>
        /// Signature of the handler _OnFileLoaded calls with the file name and error text when a
        /// table download fails.
        /// </summary>
        public delegate void FnOnFileLoadedFailed(string fileName, string error);

        /// <summary>
        /// Called unconditionally on every failed load, so it has to be assigned before loading
        /// starts.
        /// </summary>
        public FnOnFileLoadedFailed m_LoadFileFailedCB;

        /// <summary>
        /// Loaders that are queued but not finished; created on first use by _AddLoadingTask, so it
        /// is null until some load has started.
        /// </summary>
        private List<GUtFileLoader> m_LoadingTasks;


        /// <summary>
        /// Takes the bytes of version.txt as UTF-8 text for MinimumTableVersion; an error, a
        /// missing body or an empty body all set the fallback string instead.
        /// </summary>
        private void _OnVersionFileLoaded(GUtFileLoaderBase loader, string error)
        {
            if (error == null)
            {
                GUtFileLoaderWww wwwLoader = (GUtFileLoaderWww)loader;
                byte[] bytes = loader.Context();
                if (bytes != null && bytes.Length > 0)
                {
                    string sMinTableVer = Encoding.UTF8.GetString(bytes);
                    MinimumTableVersion = sMinTableVer;
                }
                else
                {
                    MinimumTableVersion = "1.0.1000";
                }
            }
            else
            {
                MinimumTableVersion = "1.0.1000";
            }
        }

        /// <summary>
        /// Loads a file named after the client version; when it is present the loader's FileName
        /// becomes AvailableTableVersion, unless VersionChecker.NeedUpdate says the client version
        /// is below MinimumTableVersion, in which case the minimum version is used. On error the
        /// minimum version is used directly. This reads MinimumTableVersion, so version.txt must be
        /// handled first.
        /// </summary>
        private void _OnAvailVersionFileLoaded(GUtFileLoaderBase loader, string error)
        {
            if (error == null)
            {
                GUtFileLoaderWww wwwLoader = (GUtFileLoaderWww)loader;
                byte[] bytes = loader.Context();
                if (bytes != null)
                {
                    AvailableTableVersion = wwwLoader.FileName;

                    // Compares the client version against the minimum read from version.txt; when
                    // it reports an update is needed, the table folder falls back to the minimum
                    // version.
                    if (VersionChecker.NeedUpdate(ServerInterface.Version(), MinimumTableVersion))
                    {
                        AvailableTableVersion = MinimumTableVersion;
                    }
                }
            }
            else
            {
                AvailableTableVersion = MinimumTableVersion;
            }
        }

        /// <summary>
        /// Resolves MinimumTableVersion and AvailableTableVersion from the server's table URL under
        /// the build name; it always returns true and does nothing after initialization.
        /// </summary>
        public bool GetResourceVersion()
        {
            if (!Initialized)
            {
                string TableURL = ServerAssist.Instance.TableURL;
                // Both version requests share the base TableURL + "/" + BuildName + "/", so
                // version.txt and the client-version file sit side by side.
                TableURL = TableURL + "/" + ServerAssist.Instance.BuildName + "/";
                string sCheckUrl = TableURL + "version.txt";

                GUtFileLoaderWww loader = new GUtFileLoaderWww();
                loader.WorkingDirectory = TableURL;
                // The third argument is the same flag that _LoadTableWithOS fills from
                // AsynchronouslyLoadFile; here it is fixed to false.
                loader.Load("version.txt", _OnVersionFileLoaded, false);

                loader.WorkingDirectory = TableURL;
                // Reuses the same loader; this request must follow the version.txt request because
                // its callback reads MinimumTableVersion.
                loader.Load(ServerInterface.Version(), _OnAvailVersionFileLoaded, false);
            }

            return true;
        }

        /// <summary>
        /// Queues every table download and returns true, or returns false without loading when
        /// already initialized. Each table is parsed by its own callback as it arrives. When
        /// AsynchronouslyLoadFile is true the loads are still pending on return, so the caller must
        /// wait for IsAllTasksDone and then call MakeAssociation itself.
        /// </summary>
        public bool Initialize()
        {
            if (!Initialized)
            {
                _LoadTableWithOS("PlayerLevelData.tab", _ParsePlayerLevelData);
                _LoadTableWithOS("StageSetting.tab", _ParseLevelGroupInfo);
                _LoadTableWithOS("LevelSetting.tab", _ParseLevelInfo);
                _LoadTableWithOS("RoundSetting.tab", _ParseRoundInfo);
                _LoadTableWithOS("EnemyGroup.tab", _ParseEnemyInfo);
                _LoadTableWithOS("Monster.tab", _ParseMonsterInfo);
                _LoadTableWithOS("CharacterData.tab", _ParseCardInfo);
                _LoadTableWithOS("Composite.tab", _ParseCardRankupData);
                _LoadTableWithOS("Skill.tab", _ParseSkillInfo);
                _LoadTableWithOS("CharacterLevelData.tab", _ParseCardLevelData);
                _LoadCustomTableWithOS("MiscTable.tab", this.ParseGameSettingTable);
                // Localized tables get their file name from Localize, so each language can supply
                // its own version of the same table.
                _LoadTableWithOS(Localize.Inst().GetTableFileName("Getting.tab"), _ParseDropData);
                _LoadTableWithOS("DropGeneralGroup.tab", _ParseGeneralDropSetting);
                _LoadTableWithOS("DropMaterialGroup.tab", _ParseMaterialDropSetting);
                _LoadTableWithOS("PropertyRestraint.txt", _ParseElementRelation);
                _LoadTableWithOS("Activity.tab", _ParseActivityInfo);
                _LoadTableWithOS("ActivityGacha.tab", ParseActivityGacha);
                _LoadTableWithOS("pose.txt", _ParsePoseTable);
                _LoadTableWithOS("AtkBonus.tab", _ParseAtkBonus);
                _LoadTableWithOS("BuyPrice.tab", _ParseBuyPrice);
                _LoadTableWithOS("ExplorePicLoading.tab", _ParseExplorePicLoading);
                _LoadTableWithOS("HpBar.tab", _ParseHpInfo);
                _LoadTableWithOS("OnlineGift.tab", _PaseOnlineGift);
                _LoadTableWithOS("ShowPhoto.tab", _ParseShowPhotoInfo);
                _LoadTableWithOS("Reward.tab", _ParseRewardInfo);
                _LoadTableWithOS(Localize.Inst().GetTableFileName("Announcement.tab"), _ParseAnnouncementInfo);
                _LoadTableWithOS(Localize.Inst().GetTableFileName("UI_content.tab"), _ParseStringData);
                _LoadTableWithOS(Localize.Inst().GetTableFileName("GameTips_content.tab"), _ParseTipData);
                _LoadTableWithOS(Localize.Inst().GetTableFileName("Novice.tab"), _PaseNoviceInfo);
                _LoadTableWithOS((Localize.Inst().GetTableFileName("HelperTitle.tab")), _PaseHelperTable);
                _LoadTableWithOS((Localize.Inst().GetTableFileName("HelperContent.tab")), _PaseHelperContentTable);
                _LoadTableWithOS(("Round_Set.tab"), _PaseComboTypeInfo);

                // In the waiting mode the loads have already completed inside each Load call, so
                // the tables can be linked at once.
                if (!AsynchronouslyLoadFile)
                    MakeAssociation();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Links tables that were parsed separately and marks the data initialized. It needs every
        /// table loaded, and it sets m_MaterialDropSettings to null, so a second call without
        /// ClearAllData fails when it iterates that dictionary.
        /// </summary>
        public void MakeAssociation()
        {
            _MakeLevelGroupAssociations();
            _MakeCardAssociations();
            _MakeActivityAssociations();
            _SetupHelperInfo();
            Initialized = true;
        }

        /// <summary>
        /// Returns 0 for an unknown type; round indexes roundType directly and must lie within that
        /// row. Example: a Round_Set row "3,1,2,0" gives type 3 the list [1,2,0], so
        /// FindRoundComboType(3,1) returns 2.
        /// </summary>
        public int FindRoundComboType(int type ,int round)
        {
            return m_ComboTypes.ContainsKey(type) ?  m_ComboTypes[type].roundType[round] : 0;
        }
        public GRLoadingInfo FindGRLoadIngInfo(int id)
        {
            return m_GRLoadingInfo.ContainsKey(id) ? m_GRLoadingInfo[id] : null ;
        }
        /// <summary>
        /// Returns a new list of the loaded GRLoading IDs in the dictionary's key order; changing
        /// it does not change the table.
        /// </summary>
        public List<int> GetGRLoadingIDList()
        {
            List<int> mRetn = new List<int>();
            mRetn = m_GRLoadingInfo.Keys.ToList<int>();
            return mRetn;
        }
        /// <summary>
        /// Returns the stored list itself, or null when either the stage or the part is unknown;
        /// changes made by the caller alter the table.
        /// </summary>
        public List<string> FindNoviceInfoList(int stageIndex, int partIndex)
        {
            if (m_NoviceInfos.ContainsKey(stageIndex) && m_NoviceInfos[stageIndex].ContainsKey(partIndex))
            {
                return m_NoviceInfos[stageIndex][partIndex];
            }
            return null;
        }
        //获得Novice 提示单步骤的字段
        public string FindNoviceInfoString(int stageIndex, int partIndex,int seqIndex)
        {
            if( m_NoviceInfos.ContainsKey(stageIndex) && m_NoviceInfos[stageIndex].ContainsKey(partIndex) && m_NoviceInfos[stageIndex][partIndex].Count > seqIndex - 1 )
            {
                return m_NoviceInfos[stageIndex][partIndex][seqIndex-1];
            }
            return null;
        }
        /// <summary>
        /// Returns the list of photo entries whose m_Type equals type, or null when none were
        /// loaded.
        /// </summary>
        public List<ShowPhotoInfo> GetPhotoInfoList(int type)
        {
            List<ShowPhotoInfo> retn = null;
            return m_PhotoInfos.TryGetValue(type, out retn) ? retn : null;
        }

        /// <summary>
        /// This and the Find methods below return null for an unknown ID instead of throwing.
        /// </summary>
        public LevelGroupInfo FindLevelGroupInfo(int id)
        {
            LevelGroupInfo retn = null;
            return m_LevelGroupInfos.TryGetValue(id, out retn) ? retn : null;
        }

        public LevelInfo FindLevelInfo(int id)
        {
            LevelInfo retn = null;
            return m_LevelInfos.TryGetValue(id, out retn) ? retn : null;
        }

        public RoundInfo FindRoundInfo(int id)
        {
            RoundInfo retn = null;
            return m_RoundInfos.TryGetValue(id, out retn) ? retn : null;
        }

        public List<EnemyInfo> FindEnemyGroup(int id)
        {
            List<EnemyInfo> retn = null;
            return m_EnemyGroups.TryGetValue(id, out retn) ? retn : null;
        }

        public MonsterInfo FindMonsterInfo(int id)
        {
            MonsterInfo retn = null;
            return m_MonsterInfos.TryGetValue(id, out retn) ? retn : null;
        }

        public CardInfo FindCardInfo(int id)
        {
            CardInfo retn = null;
            return m_CardInfos.TryGetValue(id, out retn) ? retn : null;
        }

        public SkillInfo FindSkillInfo(int id)
        {
            SkillInfo retn = null;
            return m_SkillInfos.TryGetValue(id, out retn) ? retn : null;
        }

        /// <summary>
        /// i indexes rows of PlayerLevelData.tab in file order starting at 0; an index outside the
        /// list throws.
        /// </summary>
        public PlayerLevelData GetPlayerLevelData(int i)
        {
            return m_PlayerLevelData[i];
        }

        /// <summary>
        /// lv picks the row of CharacterLevelData.tab (0-based, file order) and type picks the
        /// column, where column 0 is the row's first field. Either index out of range throws.
        /// </summary>
        public int GetCadRequiredExp(int lv, int type)
        {
            return m_CardExpData[lv][type];
        }

        /// <summary>
        /// A missing ID yields visible placeholder text instead of null, e.g. ID 42 gives "Error
        /// StringID(42)".
        /// </summary>
        public string FindString(int id)
        {
            string sRetn;
            if (!m_StringTable.TryGetValue(id, out sRetn))
            {
                sRetn = string.Format("Error StringID({0})", id);
            }
            return sRetn;
        }

        /// <summary>
        /// TryGetValue overwrites the preassigned instance with the type's default when the ID is
        /// absent, so that instance is never what a miss returns.
        /// </summary>
        public GameTipsInfo FindTipString(int id)
        {
            GameTipsInfo sRetn = new GameTipsInfo();
            m_TipsTable.TryGetValue(id, out sRetn);
            return sRetn;
        }

        public int GetTipCount()
        {
            return m_TipsTable.Count;
        }


		/// <summary>
		/// Same lookup rule as FindString, over the localized Getting table.
		/// </summary>
		public string FindDroplocation(int id)
        {
            string sRetn;
            if (!m_DropTable.TryGetValue(id, out sRetn))
            {
                sRetn = string.Format("Error StringID({0})", id);
            }
            return sRetn;
        }
        /// <summary>
        /// Reads the Resources-based offline strings, which exist without any download; a miss
        /// gives the same "Error StringID(n)" text.
        /// </summary>
        public string FindStringOffline(int id)
        {
            string sRetn;
            if (!m_OfflineString.TryGetValue(id, out sRetn))
            {
                sRetn = string.Format("Error StringID({0})", id);
            }
            return sRetn;
        }


        /// <summary>
        /// Returns the first rank-up entry loaded for the ID, which is the earliest matching row of
        /// Composite.tab, or null when the ID has none.
        /// </summary>
        public RankupData GetFirstRankupData(int id)
        {
            RankupData rankupData = null;

            if (m_RankupDataListMap.ContainsKey(id))
            {
                rankupData = m_RankupDataListMap.Count > 0 ? m_RankupDataListMap[id].First() : null;
            }
            return rankupData;
        }

        /// <summary>
        /// Passes the caller's materials list to RankupData.SortMaterials before comparing, so that
        /// list is changed by the call; it returns the first entry whose Materials equals it, or
        /// null.
        /// </summary>
        public RankupData FindRankupData(int id, List<int> materials)
        {
            RankupData rankupData = null;

            if (m_RankupDataListMap.ContainsKey(id))
            {
                RankupData.SortMaterials(materials);
                rankupData = m_RankupDataListMap[id].Find(x => x.Materials.Equals(materials));
            }

            return rankupData;
        }

        /// <summary>
        /// Copies the skill IDs into a new list in the dictionary's key order.
        /// </summary>
        public List<int> GetSkillID()
        {
            List<int> retn = new List<int>();
            foreach (int key in m_SkillInfos.Keys)
            {
                retn.Add(key);
            }
            return retn;
        }

        public List<int> GetCardInfoIDList()
        {
            List<int> retn = new List<int>();
            foreach (int key in m_CardInfos.Keys)
            {
                retn.Add(key);
            }
            return retn;
        }

        /// <summary>
        /// Orders a copy of all card infos with CardsSorting set to SortType.NO and returns just
        /// their IDs in that order.
        /// </summary>
        public List<int> GetNoSortCardInfoID()
        {
            List<CardInfo> retn = new List<CardInfo>();
            retn.AddRange(m_CardInfos.Values);

            CardsSorting CardSort = new CardsSorting();
            CardSort.Type = SortType.NO;
            CardSort.SortCards(retn);

            List<int> realRetn = new List<int>();
            for (int i = 0; i < retn.Count; i++)
            {
                realRetn.Add(retn[i].ID);
            }
            return realRetn;
        }

        /// <summary>
        /// Returns the announcements of the given type in load order, or null when the type has
        /// none.
        /// </summary>
        public List<AnnouncementInfo> GetAnnouncementInfoList(int type)
        {
            List<AnnouncementInfo> infos;
            if (!m_AnnouncementInfos.TryGetValue(type, out infos))
            {
                infos = null;
            }

            return infos;
        }


        /// <summary>
        /// Returns null when the card ID's length differs from a formatted Guid (36 characters) or
        /// when InfoID names no loaded card; only the length is checked, not the format.
        /// </summary>
        public Card CreateCard(CreateCardInfo createInfo)
        {
            if (createInfo.CardID.Length != Guid.Empty.ToString().Length) { return null; }

            CardInfo info = FindCardInfo(createInfo.InfoID);
            if (info != null)
            {
                // Cards whose function is Rankup always start at their info's maximum level,
                // ignoring the requested level; every new card starts with Exp 0.
                Card card = new Card()
                {
                    ID = createInfo.CardID,
                    Info = info,
                    Level = (info.m_Function == eCardFunction.Rankup ? info.m_MaxLevel : createInfo.Level),
                    RefinedValues = createInfo.RefinedValues,
                    Exp = 0,
                };
                return card;
            }
            return null;
        }

        /// <summary>
        /// Reads from Resources at once instead of downloading, so these strings are available
        /// before network tables load.
        /// </summary>
        public void LoadOfflineStringTable()
        {
            LoadedResorceTable(Localize.Inst().GetTableFileName("OfflineContent"), _PaseOfflineTable);
        }

        /// <summary>
        /// Packs stage and group into one key, e.g. stage 12 and group 3 give 1203; group numbers
        /// must stay below 100 or they run into the next stage's IDs.
        /// </summary>
        public static int MakeEnemyGroupID(int stageID, int enemyGroupN)
        {
            return stageID * 100 + enemyGroupN;
        }

        /// <summary>
        /// Appends '.' after every element including the last, e.g. {"1","0","2"} gives "1.0.2.";
        /// an empty array gives an empty string.
        /// </summary>
        private static string ConvertStringArrayToString(string[] array)
        {
            // Concatenate all the elements into a StringBuilder.
            StringBuilder builder = new StringBuilder();
            foreach (string value in array)
            {
                builder.Append(value);
                builder.Append('.');
            }
            return builder.ToString();
        }


        #region GameFileLoader
        /// <summary>
        /// Downloads ConfigDirectory + BuildName + "/" + AvailableTableVersion + "/android/" + path
        /// with a timestamp query, and parses it row by row through fn.
        /// </summary>
        private bool _LoadTableWithOS(string path, GUtTableLoader.FnUpdateEntry fn)
        {
            string sConfigPath = ConfigDirectory;
            string sWorkingPath = sConfigPath + ServerAssist.Instance.BuildName + "/" + AvailableTableVersion + "/android/";

            GameFileLoader loader = new GameFileLoader();
            loader.Paser.OnEntryUpdate = fn;
            loader.CreateLoader = m_FileLoaderCreator;

            sWorkingPath += path;

            // The current time with '/', ' ' and ':' replaced by '_' becomes a query string,
            // making every request URL distinct so a cache keyed on the URL cannot hand back an
            // earlier copy.
            string date = DateTime.Now.ToString();
            date = date.Replace("/", "_");
            date = date.Replace(" ", "_");
            date = date.Replace(":", "_");
            sWorkingPath = sWorkingPath + "?" + date;

            // Registered before Load so that a loader finishing inside Load can still find and
            // remove itself in _OnFileLoaded.
            _AddLoadingTask(loader);
            return loader.Load(sWorkingPath, this._OnFileLoaded, AsynchronouslyLoadFile);
        }

        /// <summary>
        /// Same as _LoadTableWithOS but relative to TableDirectory.
        /// </summary>
        private bool _LoadTable(string path, GUtTableLoader.FnUpdateEntry fn)
        {
            GameFileLoader loader = new GameFileLoader();
            loader.Paser.OnEntryUpdate = fn;
            loader.CreateLoader = m_FileLoaderCreator;

            string sWorkingPath = TableDirectory + path;

            string date = DateTime.Now.ToString();
            date = date.Replace("/", "_");
            date = date.Replace(" ", "_");
            date = date.Replace(":", "_");
            sWorkingPath = sWorkingPath + "?" + date;

            _AddLoadingTask(loader);
            return loader.Load(sWorkingPath, this._OnFileLoaded, AsynchronouslyLoadFile);
        }
        /// <summary>
        /// Reads TableDirectory + path with no timestamp and gives the whole decoded text to fn
        /// instead of splitting it into rows.
        /// </summary>
        private bool _LoadCustomTableWithOS(string path, GameFileLoader.ParserFn fn)
        {
            string sConfigPath = ConfigDirectory;
            string sWorkingPath = sConfigPath + ServerAssist.Instance.BuildName + "/" + ServerInterface.Version() + "/android/";

            GameFileLoader loader = new GameFileLoader();
            loader.ParseFN = fn;
            loader.CreateLoader = m_FileLoaderCreator;

            sWorkingPath = TableDirectory + path;

            _AddLoadingTask(loader);
            return loader.Load(sWorkingPath, _OnFileLoaded, AsynchronouslyLoadFile);
        }

        /// <summary>
        /// Whole-text load relative to TableDirectory, without a timestamp query.
        /// </summary>
        private bool _LoadCustomTable(string path, GameFileLoader.ParserFn fn)
        {
            GameFileLoader loader = new GameFileLoader();
            loader.ParseFN = fn;
            loader.CreateLoader = m_FileLoaderCreator;

            string sWorkingPath = TableDirectory + path;

            _AddLoadingTask(loader);
            return loader.Load(sWorkingPath, _OnFileLoaded, AsynchronouslyLoadFile);
        }

        /// <summary>
        /// Loads the same way as _LoadCustomTable.
        /// </summary>
        private bool _LoadSkillTable(string path, GameFileLoader.ParserFn fn)
        {
            GameFileLoader loader = new GameFileLoader();
            loader.ParseFN = fn;
            loader.CreateLoader = m_FileLoaderCreator;
            string sWorkingPath = TableDirectory + path;

            _AddLoadingTask(loader);
            return loader.Load(sWorkingPath, _OnFileLoaded, AsynchronouslyLoadFile);
        }

        /// <summary>
        /// Parses MiscTable text into m_GameSettings, then forwards the GR and offer-wall flags to
        /// UIPlayerManager and queues the GR loading table that matches. Empty text returns false
        /// before any of this, so no GR loading table is queued. Because this runs inside a load
        /// callback, it adds a task while others are still pending.
        /// </summary>
        private bool ParseGameSettingTable(string data)
        {
            if (data.Length == 0)
            {
                return false;
            }
            string[] lineList = data.Split(new char[] { '\n' });
            foreach (string line in lineList)
            {
                // Only lines that open with a double quote are settings; blank and other lines are
                // skipped.
                if (line.Length == 0 || line[0] != '"')
                { continue; }
                string[] splitstring = { ("\",") };
                // Splitting on a quote followed by a comma separates name from value, e.g.
                // "WithGR",1 becomes "WithGR and 1, and the trims below leave WithGR and 1. Trim()
                // also removes a trailing carriage return. Only the first two pieces are used.
                string[] element_list = line.Split(splitstring, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < element_list.Length; ++i)
                {
                    element_list[i] = element_list[i].Trim();
                    element_list[i] = element_list[i].Trim(new char[] { '"' });
                    element_list[i] = element_list[i].Trim(new char[] { ',' });
                }
                // A repeated name is reported, and Dictionary.Add below then throws for the
                // existing key.
                if (m_GameSettings.ContainsKey(element_list[0]))
                {
                    GUtDebug.Print(String.Format("Duplicate Game Setting ID:{0}", element_list[0]), DebugLevel.Error);
                }

                JSONObject j = new JSONObject(element_list[1]);
                m_GameSettings.Add(element_list[0], j);
            }

            // The settings just parsed decide these flags, so MiscTable must be processed before
            // anything that reads them.
            UIPlayerManager.Instance.WithGR(Instance.IsWithGR());
            UIPlayerManager.Instance.WithOfferWall(Instance.IsWithOfferWall());

            // The flag picks which of two localized tables fills m_GRLoadingInfo; both use the
            // same parser.
            if (UIPlayerManager.Instance.IsWithGR)
            {
                _LoadTableWithOS(Localize.Inst().GetTableFileName("GRLoading.tab"), _PaseGRLoadingInfo);
            }
            else
            {
                _LoadTableWithOS(Localize.Inst().GetTableFileName("noGRLoading.tab"), _PaseGRLoadingInfo);
            }


            return true;
        }

        /// <summary>
        /// Completion callback for every GameFileLoader. On success it decodes the bytes as UTF-16
        /// (Encoding.Unicode), so table files have to be stored that way, and passes the text to
        /// the whole-text parser if one is set, otherwise to the row parser. Either way the loader
        /// leaves m_LoadingTasks so IsAllTasksDone can turn true.
        /// </summary>
        private void _OnFileLoaded(GUtFileLoader loader, string error)
        {
            if (error == null)
            {
                GameFileLoader gfLoader = (GameFileLoader)loader;
                byte[] bytes = loader.Context();
                if (bytes != null)
                {
                    string sData = Encoding.Unicode.GetString(bytes);

                    if (gfLoader.ParseFN != null)
                    {
                        gfLoader.ParseFN(sData);
                    }
                    else
                    {
                        gfLoader.Paser.ParseText(sData);
                    }
                }
                // Removed even when no bytes arrived, so an empty response still counts as
                // finished.
                _RemoveLoadingTask(gfLoader);
            }
            else
            {
                Debug.Log(String.Format("Failed to load {0}, error:{1}", loader.FileName, error));
                GUtDebug.Print(String.Format("Failed to load {0}, error:{1}", loader.FileName, error));

                _RemoveLoadingTask(loader);

                // Called after the task is removed, so the handler already sees the failed load as
                // no longer pending.
                m_LoadFileFailedCB(loader.FileName, error);
            }
        }
        /// <summary>
        /// Parses a TextAsset from Resources synchronously through a fresh GUtTableLoader, using
        /// the asset's text rather than decoding its bytes.
        /// </summary>
        public void LoadedResorceTable(string path, GUtTableLoader.FnUpdateEntry fn)
        {
            GUtTableLoader loader = new GUtTableLoader();
            TextAsset t_MC = Resources.Load(path) as TextAsset;
            byte[] bytes = t_MC.bytes;
            if (bytes != null)
            {
                loader.OnEntryUpdate = fn;
                string sData = t_MC.text;
                loader.ParseText(sData);
            }
        }
        #endregion GameFileLoader


        #region Loading trace
        /// <summary>
        /// Cancels every pending loader and forgets them all, so no completion removes anything
        /// afterwards.
        /// </summary>
        public void    CancelLoadingTasks()
        {
            foreach (GUtFileLoader loader in m_LoadingTasks)
            {
                loader.Cancel();
            }

            m_LoadingTasks.Clear();
        }

        /// <summary>
        /// Empties all tables (except offline strings) without resetting Initialized.
        /// </summary>
        public void    ClearAllData()
        {
            _createDataMemebers();
        }

        /// <summary>
        /// Creates the task list on first use.
        /// </summary>
        void _AddLoadingTask(GUtFileLoader loader)
        {
            if (m_LoadingTasks == null)
            {
                m_LoadingTasks = new List<GUtFileLoader>();
            }
            m_LoadingTasks.Add(loader);
        }

        /// <summary>
        /// Removing a loader that is not in the list has no effect.
        /// </summary>
        void _RemoveLoadingTask(GUtFileLoader loader)
        {
            if (m_LoadingTasks != null)
            {
                m_LoadingTasks.Remove(loader);
            }
        }
        #endregion Loading trace


        /// <summary>
        /// Returns 0 when text is not an integer, e.g. "12" gives 12 while "", "abc" or "1.5" give
        /// 0, so a bad ID cell becomes ID 0 instead of an exception.
        /// </summary>
        private int SafeReadInt32(string text)
        {
            int nvalue;
            bool bRet = Int32.TryParse(text, out nvalue);
            return bRet ? nvalue : 0;
        }

        /// <summary>
        /// The check reads column 0 but the entry is stored under the m_ID set by Serialize; when
        /// that key already exists Dictionary.Add throws after the error is printed.
        /// </summary>
        private bool _ParseLevelGroupInfo(string[] row)
        {
            int nID = SafeReadInt32(row[0]);
            if (m_LevelGroupInfos.ContainsKey(nID))
            {
                GUtDebug.Print(String.Format("Duplicate Stage ID:{0}", nID), DebugLevel.Error);
            }
            LevelGroupInfo info = new LevelGroupInfo();
            info.Serialize(row);
            m_LevelGroupInfos.Add(info.m_ID, info);
            return true;
        }

        private bool _ParseLevelInfo(string[] row)
        {
            int nLevelID = SafeReadInt32(row[0]);
            if (m_LevelInfos.ContainsKey(nLevelID))
            {
                GUtDebug.Print(String.Format("Duplicate Level ID:{0}", nLevelID), DebugLevel.Error);
            }
            LevelInfo info = new LevelInfo();
            info.Serialize(row);
            m_LevelInfos.Add(info.m_ID, info);
            return true;
        }
        /// <summary>
        /// Row parser for rounds; the same rules apply as for stages and levels.
        /// </summary>
        private bool _ParseRoundInfo(string[] row)
        {
            int nIndex = -1;
            int nRoundID = SafeReadInt32(row[++nIndex]);
            if (m_RoundInfos.ContainsKey(nRoundID))
            {
                GUtDebug.Print(String.Format("Duplicate Round ID:{0}", nRoundID), DebugLevel.Error);
            }
            RoundInfo info = new RoundInfo();
            info.Serialize(row);
            m_RoundInfos.Add(info.m_ID, info);
            return true;
        }

        /// <summary>
        /// Groups enemies by the group ID that Serialize reads, keeping rows in file order within
        /// each group.
        /// </summary>
        private bool _ParseEnemyInfo(string[] row)
        {
            EnemyInfo info = new EnemyInfo();
            info.Serialize(row);
            List<EnemyInfo> EnemyList = null;
            if (!m_EnemyGroups.TryGetValue(info.m_GroupID, out EnemyList))
            {
                EnemyList = new List<EnemyInfo>();
                EnemyList.Add(info);
                m_EnemyGroups.Add(info.m_GroupID, EnemyList);
            }
            else
            {
                EnemyList.Add(info);
            }

            return true;
        }

        /// <summary>
        /// Monster rows are keyed by the m_ID that Serialize reads.
        /// </summary>
        private bool _ParseMonsterInfo(string[] row)
        {
            int nMonsterID = SafeReadInt32(row[0]);
            if (m_MonsterInfos.ContainsKey(nMonsterID))
            {
                GUtDebug.Print(String.Format("Duplicate Monster ID:{0}", nMonsterID), DebugLevel.Error);
            }
            MonsterInfo monsterInfo = new MonsterInfo();
            monsterInfo.Serialize(row);
            m_MonsterInfos.Add(monsterInfo.m_ID, monsterInfo);
            return true;
        }

        /// <summary>
        /// Card rows are keyed by the m_ID that Serialize reads; FindCardInfo and CreateCard look
        /// them up.
        /// </summary>
        private bool _ParseCardInfo(string[] row)
        {
            int nCardID = SafeReadInt32(row[0]);
            if (m_CardInfos.ContainsKey(nCardID))
            {
                GUtDebug.Print(String.Format("Duplicate Card ID:{0}", nCardID), DebugLevel.Error);
            }
            CardInfo cardInfo = new CardInfo();
            cardInfo.Serialize(row);
            m_CardInfos.Add(cardInfo.m_ID, cardInfo);
            return true;
        }

        /// <summary>
        /// Skill rows are keyed by m_ID; _MakeCardAssociations later copies their cooldowns into
        /// cards.
        /// </summary>
        private bool _ParseSkillInfo(string[] row)
        {
            int nSkillID = SafeReadInt32(row[0]);
            if (m_SkillInfos.ContainsKey(nSkillID))
            {
                GUtDebug.Print(String.Format("Duplicate Monster ID:{0}", nSkillID), DebugLevel.Error);
            }
            SkillInfo info = new SkillInfo();
            info.Serialize(row);
            m_SkillInfos.Add(info.m_ID, info);
            return true;
        }

        /// <summary>
        /// Links stages to levels and levels to rounds, points each round at its fixed and random
        /// enemy groups, folds material drop groups into the general ones, and gives each enemy its
        /// monster info and each card-group drop its list of drop settings.
        /// </summary>
        private void _MakeLevelGroupAssociations()
        {
            _SetupLevelGroupInfo();
            _SetupRoundGroupInfo();

            foreach (RoundInfo round in m_RoundInfos.Values)
            {
                // TryGetValue writes null into the round's field when the group ID is not loaded.
                m_EnemyGroups.TryGetValue(round.m_FixedEnemyGroupID, out round.m_FixedEnemyGroup);
                m_EnemyGroups.TryGetValue(round.m_RandomEnemyGroupID, out round.m_RandomEnemyGroup);
            }

            // A group ID present in both drop tables makes Add throw, so the two tables must use
            // separate IDs.
            foreach (KeyValuePair<int, List<IDropSetting>> item in m_MaterialDropSettings)
            {
                m_CardDropSettings.Add(item.Key, item.Value);
            }
            m_MaterialDropSettings.Clear();
            m_MaterialDropSettings = null;

            foreach (KeyValuePair<int, List<EnemyInfo>> p in m_EnemyGroups)
            {
                List<EnemyInfo> enemys = p.Value;
                foreach (EnemyInfo enemy in enemys)
                {
                    // An enemy whose ID names no monster gets a null m_MonsterInfo.
                    m_MonsterInfos.TryGetValue(enemy.m_EnemyID, out enemy.m_MonsterInfo);

                    List<IDropSetting> dropList = enemy.m_DropList;
                    foreach (IDropSetting setting in dropList)
                    {
                        if (setting.Type() == eDropType.CardGroup)
                        {
                            CardGroupDropSetting cardGroup = (CardGroupDropSetting)setting;
                            // Every card-group ID referenced by an enemy must exist in the merged
                            // drop settings; the indexer throws otherwise.
                            cardGroup.m_List = m_CardDropSettings[cardGroup.m_ID];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Orders key/value pairs by key alone, so the lists below come out in ascending ID order.
        /// </summary>
        private int CompareKeyValuePair<A, B>(KeyValuePair<A, B> a, KeyValuePair<A, B> b) where A : IComparable
        {
            return a.Key.CompareTo(b.Key);
        }

        /// <summary>
        /// Gives each stage the levels whose IDs fall in [MakeID(stage,0), MakeID(stage,MAX_ID)).
        /// Ranges and levels are both sorted, then one pass advances a range index while each level
        /// ID is at or above the current range's max. This needs ranges sorted by stage ID to also
        /// ascend by min and max.
        /// </summary>
        private void _SetupLevelGroupInfo()
        {
            List<_LevelRangeData> stageRanges = new List<_LevelRangeData>();

            foreach (KeyValuePair<int, LevelGroupInfo> p in m_LevelGroupInfos)
            {
                _LevelRangeData r = new _LevelRangeData();

                r.id = p.Key;
                r.min = LevelInfo.MakeID(p.Key, 0);
                r.max = LevelInfo.MakeID(p.Key, LevelInfo.MAX_ID);
                r.levels = new List<LevelInfo>();
                // The stage keeps a reference to the same list that the pass fills, so filling
                // r.levels fills the stage.
                p.Value.m_Levels = r.levels;

                stageRanges.Add(r);
            }

            // Sorts through _LevelRangeData.CompareTo, i.e. by stage ID.
            stageRanges.Sort();


            List<KeyValuePair<int, LevelInfo>> itemList = m_LevelInfos.ToList();
            itemList.Sort(CompareKeyValuePair<int, LevelInfo>);

            int i = 0;

            foreach (KeyValuePair<int, LevelInfo> p in itemList)
            {
                // Moves to the first range whose max is above this ID; an ID at or above every
                // range's max runs the index past the list and the indexer throws.
                while (p.Key >= stageRanges[i].max)
                {
                    ++i;
                }

                // IDs below the current range's min lie in a gap between stages and are attached
                // to nothing.
                if (p.Key >= stageRanges[i].min)
                {
                    stageRanges[i].levels.Add(p.Value);
                }
            }
        }

        /// <summary>
        /// Same range walk as _SetupLevelGroupInfo one level down: each level gets the rounds whose
        /// IDs fall in [MakeID(level,0), MakeID(level,MAX_ID)).
        /// </summary>
        private void _SetupRoundGroupInfo()
        {
            List<_LevelRangeData> stageRanges = new List<_LevelRangeData>();

            foreach (KeyValuePair<int, LevelInfo> p in m_LevelInfos)
            {
                _LevelRangeData r = new _LevelRangeData();

                r.id = p.Key;
                r.min = RoundInfo.MakeID(p.Key, 0);
                r.max = RoundInfo.MakeID(p.Key, RoundInfo.MAX_ID);
                r.rounds = new List<RoundInfo>();
                p.Value.m_Rounds = r.rounds;

                stageRanges.Add(r);
            }

            stageRanges.Sort();


            List<KeyValuePair<int, RoundInfo>> itemList = m_RoundInfos.ToList();
            itemList.Sort(CompareKeyValuePair<int, RoundInfo>);

            int i = 0;

            foreach (KeyValuePair<int, RoundInfo> p in itemList)
            {
                while (p.Key >= stageRanges[i].max)
                {
                    ++i;
                }

                if (p.Key >= stageRanges[i].min)
                {
                    stageRanges[i].rounds.Add(p.Value);
                }
            }
        }

        /// <summary>
        /// For each helper's sub-entries, collects the HelperContent texts whose IDs lie in the
        /// range that HelperContentInfo.MakeID gives for that entry into m_SunInfo. Always returns
        /// true.
        /// </summary>
        private bool _SetupHelperInfo()
        {
            foreach (KeyValuePair<int, HelperInfo> pHelperInfo in m_HelperInfoList)
            {
                for (int i = 0; i < pHelperInfo.Value.m_ContentInfo.Count; i++)
                {
                    HelperContentInfo sub = pHelperInfo.Value.m_ContentInfo[i];
                    if (null == sub.m_SunInfo)
                    {
                        sub.m_SunInfo = new Dictionary<int, string>();
                    }

                    // The upper bound is exclusive, since the loop below stops before maxID.
                    int minID = HelperContentInfo.MakeID(pHelperInfo.Value.m_ContentInfo[i].m_ID, 0);
                    int maxID = HelperContentInfo.MakeID(pHelperInfo.Value.m_ContentInfo[i].m_ID, HelperContentInfo.m_MaxID);
                    for (int j = minID; j < maxID; j++)
                    {
                        if (m_HelperContentList.ContainsKey(j))
                        {
                            sub.m_SunInfo.Add(j, m_HelperContentList[j]);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Groups rank-up rows by CurrentRankInfoID in file order; GetFirstRankupData returns the
        /// first and FindRankupData searches them all.
        /// </summary>
        private bool _ParseCardRankupData(string[] row)
        {
            RankupData info = new RankupData();
            info.Serialize(row);

            if (!m_RankupDataListMap.ContainsKey(info.CurrentRankInfoID))
            {
                List<RankupData> rankupDataList = new List<RankupData>();
                rankupDataList.Add(info);

                m_RankupDataListMap.Add(info.CurrentRankInfoID, rankupDataList);
            }
            else
            {
                m_RankupDataListMap[info.CurrentRankInfoID].Add(info);
            }

            return true;
        }

        /// <summary>
        /// Appended in file order, so a row's position is the index GetPlayerLevelData expects.
        /// </summary>
        private bool _ParsePlayerLevelData(string[] row)
        {
            PlayerLevelData info = new PlayerLevelData();
            info.Serialize(row);
            m_PlayerLevelData.Add(info);
            return true;
        }

        /// <summary>
        /// A repeated ID is printed and then Dictionary.Add throws.
        /// </summary>
        private bool _ParseStringData(string[] row)
        {
            int nStringID = SafeReadInt32(row[0]);
            if (m_StringTable.ContainsKey(nStringID))
            {
                GUtDebug.Print(String.Format("Duplicate String ID:{0}", nStringID), DebugLevel.Error);
            }
            m_StringTable.Add(nStringID, row[1]);
            return true;
        }

        /// <summary>
        /// Stores the title and the content, with each "&lt;br&gt;" turned into a newline, keyed by
        /// the ID in column 0.
        /// </summary>
        private bool _ParseTipData(string[] row)
        {
            int nStringID = SafeReadInt32(row[0]);
            GameTipsInfo data = new GameTipsInfo();

            if (m_StringTable.ContainsKey(nStringID))
            {
                GUtDebug.Print(String.Format("Duplicate String ID:{0}", nStringID), DebugLevel.Error);
            }
            data.title = row[1];
            data.content = row[2].Replace("<br>", "\n");
            m_TipsTable.Add(nStringID, data);
            return true;
        }

        /// <summary>
        /// Localized drop-location text keyed by column 0; FindDroplocation reads it.
        /// </summary>
        private bool _ParseDropData(string[] row)
        {
            int nStringID = SafeReadInt32(row[0]);
            if (m_DropTable.ContainsKey(nStringID))
            {
                GUtDebug.Print(String.Format("Duplicate String ID:{0}", nStringID), DebugLevel.Error);
            }
            m_DropTable.Add(nStringID, row[1]);
            return true;
        }

        /// <summary>
        /// Every column including the first goes through SafeReadInt32, so empty or non-numeric
        /// cells become 0.
        /// </summary>
        private bool _ParseCardLevelData(string[] row)
        {
            List<int> rowData = new List<int>();

            foreach (string e in row)
            {
                rowData.Add(SafeReadInt32(e));
            }
            m_CardExpData.Add(rowData);

            return true;
        }

        /// <summary>
        /// Copies minimum and maximum cooldown from the skill table into each card skill slot;
        /// slots with ID 0 or less are empty, and unknown skill IDs leave the slot's values
        /// unchanged.
        /// </summary>
        private void _MakeCardAssociations()
        {
            foreach (CardInfo cardInfo in m_CardInfos.Values)
            {
                foreach (CardInfo.Skill skill in cardInfo.m_Skills)
                {
                    if (skill.m_ID <= 0)
                    {
                        continue;
                    }

                    SkillInfo info = null;
                    if (m_SkillInfos.TryGetValue(skill.m_ID, out info))
                    {
                        skill.m_MinCD = info.m_MinCD;
                        skill.m_MaxCD = info.m_MaxCD;
                    }
                }
            }
        }

        /// <summary>
        /// Shared by both drop tables: groups rows by the ID in column 0, appending each parsed
        /// setting to that group's list in file order.
        /// </summary>
        private bool _ParseCardDropSetting(Dictionary<int, List<IDropSetting>> dropSettings, string[] row)
        {
            int n = SafeReadInt32(row[0]);
            List<IDropSetting> list = null;
            if (dropSettings.TryGetValue(n, out list))
            {
                CardDropSetting setting = new CardDropSetting();
                setting.Serialize(row);
                list.Add(setting);
            }
            else
            {
                list = new List<IDropSetting>();

                CardDropSetting setting = new CardDropSetting();
                setting.Serialize(row);
                list.Add(setting);

                dropSettings.Add(n, list);
            }
            return true;
        }

        private bool _ParseGeneralDropSetting(string[] row)
        {
            return _ParseCardDropSetting(m_CardDropSettings, row);
        }

        private bool _ParseMaterialDropSetting(string[] row)
        {
            return _ParseCardDropSetting(m_MaterialDropSettings, row);
        }

        /// <summary>
        /// Keyed by column 0; the list keeps column 0 too, so list index k matches column k.
        /// </summary>
        private bool _ParseElementRelation(string[] row)
        {
            #region Parse PropertyRestraint
            int n = SafeReadInt32(row[0]);
            List<float> ratio = new List<float>();
            for (int i = 0; i < row.Length; ++i)
            {
                // Values are integer percentages, e.g. row "2,100,150,50" gives key 2 and [0.02,
                // 1.0, 1.5, 0.5]; a cell such as "1.5" fails the integer parse and becomes 0.
                ratio.Add(SafeReadInt32(row[i]) / 100f);
            }
            m_ElementRelation.Add(n, ratio);
            #endregion
            return true;
        }

        /// <summary>
        /// A repeated activity ID is printed, then Dictionary.Add throws.
        /// </summary>
        private bool _ParseActivityInfo(string[] row)
        {
            int nActivityID = SafeReadInt32(row[0]);
            if (m_ActivityInfos.ContainsKey(nActivityID))
            {
                GUtDebug.Print(String.Format("Duplicate ActivityInfo ID:{0}", nActivityID), DebugLevel.Error);
            }
            ActivityInfo info = new ActivityInfo();
            info.Serialize(row);
            m_ActivityInfos.Add(info.m_ID, info);
            return true;
        }

        /// <summary>
        /// The entry is stored under m_GachaSetID from Serialize, which _MakeActivityAssociations
        /// matches against activity IDs.
        /// </summary>
        private bool ParseActivityGacha(string[] row)
        {
            int nActivityID = SafeReadInt32(row[0]);
            if (m_ActivityGacha.ContainsKey(nActivityID))
            {
                GUtDebug.Print(String.Format("Duplicate ActivityGachaEffect ID:{0}", nActivityID), DebugLevel.Error);
            }
            GachaEffect info = new GachaEffect();
            info.Serialize(row);
            m_ActivityGacha.Add(info.m_GachaSetID, info);
            return true;
        }

        /// <summary>
        /// Returns null when the ID is unknown, since TryGetValue sets the out value to null on a
        /// miss.
        /// </summary>
        public ActivityInfo FindActivityInfo(int id)
        {
            ActivityInfo activityInfo = null;
            m_ActivityInfos.TryGetValue(id, out activityInfo);
            return activityInfo;
        }
        public GachaEffect FindGachaEffect(int id)
        {
            GachaEffect activityInfo = null;
            m_ActivityGacha.TryGetValue(id, out activityInfo);
            return activityInfo;
        }

        /// <summary>
        /// Attaches a gacha effect to each activity that IsGachaEffect reports, looking it up by
        /// the activity's own ID; activities with no matching set keep their current value.
        /// </summary>
        private void _MakeActivityAssociations()
        {
            foreach (ActivityInfo activity in m_ActivityInfos.Values)
            {
                if (activity.IsGachaEffect())
                {
                    GachaEffect gacha = FindGachaEffect(activity.m_ID);
                    if (gacha != null)
                    {
                        activity.m_GachaEffect = gacha;
                    }
                }
            }
        }

        /// <summary>
        /// Groups announcements by m_type in file order; GetAnnouncementInfoList returns one group.
        /// </summary>
        private bool _ParseAnnouncementInfo(string[] row)
        {
            AnnouncementInfo info = new AnnouncementInfo();
            info.UpdateFromEntry(row);

            List<AnnouncementInfo> infos;
            if (m_AnnouncementInfos.TryGetValue(info.m_type, out infos))
            {
                infos.Add(info);
                return true;
            }
            else
            {
                infos = new List<AnnouncementInfo>();
                infos.Add(info);
                m_AnnouncementInfos.Add(info.m_type, infos);
                return true;
            }
        }

        /// <summary>
        /// Groups photo entries by m_Type in file order for GetPhotoInfoList.
        /// </summary>
        private bool _ParseShowPhotoInfo(string[] row)
        {
            ShowPhotoInfo info = new ShowPhotoInfo();
            info.UpdateFromEntry(row);
            List<ShowPhotoInfo> infos;
            if (m_PhotoInfos.TryGetValue(info.m_Type, out infos))
            {
                infos.Add(info);
                return true;
            }
            else
            {
                infos = new List<ShowPhotoInfo>();
                infos.Add(info);
                m_PhotoInfos.Add(info.m_Type, infos);
                return true;
            }
        }

        /// <summary>
        /// Keyed by RewardName from Serialize; a repeated name makes Add throw.
        /// </summary>
        private bool _ParseRewardInfo(string[] row)
        {
            InvitationReward Reward = new InvitationReward();
            Reward.Serialize(row);
            m_InvitationReward.Add(Reward.RewardName, Reward);
            return true;
        }

        /// <summary>
        /// The first row handled is the header: it records character type IDs and adds no poses.
        /// Each later row adds one pose type, with column i naming the pose for charTypeID[i]. Any
        /// exception, such as a non-numeric type, a repeated type or a row shorter than the header,
        /// makes the row return false.
        /// </summary>
        private bool _ParsePoseTable(string[] aRow)
        {
            // charTypeID is empty only before the header, so this branch runs once per load.
            if (charTypeID.Count == 0)
            {
                charTypeID.Add(0);
                for (int i = 1; i < aRow.Length; i++)
                {
                    Int32 temp;
                    if (Int32.TryParse(aRow[i], out temp))
                    {
                        charTypeID.Add(int.Parse(aRow[i]));
                    }
                }
                return true;
            }
            try
            {
                if (null == m_PosTable.table)
                {
                    m_PosTable.table = new Dictionary<PoseTable.Type, Dictionary<int, PoseTable.Pose>>();
                }
                // Column 0 is cast directly to the enum, so any integer is accepted, including
                // values the enum does not name.
                PoseTable.Type type = (PoseTable.Type)int.Parse(aRow[0]);
                m_PosTable.table.Add(type, new Dictionary<int, PoseTable.Pose>());
                for (int i = 1; i < charTypeID.Count; i++)
                {
                    PoseTable.Pose pose = new PoseTable.Pose();
                    pose.type = type;
                    pose.charType = charTypeID[i];
                    pose.bscName = aRow[i];
                    m_PosTable.table[pose.type].Add(pose.charType, pose);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Keyed by column 0; a repeated value makes Add throw.
        /// </summary>
        private bool _ParseAtkBonus(string[] aRow)
        {
            int chaRacter = SafeReadInt32(aRow[0]);
            AtkBonusInfo info = new AtkBonusInfo();
            info.Serialize(aRow);
            m_AtkBonusTable.Add(chaRacter, info);
            return true;
        }

        /// <summary>
        /// Keyed by column 0; FindBuyPrice returns the cost field of the matching entry.
        /// </summary>
        private bool _ParseBuyPrice(string[] aRow)
        {
            int tableID = SafeReadInt32(aRow[0]);
            BuyPrice info = new BuyPrice();
            info.Serialize(aRow);
            m_BuyPriceTable.Add(tableID, info);
            return true;
        }
        /// <summary>
        /// Column 1 is stored as-is under the integer in column 0.
        /// </summary>
        private bool _ParseExplorePicLoading(string[] aRow)
        {
            int tableID = SafeReadInt32(aRow[0]);
            string info = aRow[1];
            m_ExplorePicLoadingTable.Add(tableID, info);
            return true;
        }

        /// <summary>
        /// Keyed by the raw text of column 0; a repeated key is logged and the first row is kept.
        /// </summary>
        private bool _ParseHpInfo(string[] aRow)
        {
            string oFileName = aRow[0];
            HpInfo oHpInfo = new HpInfo();
            oHpInfo.Serialize(aRow);
            if (m_HpInfoTable.ContainsKey(oFileName))
            {
                Debug.LogError("重複的EQUIP_ID : " + oFileName);
            }
            else
            {
                m_HpInfoTable.Add(oFileName, oHpInfo);
            }
            return true;
        }

        /// <summary>
        /// False both while loads are pending and before any load has started, since the list does
        /// not exist yet.
        /// </summary>
        public bool IsAllTasksDone()
        {
            if (m_LoadingTasks != null)
            {
                return m_LoadingTasks.Count == 0;
            }
            return false;
        }

        /// <summary>
        /// Returns 0 when the key is not in the buy price table.
        /// </summary>
        public int FindBuyPrice(int keyvalue)
        {
            BuyPrice p = null;
            p = m_BuyPriceTable.TryGetValue(keyvalue, out p) ? p : null;
            if (p != null)
            {
                return p.cost;
            }
            return 0;
        }

        /// <summary>
        /// Returns an empty string instead of null when the key is absent.
        /// </summary>
        public string FindExplorePicLoading(int keyvalue)
        {
            string p = null;
            p = m_ExplorePicLoadingTable.TryGetValue(keyvalue, out p) ? p : null;
            if (p != null)
            {
                return p;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns null for a name that MiscTable did not define.
        /// </summary>
        public JSONObject GetSetting(string key)
        {
            JSONObject j;
            return m_GameSettings.TryGetValue(key, out j) ? j : null;
        }

        /// <summary>
        /// Both outputs start at 0 and stay 0 unless AssistReward is a JSON object with numeric
        /// friend or stranger fields; Convert.ToInt32 rounds a fractional value to the nearest
        /// integer rather than truncating.
        /// </summary>
        public void GetAssitReward(ref int friendValue, ref int strangerValue)
        {
            friendValue = strangerValue = 0;
            JSONObject j = GetSetting("AssistReward");
            if (j != null && j.IsObject())
            {
                JSONObject jFriendValue = j.GetField("friend");
                friendValue = ((jFriendValue != null) && (jFriendValue.IsNumber()) ?
                                Convert.ToInt32(jFriendValue.n) : 0);

                JSONObject jStrangerValue = j.GetField("stranger");
                strangerValue = ((jStrangerValue != null) && (jStrangerValue.IsNumber()) ?
                                Convert.ToInt32(jStrangerValue.n) : 0);
            }
        }

        /// <summary>
        /// -1 means the setting is missing or not a number; the capacity, price and extension
        /// getters below follow the same rule.
        /// </summary>
        public void GetCardCapacityMaximum(ref int cardCapacityMax)
        {
            cardCapacityMax = -1;
            JSONObject j = GetSetting("MaxCardCapacity");
            if (j != null && j.IsNumber())
            {
                cardCapacityMax = Convert.ToInt32(j.n);
            }
        }
        public void GetAddCardCapacityCharge(ref int charge)
        {
            charge = -1;
            JSONObject j = GetSetting("CardCapacityPrice");
            if (j != null && j.IsNumber())
            {
                charge = Convert.ToInt32(j.n);
            }
        }
        public void GetAddCardCapacitySize(ref int size)
        {
            size = -1;
            JSONObject j = GetSetting("CardCapacityExtension");
            if (j != null && j.IsNumber())
            {
                size = Convert.ToInt32(j.n);
            }
        }

        public void GetFriendCapacityMaximum(ref int friendCapacityMax)
        {
            friendCapacityMax = -1;
            JSONObject j = GetSetting("MaxFriendCapacity");
            if (j != null && j.IsNumber())
            {
                friendCapacityMax = Convert.ToInt32(j.n);
            }
        }
        public void GetAddFriendCapacityCharge(ref int charge)
        {
            charge = -1;
            JSONObject j = GetSetting("FriendCapacityPrice");
            if (j != null && j.IsNumber())
            {
                charge = Convert.ToInt32(j.n);
            }
        }
        public void GetAddFriendCapacitySize(ref int size)
        {
            size = -1;
            JSONObject j = GetSetting("FriendCapacityExtension");
            if (j != null && j.IsNumber())
            {
                size = Convert.ToInt32(j.n);
            }
        }


        public void GetFreeGachaCharge(ref int charge)
        {
            charge = -1;
            JSONObject j = GetSetting("GachaFree");
            if (j != null && j.IsNumber())
            {
                charge = Convert.ToInt32(j.n);
            }
        }

        /// <summary>
        /// Reads the numbers under keys "1" and "11" of the GachaCash object; each output stays -1
        /// when its field is missing or not numeric.
        /// </summary>
        public void GetGoldGachaCharge(ref int oneCardCharge, ref int multiCardCharge)
        {
            oneCardCharge = multiCardCharge = -1;
            JSONObject j = GetSetting("GachaCash");
            if (j != null && j.IsObject())
            {
                JSONObject jOneCardCharge = j.GetField("1");
                oneCardCharge = ((jOneCardCharge != null) && (jOneCardCharge.IsNumber()) ?
                                Convert.ToInt32(jOneCardCharge.n) : -1);

                JSONObject jMultiCardCharge = j.GetField("11");
                multiCardCharge = ((jMultiCardCharge != null) && (jMultiCardCharge.IsNumber()) ?
                                Convert.ToInt32(jMultiCardCharge.n) : -1);
            }
        }

        /// <summary>
        /// Same as GetGoldGachaCharge but reads GRGacha and its keys "1" and "10".
        /// </summary>
        public void GetGRGachaCharge(ref int oneCardCharge, ref int multiCardCharge)
        {
            oneCardCharge = multiCardCharge = -1;
            JSONObject j = GetSetting("GRGacha");
            if (j != null && j.IsObject())
            {
                JSONObject jOneCardCharge = j.GetField("1");
                oneCardCharge = ((jOneCardCharge != null) && (jOneCardCharge.IsNumber()) ?
                                Convert.ToInt32(jOneCardCharge.n) : -1);

                JSONObject jMultiCardCharge = j.GetField("10");
                multiCardCharge = ((jMultiCardCharge != null) && (jMultiCardCharge.IsNumber()) ?
                                Convert.ToInt32(jMultiCardCharge.n) : -1);
            }
        }

        public void GetRecoverStaminaCharge(ref int charge)
        {
            charge = -1;
            JSONObject j = GetSetting("StaminaRecoveryPrice");
            if (j != null && j.IsNumber())
            {
                charge = Convert.ToInt32(j.n);
            }
        }

        public void GetMaxFriendshipValue(ref int friendshipValue)
        {
            friendshipValue = -1;
            JSONObject j = GetSetting("MaxFriendshipValue");
            if (j != null && j.IsNumber())
            {
                friendshipValue = Convert.ToInt32(j.n);
            }
        }

        /// <summary>
        /// Any non-zero number means true; a missing or non-numeric setting means false. IsWithGR
        /// and IsWithOfferWall below use the same rule.
        /// </summary>
        public bool VersionCheck()
        {
            int value = 0;
            JSONObject j = GetSetting("VersionCheck");
            if (j != null && j.IsNumber())
            {
                value = Convert.ToInt32(j.n);
            }
            return value == 0 ? false : true;
        }

        public bool IsWithGR()
        {
            int value = 0;
            JSONObject j = GetSetting("WithGR");
            if (j != null && j.IsNumber())
            {
                value = Convert.ToInt32(j.n);
            }
            return value == 0 ? false : true;
        }

        public bool IsWithOfferWall()
        {
            int value = 0;
            JSONObject j = GetSetting("WithOfferWall");
            if (j != null && j.IsNumber())
            {
                value = Convert.ToInt32(j.n);
            }
            return value == 0 ? false : true;
        }

        /// <summary>
        /// Gifts are kept in file order.
        /// </summary>
        private bool _PaseOnlineGift(string[] row)
        {
            OnlineGift OGinfo = new OnlineGift();
            // Day is the number of gifts already parsed, so the first row gets 0 and the second 1.
            OGinfo.Day = m_OnlineGifts.Count;
            OGinfo.Serialize(row);
            m_OnlineGifts.Add(OGinfo);
            return true;
        }

        /// <summary>
        /// Reads stage, part and sequence numbers and a text, turns "&lt;br&gt;" into newlines, and
        /// appends the text to its stage and part, creating either level of nesting when missing.
        /// The stored position follows row order.
        /// </summary>
        private bool _PaseNoviceInfo(string[] row)
        {
            int index = -1;
            // Convert.ToInt32 throws on non-numeric text, unlike SafeReadInt32, so malformed
            // novice rows raise instead of becoming 0.
            int stageIndex = Convert.ToInt32(row[++index]);
            int partIndex = Convert.ToInt32(row[++index]);
            int seqIndex = Convert.ToInt32(row[++index]);
            string content = row[++index];
            content = content.Replace("<br>", "\n");

            Dictionary<int, List<string>> part;
            List<string> contentlist;
            if (m_NoviceInfos.TryGetValue(stageIndex, out part))
            {
                if (part.TryGetValue(partIndex, out contentlist))
                {
                    contentlist.Add(content);
                }
                else
                {
                    contentlist = new List<string>();
                    contentlist.Add(content);
                    part.Add(partIndex, contentlist);
                }
            }
            else
            {
                part = new Dictionary<int, List<string>>();
                contentlist = new List<string>();
                contentlist.Add(content);
                part.Add(partIndex, contentlist);
                m_NoviceInfos.Add(stageIndex, part);
            }
            return true;
        }

        /// <summary>
        /// Columns after the ID are title, content and picture name; a repeated ID logs a warning
        /// and keeps the first row.
        /// </summary>
        private bool _PaseGRLoadingInfo(string[] row)
        {
            int index = -1;
            GRLoadingInfo info = new GRLoadingInfo();
            info.ID = Convert.ToInt32(row[++index]);
            if (!m_GRLoadingInfo.ContainsKey(info.ID))
            {
                info.title = row[++index];
                info.content = row[++index];
                info.picNamae = row[++index];
                m_GRLoadingInfo.Add(info.ID, info);

            }
            else
            {
                Debug.LogWarning("The GRLoading Table ID :" +  info.ID.ToString() + "is already exist!");
            }
            return true;
        }

        /// <summary>
        /// Every column after the ID is one round's combo type, so roundType[0] is column 1.
        /// </summary>
        private bool _PaseComboTypeInfo(string[] row)
        {
            int index = -1;
            ComboTypeInfo info = new ComboTypeInfo();
            info.id = Convert.ToInt32(row[++index]);
            info.roundType = new List<int>();
            // Stops once the last column has been read, so rows of any length are accepted.
            while( index < row.Length-1 )
            {
            info.roundType.Add(Convert.ToInt32(row[++index]));
            }

            m_ComboTypes.Add(info.id, info);

            return true;
        }

        /// <summary>
        /// The first row for an ID wins; later rows with the same ID are ignored without a message.
        /// </summary>
        private bool _PaseOfflineTable(string[] row)
        {
            int index = -1;
            int id = Convert.ToInt32(row[++index]);
            if (!m_OfflineString.ContainsKey(id))
            {
                m_OfflineString.Add(id, row[++index]);
            }
            return true;
        }

        /// <summary>
        /// IDs below HelperInfo.m_MaxID create top-level entries; larger IDs become sub-entries of
        /// the parent that MakeParentID gives. A sub-entry whose parent has not appeared earlier in
        /// the file is dropped, so parents must precede their children. A repeated ID logs an
        /// error.
        /// </summary>
        private bool _PaseHelperTable(string[] row)
        {
            int index = -1;
            int id = Convert.ToInt32(row[++index]);
            if (!m_HelperInfoList.ContainsKey(id))
            {
                HelperInfo helperInfo = new HelperInfo();
                if (id < HelperInfo.m_MaxID)
                {
                    helperInfo.m_ID = id;
                    helperInfo.m_MainContent = row[++index];
                    m_HelperInfoList.Add(id, helperInfo);
                }
                else
                {
                    int parentID = HelperInfo.MakeParentID(id);
                    // Only parents that are already loaded receive the sub-entry; m_ContentInfo is
                    // created for the first child.
                    if (m_HelperInfoList.ContainsKey(parentID))
                    {
                        HelperContentInfo subContent = new HelperContentInfo();
                        subContent.m_ID = id;
                        subContent.m_Content = row[++index];
                        helperInfo = m_HelperInfoList[parentID];
                        if (null == helperInfo.m_ContentInfo)
                        {
                            helperInfo.m_ContentInfo = new List<HelperContentInfo>();
                        }
                        helperInfo.m_ContentInfo.Add(subContent);
                    }
                }
            }
            else
            {
                Debug.LogError("Helper list already has :" + id.ToString() + " data");
            }


            return true;
        }

        /// <summary>
        /// Maps IDs to text for _SetupHelperInfo to gather; a repeated ID makes Add throw.
        /// </summary>
        private bool _PaseHelperContentTable(string[] row)
        {
            int index = -1;
            int id = Convert.ToInt32(row[++index]);
            string sText = row[++index];

            m_HelperContentList.Add(id, sText);

            return true;
        }

        /// <summary>
        /// Loader that carries its parser with it: _OnFileLoaded uses ParseFN for whole-text tables
        /// when it is set and otherwise feeds Paser, whose OnEntryUpdate receives one split row at
        /// a time.
        /// </summary>
        private sealed class GameFileLoader : GUtFileLoader
        {
            public ParserFn m_ParseFN;
            public GUtTableLoader m_Paser;

            public GameFileLoader()
            {
                Paser = new GUtTableLoader();
            }

            public ParserFn ParseFN
            {
                get { return m_ParseFN; }
                set { m_ParseFN = value; }
            }

            public GUtTableLoader Paser
            {
                get { return m_Paser; }
                set { m_Paser = value; }
            }

            /// <summary>
            /// Whole-text parser; the boolean result is not used by _OnFileLoaded.
            /// </summary>
            public delegate bool ParserFn(string context);
        }

        /// <summary>
        /// ID range of one parent (a stage or a level) used by the two setup passes; only one of
        /// levels or rounds is filled, depending on the pass.
        /// </summary>
        private class _LevelRangeData : IComparable
        {
            public int id;
            public int min;
            public int max;
            public List<LevelInfo> levels;
            public List<RoundInfo> rounds;

            /// <summary>
            /// Orders by id through subtraction, so List.Sort puts ranges in ascending id order.
            /// </summary>
            public int CompareTo(System.Object d)
            {
                return this.id - ((_LevelRangeData)d).id;
            }
        }
    }
}
