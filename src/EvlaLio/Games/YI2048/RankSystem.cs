/*
 * Builds and switches a chain of market-value leaderboards: a province board, a China board, then
 * one board per RankLibrary, all instantiated from one prefab. valueLevel places the manager's
 * current market value against the ascending levelUpValue thresholds. The board at that level
 * carries the player row, and the board above it is unlocked as well. StartNewRank and
 * ContinueRank set the boards up from fresh or saved competitor lists, RefreshRank unlocks boards
 * when the level changes, and GetRankData collects the competitor lists for saving. ranks and
 * RankData.rankCps are matched by index.
 */
using System.Collections.Generic;
using System.Linq;
using EvlaLio.Plugins.UIEngine;
using EvlaLio.SubGames.Sub2048;
using Newtonsoft.Json;
using UnityEngine;

namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// 市值排行榜系统
    /// </summary>
    public class RankSystem : MonoBehaviour
    {
        private GameManager _manager;
        public GameManager manager
        {
            get
            {
                // Returns a cached or assigned manager first; otherwise it initialises the
                // singleton from a scene object when needed.
                if (_manager)
                    return _manager;
                if (!GameManager.instance)
                {
                    FindObjectOfType<GameManager>().SingletonInit();
                }
                if (!_manager)
                    _manager = GameManager.instance;
                return _manager;
            }
            set
            {
                _manager = value;
            }
        }

        [HideInInspector]
        [SerializeField]
        private PageController _pageController;
        /// <summary>
        /// 页面控制器
        /// </summary>
        public PageController pageController
        {
            get
            {
                // Looked up once from the children when not assigned.
                if (!_pageController)
                    _pageController = GetComponentInChildren<PageController>();
                return _pageController;
            }
            set
            {
                _pageController = value;
            }
        }

        public RankPanel rank_pre;

        public Transform grid;

        /// <summary>
        /// 升级到某一级（0省->1市->2中国->……）所需要的市值
        /// </summary>
        public List<SuperNumber> levelUpValue;

        /// <summary>
        /// Each library adds one board after the province and China boards, in list order.
        /// </summary>
        public List<RankLibrary> libs;

        /// <summary>
        /// 排行数据
        /// </summary>
        public RankData data;

        /// <summary>
        /// 可用的排行榜
        /// </summary>
        public List<RankPanel> ranks { get; set; }

        /// <summary>
        /// 市值等级，每结算一次市值等级就会切换下一级
        /// </summary>
        public int valueLevel
        {
            get
            {
                // Returns one less than the first threshold not yet reached, so a value below
                // levelUpValue[0] gives -1. Reaching every threshold returns Count-1, the last
                // rank.
                SuperNumber currentMarketValue = manager.superMarketValue;

                for (int index = 0; index < levelUpValue.Count; index++)
                {
                    // With thresholds 10, 100 and 1000, a value of 150 first falls short at index
                    // 2 and gives level 1.
                    if (currentMarketValue.CompareTo(levelUpValue[index]) < 0)
                        return index - 1;
                }
                return levelUpValue.Count - 1;
            }
        }

        /// <summary>
        /// 当前代表的排行，结算市值时候，用排行系统对比市值获取市值等级，获取到的时候和记录值进行对比，如果变化，就会切换市值排行榜，进行RefreshRank
        /// </summary>
        public int currentRankLevel { get; set; }

        /// <summary>
        /// Reads the panel's GameObject name, which GenerateRanks sets to the board title.
        /// </summary>
        public string rankName => ranks.GetClampItem(currentRankLevel).name;

        /// <summary>
        /// 现在的公司名字
        /// </summary>
        public string companyName { get; set; }

        /// <summary>
        /// 市场判断当前排名
        /// </summary>
        public int playerRank { get => ranks.GetClampItem(currentRankLevel).player_inRank.rank; }

        public bool isInitialized { get; set; } = false;


        private void Awake()
        {
        }

        private void OnEnable()
        {
            if (!isInitialized)
            {
                return;
            }
            Debug.Log(valueLevel);
            // Opens the page for the current value level, relying on the page order following
            // ranks.
            pageController.OpenPage(valueLevel);
        }
        /// <summary>
        /// 生成排行榜
        /// 生成完毕后请用EnableRank()先遍历来激活n个超级市值榜
        /// </summary>
        public void GenerateRanks()
        {
            // Destroys any earlier boards before rebuilding, so repeated calls don't stack panels.
            if (ranks != null && ranks.Count > 0)
            {
                foreach (var rank in ranks)
                {
                    Destroy(rank.gameObject);
                }
            }
            ranks = new();

            var provinceRank = Instantiate(rank_pre, grid);
            var chinaRank = Instantiate(rank_pre, grid);
            provinceRank.text_Title.text = manager.gameData.companyName.string_pv + "市值排行榜";
            provinceRank.name = provinceRank.text_Title.text;
            provinceRank.string_playerFirstName = manager.gameData.companyName.string_ct;
            // The province board names competitors after the cities of the player's province and
            // uses the city name as the player's prefix. The China board below uses province
            // names, with the province as the prefix.
            provinceRank.dic_NameLib = manager.gameData.companyName.pv.city_dic.GetValueList();
            provinceRank.maxValue = new SuperNumber() { value = 100, unit = 1 };

            chinaRank.text_Title.text = "中国市值排行榜";
            chinaRank.name = chinaRank.text_Title.text;
            chinaRank.string_playerFirstName = manager.gameData.companyName.string_pv;
            chinaRank.dic_NameLib = LocationManager.province_dic.ExtraList((item) => { return item.Value.province_name; }, true);
            chinaRank.maxValue = new SuperNumber() { value = 100, unit = 2 };

            ranks.Add(provinceRank);
            ranks.Add(chinaRank);

            int index = 0;
            foreach (var lib in libs)
            {
                var libRank = Instantiate(rank_pre, grid);
                libRank.text_Title.text = lib.rankName + "市值排行榜";
                libRank.name = libRank.text_Title.text;
                // The first area doubles as the player's prefix on this board.
                libRank.string_playerFirstName = lib.areas[0];
                // Library board i takes 100 times levelUpValue[i + 2], so levelUpValue needs at
                // least libs.Count + 2 entries.
                libRank.maxValue = levelUpValue[index + 2] * 100;
                libRank.dic_NameLib = lib.areas;
                libRank.dic_NameLibWeights = lib.weights;
                index++;
                ranks.Add(libRank);
            }
            pageController.FindPagesInChildren();
            // All boards start hidden and non-interactive; EnableRank makes a board interactive.
            foreach (var rank in pageController.pages)
            {
                rank.gameObject.SetActive(false);
                rank.isInteractive = false;
            }
        }
        /// <summary>
        /// 开启新的排行榜
        /// </summary>
        public void UnlockNewRank(int index)
        {
            // Guards the first index; an out-of-range index + 1 is caught inside UnlockPanel.
            if (index >= ranks.Count)
            {
                Debug.Log("超出排行榜限度");
                return;
            }
            // Enables the requested board and the one above it.
            UnlockPanel(index);
            UnlockPanel(index + 1);
            // Overrides the true set by UnlockPanel, so only the board at the current value level
            // shows the player row.
            for (int i = 0; i < ranks.Count; i++)
            {
                ranks[i].usePlayerCell = (i == valueLevel);
            }
            data = GetRankData();
        }

        private RankPanel UnlockPanel(int index)
        {
            if (index >= ranks.Count)
            {
                Debug.Log("超出排行榜限度");
                return null;
            }
            var panel = ranks[index];
            // Calling this on an initialised panel creates no new rows and only re-sets its flags.
            panel.EnableRank();
            panel.usePlayerCell = true;
            return panel;
        }

        public void StartNewRank()
        {
            data = new();
            data.rankCps = new();
            // Competitors must exist before UnlockNewRank(0), because enabling a board
            // instantiates rows from them.
            GenerateRanks();
            foreach (var rank in ranks)
            {
                rank.GenerateCompetitor();
            }
            UnlockNewRank(0);
            currentRankLevel = 0;
            RefreshCompanyName();
            isInitialized = true;
        }

        /// <summary>
        /// 通过序列化的数据，还原短期记忆
        /// </summary>
        /// <param name="data"></param>
        public void ContinueRank(RankData data)
        {
            this.data = data;
            // The level is read before the boards are rebuilt, from the manager's current market
            // value.
            int level = valueLevel;
            Debug.Log(level);
            GenerateRanks();
            for (int i = 0; i < ranks.Count; i++)
            {
                var rank = ranks[i];
                // Saved lists are reused by board index; boards beyond the saved count get fresh
                // competitors.
                if (data != null && data.rankCps != null && i < data.rankCps.Count)
                {
                    rank.competitors = data.rankCps[i];
                }
                else
                {
                    rank.GenerateCompetitor();
                }
                // Enables the boards up to one above the level: level 1 enables boards 0, 1 and 2,
                // with the player row on board 1.
                if (i <= level + 1)
                {
                    rank.EnableRank();
                }
                rank.usePlayerCell = (i == level);
            }
            currentRankLevel = level;
            RefreshCompanyName();

            isInitialized = true;
        }
        /// <summary>
        /// 从一个市值等级刷新至另一个市值等级
        /// </summary>
        public void RefreshRank()
        {
            int level = valueLevel;
            if (currentRankLevel != level)
            {
                // Unlocks every panel from 0 up to the new level that has not been initialised
                // yet, so skipped levels are filled in; the new level's own unlock opens the board
                // above it and moves the player cell there.
                for (int i = 0; i <= level; i++)
                {
                    // For example, moving from level 0 to 2 after a new game: boards 0 and 1 are
                    // already initialised, so only UnlockNewRank(2) runs, which enables boards 2
                    // and 3.
                    if (!ranks[i].isInitialized || i == level)
                    {
                        UnlockNewRank(i);
                    }
                }
                currentRankLevel = level;
            }

            foreach (var item in ranks)
            {
                if (!item.isInitialized) continue;
                item.RefreshCompetitors();
            }
            RefreshCompanyName();
        }

        public RankData GetRankData()
        {
            // Replaces data with one competitor list per board in ranks order, the layout
            // ContinueRank reads back by index.
            data = new();
            data.rankCps = new();
            ranks.Filter(item => item.isInitialized == true);
            foreach (var item in ranks)
            {
                data.rankCps.Add(item.competitors);
            }

            return data;
        }

        public void RefreshCompanyName()
        {
            // Takes the current board's player showName, so that board's prefix and any suffix are
            // included.
            companyName = ranks[currentRankLevel].player_inRank.showName;
        }
    }
}
