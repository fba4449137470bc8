/*
 * Defines the competitor records saved for each leaderboard and runs one leaderboard panel built
 * from a row prefab. GenerateCompetitor, or assigning saved competitors, must come before
 * EnableRank. EnableRank instantiates a highlighted player row and one row per competitor, then
 * marks the panel initialised; Update and OnEnable skip their work until then. SortCell reorders
 * rows by value. SortCell_Fake, which runs on each enable, only slots the player row among the
 * competitors in their current order and renumbers them. Every frame a pinned copy of the player
 * row is shown when the real row is scrolled out of view, and Focus tweens the grid towards the
 * player.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using Newtonsoft.Json;
using TMPro;
using EvlaLio.SubGames.Sub2048;
using EvlaLio.Plugins.UIEngine;

namespace EvlaLio.Games.YI2048
{
    [Serializable]
    public class RankCellData
    {
        public string companyName;

        /// <summary>
        /// Only companyName is written by Json.NET; these fields are skipped on save.
        /// </summary>
        [JsonIgnore]
        public bool isPlayer;

        [JsonIgnore]
        public SuperNumber basicValue;

        [JsonIgnore]
        public SuperNumber dynimcValue;

        [JsonIgnore]
        public RankCell cellRef;

        public void SetRandomValue()
        {
            // The value is basicValue moved by up to 5% either way: a base of 100 lands between 95
            // and 105.
            float random = 0.05f;
            dynimcValue = basicValue + (basicValue * UnityEngine.Random.Range(-random, random));
        }
    }

    [Serializable]
    public class RankData
    {
        /// <summary>
        /// Holds one competitor list per panel, in the same order as RankSystem.ranks.
        /// </summary>
        public List<List<RankCellData>> rankCps = new List<List<RankCellData>>();
    }

    [Serializable]
    public class RankLibrary
    {
        public string rankName;

        public List<string> areas;

        /// <summary>
        /// Parallel to areas. It is used only when its count equals the name count; otherwise names
        /// are drawn uniformly.
        /// </summary>
        public List<int> weights;

        
    }

    /// <summary>
    /// 具体某一个市值排行榜预制体的控制脚本
    /// </summary>
    public class RankPanel : MonoBehaviour
    {
        private GameManager _manager;
        [HideInInspector][SerializeField]private Page _page;
        public GameManager manager
        {
            get
            {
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
        /// <summary>
        /// 排行面板
        /// </summary>
        public Page page
        {
            get
            {
                if (!_page)
                    _page = GetComponentInChildren<Page>();
                return _page;
            }
            set
            {
                _page = value;
            }
        }
        public TMP_Text text_Title;

        public RankCell cell_pre;

        public RankCell player_outRank;

        public RectTransform grid;

        public RectTransform view;

        /// <summary>
        /// 上升的速度
        /// </summary>
        public float moveDuration = 0.2f;

        /// <summary>
        /// 竞争对手数量
        /// </summary>
        public int competitorCount = 20;

        /// <summary>
        /// These layout sizes fall back to 180, 10 and 1130 when the referenced objects are
        /// missing. Focus and CheckOutRankCellVisible compute row positions from them.
        /// </summary>
        public float cellHeight => cell_pre ? cell_pre.GetComponent<RectTransform>().rect.height : 180f;

        public float cellSpace => grid ? grid.GetComponent<VerticalLayoutGroup>().spacing : 10f;

        public float veiwHeight => view ? view.GetComponent<RectTransform>().rect.height : 1130f;

        public List<string> dic_NameLib;

        public List<int> dic_NameLibWeights;

        public bool isInitialized = false;

        public bool usePlayerCell = false;

        public SuperNumber maxValue;

        public Ease moveEase;

        public RankCellData player;

        public List<RankCellData> competitors;

        public RankCell player_inRank;

        public List<RankCell> competitorsCells;

        /// <summary>
        /// Builds a new list on each read, with competitors first and the player row last when it
        /// is used, so sorting the result leaves competitorsCells in place.
        /// </summary>
        public List<RankCell> rankCells
        {
            get
            {
                List<RankCell> list = new();
                list.AddRange(competitorsCells);
                if (usePlayerCell)
                    list.Add(player_inRank);
                return list;
            }
        }

        public string string_playerFirstName;

        private void Update()
        {
            if (!isInitialized) return;
            CheckOutRankCellVisible();
        }

        public void OnEnable()
        {
            if(!isInitialized) return;
            SortCell_Fake();
        }

        public void EnableRank()
        {
            // Creates the player row first, then the competitor rows from competitors, which must
            // already be filled.
            GeneratePlayerCell();
            GenerateCompetitorCell();
            page.isInteractive = true;
            isInitialized = true;
        }

        /// <summary>
        /// 生成玩家的排名数据
        /// </summary>
        private void GeneratePlayerCell()
        {
            // Guards against creating a second set of rows when the panel is enabled twice.
            if (isInitialized)
            {
                Debug.Log("重复激活");
                return;
            }
            player_inRank = Instantiate(cell_pre, grid);
            player_inRank.bg_yellow.SetActive(true);
            player_inRank.companyName = string_playerFirstName + manager.gameData.companyName.mName;
            // The value is captured here; SortCell and SortCell_Fake refresh it from the manager.
            player_inRank.value = manager.superMarketValue;
        }

        public void GenerateCompetitor()
        {
            competitors = new();
            for (int i = 0; i < competitorCount; i++)
            {
                RankCellData data = new();
                string providerName = dic_NameLibWeights == null || dic_NameLibWeights.Count != dic_NameLib.Count ?
                     dic_NameLib.GetRandomItem() :
                     dic_NameLib[dic_NameLibWeights.GetWeightsRandomIndex()];

                data.companyName = providerName + manager.nameSystem.GetRandomName();
                // The base value scales down with position: with a maxValue of 100, competitors
                // get bases of 100, 50, 33.3, 25 and so on before the ±5% jitter.
                data.basicValue = maxValue / (i + 1);
                data.SetRandomValue();

                competitors.Add(data);
            }
        }

        public void GenerateCompetitorCell()
        {
            if (isInitialized)
            {
                Debug.Log("重复激活");
                return;
            }
            // Loops competitorCount times, so competitors needs at least that many entries,
            // including a list restored from save data.
            for (int i = 0; i < competitorCount; i++)
            {
                var competitor = competitors[i];
                var cell = Instantiate(cell_pre, grid);

                // Links the data to its row and copies the name and value into the row.
                competitor.cellRef = cell;
                cell.RefreshData(competitor);
                competitorsCells.Add(cell);
            }
        }


        public void SortCell()
        {
            if (!isInitialized)
                return;
            if (!player_inRank) return;
            player_inRank.SetActive(usePlayerCell);
            player_outRank.SetActive(usePlayerCell);
            player_inRank.value = manager.superMarketValue;
            var allCells = rankCells;
            // Sorts highest value first by negating the comparison.
            allCells.Sort((RankCell a, RankCell b) =>
            {
                return -a.value.CompareTo(b.value);
            });
            for (int i = 0; i < allCells.Count; i++)
            {
                var cell = allCells[i];
                cell.rank = i + 1;
                cell.gameObject.SetActive(true);
                cell.Show();
            }
            // Moving each row to the end in sorted order rebuilds the grid's child order from top
            // to bottom.
            foreach (var cell in allCells)
            {
                cell.transform.SetAsLastSibling();
            }
            PlayerOutRankShow();
        }

        public void SortCell_Fake()
        {
            player_inRank.SetActive(usePlayerCell);
            player_outRank.SetActive(usePlayerCell);
            var allCells = rankCells;
            // Assumes the competitor rows are already in descending value order and inserts the
            // player before the first one the player strictly beats. For example, values 100, 50
            // and 33 with a player at 60 give the player rank 2 and the competitors ranks 1, 3 and
            // 4.
            if (usePlayerCell)
            {
                player_inRank.value = manager.superMarketValue;
                bool found = false;
                int rank = 1;
                for (int i = 0; i < competitorsCells.Count; i++)
                {
                    var cell = competitorsCells[i];
                    if (!found && player_inRank.value.CompareTo(cell.value) > 0)
                    {
                        found = true;
                        player_inRank.rank = rank;
                        player_inRank.transform.SetSiblingIndex(i);
                    }

                    cell.rank = (rank) + (found ? 1 : 0);
                    rank++;
                }
                // If the player beats nobody, the player ranks last at the competitor count plus
                // one and the final competitor stays visible. Otherwise that final competitor is
                // hidden so the number of visible rows stays the same.
                if (!found)
                {
                    competitorsCells[competitorsCells.Count - 1].gameObject.SetActive(true);
                    player_inRank.rank = competitors.Count + 1;
                    player_inRank.transform.SetAsLastSibling();
                }
                else
                {
                    competitorsCells[competitorsCells.Count - 1].gameObject.SetActive(false);
                }
            }
            else
            {
                // Without a player row, ranks follow list position.
                for (int i = 0; i < competitorsCells.Count; i++)
                {
                    competitorsCells[i].rank = i + 1;
                }
            }


            foreach (var cell in allCells)
            {
                cell.Show();
            }
            PlayerOutRankShow();
        }

        public void RefreshCompetitors()
        {
            var leastCompetitors = competitors;
        }

        /// <summary>
        /// 将排行榜卡片的显示位置移动至《玩家排名2个单位以上》的位置
        /// </summary>
        public void Focus()
        {
            if (!usePlayerCell)
                return;
            // Targets the row two above the player's. Rank 6 gives row index 3, so with the
            // default sizes the offset is 3*180 + 2*10 = 560, clamped to the grid's scroll range.
            int rank = player_inRank.rank - 1 - 2;
            rank = rank < 0 ? 0 : rank;
            float to = rank * cellHeight + ((rank > 0 ? (rank - 1) : 0) * cellSpace);
            to = to.Clamp(0, grid.rect.height - veiwHeight);
            var cellGrid = grid;
            DOTween.To(() => cellGrid.anchoredPosition.y, value => cellGrid.anchoredPosition = new Vector2(cellGrid.anchoredPosition.x, value), to, moveDuration).SetEase(moveEase);
        }

        public void CheckOutRankCellVisible()
        {
            if (!player_inRank)
                return;
            if (!usePlayerCell)
                return;
            // playerPos is the bottom edge of the player row. The row counts as visible while the
            // grid offset lies between that edge minus the view height and the edge itself; for
            // rank 1 with the default sizes, that range is -950 to 180.
            int rank = player_inRank.rank - 1;
            float playerPos = rank * cellHeight + ((rank > 0 ? (rank - 1) : 0) * cellSpace) + cellHeight;
            float start = playerPos - veiwHeight;
            bool result = grid.anchoredPosition.y > start && grid.anchoredPosition.y < playerPos;
            player_outRank.gameObject.SetActiveEI(!result);
        }

        private void PlayerOutRankShow()
        {
            // Copies the name, rank and value so the pinned row mirrors the player row.
            player_outRank.companyName = player_inRank.companyName;
            player_outRank.rank = player_inRank.rank;
            player_outRank.value = player_inRank.value;
            player_outRank.Show();
        }
    }
}
