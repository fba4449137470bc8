/*
 * Runs a 4x4 merge puzzle as a Unity component. Card instances live in CardArray[x][y], and each
 * one's screen slot is slots[x * LINE_COUNT + y]. MoveInput rejects input while isCardMoving is
 * set and also when the chosen direction can change nothing. Otherwise it saves an undo snapshot
 * and has MoveLine pack and merge each of the four lines toward one edge. MoveLine updates
 * CardArray at once, but deletions, scoring and bounce animations go into one UnityAction that
 * MoveEnd extends with the next card spawn and the unlock, then fires after moveDuration. Undo
 * snapshots, level-up clearing, board sorting and the unit-scaled value total all work from the
 * same CardArray; Update polls score, stored top score and game over every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;
using UnityEngine.Events;
using DG.Tweening;
using System;

namespace EvlaLio.SubGames.Sub2048
{
    /// <summary>
    /// Optional supplier for the next spawned card. When MoveEnd finds externalNextCardDelegate
    /// set, the prefab this returns replaces the weighted random pick.
    /// </summary>
    public delegate MergableCard GetNextCardDelegate();

    /// <summary>
    /// Awake stores the live component in the static field so other scripts reach the board as
    /// SubGame2048_Manager.instance; a second component in the scene would overwrite it.
    /// </summary>
    public class SubGame2048_Manager : MonoBehaviour
    {
        /// <summary>
        /// Side length of the board. The array shapes, slot indexing and every scan loop depend on
        /// it, and several methods write its square as 16 and its last index as 3, so those must
        /// change together with it.
        /// </summary>
        public const int LINE_COUNT = 4;
        public static SubGame2048_Manager instance;

        [Header("----- 预制 -----")]
        public GetNextCardDelegate externalNextCardDelegate;
        /// <summary>
        /// Prefabs picked by index through the random weight table and CreateCard(int). Index 0 is
        /// instantiated for every positive value when a board is rebuilt, and undo uses indices 2
        /// and 3 for the saved codes -1 and -2.
        /// </summary>
        public MergableCard[] card_pres;
        public RectTransform[] previewSlots;
        public RectTransform grid;
        /// <summary>
        /// Flat slot list read as slots[x * LINE_COUNT + y], so it needs LINE_COUNT * LINE_COUNT
        /// entries in the same order as CardArray.
        /// </summary>
        public RectTransform[] slots;
        /// <summary>
        /// The list position of each effect prefab is its saved code: entry l is stored as -(l + 1)
        /// by ConvertCardArray and turned back into a card by RemapByConvertedCardArray.
        /// </summary>
        public List<EffectCard> effectCardLibrary;
        [Header("----- Quick use -----")]
        public TMP_Text text_currentScore;
        public TMP_Text text_topScore;
        public TMP_Text text_gameTime;
        public TMP_Text text_moveTimes;
        public TMP_Text text_turnName;

        #region 格子数据参数
        [Header("----- 设置 -----")]
        public float moveDuration = .2f; // 卡片移动时长

        public int undoTimes = 2; // 撤回步数
        public bool useDrawCardEffect = true; // 下一个卡片是否播放动画

        /// <summary>
        /// 用于从随机种子样本中进行挑选的卡片数量
        /// </summary>
        public int randomSampleCount = 0;
        /// <summary>
        /// Relative spawn weights matched to card_pres by index; they need not add up to 100. With
        /// these values the total is 101.1, so index 0 is picked about 89 percent of the time. The
        /// array must have at least as many entries as card_pres.
        /// </summary>
        public float[] cardWeights = new float[] { 90, 10, 1f, .1f };
        /// <summary>
        /// 卡片数组, X代表行, Y代表列. X: 里层列表为一列; Y: 里层下标为该列行下标索引
        /// </summary>
        public MergableCard[][] CardArray = new MergableCard[][]
            { new MergableCard[LINE_COUNT], new MergableCard[LINE_COUNT], new MergableCard[LINE_COUNT], new MergableCard[LINE_COUNT] };
        public List<MergableCard> PreviewCardArray;
        #endregion

        #region 游戏状态与常用参数
        public bool isGaming = false;
        /// <summary>
        /// Set only after Act_NewGame's start delay, and cleared by Update when no move remains, so
        /// GameOver runs once per game.
        /// </summary>
        public bool isGameTiming = false;
        /// <summary>
        /// Busy flag. While it is true, MoveInput ignores input. Moves, delayed clearing and Sort
        /// set it and clear it when their animations end; Comand_UnDo forces it to false, and
        /// Sort's reveal loop watches it.
        /// </summary>
        public bool isCardMoving = false;
        /// <summary>
        /// Running score. Merge callbacks add to it, undo restores it from a snapshot and a new
        /// game resets it.
        /// </summary>
        public int mergeScore = 0;

        /// <summary>
        /// Current level. New number cards get level - 1 added to their prefab value, and level-up
        /// clears every number card at or below it.
        /// </summary>
        public int level = 1;
        public long allNumberSum;
        /// <summary>
        /// Text form of the scaled board total built by GetEINumberValue: a count followed by a
        /// unit suffix.
        /// </summary>
        public string allNumberSum_EINumber;
        /// <summary>
        /// The same scaled total held as value and unit index.
        /// </summary>
        public SuperNumber superSum;

        #endregion

        private void Awake()
        {
            SingletonInit();
        }
        public void SingletonInit()
        {
            instance = this;
        }

        #region 代码名词简化方法
        /// <summary>
        /// Recomputed on every read by scanning up to four directions, so Update pays for several
        /// full board scans each frame.
        /// </summary>
        public bool canMove { get => canMoveUp || canMoveDown || canMoveLeft || canMoveRight; }
        public bool canMoveUp { get => GetCanMoveUp(); }
        public bool canMoveDown { get => GetCanMoveDown(); }
        public bool canMoveLeft { get => GetCanMoveLeft(); }
        public bool canMoveRight { get => GetCanMoveRight(); }
        public int emptyCount { get => GetEmptyCount(); }
        /// <summary>
        /// Builds a fresh integer copy of the board on every read.
        /// </summary>
        public int[][] convertedCardArray { get => ConvertCardArray(CardArray); }
        public int score { get { return mergeScore; } }

        #endregion
        #region 成就状态

        /// <summary>
        /// Highest mValue produced by a merge. It is only raised inside MoveLine's deferred
        /// callbacks, and Act_NewGame does not reset it.
        /// </summary>
        public int maxValue = 0; // 最大的卡片等级
        #endregion

        #region 计算属性
        public int operationCount = 0; // 记录移动次数
        /// <summary>
        /// Formats the move counter as a calendar with 30-day months and 360-day years. For
        /// example, 400 gives year 1, month (400 - 360) / 30 = 1 and day 10, so the year form is
        /// used; 45 gives month 1, day 15; 7 gives the day-only form.
        /// </summary>
        public string moveTimes_string
        {
            get
            {
                string text = "创业";
                int year = operationCount / 360;
                int month = (operationCount - year * 360) / 30;
                int day = operationCount - year * 360 - month * 30;
                if (year == 0)
                {
                    if (month == 0)
                    {
                        text += "第" + day.ToString() + "天";
                    }
                    else
                    {
                        text += month.ToString() + "月" + day.ToString() + "天";
                    }
                }
                else
                {
                    text += year.ToString() + "年" + month.ToString() + "月" + day.ToString() + "天";
                }
                return text;
            }
        }

        public string string_testSuper { get => testSuper.ToString(); }
        public SuperNumber testSuper = new SuperNumber();


        public float gamingTime = 0; // 计量时间

        #endregion

        #region 历史记录
        #region 获取历史记录


        /// <summary>
        /// Undo snapshot: the board in ConvertCardArray's integer coding plus the score at that
        /// moment.
        /// </summary>
        [Serializable]
        public class UndoData
        {
            public int[][] convertedCardArray;
            public int mergeScore;
        }
        /// <summary>
        /// Loaded from PlayerPrefs in Start and raised by Update whenever the current score passes
        /// it.
        /// </summary>
        public int historyTopScore; // 历史最高分
        const string TOP_KEY = "historyTop";

        #endregion
        #region 保存历史记录
        #endregion

        /// <summary>
        /// 撤回用保存的数据
        /// 考虑到撤回机制的操作有限，只保存最近两次的数据来方便使用
        /// 当卡片数量MergableCard修改的时候需要同时修改这个范围
        /// </summary>
        public List<UndoData> undoDatas;
        #endregion

        #region 事件
        public UnityEvent evt_onPlayStartAnimation;
        public UnityEvent evt_onGameStarted;
        public UnityEvent evt_onGameOvered;
        public UnityEvent evt_onLevelUp;
        public UnityEvent evt_onMerge;
        public UnityEvent evt_onMoveEnd;
        #endregion
        // Start is called before the first frame update
        void Start()
        {

            // A missing key and a stored 0 both read as 0, which is shown as the placeholder
            // instead of a number.
            historyTopScore = GetTopScore();
            if (text_topScore)
            {
                if (historyTopScore == 0)
                {
                    text_topScore.text = "Top：----";
                }
                else
                {
                    text_topScore.text = "Top：" + historyTopScore.ToString();
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Refreshes the labels every frame. PlayerPrefs is written only on frames where the
            // score passes the best, because historyTopScore is raised to the score right away.
            if (text_currentScore)
            {
                text_currentScore.text = "公司市值：" + score.ToString();
            }
            if (score > historyTopScore)
            {
                historyTopScore = score;
                if (text_topScore)
                {
                    text_topScore.text = "Top" + historyTopScore.ToString();
                }
                UpdateTopScore();
            }
            // isGameTiming is cleared before GameOver so the event fires once, not on every later
            // frame with a blocked board.
            if (!canMove && isGameTiming)
            {
                isGameTiming = false;
                GameOver();
                Debug.Log("GameOver");
            }
            if (text_moveTimes)
            {
                text_moveTimes.text = moveTimes_string;
            }
        }


        void GameOver()
        {
            evt_onGameOvered.Invoke();
        }
        /// <summary>
        /// Saves the current score, which at its only call site equals the newly raised
        /// historyTopScore.
        /// </summary>
        void UpdateTopScore()
        {
            PlayerPrefs.SetInt(TOP_KEY, score);
        }

        void ResetScore()
        {
            mergeScore = 0;
        }

        public void PlayStartGameAnimton()
        {
            evt_onPlayStartAnimation.Invoke();
        }

        #region 卡片以及实例操作
        /// <summary>
        /// Rebuilds the board from an integer grid in ConvertCardArray's format, destroying the
        /// current cards first. A positive value becomes card_pres[0] set to that value, a negative
        /// value v becomes effectCardLibrary[-v - 1] (so -1 is entry 0), and 0 leaves the slot
        /// empty.
        /// </summary>
        public void RemapByConvertedCardArray(int[][] convertedCardArray)
        {
            ClearAllCard();
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (convertedCardArray[i][j] > 0) // 数值不确定
                    {
                        MergableCard instance = CreateCard(0);
                        instance.SetPosition(slots[i * LINE_COUNT + j].position);
                        (instance as NumberCard).SetValue_Instance(convertedCardArray[i][j]); // 数值不确定
                        instance.showBoard?.PlayGenerateAnimation();
                        CardArray[i][j] = instance;
                    }
                    else if (convertedCardArray[i][j] < 0)
                    {
                        // For example, -3 maps to index 2. Codes past the end of the library are
                        // logged and the slot stays empty.
                        int index = -convertedCardArray[i][j] - 1;
                        if (index < effectCardLibrary.Count)
                        {
                            MergableCard instance = CreateCard(effectCardLibrary[index]); // 超过了卡片预制数量
                            instance.SetPosition(slots[i * LINE_COUNT + j].position);
                            instance.showBoard?.PlayGenerateAnimation();
                            CardArray[i][j] = instance;
                        }
                        else
                        {
                            Debug.Log("当前序号没有对应卡片");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cards are parented to grid unless another parent is given.
        /// </summary>
        MergableCard CreateCard(MergableCard card_pre, Transform parent = null)
        {
            if (parent == null)
            {
                parent = grid;
            }
            return Instantiate<MergableCard>(card_pre, parent);
        }

        /// <summary>
        /// 用预设vp数组生成卡片，指定下标
        /// </summary>
        /// <param name="card_pre_index"></param>
        /// <returns></returns>
        public MergableCard CreateCard(int card_pre_index, Transform parent = null)
        {
            // An index past the end of card_pres gives null instead of a card.
            if (card_pre_index >= card_pres.Length)
            {
                Debug.Log("out of index");
                return null;
            }
            return CreateCard(card_pres[card_pre_index], parent);
        }
        /// <summary>
        /// Unity's bool conversion skips both null and already destroyed cards. The CardArray slot
        /// is not cleared here; callers null it themselves.
        /// </summary>
        public void DeleteCard(MergableCard card)
        {
            if (card)
            {
                Destroy(card.gameObject);
            }
        }
        #endregion

        #region 卡片生成方法与位置获取方法
        /// <summary>
        /// Returns null when the board is full. Otherwise it places a weighted random prefab in a
        /// random empty slot.
        /// </summary>
        MergableCard GenerateRandomCard()
        {
            if (GetEmptyCount() == 0)
            {
                Debug.Log("没有空位了");
                return null;
            }
            return GenerateSpecialCard(GetRandomCardPrefab());
        }

        /// <summary>
        /// 生成指定类型的卡片: 在随机空格位置生成
        /// </summary>
        /// <param name="newCard_pre"></param>
        MergableCard GenerateSpecialCard(MergableCard newCard_pre)
        {
            // -Vector2Int.one is the shared "no position" marker, also returned by
            // GetRandomEmptyPos and GetCardPos.
            Vector2Int emptyPos = GetRandomEmptyPos();
            if (emptyPos == -Vector2Int.one)
            {
                Debug.Log("没有空位了");
                return null;
            }
            return GenerateSpecialCard(newCard_pre, emptyPos);
        }

        /// <summary>
        /// 生成指定类型的卡片: 在指定位置生成
        /// </summary>
        /// <param name="newCard_pre"></param>
        /// <param name="emptyPos"></param>
        MergableCard GenerateSpecialCard(MergableCard newCard_pre, Vector2Int emptyPos)
        {
            // Checked again here because MoveEnd passes in a position it picked itself.
            if (emptyPos == -Vector2Int.one)
            {
                Debug.Log("没有空位了");
                return null;
            }
            MergableCard newCard = CreateCard(newCard_pre);
            int x = emptyPos.x;
            int y = emptyPos.y;
            newCard.SetPosition(slots[x * LINE_COUNT + y].position);
            // Number cards are raised by level - 1, so a prefab with mValue 2 at level 3 becomes
            // 4.
            if (newCard as NumberCard)
            {
                (newCard as NumberCard).SetValue_Instance((newCard as NumberCard).mValue + level - 1);
                CardArray[x][y] = newCard;
            }
            else
            {
                // The effect card is stored in CardArray before ExcuteGenerateEffect runs.
                EffectCard effectCard = newCard as EffectCard;
                CardArray[x][y] = newCard;
                effectCard.ExcuteGenerateEffect();
            }

            return newCard;
        }
        /// <summary>
        /// 按索引生成卡片 
        /// </summary>
        /// <param name="i">目标索引</param>
        /// <returns></returns>
        public MergableCard GenerateCard_Inlist(int i)
        {
            // An index past the end of card_pres gives null and spawns nothing.
            if (i < card_pres.Length)
            {
                return GenerateSpecialCard(card_pres[i]);
            }
            return null;
        }
        /// <summary>
        /// Destroys every card and nulls all LINE_COUNT * LINE_COUNT entries, leaving an empty
        /// board for the caller to refill.
        /// </summary>
        public void ClearAllCard()
        {
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j])
                    {
                        Destroy(CardArray[i][j].gameObject);
                    }
                    CardArray[i][j] = null;
                }
            }
        }

        /// <summary>
        /// 清除已经跟不上玩家的低等级卡片
        /// </summary>
        public void ClearLowValueCard(MergableCard endDelete = null)
        {
            // Clears number cards with mValue up to the current level, 0.2 s apart, with endDelete
            // removed last.
            ClearValueCard(level, .2f, endDelete);
        }

        #region 定点清除：瞬发
        /// <summary>
        /// Instant variant. Number cards with mValue &lt;= value are destroyed and their slots
        /// nulled; effect cards are always kept.
        /// </summary>
        public void ClearValueCard(int value)
        {
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    MergableCard card = CardArray[i][j];
                    if (card && card as NumberCard)
                    {
                        NumberCard numberCard = card as NumberCard;
                        if (numberCard.mValue <= value)
                        {
                            DeleteCard(numberCard);
                            CardArray[i][j] = null;
                        }
                    }
                }
            }
            // 确保场上有一张卡片
            if (GetEmptyCount() == 16)
            {
                // If everything was removed, one random card is spawned so the board never ends up
                // empty.
                GenerateRandomCard();
            }
        }

        #endregion
        #region 定点清除：延迟   
        /// <summary>
        /// 定点清除：低等级清除
        /// </summary>
        /// <param name="value">目标清除范围（小于本数值的所有内容）</param>
        /// <param name="duration">每张目标牌的延迟清除时间</param>
        public async void ClearValueCard(int value, float duration, MergableCard endDelete = null)
        {
            // Slots are nulled in this first pass, before any animation. Board queries and spawns
            // treat them as free at once, while the cards stay visible until each is deleted
            // below.
            List<MergableCard> mergableCards = new List<MergableCard>();
            isCardMoving = true;
            Debug.Log("清除卡片中,不可移动");
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    MergableCard card = CardArray[i][j];
                    if (card && card as NumberCard)
                    {
                        NumberCard numberCard = card as NumberCard;
                        if (numberCard.mValue <= value)
                        {
                            mergableCards.Add(numberCard);
                            CardArray[i][j] = null;
                        }
                    }
                }
            }
            // endDelete is only added to the deletion queue; its CardArray slot is not cleared
            // here.
            if (endDelete)
            {
                mergableCards.Add(endDelete);
            }
            // 确保场上有一张卡片
            if (GetEmptyCount() == 16)
            {
                GenerateRandomCard();
            }

            // 让需要清除的卡片延时后清除
            foreach (var item in mergableCards)
            {
                // Each card plays its merge animation, waits duration seconds and is then
                // destroyed, so 5 cards at 0.2 s keep input locked about 1 s. The flag is set
                // again on each pass, so a reset from elsewhere lasts only until the next card.
                item.showBoard.PlayMergeAnimation();
                isCardMoving = true;
                await new WaitForSeconds(duration);
                DeleteCard(item);
                PlayMoveSound();
            }
            // Input unlocks only after the last queued card is gone.
            isCardMoving = false;
            Debug.Log("清除卡片结束,可移动");
        }
        #endregion
        #endregion

        #region 数据保存
        // 重新开始后，会重置保存数据
        void ResetUndoData()
        {
            // Replaces the list, dropping snapshots from the previous game.
            undoDatas = new List<UndoData>();
        }
        /// <summary>
        /// 操作数据命令：做
        /// </summary>
        public void Comand_Do()
        {
            // Converts the board before the caller changes it, so the snapshot holds the earlier
            // layout.
            UndoData newData = new UndoData();
            newData.convertedCardArray = ConvertCardArray(CardArray);
            newData.mergeScore = mergeScore;
            undoDatas.Insert(0, newData); // 刚刚完成时前序0
            // The newest entry sits at index 0, which is the one Comand_UnDo restores. With one
            // entry added per call, the list is at most one over undoTimes, and that oldest entry
            // at index undoTimes is removed.
            if (undoDatas.Count > undoTimes)
            {
                for (int i = undoTimes; i < undoDatas.Count; i++)
                {
                    undoDatas.RemoveAt(i);
                }
            }
            // Every snapshot counts as one operation for the calendar text, including those taken
            // by Act_WeedOut and Act_Bankruptcy.
            operationCount++;
        }

        /// <summary>
        /// 操作数据命令：撤回
        /// </summary>
        public void Comand_UnDo()
        {
            isCardMoving = false; // 确保不出现失败问题
            // Restores only the newest snapshot and then pops it, so repeated calls step back
            // through up to undoTimes saved boards. Positive codes rebuild card_pres[0] with that
            // value, -1 and -2 become card_pres[2] and card_pres[3], and other negative codes
            // leave the slot empty. Restored cards get no spawn animation.
            if (undoDatas.Count > 0 && undoDatas[0] != null && undoDatas[0].convertedCardArray != null)
            {
                ClearAllCard();
                for (int i = 0; i < LINE_COUNT; i++)
                {
                    for (int j = 0; j < LINE_COUNT; j++)
                    {
                        if (undoDatas[0].convertedCardArray[i][j] > 0) // 数值不确定
                        {
                            NumberCard instance = CreateCard(0) as NumberCard;
                            instance.SetPosition(slots[i * LINE_COUNT + j].position);
                            instance.SetValue_Instance(undoDatas[0].convertedCardArray[i][j]); // 数值不确定
                            CardArray[i][j] = instance;
                        }
                        else if (undoDatas[0].convertedCardArray[i][j] == -1) // 超过了卡片预制数量
                        {
                            MergableCard instance = CreateCard(2);
                            instance.SetPosition(slots[i * LINE_COUNT + j].position);
                            CardArray[i][j] = instance;
                        }
                        else if (undoDatas[0].convertedCardArray[i][j] == -2)
                        {
                            MergableCard instance = CreateCard(3);
                            instance.SetPosition(slots[i * LINE_COUNT + j].position);
                            CardArray[i][j] = instance;
                        }
                    }
                }
                // The score is restored with the board; maxValue and operationCount keep their
                // current values.
                mergeScore = undoDatas[0].mergeScore;
                undoDatas.RemoveAt(0);
            }
            else
            {
                Debug.Log("不能继续撤回了");
            }
        }

        /// <summary>
        /// 数据命令：清除
        /// </summary>
        public void Comand_ClearUnDo()
        {
            // Called on level change so undo cannot bring back cards removed by the level-up
            // clearing.
            undoDatas.Clear();
        }
        #endregion
        #region 代数
        /// <summary>
        /// 记得换成int数组，也可以是string数组
        /// </summary>
        /// <param name="CardArray"></param>
        /// <returns></returns>
        int[][] ConvertCardArray(MergableCard[][] CardArray)
        {
            // Encoding: a number card stores its mValue; an effect card stores -(l + 1) for the
            // effectCardLibrary entry l with the same runtime type; empty slots and unmatched
            // types store 0. The loop does not stop at a match, so if several entries share a type
            // the last one wins. A null board gives null.
            if (CardArray == null)
            {
                return null;
            }
            int[][] newArray = new int[][]
            {
                new int[LINE_COUNT],new int[LINE_COUNT],new int[LINE_COUNT],new int[LINE_COUNT]
            };
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j])
                    {
                        if (CardArray[i][j] as NumberCard) // 关键性：执行判断：判断类型执行操作
                        {
                            NumberCard numCard = CardArray[i][j] as NumberCard;
                            newArray[i][j] = numCard.mValue; // 记录卡片等级
                        }
                        else
                        {
                            // 遍历依次判断是否是该类型
                            for (int l = 0; l < effectCardLibrary.Count; l++)
                            {
                                if (CardArray[i][j].GetType() == effectCardLibrary[l].GetType())
                                {
                                    newArray[i][j] = -l - 1; // 负值代表卡片类型
                                }
                            }

                        }
                    }
                    else
                    {
                        newArray[i][j] = 0;
                    }
                }
            }
            return newArray;
        }
        #endregion

        #region 是否可以移动
        /// <summary>
        /// 检查目标行的两个卡片是否能合并，可以合并返回True
        /// </summary>
        /// <returns></returns>
        bool CheckLine(Vector2Int[] axisValues)
        {
            // Gathers the four cards in the given order, where axisValues[0] is the edge the line
            // packs toward.
            MergableCard[] CardLine = new MergableCard[LINE_COUNT];
            for (int i = 0; i < LINE_COUNT; i++)
            {
                CardLine[i] = CardArray[axisValues[i].x][axisValues[i].y];
            }
            return CheckLine(CardLine);
        }
        /// <summary>
        /// True when a move would change this line: either some card follows an empty slot and can
        /// slide, or a card can merge with the card before it in either direction. For example, [A,
        /// null, B, null] returns true at B, while four cards with no mergeable neighbour return
        /// false. Only neighbours in packed order are compared, because any gap already returned
        /// true earlier.
        /// </summary>
        static bool CheckLine(MergableCard[] CardLine)
        {
            int startIndex = -1; // 从数组中找到的第一个空位索引
            MergableCard lastCard = null; // 检查合并的卡片变量
            int cardCount = 0; // 移动后不算空位的卡片数量
            for (int i = 0; i < LINE_COUNT; i++)
            {
                MergableCard currentCard = CardLine[i];
                if (currentCard)
                {
                    cardCount++;
                    if (startIndex != -1) // 已经有空位了
                    {
                        return true;
                    }
                    if (lastCard)
                    {
                        if (lastCard.CanMergeCard(currentCard) || currentCard.CanMergeCard(lastCard))
                        {
                            cardCount--;
                            return true;
                        }
                    }
                    lastCard = currentCard;
                }
                else if (startIndex == -1)
                {
                    startIndex = i;
                }
            }
            return false;
        }
        #endregion

        #region 合并移动方法
        /// <summary>
        /// 按换算的坐标向量的方向执行移动操作
        /// </summary>
        /// <returns></returns>
        UnityAction MoveLine(Vector2Int[] axisValues, out int mergeCount) // 卡片移动的方向
        // 传入坐标换位器而不是坐标数组：坐标结果不一定跟RectTransform数组中的下标匹配，只有顺序一致才可以；主要考虑到移动方向的问题
        {
            //通过坐标数组生成各个方向的卡片队列
            MergableCard[] CardLine = new MergableCard[LINE_COUNT];
            // Slots in the same order as CardLine, so line position k maps to its screen slot.
            RectTransform[] slotLine = new RectTransform[LINE_COUNT];
            for (int i = 0; i < LINE_COUNT; i++)
            {
                CardLine[i] = CardArray[axisValues[i].x][axisValues[i].y];
                slotLine[i] = slots[axisValues[i].x * LINE_COUNT + axisValues[i].y];
            }
            // 发生移动合并的卡片
            //移动检查卡片
            MergableCard lastCard = null; // 检查合并的卡片变量
            int cardCount = 0; // 移动后不算空位的卡片数量
            int moveIndex = 0; // 执行移动的最后下标

            // Collects deferred work (deleting merged cards, scoring and bounce animations) to run
            // after the slide animation ends.
            UnityAction onMovingEnd = null;// 上一行有几个方法需要执行
            int mergeCount_Local = 0;

            //循环执行检查
            for (int i = 0; i < LINE_COUNT; i++)
            {
                // Trace with three mutually mergeable cards A, B, C in positions 0 to 2. A stays
                // at 0. B merges with A: cardCount drops to 1, moveIndex to 0, B slides to 0 and
                // lastCard is cleared. C gets moveIndex 1 and slides from 2 to 1 without merging,
                // so each card merges at most once per move.
                MergableCard currentCard = CardLine[i];
                if (currentCard) // 卡片存在
                {                // 没有卡片一定不合并
                    cardCount++; // 有卡片一定进入阵列，加数量
                    moveIndex = cardCount - 1;
                    if (lastCard)
                    {// 进入合同操作
                        if (lastCard.CanMergeCard(currentCard) || currentCard.CanMergeCard(lastCard)) // 前置执行了一次移动
                        {//发生合并的情况
                            mergeCount_Local++;
                            cardCount--;
                            moveIndex--; // 覆盖上一个下标
                            // Either card may be the absorbing one, chosen by which CanMergeCard
                            // call succeeds. MergeCard returns the card that stays, or null when
                            // both vanish.
                            bool isMergable = lastCard.CanMergeCard(currentCard); // 卡片合并转移数值
                            MergableCard newCard = isMergable ? lastCard : currentCard; // 目标卡片（目标合成物）
                            MergableCard oldCard = !isMergable ? lastCard : currentCard; // 低数值卡片（合并销毁物）
                            MergableCard remainedCard = newCard.MergeCard(oldCard, ref onMovingEnd, ref onMovingEnd); // 合并:产生固定变化
                            // With no surviving card, cardCount drops a second time, so the next
                            // card can take this index.
                            if (!remainedCard)
                            {
                                cardCount--;
                            }
                            // 移动过程中发生合并
                            CardLine[i] = null;
                            CardLine[moveIndex] = remainedCard; // 被执行者
                            // The incoming card always animates into the target slot, whichever
                            // card survives. The other card is destroyed only in the deferred
                            // callback, so both stay visible during the slide.
                            currentCard.MovePosition(slotLine[moveIndex].position, moveDuration); // 被移动,offical
                            // These copies exist because lastCard is declared outside the loop and
                            // set to null just below; a lambda reading lastCard would see null
                            // when it runs.
                            MergableCard _lastCard = lastCard;
                            MergableCard _CurrentCard = currentCard;
                            onMovingEnd += () =>
                            {
                                if (remainedCard)
                                {
                                    Vector2Int gridDirection = new Vector2Int(axisValues[0].y - axisValues[1].y, axisValues[1].x - axisValues[0].x);
                                    if (remainedCard as NumberCard)
                                    {
                                        NumberCard remainedNumberCard = remainedCard as NumberCard;
                                        // Score and maxValue change only when the callbacks run,
                                        // after moveDuration, and use the surviving card's number
                                        // and level.
                                        mergeScore += remainedNumberCard.number;
                                        if (remainedNumberCard.mValue > maxValue)
                                        {
                                            maxValue = remainedNumberCard.mValue;
                                        }
                                    }
                                    if (remainedCard != _CurrentCard)
                                    {
                                        DeleteCard(_CurrentCard);
                                    }
                                    else
                                    {
                                        DeleteCard(_lastCard);
                                    }
                                }
                                else //没有剩余任何牌，两张牌都合并完了
                                {
                                    DeleteCard(_CurrentCard);
                                    DeleteCard(_lastCard);
                                }
                            };
                            lastCard = null;
                            continue; // 合并过程和播放动画是在同一时刻执行的。
                        }
                    }
                    // Without a merge, the card slides to the first free index unless it is
                    // already there.
                    if (i != moveIndex) // 事实发生了移动
                    {
                        CardLine[i] = null;
                        CardLine[moveIndex] = currentCard;
                        currentCard.MovePosition(slotLine[moveIndex].position, moveDuration);
                        int moveDistance = i - moveIndex;
                        // currentCard is declared inside the loop, so each lambda keeps its own
                        // card. The bounce direction comes from the first two line coordinates:
                        // Up's (0,y),(1,y) gives (0, 1) and Left's (x,0),(x,1) gives (-1, 0).
                        // moveDistance is the number of slots travelled.
                        onMovingEnd += () =>
                        {
                            if (currentCard)
                                currentCard.showBoard?.PlayDoungAnimation(new Vector2Int(axisValues[0].y - axisValues[1].y, axisValues[1].x - axisValues[0].x), moveDistance);
                        };// 增加移动中产生的有关卡片的事件
                        lastCard = currentCard;
                    }
                    else // 一动不动的情况
                    {
                        lastCard = currentCard;
                    }

                }
            }
            // Writes the packed line back at once, so CardArray already shows the final layout
            // while the cards are still animating.
            for (int i = 0; i < LINE_COUNT; i++)
            {
                CardArray[axisValues[i].x][axisValues[i].y] = CardLine[i];
            }
            mergeCount = mergeCount_Local;
            return onMovingEnd;
        }

        /// <summary>
        /// Runs the collected callbacks once after the given delay; MoveEnd passes moveDuration so
        /// they follow the slide.
        /// </summary>
        IEnumerator IE_Timer(float duration, UnityAction movingCallback)
        {
            yield return new WaitForSeconds(duration);
            movingCallback?.Invoke();
        }


        #endregion
        #region 算术
        /// <summary>
        /// Up packs each column toward x = 0, so each line is listed from x = 0; Down lists 3 - x
        /// and packs toward x = 3. Left and Right do the same along y.
        /// </summary>
        public bool GetCanMoveUp()
        {
            for (int y = 0; y < LINE_COUNT; y++)
            {
                Vector2Int[] axisValues = new Vector2Int[LINE_COUNT]; // 坐标归并器
                for (int x = 0; x < LINE_COUNT; x++)
                {
                    axisValues[x] = new Vector2Int(x, y); // 从左到右两两比对检查是否可以执行操作
                }
                if (CheckLine(axisValues))
                {
                    return true;
                }
            }
            return false;
        }
        public bool GetCanMoveDown()
        {
            for (int y = 0; y < LINE_COUNT; y++)
            {
                Vector2Int[] axisValues = new Vector2Int[LINE_COUNT]; // 坐标归并器
                for (int x = 0; x < LINE_COUNT; x++)
                {
                    axisValues[x] = new Vector2Int(3 - x, y); // 从右到左两两比对检查是否可以执行操作
                }
                if (CheckLine(axisValues))
                {
                    return true;
                }
            }
            return false;
        }
        public bool GetCanMoveLeft()
        {
            for (int x = 0; x < LINE_COUNT; x++)
            {
                Vector2Int[] axisValues = new Vector2Int[LINE_COUNT]; // 坐标归并器
                for (int y = 0; y < LINE_COUNT; y++)
                {
                    axisValues[y] = new Vector2Int(x, y); // 从上到下两两比对检查是否可以执行操作
                }
                if (CheckLine(axisValues))
                {
                    return true;
                }
            }
            return false;
        }
        public bool GetCanMoveRight()
        {
            for (int x = 0; x < LINE_COUNT; x++)
            {
                Vector2Int[] axisValues = new Vector2Int[LINE_COUNT]; // 坐标归并器
                for (int y = 0; y < LINE_COUNT; y++)
                {
                    axisValues[y] = new Vector2Int(x, 3 - y); // 从下到上两两比对检查是否可以执行操作
                }
                if (CheckLine(axisValues))
                {
                    return true;
                }
            }
            return false;
        }

        // 获取空位的数量
        public int GetEmptyCount()
        {
            // Uses Unity's overloaded == on each slot, so a card that was destroyed but not nulled
            // also counts as empty.
            int emptyCount = 0;
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j] == null)
                    {
                        emptyCount++;
                    }
                }
            }
            return emptyCount;
        }

        /// <summary>
        /// 16 minus the empty slots, which is the number of occupied slots.
        /// </summary>
        public int GetCardCount()
        {
            int cardCount = 0;
            cardCount = 16; // 初始总卡片操作16
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j] == null)
                    {
                        cardCount--;
                    }
                }
            }
            return cardCount;
        }

        MergableCard GetRandomCardPrefab()
        {
            return card_pres[GetRandomCardPrefabIndex()];
        }

        /// <summary>
        /// Weighted pick. It sums cardWeights, draws a number in [0, total), then walks the
        /// weights, subtracting each one until the number falls below one of them. With 90, 10, 1,
        /// 0.1, a draw of 95 is not below 90, becomes 5, is below 10, and index 1 is returned.
        /// </summary>
        int GetRandomCardPrefabIndex()
        {
            // 随机执行：在哪个范围生成什么样的牌 
            int select = 0; // 执行范围判断的返回值    
            float totalWeight = 0; // 权重总和值
            for (int i = 0; i < cardWeights.Length; i++)
            {
                if (i < cardWeights.Length)
                {
                    totalWeight += cardWeights[i];
                }
                else
                {
                    Debug.Log("缺少生成权重：第" + i.ToString() + "张");
                }
            }
            float randomNum = UnityEngine.Random.Range(0, totalWeight); // 生成的随机数
            // The randomSampleCount extra draws each replace the previous one, so only the last
            // draw is used.
            for (int i = 0; i < randomSampleCount; i++)
            {
                randomNum = UnityEngine.Random.Range(0, totalWeight);
            }
            // The walk runs over card_pres.Length and reads cardWeights with the same index. If no
            // weight is reached, select stays 0.
            for (int i = 0; i < card_pres.Length; i++)
            {
                if (randomNum < cardWeights[i])
                {
                    select = i;
                    break;
                }
                else
                {
                    randomNum -= cardWeights[i];
                }
            }
            return select;
        }

        /// <summary>
        /// 从空格数量里挑一个出来
        /// </summary>
        /// <returns></returns>
        int GetRandomEmptyIndex()
        {
            // Returns an index among the empty slots, not a board position; -1 means the board is
            // full.
            int emptyCount = GetEmptyCount();
            if (emptyCount > 0)
            {
                return UnityEngine.Random.Range(0, emptyCount);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 从卡片位置数组中随机找到一个空位，返回一个坐标
        /// </summary>
        /// <returns></returns>
        public Vector2Int GetRandomEmptyPos()
        {
            // Turns the k-th empty slot, counted over x then y, into coordinates. For example,
            // with empties at (0,3), (1,0) and (2,2), randomIndex 1 gives (1,0).
            int randomIndex = GetRandomEmptyIndex();
            if (randomIndex == -1)// 没有随机数可供比较时视为卡片数量已满
            {
                return -Vector2Int.one;
            }
            else
            {
                int count = 0;
                for (int x = 0; x < LINE_COUNT; x++)
                {
                    for (int y = 0; y < LINE_COUNT; y++)
                    {
                        // 通过卡片数组，发现空位且匹配随机数时
                        if (CardArray[x][y] == null)
                        {
                            if (count == randomIndex)
                            {
                                return new Vector2Int(x, y);
                            }
                            else
                            {
                                count++;
                            }
                        }
                    }
                }
            }
            return -Vector2Int.one;
        }
        /// <summary>
        /// Compares references and returns (-1,-1) when the card is not on the board.
        /// </summary>
        public Vector2Int GetCardPos(MergableCard card)
        {
            Vector2Int pos = -Vector2Int.one;
            for (int x = 0; x < LINE_COUNT; x++)
            {
                for (int y = 0; y < LINE_COUNT; y++)
                {
                    MergableCard instanceCard = CardArray[x][y];
                    if (instanceCard && card == instanceCard)
                    {
                        return new Vector2Int(x, y);
                    }
                }
            }
            return pos;
        }

        // 返回存储最高分数的存储变量
        public int GetTopScore()
        {
            // Returns 0 when no score has been saved.
            int topScore = 0;
            if (PlayerPrefs.HasKey(TOP_KEY))
            {
                topScore = PlayerPrefs.GetInt(TOP_KEY);
            }
            return topScore;
        }

        /// <summary>
        /// 返回当前卡片数组中存在但最大的卡片价值量，无卡片返回0
        /// </summary>
        /// <returns></returns>
        public int GetMaxCardValue()
        {
            // Only number cards count; a board without them gives 0.
            int maxValue = 0;
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j] as NumberCard)
                    {
                        NumberCard numberCard = CardArray[i][j] as NumberCard;
                        if (numberCard.mValue > maxValue)
                        {
                            maxValue = numberCard.mValue;
                        }
                    }
                }
            }
            return maxValue;
        }

        /// <summary>
        /// 最小的卡片参数
        /// </summary>
        /// <returns>无卡片时返回0</returns>
        public int GetMinCardValue()
        {
            // 0 doubles as "not set yet", so the first number card starts the minimum; a card
            // whose mValue is 0 would be replaced by the next card seen.
            int minValue = 0;
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j] as NumberCard)
                    {
                        NumberCard numberCard = CardArray[i][j] as NumberCard;
                        if (minValue == 0 || numberCard.mValue < minValue)
                        {
                            minValue = numberCard.mValue;
                        }
                    }
                }
            }
            return minValue;
        }

        #region 计算：找到所有卡片
        /// <summary>
        /// 所有卡片
        /// </summary>
        /// <returns></returns>
        List<MergableCard> GetAllCards()
        {
            // Collects occupied slots over x then y.
            List<MergableCard> cards = new List<MergableCard>();
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j])
                    {
                        cards.Add(CardArray[i][j]);
                    }
                }
            }
            return cards;
        }

        /// <summary>
        /// 只从数字卡片执行
        /// </summary>
        /// <returns></returns>
        public List<NumberCard> GetAllNumberCards()
        {
            // Number cards only, in the same x-then-y order.
            List<NumberCard> numberCards = new List<NumberCard>();
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j] && CardArray[i][j] as NumberCard)
                    {
                        numberCards.Add(CardArray[i][j] as NumberCard);
                    }
                }
            }
            return numberCards;
        }
        int GetAllNumberCardCount()
        {
            return GetAllNumberCards().Count;
        }


        /// <summary>
        /// 清除低价值卡片
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int GetLowValueCardCount(int value)
        {
            // Counts number cards at or below value, the same threshold ClearValueCard uses.
            List<NumberCard> cards = new List<NumberCard>();
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    MergableCard card = CardArray[i][j];
                    if (card && card as NumberCard)
                    {
                        NumberCard numberCard = card as NumberCard;
                        if (numberCard.mValue <= value)
                        {
                            cards.Add(numberCard);
                        }
                    }
                }
            }
            return cards.Count;
        }

        /// <summary>
        /// 得到随机的数字卡片
        /// </summary>
        /// <returns></returns>
        public NumberCard GetRandomNumberCard()
        {
            return GetAllNumberCards().GetRandomItem();
        }

        #endregion
        #region 计算：找到最大的卡片
        /// <summary>
        /// 返回一个存储了最大值卡片的列表
        /// </summary>
        /// <returns></returns>
        Dictionary<NumberCard, Vector2Int> GetMaxCards()
        {
            // Maps every number card holding the highest mValue to its position; ties produce
            // several entries. Act_Bankruptcy reads it.
            int maxCardValue = GetMaxCardValue();
            List<NumberCard> maxCards = new List<NumberCard>();
            Dictionary<NumberCard, Vector2Int> maxCardDic = new Dictionary<NumberCard, Vector2Int>();
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j] as NumberCard)
                    {
                        NumberCard numberCard = CardArray[i][j] as NumberCard;
                        if (numberCard.mValue == maxCardValue)
                        {
                            maxCardDic.Add(numberCard, new Vector2Int(i, j));
                        }
                    }
                }
            }
            return maxCardDic;
        }
        #endregion
        #region 计算：卡片数据汇总

        /// <summary>
        /// Recomputes both totals from CardArray. MoveEnd calls it after the new card is placed,
        /// and new or continued games call it before play starts.
        /// </summary>
        public void RefreshAllNumberSummation()
        {
            GetWholeValue();
            GetEINumberValue();
        }
        void GetWholeValue()
        {
            // Adds each number card's number into a long.
            allNumberSum = 0;
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j] as NumberCard)
                    {
                        NumberCard numberCard = CardArray[i][j] as NumberCard;
                        allNumberSum += numberCard.number;
                    }
                }
            }
        }

        /// <summary>
        /// Picks a unit so the shown total stays short: valueUnit = max(minValue, maxValue - 16) /
        /// 10, and each card adds 2^(mValue - 10 * valueUnit), truncated to int. For example, min 5
        /// and max 40 give max(5, 24) / 10 = 2, so a 40 adds 2^20 and a 5 adds 2^-15, which
        /// truncates to 0. An empty board gives unit 0.
        /// </summary>
        void GetEINumberValue()
        {
            int total = 0;
            string[] units = new string[] { "", "K", "M", "G", "T", "P", "E", "Z", "Y", "B", "N", "D" };
            int minValue = GetMinCardValue();
            int maxValue = GetMaxCardValue();
            int valueUnit = (minValue > maxValue - 16 ? minValue : maxValue - 16) / 10;

            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j] as NumberCard)
                    {
                        NumberCard numberCard = CardArray[i][j] as NumberCard;
                        total += (int)CalculateValueByUnit(numberCard.mValue, valueUnit);
                    }
                }
            }
            string unitString = null;
            // Up to index 11 the suffix comes straight from units. Past that, the last unit is
            // repeated valueUnit / 11 times and units[valueUnit % 11] is appended; valueUnit 13
            // gives one last unit followed by units[2].
            if (valueUnit < units.Length)
            {
                unitString += units[valueUnit];
            }
            else
            {
                int unitTime = valueUnit / (units.Length - 1);
                for (int i = 0; i < unitTime; i++)
                {
                    unitString += units[units.Length - 1];
                }
                unitString += units[valueUnit % (units.Length - 1)];
            }
            allNumberSum_EINumber = total.ToString() + unitString;
            this.superSum = new SuperNumber() { value = total, unit = valueUnit };
        }

        /// <summary>
        /// 2 raised to the card level minus ten levels per unit step.
        /// </summary>
        float CalculateValueByUnit(int value, int valueUnit)
        {
            return Mathf.Pow(2, value - valueUnit * 10);
        }

        #endregion
        #region 计算：提取排序索引
        // 返回一个按坐标方位排序好的坐标结果
        public static Vector2Int[] GetSOrderPositions(int corner)
        {
            // Builds a snake path through all 16 positions from a corner: 0 starts at (0,0), 1 at
            // (0,3), 2 at (3,0) and 3 at (3,3). Rows step along x, and the y direction flips every
            // row, so corner 0 gives (0,0)..(0,3) and then (1,3)..(1,0). Values above 3 return
            // null, and negative values behave like 0.
            if (corner > 3)
            {
                return null;
            }
            Vector2Int[] positions = new Vector2Int[16];
            bool isBottom = corner >= 2;
            bool isReverse = corner == 1 || corner == 3;
            int index = 0;
            for (int i = 0; i < LINE_COUNT; i++)
            {
                int x = isBottom ? 3 - i : i;
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    int y = isReverse == (i % 2 != 0) ? j : 3 - j;
                    positions[index] = new Vector2Int(x, y);
                    index++;
                }
            }
            return positions;
        }

        /// <summary>
        /// 获取位置标识
        /// </summary>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <returns></returns>
        public static int GetPositionCorner(float i, float j)
        {
            // Quadrant of a point in board coordinates: a first value below 2 gives 0 or 1,
            // otherwise 2 or 3, and a second value below 2 picks the even one. These match
            // GetSOrderPositions' start corners; for example, (2.5, 0.5) gives 2, which starts at
            // (3,0).
            int corner = 0;
            if (i < 2)
            {
                if (j < 2)
                {
                    corner = 0;
                }
                else
                {
                    corner = 1;
                }
            }
            else
            {
                if (j < 2)
                {
                    corner = 2;
                }
                else
                {
                    corner = 3;
                }
            }
            return corner;
        }

        #endregion
        /// <summary>
        /// Frees the slot at once, then plays the merge animation and destroys the card after
        /// delay. A card not on the board is left untouched.
        /// </summary>
        public async void RemoveCard(MergableCard card, float delay = 0)
        {
            if (card)
            {
                Vector2Int pos = GetCardPos(card);
                if (pos != -Vector2Int.one)
                {
                    CardArray[pos.x][pos.y] = null;
                    card.showBoard.PlayMergeAnimation();
                    await new WaitForSeconds(delay);
                    DeleteCard(card);
                }
            }
        }
        #endregion

        #region 移动处理
        /// <summary>
        /// 输入控制器
        /// </summary>
        /// <param name="moveDir"></param>
        /// <param name="mergeCount"></param>
        public void MoveInput(MoveDirection moveDir, out int mergeCount)
        {
            // While another operation holds the lock, the input is dropped without an undo
            // snapshot and reports 0 merges.
            if (isCardMoving)
            {
                Debug.Log("操作过于繁忙");
                mergeCount = 0;
                return;
            }
            // A direction that would change nothing is also dropped before any snapshot, so it
            // does not count as an operation.
            if (!(moveDir == MoveDirection.Up ? canMoveUp : moveDir == MoveDirection.Down ? canMoveDown : moveDir == MoveDirection.Left ? canMoveLeft : canMoveRight))
            {
                mergeCount = 0;
                return;
            }
            // Locked here and unlocked by the callback MoveEnd schedules.
            isCardMoving = true;
            // The snapshot is taken before moving so undo returns the board as it was before this
            // move.
            Comand_Do();
            PlayMoveSound();
            UnityAction OnMovingEnd = null;
            int mergeCount_Local = 0;
            // Each Input_* method appends its lines' callbacks to OnMovingEnd; a direction outside
            // the four leaves it null.
            switch (moveDir)
            {
                case MoveDirection.Up:
                    Input_Up(ref OnMovingEnd, out mergeCount_Local);
                    break;
                case MoveDirection.Down:
                    Input_Down(ref OnMovingEnd, out mergeCount_Local);
                    break;
                case MoveDirection.Left:
                    Input_Left(ref OnMovingEnd, out mergeCount_Local);
                    break;
                case MoveDirection.Right:
                    Input_Right(ref OnMovingEnd, out mergeCount_Local);
                    break;
                default:
                    break;
            }
            mergeCount = mergeCount_Local;
            MoveEnd(OnMovingEnd);
        }

        /// <summary>
        /// 移动结束
        /// </summary>
        /// <param name="movingCallback">结束时回调</param>
        void MoveEnd(UnityAction movingCallback)
        {
            // evt_onMerge fires at once, before any animation. evt_onMoveEnd is appended after all
            // line callbacks, so it runs once merges have been scored and cleaned up.
            evt_onMerge.Invoke(); // Action 
            movingCallback += () =>
            {
                evt_onMoveEnd.Invoke();
            }; // Action += Action 
            MergableCard nextCard = null;
            // The spawn position is chosen after MoveLine has written the packed layout, so slots
            // freed by this move can be picked.
            Vector2Int emptyPos = GetRandomEmptyPos();
            if (externalNextCardDelegate != null)
            {
                nextCard = externalNextCardDelegate();
            }
            else
            {
                nextCard = card_pres[GetRandomCardPrefabIndex()];
            }
            // The new card goes into CardArray at once but hidden, so the sums below and later
            // checks already include it.
            MergableCard newCard = GenerateSpecialCard(nextCard, emptyPos);
            newCard.gameObject.SetActive(false);
            movingCallback += () =>
            {
                isCardMoving = false;
                Debug.Log("卡片移动结束");
            }; // Action 
            if (useDrawCardEffect)
            {

                newCard.gameObject.SetActive(true);
                // With useDrawCardEffect the card is shown right away, and DOTween's From() flies
                // it in from 80 units back on z to its slot. Otherwise it appears with its spawn
                // animation in the callback.
                newCard.transform.DOMove(newCard.transform.position + new Vector3(0, 0, -80), moveDuration).From().SetEase(Ease.InOutFlash);

                movingCallback += () =>
                {
                    try
                    {
                        newCard.showBoard?.PlayMergeAnimation();
                    }
                    catch (Exception)
                    {

                    }
                };
            }
            else
            {
                movingCallback += () =>
                {
                    try
                    {
                        newCard.gameObject.SetActive(true);
                        newCard.showBoard?.PlayGenerateAnimation();
                    }
                    catch (Exception)
                    {

                    }
                };
            }
            // CardArray already holds the post-move layout plus the new card, even though the
            // visuals have not finished.
            RefreshAllNumberSummation();

            // All collected callbacks run together once moveDuration has passed, which is also
            // when input unlocks.
            StartCoroutine(IE_Timer(moveDuration, movingCallback));
        }


        void PlayMoveSound()
        {
            AudioManager.instance.PlayMidiMusic_ByNote();
        }

        /// <summary>
        /// 对卡片队列的整体操作
        /// 这些实际操作是指按照指定的方向整体的移动卡片队列
        /// </summary>
        #region 按方向输入
        /// <summary>
        /// 卡片整体向上移动
        /// </summary>
        /// <param name="OnMoveEnd"></param>
        public void Input_Up(ref UnityAction OnMoveEnd, out int mergeCount)
        {
            // Checks again so the method can be called directly; when nothing can move, it does no
            // work and reports 0 merges.
            if (!canMoveUp)
            {
                Debug.Log("没有可以向上执行的操作");
                mergeCount = 0;
                return;
            }
            int mergeCount_Local = 0;
            // Each column is packed toward x = 0, and the merge counts of all four lines are added
            // together.
            for (int y = 0; y < LINE_COUNT; y++)
            {
                Vector2Int[] axisValues = new Vector2Int[LINE_COUNT]; // 坐标归并器
                for (int x = 0; x < LINE_COUNT; x++)
                {
                    axisValues[x] = new Vector2Int(x, y); // 从左到右两两比对检查是否可以执行操作
                }
                int mergeResult;
                OnMoveEnd += MoveLine(axisValues, out mergeResult);
                mergeCount_Local += mergeResult;
            }
            mergeCount = mergeCount_Local;
        }

        /// <summary>
        /// 卡片整体向下移动
        /// </summary>
        /// <param name="OnMoveEnd"></param>
        public void Input_Down(ref UnityAction OnMoveEnd, out int mergeCount)
        {
            if (!canMoveDown)
            {
                Debug.Log("没有可以向下执行的操作");
                mergeCount = 0;
                return;
            }
            int mergeCount_Local = 0;
            // Lines are listed from x = 3, so cards pack toward that edge.
            for (int y = 0; y < LINE_COUNT; y++)
            {
                Vector2Int[] axisValues = new Vector2Int[LINE_COUNT]; // 坐标归并器
                for (int x = 0; x < LINE_COUNT; x++)
                {
                    axisValues[x] = new Vector2Int(3 - x, y); // 从右到左两两比对检查是否可以执行操作
                }
                int mergeResult;
                OnMoveEnd += MoveLine(axisValues, out mergeResult);
                mergeCount_Local += mergeResult;
            }
            mergeCount = mergeCount_Local;
        }
        /// <summary>
        /// 卡片整体向左移动
        /// </summary>
        /// <param name="OnMoveEnd"></param>
        public void Input_Left(ref UnityAction OnMoveEnd, out int mergeCount)
        {
            if (!canMoveLeft)
            {
                Debug.Log("没有可以向左执行的操作");
                mergeCount = 0;
                return;
            }
            int mergeCount_Local = 0;
            // Rows are listed from y = 0, so cards pack toward that side.
            for (int x = 0; x < LINE_COUNT; x++)
            {
                Vector2Int[] axisValues = new Vector2Int[LINE_COUNT]; // 坐标归并器
                for (int y = 0; y < LINE_COUNT; y++)
                {
                    axisValues[y] = new Vector2Int(x, y); // 从上到下两两比对检查是否可以执行操作
                }
                int mergeResult;
                OnMoveEnd += MoveLine(axisValues, out mergeResult);
                mergeCount_Local += mergeResult;
            }
            mergeCount = mergeCount_Local;
        }

        /// <summary>
        /// 卡片整体向右移动
        /// </summary>
        /// <param name="OnMoveEnd"></param>
        public void Input_Right(ref UnityAction OnMoveEnd, out int mergeCount)
        {
            if (!canMoveRight)
            {
                Debug.Log("没有可以向右执行的操作");
                mergeCount = 0;
                return;
            }
            int mergeCount_Local = 0;
            // Rows are listed from y = 3, so cards pack toward that side.
            for (int x = 0; x < LINE_COUNT; x++)
            {
                Vector2Int[] axisValues = new Vector2Int[LINE_COUNT]; // 坐标归并器
                for (int y = 0; y < LINE_COUNT; y++)
                {
                    axisValues[y] = new Vector2Int(x, 3 - y); // 从下到上两两比对检查是否可以执行操作
                }
                int mergeResult;
                OnMoveEnd += MoveLine(axisValues, out mergeResult);
                mergeCount_Local += mergeResult;
            }
            mergeCount = mergeCount_Local;
        }
        #endregion
        /// <summary>
        /// Resets level, counters, board, score and undo history and fires the start events. It
        /// then spawns two hidden cards and reveals them after 0.6 s.
        /// </summary>
        public async void Act_NewGame()
        {
            isGameTiming = false;
            level = 1; // 重开游戏的时候恢复初始等级
            operationCount = 0;
            ClearAllCard();
            PlayStartGameAnimton(); // 按钮消失动画
            ResetScore(); // 本局分数初始化
            ResetUndoData(); // 数据保存重置
            evt_onGameStarted?.Invoke();
            MergableCard card1 = GenerateRandomCard();
            MergableCard card2 = GenerateRandomCard();
            card1.gameObject.SetActive(false);
            card2.gameObject.SetActive(false);
            RefreshAllNumberSummation();
            await new WaitForSeconds(0.6f);
            // Update's game-over check only runs once this flag is set after the delay.
            isGameTiming = true;
            card1.gameObject.SetActive(true);
            card2.gameObject.SetActive(true);

            card1.showBoard?.PlayGenerateAnimation();
            card2.showBoard?.PlayGenerateAnimation();

        }

        /// <summary>
        /// Recomputes the totals and replays the start animation without touching the board.
        /// </summary>
        public void Act_ContinueGame()
        {
            RefreshAllNumberSummation();
            PlayStartGameAnimton();
        }

        public void Act_Undo()
        {
            Comand_UnDo();
        }

        /// <summary>
        /// Spawns one random card; when the board is full, the null result skips the animation.
        /// </summary>
        public void API_GenerateInstance()
        {
            GenerateRandomCard()?.showBoard?.PlayGenerateAnimation();

        }
        #region 重组队列

        /// <summary>
        /// 重组：卡片队列重组
        /// </summary>
        public async void Sort(int corner = 0)
        {
            // Lifts every card off the board, orders them by reversing MergableCard.CompareTo, and
            // lays them along GetSOrderPositions(corner), so the first card takes the corner and
            // empty slots collect at the end of the path.
            if (corner > 3)
            {
                return;
            }
            List<MergableCard> list = new List<MergableCard>();
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j])
                    {
                        list.Add(CardArray[i][j]);
                        CardArray[i][j] = null;
                    }
                }
            }
            // Negating CompareTo reverses its order, so the card that compares greatest comes
            // first.
            list.Sort((x, y) => { return (-x.CompareTo(y)); });
            Vector2Int[] positions = GetSOrderPositions(corner); // 重排
            for (int i = 0; i < list.Count; i++)
            {
                MergableCard card = list[i];
                Vector2Int pos = positions[i];
                RectTransform slot = slots[pos.x * LINE_COUNT + pos.y];
                // Cards move instantly and are hidden, then revealed one at a time below.
                card.SetPosition(slot);
                CardArray[pos.x][pos.y] = card;
                card.gameObject.SetActive(false);
            }

            // The board stays locked during the reveal, 0.2 s per card, so 10 cards take about 2
            // s.
            isCardMoving = true;
            Debug.Log("开始重组,不可移动");
            foreach (var card in list)
            {
                if (!card)
                {
                    continue;
                }
                card.gameObject.SetActive(true);
                card.transform.SetAsLastSibling();
                card.transform.DOMove(card.transform.position + new Vector3(0, 0, -80), moveDuration).From().SetEase(Ease.InOutFlash);
                await new WaitForSeconds(0.2f);
                PlayMoveSound();
                try
                {
                    card.showBoard?.PlayMergeAnimation();
                }
                catch (Exception)
                {

                }
                // If something else clears isCardMoving mid-reveal (Comand_UnDo does), the loop
                // stops early and the remaining cards are not revealed here.
                if (!isCardMoving)
                {
                    break;
                }
            }
            isCardMoving = false;
            Debug.Log("重组结束可以移动");
        }
        #endregion
        /// <summary>
        /// 再经过一次合成后：会新增一个卡片
        /// </summary>
        public void Act_LevelUp(MergableCard endDelete = null)
        {
            // The level rises first, so the clearing threshold is the new level: going from 2 to 3
            // clears number cards with mValue up to 3.
            level++;
            ClearLowValueCard(endDelete);
            Comand_ClearUnDo();
        }
        /// <summary>
        /// 提升等级至指定数值
        /// </summary>
        /// <param name="level">提升后的等级段</param>
        public void Act_LevelUpTo(int level)
        {
            // Same as Act_LevelUp, but sets the level directly, which can also lower it.
            this.level = level;
            ClearLowValueCard();
            Comand_ClearUnDo();
        }

        /// <summary>
        /// 执行清扫操作
        /// </summary>
        public void Act_WeedOut()
        {
            // Takes a snapshot first so the sweep can be undone. The threshold is the larger of
            // the smallest number card and the level: with min 2 and level 4, every number card up
            // to 4 is removed.
            Comand_Do();
            int minValue = GetMinCardValue();
            ClearValueCard(minValue < level ? level : minValue);
        }

        /// <summary>
        /// 破产操作：卡片集中
        /// </summary>
        public void Act_Bankruptcy()
        {
            // Takes a snapshot, lowers one of the highest cards by one level, then sorts toward
            // the corner nearest the highest cards' mean position. For example, maxima at (0,3)
            // and (1,2) average (0.5, 2.5), which gives corner 1.
            Comand_Do();
            Dictionary<NumberCard, Vector2Int> maxCards = GetMaxCards();
            Vector2Int total = Vector2Int.zero;
            int cardCount = 0;
            foreach (var item in maxCards)
            {
                total += item.Value;
                // cardCount++ == 0 is true only on the first entry, so only one of several tied
                // highest cards is lowered.
                if (cardCount++ == 0)
                {
                    item.Key.SetValue(item.Key.mValue - 1);
                    item.Key.Show();
                }
            }
            int corner = SubGame2048_Manager.GetPositionCorner((float)total.x / maxCards.Count, (float)total.y / maxCards.Count);
            Sort(corner);
        }
        #endregion
    }
}
