/*
 * Runs a 2048-style business game as a scene singleton. Directional input and paid actions (weed
 * out, cut, undo, card up, holiday, bankruptcy) go to GameController2048, and the paid actions are
 * charged from a 0–100 satisfaction score. Each move and each paid action advances an in-game
 * calendar by one day, then picks a commentary entry from CommentManager's tables with its
 * placeholders filled. All persistent state sits in one GameData object, serialized to PlayerPrefs
 * under a single key after those actions. Start either restores that save or opens the new-game
 * panel, whose confirmation leads to OnStartNewGame. Update re-reads the derived properties every
 * frame to refresh labels, the capital circle and button interactability.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using EvlaLio.SubGames.Sub2048;
using EvlaLio.Plugins;
using EvlaLio.Plugins.AD;
using Excel;
using System.Data;
using System;
using Sanford.Multimedia.Midi;
using EvlaLio.Plugins.UIEngine;
using UnityEngine.Android;

namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// MonoBehaviour expected once per scene; SingletonInit, called from Awake, removes any later
    /// copy.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key holding the serialized GameData. Its presence alone decides, in Start,
        /// whether the last game is continued or a new one is offered.
        /// </summary>
        public const string LastGameDataKey = "GameData_Last";
        /// <summary>
        /// The live manager. A second GameManager that wakes while this is set destroys its own
        /// GameObject instead of replacing it.
        /// </summary>
        public static GameManager instance;
        /// <summary>
        /// Hidden serialized caches behind the lazy properties further down; each stays empty until
        /// its property is first read or assigned.
        /// </summary>
        [HideInInspector, SerializeField]
        private TurtorialPanel _tutorial;
        [HideInInspector, SerializeField]
        private GameController2048 _gameController;
        [HideInInspector, SerializeField]
        private CardManager _cardManager;
        [HideInInspector, SerializeField]
        private CommentManager _commentManager;
        [HideInInspector, SerializeField]
        private LocationManager _locationManager;
        [HideInInspector, SerializeField]
        private NameSystem _nameSystem;
        [HideInInspector, SerializeField]
        private RankSystem _rank;
        [HideInInspector, SerializeField]
        private TipsManager _tips;

        public NewGamePanel NewGamePanel;
        public HandBookPanel handBookPanel;
        public StarGrid starGrid;
        public JSZPanel jSZ;

        public MergableCard[] classicModel_cardPres;
        public MergableCard[] companyModel_cardPres;

        public List<TMP_Text> text_companyFullNames;
        public TMP_Text text_marketValue;
        public TMP_Text text_calendarData;
        public TMP_Text text_investorCount;
        public TMP_Text text_needCapital;
        public TMP_Text text_satisfactionValue;
        public TMP_Text text_trunName;

        public Button btn_holiday;
        public Button btn_bankruptcy;
        public Button btn_weedout;
        public Button btn_cut;
        public Button btn_undo;
        public Button btn_randomUp;

        public TMP_Text text_weedOut;
        public TMP_Text text_cut;
        public TMP_Text text_undo;
        public TMP_Text text_randomUp;

        public SettingSelector slt_gameModel;
        public List<Sprite> satisfactionEmoji_Sprites;
        public string[] turnNamesArray;

        public Image satisfactionEmoji_Icon;
        public Slider satisfaction_Slider;
        public Slider level_Slider;
        public Image satisfaction_SliderFill;
        public Image workingCapital_CircleFill;

        public LevelUpSystem levelUpSystem;

        /// <summary>
        /// Board snapshot taken from the loaded GameData in Act_ContinueGame and handed to
        /// RemapByConvertedCardArray to rebuild the cards.
        /// </summary>
        public int[][] convertedCardArray;

        public GameData gameData;

        private string _companyFullName;

        /// <summary>
        /// Runtime Android permissions requested once from Awake.
        /// </summary>
        private string[] androidPermissons =
        {
            "android.permission.INTERNET",
            "android.permission.ACCESS_NETWORK_STATE",
            "android.permission.ACCESS_WIFI_STATE",
            "android.permission.READ_PHONE_STATE",
            "android.permission.WRITE_EXTERNAL_STORAGE",
            "android.permission.READ_EXTERNAL_STORAGE",
        };

        #region 可配置参数
        /// <summary>
        /// Satisfaction points each paid action costs. The matching GetCan* check compares
        /// satisfaction against the cost, and Start writes the costs onto the price labels.
        /// </summary>
        public int consume_weedout { get; private set; } = 60;
        public int consume_cut { get; private set; } = 30;
        public int consume_undo { get; private set; } = 10;
        public int consume_cardUp { get; private set; } = 20;

        public Color stf_red = Color.red;
        public Color stf_yellow = Color.yellow;
        public Color stf_green = Color.green;
        /// <summary>
        /// Starting satisfaction for a new game, applied in OnStartNewGame through the clamping
        /// setter.
        /// </summary>
        public int defualtSatisfaction = 50;
        public float capitalIncomeFact = 0.1f;
        public int consume_Bankruptcy = 25;
        /// <summary>
        /// Only timerValue_fill_revert is read here, once per frame in Update, to drive
        /// workingCapital_CircleFill.
        /// </summary>
        public DalteNex capitalTimer = new DalteNex()
        {
            useCountDown = true,
            maxCountTime = 5f
        };
        public int levelUpMaxValue = 500;
        #endregion
        #region 公共对象
        /// <summary>
        /// Lazy lookup: if the cached reference is missing or destroyed (Unity's overloaded bool),
        /// it searches this object's children once and caches the result. The other manager
        /// properties below follow the same pattern.
        /// </summary>
        public GameController2048 gameController
        {
            get
            {
                if (!_gameController)
                {
                    _gameController = GetComponentInChildren<GameController2048>();
                }
                return _gameController;
            }
            set
            {
                _gameController = value;
            }
        }
        public CardManager cardManager
        {
            get
            {
                if (!_cardManager)
                {
                    _cardManager = GetComponentInChildren<CardManager>();
                }

                return _cardManager;
            }
            set
            {
                _cardManager = value;
            }
        }
        public CommentManager commentManager
        {
            get
            {
                if (!_commentManager)
                {
                    _commentManager = GetComponentInChildren<CommentManager>();
                }
                return _commentManager;
            }
            set
            {
                _commentManager = value;
            }
        }
        public LocationManager locationManager
        {
            get
            {
                if (!_locationManager)
                {
                    _locationManager = GetComponentInChildren<LocationManager>();
                }
                return _locationManager;
            }
            set
            {
                _locationManager = value;
            }
        }
        public NameSystem nameSystem
        {
            get
            {
                if (!_nameSystem)
                {
                    _nameSystem = GetComponentInChildren<NameSystem>();
                }
                return _nameSystem;
            }
            set
            {
                _nameSystem = value;
            }
        }
        public RankSystem rank
        {
            get
            {
                if (!_rank)
                {
                    // Unlike most of the properties here, this one searches the whole scene rather
                    // than only this object's children, as tutorial does.
                    _rank = FindObjectOfType<RankSystem>();
                }
                return _rank;
            }
            set
            {
                _rank = value;
            }
        }
        public TipsManager tips
        {
            get
            {
                if (!_tips)
                {
                    _tips = GetComponentInChildren<TipsManager>();
                }
                return _tips;
            }
            set
            {
                _tips = value;
            }
        }
        public TurtorialPanel tutorial
        {
            get
            {
                if (!_tutorial)
                {
                    _tutorial = FindObjectOfType<TurtorialPanel>();
                }
                return _tutorial;
            }
            set
            {
                _tutorial = value;
            }
        }
        #endregion

        /// <summary>
        /// Keeps the first instance. A duplicate destroys its GameObject and returns before it can
        /// overwrite instance.
        /// </summary>
        public void SingletonInit()
        {
            if (instance && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
        }

        private void Awake()
        {
            SingletonInit();

            // Asks the user for the whole list in one request through
            // UnityEngine.Android.Permission.
            Permission.RequestUserPermissions(androidPermissons);

            foreach (var permisson in androidPermissons)
            {
                Permission.HasUserAuthorizedPermission(permisson);
            }
        }

        /// <summary>
        /// Passes straight through to the controller. It is saved as combinedLevel and restored in
        /// Act_ContinueGame.
        /// </summary>
        public int level
        {
            get
            {
                return gameController.level;
            }
            set
            {
                gameController.level = value;
            }
        }
        /// <summary>
        /// Days elapsed in the current game. Returns 0 while no GameData exists, such as before the
        /// new-game panel is confirmed.
        /// </summary>
        public int operationCount
        {
            get
            {
                if (gameData == null)
                    return 0;
                return gameData.operationCount;
            }
        }
        /// <summary>
        /// Calendar with 30-day months and 360-day years. For operationCount 400: year 400/360 = 1,
        /// month (400-360)/30 = 1, day 40-30 = 10, all zero-based.
        /// </summary>
        public int year
        {
            get
            {
                return operationCount / 360;
            }
        }
        public int month
        {
            get
            {
                return (operationCount - year * 360) / 30;
            }
        }
        public int day
        {
            get
            {
                return operationCount - year * 360 - month * 30;
            }
        }
        public int maxValue
        {
            get
            {
                return gameController.GetMaxCardValue();
            }
        }
        public long marketValue
        {
            get
            {
                return gameController.allNumberSum;
            }
        }
        public SuperNumber superMarketValue
        {
            get
            {
                return gameController.superSum;
            }
        }
        public string companyFullName
        {
            get
            {
                return rank.companyName;
            }
        }
        public string string_startUpDay
        {
            get
            {
                string item = "创业";

                if (year == 0)
                {
                    if (month == 0)
                    {
                        item += "第" + (day + 1) + "天";
                    }
                    else
                    {
                        item += month + "月" + (day + 1) + "天";
                    }
                }
                else
                {
                    item += year + "年" + month + "月" + (day + 1) + "天";
                }

                // The returned label is 1-based in every part, so operationCount 400 (year 1,
                // month 1, day 10) is shown as 2年2月11天.
                item = (year + 1) + "年" + (month + 1) + "月" + (day + 1) + "天";

                return item;
            }
        }
        /// <summary>
        /// Read every frame by Update; the text comes from SuperNumber's ToString.
        /// </summary>
        public string string_marketValue
        {
            get
            {
                return superMarketValue.ToString();
            }
        }
        public string string_turnName { get; set; }
        public int int_starCount { get; set; }
        /// <summary>
        /// Integer 25-point bands: 0–24 gives 0, 74 gives 2, 100 gives 4. The setter below clamps
        /// this index to the sprite list.
        /// </summary>
        public int satisfactionEmojiIndex
        {
            get
            {
                return satisfaction / 25;
            }
        }
        /// <summary>
        /// Stored value clamped to 0..100. The getter tolerates a missing GameData, but the setter
        /// writes into gameData, so gameData must exist before assigning.
        /// </summary>
        public int satisfaction
        {
            get
            {
                if (gameData == null)
                    return 0;
                return gameData.satisfaction;
            }
            set
            {
                gameData.satisfaction = Mathf.Clamp( value,0,100);
                // Tweens the display value from its current state to the new one over 0.2s. Each
                // tween step goes through satisfaction_smooth's setter, which updates the slider,
                // colour and percentage.
                DOTween.To(() => satisfaction_smooth, x => satisfaction_smooth = x, gameData.satisfaction, 0.2f);

                // The icon is swapped only when the band changes. An index past the sprite list
                // uses the last sprite, e.g. satisfaction 100 (index 4) with four sprites shows
                // sprite 3.
                if (_satisfactionEmojiIndex != satisfactionEmojiIndex)
                {
                    _satisfactionEmojiIndex = satisfactionEmojiIndex;

                    if (satisfactionEmoji_Icon && satisfactionEmoji_Sprites.Count > 0)
                    {
                        int indexMin = _satisfactionEmojiIndex;
                        if (indexMin >= satisfactionEmoji_Sprites.Count)
                        {
                            indexMin = satisfactionEmoji_Sprites.Count - 1;
                        }
                        satisfactionEmoji_Icon.sprite = satisfactionEmoji_Sprites[indexMin];
                    }
                }
            }
        }
        /// <summary>
        /// Animated display-only copy of satisfaction. It is never saved; every assignment pushes
        /// the value into the slider UI.
        /// </summary>
        public int satisfaction_smooth
        {
            get
            {
                return _satisfaction_smooth;
            }
            set
            {
                _satisfaction_smooth = value;

                if (satisfaction_Slider)
                {
                    satisfaction_Slider.value = _satisfaction_smooth;
                }

                if (satisfaction_SliderFill)
                {
                    // Colour comes from the slider's normalized position, so the fill also needs
                    // satisfaction_Slider assigned. With a 0..100 slider: 60 is green (>=0.5), 40
                    // yellow (>=0.25), 20 red.
                    float v = satisfaction_Slider.normalizedValue;

                    Color c = v >= 0.5f ? stf_green : v >= 0.25f ? stf_yellow : stf_red;

                    // A colour tween is started only when the fill's current colour differs from
                    // the target.
                    if (satisfaction_SliderFill.color != c)
                    {
                        satisfaction_SliderFill.DOColor(c, 0.2f);
                    }
                }

                if(text_satisfactionValue)
                {
                    // Percentage from the slider's normalized value, rounded to a whole number by
                    // "f0": 0.425 becomes "43%".
                    text_satisfactionValue.text = (satisfaction_Slider.normalizedValue * 100).ToString("f0")+ "%";
                }
            }
        }
        /// <summary>
        /// Both start at 0, so a first assignment that stays in band 0 leaves the emoji icon
        /// untouched.
        /// </summary>
        int _satisfaction_smooth;
        int _satisfactionEmojiIndex;

        /// <summary>
        /// Hides the new-game panel and hooks the buttons to their actions. It then writes the cost
        /// labels and continues or starts a game.
        /// </summary>
        private void Start()
        {
            NewGamePanel?.gameObject.SetActive(false);
            if (btn_bankruptcy)
            {
                btn_bankruptcy.onClick.AddListener(Act_Bankruptcy);
            }
            if (btn_holiday)
            {
                btn_holiday.onClick.AddListener(Act_Holiday);
            }
            if (btn_weedout)
            {
                btn_weedout.onClick.AddListener(Act_WeedOut);
            }
            if (btn_undo)
            {
                btn_undo.onClick.AddListener(Act_Undo);
            }
            if (btn_randomUp)
            {
                btn_randomUp.onClick.AddListener(Act_CardUp);
            }
            if (text_weedOut)
            {
                text_weedOut.text = consume_weedout.ToString();
            }
            if (text_cut)
            {
                text_cut.text = consume_cut.ToString();
            }
            if (text_undo)
            {
                text_undo.text = consume_undo.ToString();
            }
            if (text_randomUp)
            {
                text_randomUp.text = consume_cardUp.ToString();
            }
            // With a save, the game is restored at once. Otherwise only the panel is shown and
            // gameData stays null until OnStartNewGame; Update's reads meanwhile fall back to the
            // null guards in operationCount and satisfaction.
            if (ContansKey())
            {
                Act_ContinueGame();
            }
            else
            {
                Act_NewGame();
            }
        }

        /// <summary>
        /// Polls every frame instead of reacting to events: labels show the current market value
        /// and date, and each action button is enabled only while its GetCan* check passes.
        /// </summary>
        private void Update()
        {
            if (text_marketValue)
            {
                text_marketValue.text = string_marketValue;
            }
            if (workingCapital_CircleFill)
            {
                workingCapital_CircleFill.fillAmount = capitalTimer.timerValue_fill_revert;
            }
            if (text_calendarData)
            {
                text_calendarData.text = string_startUpDay;
            }
            if (btn_weedout)
            {
                btn_weedout.interactable = GetCanWeedOut();
            }
            if (btn_cut)
            {
                btn_cut.interactable = GetCanCut();
            }
            if (btn_undo)
            {
                btn_undo.interactable = GetCanUndo();
            }
            if (btn_randomUp)
            {
                btn_randomUp.interactable = GetCanCardUp();
            }
        }

        /// <summary>
        /// Copies the live board, undo history, combined level, card-manager data and level-up data
        /// into gameData, then overwrites the single saved string. Needs gameData and levelUpSystem
        /// to exist.
        /// </summary>
        public void SaveGameData()
        {
            gameData.convertedCardArray = gameController.convertedCardArray;
            gameData.undoDatas = gameController.undoDatas;
            gameData.combinedLevel = gameController.level;
            gameData.cardManagerData = cardManager.data;
            gameData.levelData = levelUpSystem.data; 

            PlayerPrefs.SetString(LastGameDataKey, gameData.SerializeObject());
        }
        /// <summary>
        /// Replaces gameData with the saved copy. Act_ContinueGame then pushes its fields out to
        /// the controller and the other systems.
        /// </summary>
        public void LoadGameData()
        {
            gameData = PlayerPrefs.GetString(LastGameDataKey).DeserializeObject<GameData>();
        }
        public bool ContansKey()
        {
            return PlayerPrefs.HasKey(LastGameDataKey);
        }
        public void DeleteKey()
        {
            PlayerPrefs.DeleteKey(LastGameDataKey);
        }

        /// <summary>
        /// Turns the current level into stars and a turn index, fills the star grid, and updates
        /// the turn-name label.
        /// </summary>
        public void RefreshStar()
        {
            GetStarCountMaxCountTurn(level, out int starCount, out int starMaxCount, out int turnLevel);
            starGrid.SetStarCount(starCount, starMaxCount);

            string_turnName = GetTurnNameByTurnIndex(turnLevel);
            if (text_trunName)
            {
                text_trunName.text = string_turnName;
            }
        }
        /// <summary>
        /// Turns grow in size 1, 2, 3, 4, 5, 5, 5… For level 7: 7→6 (turn 1, size 2), 6→4 (turn 2,
        /// size 3), 4→1 (turn 3, size 4), so 1 star of 4 in turn 3. Level 1 gives 1 of 1 in turn 0.
        /// </summary>
        public void GetStarCountMaxCountTurn(int level, out int starCount, out int starMaxCount, out int turnLevel)
        {
            starCount = level;
            starMaxCount = 1;
            turnLevel = 0;
            while (starCount> starMaxCount)
            {
                starCount -= starMaxCount;
                turnLevel++;
                if (starMaxCount < 5)
                    starMaxCount++;
            }
        }
        private void RefreshCompanyName()
        {
            foreach (var item in text_companyFullNames)
            {
                if (item)
                {
                    item.text = companyFullName;
                }
            }
        }

        /// <summary>
        /// Indices inside turnNamesArray use its entry. Beyond it, the name is ToAlphabetNumber of
        /// the overflow count (index-len+1, so 1 for the first extra turn) plus the 轮 suffix.
        /// </summary>
        public string GetTurnNameByTurnIndex(int index)
        {
            int len = turnNamesArray.Length;

            string result = "";

            if (index < len)
            {
                result = turnNamesArray[index];
            }
            else
            {
                result = EIExtension.ToAlphabetNumber(index-len+1, true) + "轮";
            }
            
            return result;
        }
        /// <summary>
        /// A separate scheme with a fixed five levels per turn: levels 1–5 map to entry 0 and level
        /// 6 to entry 1. Indices past the array are clamped to its last name.
        /// </summary>
        public string GetTurnNameByLevel(int level)
        {
            int turnIndex = (level - 1) / 5;

            if (turnIndex >= turnNamesArray.Length)
                turnIndex = turnNamesArray.Length - 1;

            return turnNamesArray[turnIndex];
        }
        /// <summary>
        /// Cycles 1..5 with multiples of five giving 5: level 7 gives 2, level 10 gives 5, level 0
        /// gives 5.
        /// </summary>
        public int GetStarCountByLevel(int level)
        {
            if (level % 5 == 0)
            {
                return 5;
            }
            else
            {
                return level % 5;
            }
        }

        /// <summary>
        /// The market-value placeholder that every commentary entry gets.
        /// </summary>
        private Dictionary<string, string> GetKeyWordDic()
        {
            var result = new Dictionary<string, string>();

            result.Update("[市值]", string_marketValue);

            return result;
        }
        /// <summary>
        /// Fills the report-animal placeholders from card data; the nickname token gets nick
        /// written twice, the single-character token gets it once.
        /// </summary>
        private Dictionary<string, string> GetReportAnimalKeyWord(BigBossCardData animal)
        {
            var result = new Dictionary<string, string>();
            result.Update("[报告动物]", animal.cardName);
            result.Update("[报告昵称]", animal.nick + animal.nick);
            result.Update("[报告单字]", animal.nick);
            result.Update("[报告叫声]", animal.post);
            return result;
        }
        /// <summary>
        /// Same four fields as the report set, under the target tokens. Callers that pass one
        /// animal to both builders get identical text in both roles.
        /// </summary>
        private Dictionary<string, string> GetTargetAnimalKeyWord(BigBossCardData animal)
        {
            var result = new Dictionary<string, string>();
            result.Update("[目标动物]", animal.cardName);
            result.Update("[目标昵称]", animal.nick + animal.nick);
            result.Update("[目标单字]", animal.nick);
            result.Update("[目标叫声]", animal.post);
            return result;
        }

        /// <summary>
        /// Copies the entries for the type before picking one at random. With no entries it logs
        /// and shows nothing.
        /// </summary>
        public void ShowComment_firstSeason()
        {
            var type = CommentType.firstSeason;

            var commentsTmp = new List<CommentDataReceive>();

            commentsTmp.AddRange(commentManager.commentsDic[type]);

            if (commentsTmp.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            var cd = commentsTmp.GetRandomItem();
            Dictionary<string, string> keywords = new Dictionary<string, string>();
            keywords.Update(GetKeyWordDic());
            Sprite themeSprite = null;
            commentManager.ShowComment(cd, keywords, themeSprite);
        }
        public void ShowComment_firstYear()
        {
            var type = CommentType.firstYear;

            var commentsTmp = new List<CommentDataReceive>();

            commentsTmp.AddRange(commentManager.commentsDic[type]);

            if (commentsTmp.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            var cd = commentsTmp.GetRandomItem();
            Dictionary<string, string> keywords = new Dictionary<string, string>();
            keywords.Update(GetKeyWordDic());
            Sprite themeSprite = null;
            commentManager.ShowComment(cd, keywords, themeSprite);
        }
        /// <summary>
        /// Compares the market value with the one stored at the last quarter mark. A CompareTo
        /// result of -1 becomes 2, so entries tagged type4 2 cover a drop, and other results are
        /// matched as returned.
        /// </summary>
        public void ShowComment_season()
        {
            var type = CommentType.season;
            var compareResult = superMarketValue.CompareTo(gameData.lastMonth_mv);
            var commentsTmp = new List<CommentDataReceive>();

            if (compareResult == -1)
            {
                compareResult = 2;
            }

            foreach (var cd_tmp in commentManager.commentsDic[type])
            {
                if (cd_tmp.type4 == compareResult)
                {
                    commentsTmp.Add(cd_tmp);
                }
            }

            if (commentsTmp.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            var cd = commentsTmp.GetRandomItem();
            Dictionary<string, string> keywords = new Dictionary<string, string>();
            keywords.Update(GetKeyWordDic());
            // Ratio of current to stored value as a percentage, e.g. 150 against 100 gives "150%".
            // The ranking placeholder joins rank's name with the player's position.
            keywords.Update("[季度比]", ((superMarketValue / gameData.lastMonth_mv) * 100).ToString("f0") + "%");
            keywords.Update("[市值排名]", rank.rankName + "第" + rank.playerRank + "名");
            Sprite themeSprite = null;
            commentManager.ShowComment(cd, keywords, themeSprite);
        }
        public void ShowComment_year()
        {
            var type = CommentType.year;
            var compareResult = superMarketValue.CompareTo(gameData.lastYear_mv);
            var commentsTmp = new List<CommentDataReceive>();

            if (compareResult == -1)
            {
                compareResult = 2;
            }

            foreach (var cd_tmp in commentManager.commentsDic[type])
            {
                if (cd_tmp.type4 == compareResult)
                {
                    commentsTmp.Add(cd_tmp);
                }
            }

            if (commentsTmp.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            var cd = commentsTmp.GetRandomItem();
            Dictionary<string, string> keywords = new Dictionary<string, string>();
            keywords.Update(GetKeyWordDic());
            // Growth since the last year mark as a percentage: 150 against 100 gives "50%", 80
            // against 100 gives "-20%".
            keywords.Update("[年度比]", (((superMarketValue - gameData.lastYear_mv) / gameData.lastYear_mv) * 100).ToString("f0") + "%");
            Sprite themeSprite = null;
            commentManager.ShowComment(cd, keywords, themeSprite);
        }
        /// <summary>
        /// Uses the newly unlocked animal for both report and target placeholders, with its outline
        /// icon as the theme sprite.
        /// </summary>
        public void ShowComment_unlock(BigBossCardData animal)
        {
            var type = CommentType.unlock;
            var commentsTmp = new List<CommentDataReceive>();

            commentsTmp.AddRange(commentManager.commentsDic[type]);

            if (commentsTmp.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            CommentDataReceive cd = new CommentDataReceive();

            for (int i = 0; i < commentsTmp.Count; i++)
            {
                cd = commentsTmp.GetRandomItem();
            }

            Dictionary<string, string> keywords = new Dictionary<string, string>();
            keywords.Update(GetKeyWordDic());
            keywords.Update(GetTargetAnimalKeyWord(animal));
            keywords.Update(GetReportAnimalKeyWord(animal));

            Sprite themeSprite = animal.icon_outline;
            commentManager.ShowComment(cd, keywords, themeSprite);
        }
        public void ShowComment_bademo()
        {
        }
        /// <summary>
        /// Picks from the SSR entries that pass FilterBySign(1). If that filter leaves nothing, cd
        /// keeps the freshly constructed CommentDataReceive.
        /// </summary>
        public void ShowComment_SSR()
        {
            var type = CommentType.SSR;

            var commentsTmp = new List<CommentDataReceive>();

            commentsTmp.AddRange(commentManager.commentsDic[type]);

            if (commentsTmp.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            CommentDataReceive cd = new CommentDataReceive();

            var filteredList = commentsTmp.FilterBySign(1);

            for (int i = 0; i < filteredList.Count; i++)
            {
                cd = filteredList.GetRandomItem();
            }

            Dictionary<string, string> keywords = new Dictionary<string, string>();
            keywords.Update(GetKeyWordDic());
            // The placeholder gets the name of the card data at index level-2 from
            // customCardDatas.
            keywords.Update("[P值]", cardManager.customCardDatas.GetCiycleItem( level - 2).cardName);

            // Reads the backing field directly. It is already set at this point because the
            // commentManager property was read earlier in this method.
            Sprite themeSprite = _commentManager.sprite_pig;
            commentManager.ShowComment(cd, keywords, themeSprite);
        }

        /// <summary>
        /// Builds a comment for a fired card. Behaviour type 0 reports on the fired card itself,
        /// picking by its value class. Type 1 names a second card that is lower, higher or random,
        /// and picks entries by that report type instead.
        /// </summary>
        public void ShowComment_cut(BigBossNumberCard targetAnimalCard)
        {
            var type = CommentType.cut;

            var commentsTmp = new List<CommentDataReceive>();

            commentsTmp.AddRange(commentManager.commentsDic[type]);

            if (commentsTmp.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            CommentDataReceive cd = new CommentDataReceive();

            Dictionary<string, string> keywords = new Dictionary<string, string>();
            keywords.Update(GetKeyWordDic());
            // Integer Random.Range excludes the upper bound, so this yields 0 or 1; entries are
            // then filtered on type2.
            int behaviourType = UnityEngine.Random.Range(0, 2);
            List<CommentDataReceive> behaviourComments = new List<CommentDataReceive>();

            foreach (var item in commentsTmp)
            {
                if(item.type2 == behaviourType)
                {
                    behaviourComments.Add(item);
                }
            }

            int minCardValue = gameController.GetMinCardValue();
            int maxCardValue = gameController.GetMaxCardValue();


            // Classifies the fired card against thirds of min+max. With min 1 and max 8 the sum is
            // 9: values <=3 give 0, >=6 give 1, and 4–5 give 2.
            int targetAnimalCardType = 0;
            if (targetAnimalCard.mValue <= (minCardValue + maxCardValue) / 3)
            {
                targetAnimalCardType = 0;
            }
            else if (targetAnimalCard.mValue >= (minCardValue + maxCardValue) * 2 / 3)
            {
                targetAnimalCardType = 1;
            }
            else
            {
                targetAnimalCardType = 2;
            }
            List<CommentDataReceive> matchedComments = new List<CommentDataReceive>();
            var targetAnimalCardData = new BigBossCardData();

            if (behaviourType == 0)
            {
                foreach (var item in behaviourComments)
                {
                    if (item.type3 == targetAnimalCardType)
                    {
                        matchedComments.Add(item);
                    }
                }
                targetAnimalCardData = targetAnimalCard.cardData;
                cd = matchedComments.GetRandomItem();
            }
            else
            {
                // Report type 1 wants a card below the fired one and 2 a card above it. Either
                // falls back to 0 (any random card) when the fired card is already the minimum or
                // maximum, or when no candidate exists.
                int reportType = UnityEngine.Random.Range(0,3);

                if (reportType == 1)
                {
                    if(targetAnimalCard.mValue == minCardValue)
                    {
                        reportType = 0;
                    }
                    else
                    {
                        List <NumberCard> numberCards = gameController.GetAllNumberCards();
                        List<BigBossNumberCard> candidates = new List<BigBossNumberCard>();
                        foreach (var item in numberCards)
                        {
                            // Assumes every number card on the board is a BigBossNumberCard; any
                            // other kind would make bossCard null here.
                            var bossCard = item as BigBossNumberCard;
                            if(bossCard.mValue < targetAnimalCard.mValue)
                            {
                                candidates.Add(bossCard);
                            }
                        }
                        if(candidates.Count == 0)
                        {
                            reportType = 0;
                        }
                        else
                        {
                            targetAnimalCardData = candidates.GetRandomItem().cardData;
                        }

                    }
                }
                else if(reportType == 2)
                {
                    if (targetAnimalCard.mValue == maxCardValue)
                    {
                        reportType = 0;
                    }
                    else
                    {
                        List<NumberCard> numberCards = gameController.GetAllNumberCards();
                        List<BigBossNumberCard> candidates = new List<BigBossNumberCard>();
                        foreach (var item in numberCards)
                        {
                            var bossCard = item as BigBossNumberCard;
                            if (bossCard.mValue > targetAnimalCard.mValue)
                            {
                                candidates.Add(bossCard);
                            }
                        }
                        if (candidates.Count == 0)
                        {
                            reportType = 0;
                        }
                        else
                        {
                            targetAnimalCardData = candidates.GetRandomItem().cardData;
                        }

                    }
                }
                if(reportType == 0)
                {
                    targetAnimalCardData = (gameController.GetRandomNumberCard() as BigBossNumberCard).cardData;
                }
                matchedComments.Clear();
                foreach (var item in behaviourComments)
                {
                    if (item.type3 == reportType)
                    {
                        matchedComments.Add(item);
                    }
                }
                cd = matchedComments.GetRandomItem();
            }

            // Target placeholders always describe the fired card, report placeholders the chosen
            // card, and that card's icon becomes the theme sprite.
            keywords.Update(GetTargetAnimalKeyWord(targetAnimalCard.cardData));
            keywords.Update(GetReportAnimalKeyWord(targetAnimalCardData));

            Sprite themeSprite = targetAnimalCardData.icon;
            commentManager.ShowComment(cd, keywords, themeSprite);
        }
        /// <summary>
        /// Fills only the report placeholders from the given animal and uses its regular icon.
        /// </summary>
        public void ShowComment_undo(BigBossCardData animal)
        {
            var type = CommentType.undo;
            var commentsTmp = new List<CommentDataReceive>();

            commentsTmp.AddRange(commentManager.commentsDic[type]);

            if (commentsTmp.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            CommentDataReceive cd = new CommentDataReceive();

            for (int i = 0; i < commentsTmp.Count; i++)
            {
                cd = commentsTmp.GetRandomItem();

            }
            Dictionary<string, string> keywords = new Dictionary<string, string>();
            keywords.Update(GetKeyWordDic());
            keywords.Update(GetReportAnimalKeyWord(animal));

            Sprite themeSprite = animal.icon;
            commentManager.ShowComment(cd, keywords, themeSprite);
        }
        /// <summary>
        /// Gets the animal chosen in Act_WeedOut and uses it for both placeholder sets, with the
        /// outline icon.
        /// </summary>
        public void ShowComment_lowout(BigBossCardData animal)
        {
            var type = CommentType.lowout;

            var commentsTmp = new List<CommentDataReceive>();

            commentsTmp.AddRange(commentManager.commentsDic[type]);

            if (commentsTmp.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            CommentDataReceive cd = new CommentDataReceive();

            for (int i = 0; i < commentsTmp.Count; i++)
            {
                cd = commentsTmp.GetRandomItem();
            }
            Dictionary<string, string> keywords = new Dictionary<string, string>();
            keywords.Update(GetKeyWordDic());
            keywords.Update(GetReportAnimalKeyWord(animal));
            keywords.Update(GetTargetAnimalKeyWord(animal));
            Sprite themeSprite = animal.icon_outline;

            commentManager.ShowComment(cd, keywords, themeSprite);
        }
        /// <summary>
        /// Called with the highest card's data before the board is reset by bankruptcy.
        /// </summary>
        public void ShowComment_rebuild(BigBossCardData animal)
        {
            var type = CommentType.rebuild;
            var commentsTmp = new List<CommentDataReceive>();

            commentsTmp.AddRange(commentManager.commentsDic[type]);

            if (commentsTmp.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            CommentDataReceive cd = new CommentDataReceive();

            for (int i = 0; i < commentsTmp.Count; i++)
            {
                cd = commentsTmp.GetRandomItem();
            }
            Dictionary<string, string> keywords = new Dictionary<string, string>();
            keywords.Update(GetKeyWordDic());
            keywords.Update(GetReportAnimalKeyWord(animal));
            keywords.Update(GetTargetAnimalKeyWord(animal));
            Sprite themeSprite = animal.icon_outline;

            commentManager.ShowComment(cd, keywords, themeSprite);
        }
        /// <summary>
        /// Called with the highest card's data after satisfaction is refilled; uses the regular
        /// icon.
        /// </summary>
        public void ShowComment_holiday(BigBossCardData animal)
        {
            var type = CommentType.holiday;

            var commentsTmp = new List<CommentDataReceive>();

            commentsTmp.AddRange(commentManager.commentsDic[type]);

            if (commentsTmp.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            CommentDataReceive cd = new CommentDataReceive();

            for (int i = 0; i < commentsTmp.Count; i++)
            {
                cd = commentsTmp.GetRandomItem();
            }
            Dictionary<string, string> keywords = new Dictionary<string, string>();
            keywords.Update(GetKeyWordDic());
            keywords.Update(GetReportAnimalKeyWord(animal));
            keywords.Update(GetTargetAnimalKeyWord(animal));
            Sprite themeSprite = animal.icon;

            commentManager.ShowComment(cd, keywords, themeSprite);
        }

        /// <summary>
        /// Carries only the market-value placeholder and no theme sprite.
        /// </summary>
        public void ShowComment_depart()
        {
            var type = CommentType.depart;
            var commentsTmp = new List<CommentDataReceive>();

            commentsTmp.AddRange(commentManager.commentsDic[type]);

            if (commentsTmp.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            CommentDataReceive cd = new CommentDataReceive();

            for (int i = 0; i < commentsTmp.Count; i++)
            {
                cd = commentsTmp.GetRandomItem();
            }
            Dictionary<string, string> keywords = new Dictionary<string, string>();
            keywords.Update(GetKeyWordDic());
            Sprite themeSprite = null;

            commentManager.ShowComment(cd, keywords, themeSprite);
        }
        /// <summary>
        /// value is the card's value after doubling; its data sits at index value-1 in
        /// customCardDatas.
        /// </summary>
        public void ShowComment_cardup(int value)
        {
            var animal = cardManager.customCardDatas.GetCiycleItem( value - 1);
            var type = CommentType.cardup;

            var commentsTmp = new List<CommentDataReceive>();

            commentsTmp.AddRange(commentManager.commentsDic[type]);

            if (commentsTmp.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            CommentDataReceive cd = new CommentDataReceive();

            for (int i = 0; i < commentsTmp.Count; i++)
            {
                cd = commentsTmp.GetRandomItem();
            }
            Dictionary<string, string> keywords = new Dictionary<string, string>();
            keywords.Update(GetKeyWordDic());
            keywords.Update(GetReportAnimalKeyWord(animal));
            keywords.Update(GetTargetAnimalKeyWord(animal));

            Sprite themeSprite = animal.icon;

            commentManager.ShowComment(cd, keywords, themeSprite);
        }

        /// <summary>
        /// Only opens the setup panel. The actual reset happens once the panel leads to
        /// OnStartNewGame.
        /// </summary>
        public void Act_NewGame()
        {
            CallNewGameSetPanel();
        }
        private void CallNewGameSetPanel()
        {
            NewGamePanel?.gameObject.SetActive(true);

            if (NewGamePanel.text_companyName)
            {
                NewGamePanel.text_companyName.text = NewGamePanel.text_companyName.text;
            }
        }
        /// <summary>
        /// The order matters. gameData must exist before the satisfaction setter writes into it and
        /// before ApplyGameModel reads the mode. The board must be generated before unLockValue
        /// records its highest card. The closing save creates the key that makes the next Start
        /// continue.
        /// </summary>
        public void OnStartNewGame()
        {
            NewGamePanel?.gameObject.SetActive(false);
            gameData = new GameData();
            if (NewGamePanel)
            {
                gameData.gameModel = NewGamePanel.gameModel;
                gameData.companyName = NewGamePanel.companyName;
            }

            satisfaction = defualtSatisfaction;

            #region 1.选定游戏规则
            ApplyGameModel();
            #endregion
            gameData.operationCount = 0;
            gameController.operationCount = 0;

            #region 2.游戏开始时基础卡片生成
            gameController.Act_NewGame();
            gameData.unLockValue = maxValue;
            #endregion
            // Hands the fresh GameData's card-manager data to CardManager, so both refer to what
            // is saved next.
            cardManager.data = gameData.cardManagerData;

            if (handBookPanel)
            {
                handBookPanel.SetUnlockValueWithoutNotify(gameData.unLockValue);
            }

            if (levelUpSystem)
            {
                levelUpSystem.StartNewGame();
            }
            if (rank)
            {
                rank.StartNewRank();
            }
            // Runs on every new game and needs a TurtorialPanel somewhere in the scene.
            tutorial.StartTutorial();
            
            RefreshStar();
            RefreshCompanyName();
            SaveGameData();
        }
        /// <summary>
        /// Restores in three stages: load and distribute the saved values, rebuild the board from
        /// the saved array, then restore level-up, handbook and ranking state.
        /// </summary>
        public void Act_ContinueGame()
        {
            #region 1.载入数据
            LoadGameData();

            // Assigning the loaded value back runs the setter, which animates the slider and picks
            // the emoji for the restored value.
            satisfaction = gameData.satisfaction;
            gameController.level = gameData.combinedLevel;
            gameController.operationCount = gameData.operationCount;
            gameController.undoDatas = gameData.undoDatas;
            convertedCardArray = gameData.convertedCardArray;
            cardManager.data = gameData.cardManagerData;

            ApplyGameModel();
            #endregion

            #region 2.生成数字棋盘
            gameController.RemapByConvertedCardArray(convertedCardArray);
            gameController.Act_ContinueGame();
            // Math.Max keeps the stored unlock value from dropping below the rebuilt board's
            // highest card, and never lowers it.
            gameData.unLockValue = Math.Max(gameData.unLockValue, maxValue);
            #endregion

            #region 3.初始化其他系统
            // With no saved levelData, level progress is rebuilt from sumExp instead.
            if(gameData.levelData == null)
            {
                levelUpSystem.ContinueGame(gameData.sumExp);
            }
            else
            {
                levelUpSystem.ContinueGame(gameData.levelData);
            }

            if (handBookPanel)
            {
                handBookPanel.SetUnlockValueWithoutNotify(gameData.unLockValue);
            }

            if (rank)
            {
                rank.ContinueRank(gameData.rankData);
            }
            #endregion
            RefreshStar();
            RefreshCompanyName();
        }
        public void Act_ChangeGameModel(GameModel gameModel)
        {
            gameData.gameModel = gameModel;
            ApplyGameModel();
        }
        /// <summary>
        /// Overload for UI events that pass an int; the value is cast to GameModel without a range
        /// check.
        /// </summary>
        public void Act_ChangeGameModel(int gameModel)
        {
            Act_ChangeGameModel((GameModel)gameModel);
        }

        /// <summary>
        /// Ignores input while cards are animating and ignores moves that would change nothing, so
        /// a blocked swipe costs no day. The other three directions follow the same rule.
        /// </summary>
        public void Input_Up()
        {
            if (gameController.isCardMoving)
            {
                Debug.Log("操作频繁,请稍后再试");
                return;
            }
            if (gameController.GetCanMoveUp() == false)
            {
                return;
            }
            MoveInput(MoveDirection.Up);
        }
        public void Input_Down()
        {
            if (gameController.isCardMoving)
            {
                Debug.Log("操作频繁,请稍后再试");
                return;
            }
            if (gameController.GetCanMoveDown() == false)
            {
                return;
            }
            MoveInput(MoveDirection.Down);
        }
        public void Input_Left()
        {
            if (gameController.isCardMoving)
            {
                Debug.Log("操作频繁,请稍后再试");
                return;
            }
            if (gameController.GetCanMoveLeft() == false)
            {
                return;
            }
            MoveInput(MoveDirection.Left);
        }
        public void Input_Right()
        {
            if (gameController.isCardMoving)
            {
                Debug.Log("操作频繁,请稍后再试");
                return;
            }
            if (gameController.GetCanMoveRight() == false)
            {
                return;
            }
            MoveInput(MoveDirection.Right);
        }
        /// <summary>
        /// The controller reports how many merges the move made; AfterInput uses that count.
        /// </summary>
        void MoveInput(MoveDirection dir)
        {

            int mergeCount;
            gameController.MoveInput(dir, out mergeCount);

            AfterInput(mergeCount);
        }
        /// <summary>
        /// Any merge earns exactly one satisfaction point, so three merges still add 1. While
        /// cardManager.hasPig is set, the undo history is emptied after the move, which leaves
        /// GetCanUndo false.
        /// </summary>
        void AfterInput(int mergeCount)
        {            
            satisfaction += mergeCount > 0 ? 1 : 0;
            MoveToNextDay();

            if (cardManager.hasPig)
            {
                gameController.undoDatas.Clear();
            }
            SaveGameData();
        }

        /// <summary>
        /// Asks for a rewarded ad and passes Holiday_Success as the callback; nothing changes here
        /// until that callback runs.
        /// </summary>
        public void Act_Holiday()
        {
            if (gameController.isCardMoving)
            {
                Debug.Log("操作频繁,请稍后再试");
                return;
            }

            UnityEngine.Events.UnityAction callback = Holiday_Success;
            ADRequest request = new ADRequest()
            {
                adType = ADType.Reward,
                channel = ADChannelType.Any
            };
            ADManagerTemplate.Instance.PlayAD(request, callback);
        }
        /// <summary>
        /// Refills satisfaction to the maximum of 100, comments on the animal of the highest card,
        /// then advances the day and saves.
        /// </summary>
        public void Holiday_Success()
        {
            satisfaction = 100;
            var animal = cardManager.customCardDatas.GetCiycleItem(gameController.GetMaxCardValue() - 1);
            ShowComment_holiday(animal);
            MoveToNextDay();
            SaveGameData();
        }
        public void Act_Bankruptcy()
        {
            if (gameController.isCardMoving)
            {
                Debug.Log("操作频繁,请稍后再试");
                return;
            }

            UnityEngine.Events.UnityAction callback = Bankruptcy_Success;
            ADRequest request = new ADRequest()
            {
                adType = ADType.Reward,
                channel = ADChannelType.Any
            };
            ADManagerTemplate.Instance.PlayAD(request, callback);
        }
        /// <summary>
        /// The comment is built before gameController.Act_Bankruptcy, so its animal comes from the
        /// board's highest card before the reset.
        /// </summary>
        public void Bankruptcy_Success()
        {
            var animal = cardManager.customCardDatas.GetCiycleItem(gameController.GetMaxCardValue() - 1);
            ShowComment_rebuild(animal);
            gameController.Act_Bankruptcy();
            MoveToNextDay();
            SaveGameData();
        }
        /// <summary>
        /// After the satisfaction check, deducts the cost and picks the comment animal at index
        /// level-1 or level. It then passes level+1 to ClearValueCard, the same bound GetCanWeedOut
        /// checks the smallest card against.
        /// </summary>
        public void Act_WeedOut()
        {
            if (!GetCanWeedOut())
            {
                return;
            }
            satisfaction -= consume_weedout;
            var animal = cardManager.customCardDatas.GetCiycleItem(level- 1 + UnityEngine.Random.Range(0, 2));
            gameController.ClearValueCard(level + 1, gameController.moveDuration, null);
            ShowComment_lowout(animal);
            MoveToNextDay();
            SaveGameData();
        }
        /// <summary>
        /// Charges and removes the given card. A comment is shown only when it is a
        /// BigBossNumberCard; a null card costs nothing.
        /// </summary>
        public void Act_Cut(MergableCard cutCard)
        {
            if (!GetCanCut())
            {
                return;
            }

            if (!cutCard)
            {
                return;
            }

            satisfaction -= consume_cut;
            gameController.RemoveCard(cutCard, gameController.moveDuration);
            if (cutCard is BigBossNumberCard)
            {
                var bossCard = cutCard as BigBossNumberCard;
                if (bossCard)
                {
                    ShowComment_cut(bossCard);
                }
            }
            Debug.Log("开除了指定员工");
            MoveToNextDay();
            SaveGameData();
        }
        /// <summary>
        /// After restoring the previous board, the comment animal comes from a random card on that
        /// restored board.
        /// </summary>
        public void Act_Undo()
        {
            if (!GetCanUndo())
            {
                return;
            }

            satisfaction -= consume_undo;
            gameController.Act_Undo();
            int value = gameController.GetRandomNumberCard().mValue;
            var animal = cardManager.customCardDatas.GetCiycleItem(value - 1);
            ShowComment_undo(animal);
            MoveToNextDay();
            SaveGameData();
        }

        /// <summary>
        /// This doubles one random card immediately, advances the day, and saves. It then waits one
        /// move duration before playing the appear animation, so the merge animation finishes
        /// first.
        /// </summary>
        public async void Act_CardUp()
        {
            if (!GetCanCardUp())
            {
                return;
            }

            satisfaction -= consume_cardUp;

            Debug.Log("随机升级一名员工");
            NumberCard card = gameController.GetRandomNumberCard();
            // Doubling happens before the day advances and the game is saved, so the save already
            // holds the new value.
            card.DoubleValue();
            card.showBoard.PlayMergeAnimation();

            MoveToNextDay();
            SaveGameData();
            // Shown with the doubled value, so the comment names the card's new animal.
            ShowComment_cardup(card.mValue);

            await new WaitForSeconds(gameController.moveDuration);
            
            // The card can be removed during the wait; the error is logged and then rethrown.
            try
            {
                card.showBoard.PlayGenerateAnimation();
                card.Show();
            }
            catch (Exception)
            {
                Debug.Log("卡片已经被删除");
                throw;
            }
        }

        /// <summary>
        /// Remembers the highest card before leveling so the handbook is set to that value without
        /// a notification. It neither advances the day nor saves.
        /// </summary>
        public void Act_LevelUp(MergableCard endDelete=null)
        {
            var lastMaxValue = maxValue;
            gameController.Act_LevelUp(endDelete);
            RefreshStar();
            ShowComment_SSR();
            handBookPanel.SetUnlockValueWithoutNotify(lastMaxValue);
        }
        /// <summary>
        /// For level 3, weeding out needs satisfaction of at least 60 and a smallest card of 4 or
        /// below.
        /// </summary>
        public bool GetCanWeedOut()
        {
            var satisfactionEnough = satisfaction >= consume_weedout;
            var minValueIsOld = gameController.GetMinCardValue() <= level + 1;

            return satisfactionEnough && minValueIsOld;
        }
        /// <summary>
        /// Needs a non-empty undo history whose first entry is not null, plus enough satisfaction.
        /// </summary>
        public bool GetCanUndo()
        {
            var satisfactionEnough = satisfaction >= consume_undo;
            var canUndo = !(gameController.undoDatas == null || gameController.undoDatas.Count == 0 || gameController.undoDatas[0] == null);

            return satisfactionEnough && canUndo;
        }
        /// <summary>
        /// Requires more than one card, so a cut always leaves at least one card on the board.
        /// </summary>
        public bool GetCanCut()
        {
            var satisfactionEnough = satisfaction >= consume_cut;
            var cardEnough = gameController.GetCardCount() > 1;

            return satisfactionEnough && cardEnough;
        }
        /// <summary>
        /// Requires at least eight number cards on the board besides the satisfaction cost.
        /// </summary>
        public bool GetCanCardUp()
        {
            var satisfactionEnough = satisfaction >= consume_cardUp;
            var cardEnough = gameController.GetAllNumberCards().Count >= 8;

            return satisfactionEnough && cardEnough;
        }

        /// <summary>
        /// Rebuilds the selector's two options on each call and selects the option at
        /// (int)gameModel, so enum value 0 maps to the first option. SetValueWithoutNotify keeps
        /// the selector's change event from firing.
        /// </summary>
        private void ApplyGameModel()
        {
            if (slt_gameModel)
            {
                slt_gameModel.options = new List<SettingSelector.Option>()
                {
                    new SettingSelector.Option()
                    {
                        optionName="公司模式"
                    },
                    new SettingSelector.Option()
                    {
                        optionName="经典模式"
                    }
                };
                slt_gameModel.SetValueWithoutNotify((int)gameData.gameModel);
            }
        }

        /// <summary>
        /// 游戏流程控制
        /// </summary>
        void MoveToNextDay()
        {
            // Incremented before the checks so that calendar, unlock and rank reports all see the
            // new day.
            gameData.operationCount++;
            // The board's value is summed again: an action changed the board without a move.
            gameController.RefreshAllNumberSummation();
            
            CheckUnlockReport();
            CheckDateReport();
            CheckEmotionReport();
            RefreshRankData();
        }

        /// <summary>
        /// Fires on the first day of months 0, 3, 6 and 9. Day 0 itself is never reached here
        /// because the count is incremented first. Year marks (360, 720…) update only lastYear_mv.
        /// The quarter after a year mark therefore compares with the value stored at the previous
        /// quarter, e.g. day 450 against the value from day 270.
        /// </summary>
        private void CheckDateReport()
        {
            if (month % 3 == 0 && day == 0)
            {
                if (month == 0)
                {
                    if (year == 1)
                    {
                        ShowComment_firstYear();
                    }
                    else
                    {
                        ShowComment_year();
                    }
                    gameData.lastYear_mv = superMarketValue;
                }
                else
                {
                    // Day 90 is the first quarter mark. It gets the first-season comment and
                    // stores the baseline, skipping the seasonal comparison.
                    if(year == 0 && month == 3)
                    {
                        ShowComment_firstSeason();
                        gameData.lastMonth_mv = superMarketValue;
                        return;
                    }

                    ShowComment_season();
                    gameData.lastMonth_mv = superMarketValue;
                }
            }
        }
        /// <summary>
        /// Set once the mood warning has fired. Nothing here resets it, and it is not saved.
        /// </summary>
        private bool _tip_badEmotion;
        public int expValue = 0;
        private void CheckEmotionReport()
        {
            if (!_tip_badEmotion)
            {
                // The threshold is inclusive: satisfaction of exactly 30 triggers the warning.
                if (satisfaction <= 30)
                {
                    _tip_badEmotion = true;
                    ShowComment_bademo();
                }
            }
        }
        /// <summary>
        /// Raises the recorded unlock value when the board's highest card passes it. The handbook
        /// is updated through SetUnlockValue (the notifying variant used only here), and the unlock
        /// comment uses the card data at index value-1.
        /// </summary>
        private void CheckUnlockReport()
        { 
            if(maxValue > gameData.unLockValue)
            {
                gameData.unLockValue = maxValue;

                if (handBookPanel)
                {
                    handBookPanel.SetUnlockValue(gameData.unLockValue);
                }

                ShowComment_unlock(cardManager.customCardDatas.GetCiycleItem(gameData.unLockValue - 1));
            }
        }

        /// <summary>
        /// Refreshes the ranking every day, then rewrites the company-name labels, since
        /// companyFullName is read from rank.
        /// </summary>
        private void RefreshRankData()
        {
            rank.RefreshRank();
            RefreshCompanyName();
        }
    }
}
