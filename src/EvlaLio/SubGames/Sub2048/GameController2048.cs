/*
 * Runs a 4×4 merge-card board in Unity: CardArray holds the card in each cell, indexed
 * [row][column], and slots supplies the matching UI position at index row*4+column. A move enters
 * through MoveInput, which checks the busy flag and the direction, pushes an undo snapshot, and
 * lets Input_Up/Down/Left/Right feed each line to MoveLine. MoveEnd then spawns the next card and,
 * after moveDuration, runs the collected callbacks that clear isCardMoving, add merge score and
 * delete absorbed cards. isCardMoving is the shared lock that the move path, Sort, ClearValueCard
 * and Comand_UnDo set or clear. Undo keeps integer snapshots of the board built through the
 * spawner. Board sums are recomputed into allNumberSum, a suffixed string and superSum after
 * moves, new games and clears.
 */
using DG.Tweening;
using EvlaLio;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.SubGames.Sub2048
{
    public class GameController2048 : MonoBehaviour
    {
        /// <summary>
        /// Several places assume exactly 4: the four-row array initializers, the literal 3 in the
        /// reversed axis orders and GetSOrderPositions, and the 16 in ClearValueCard and
        /// GetEINumberValue.
        /// </summary>
        public const int LINE_COUNT = 4;
        /// <summary>
        /// PlayerPrefs key read by GetTopScore and written by UpdateTopScore.
        /// </summary>
        private const string TOP_KEY = "historyTop";

        [HideInInspector]
        [SerializeField] private CardSpawner _spawner;

        public RectTransform grid; //所有生成的卡片的父类
        /// <summary>
        /// Must hold 16 entries in row-major order, since every lookup uses slots[row * LINE_COUNT
        /// + column].
        /// </summary>
        public RectTransform[] slots; //ui中的位置数组，作为卡片生成的位置
        [Header("----- 设置 -----")]
        public float moveDuration = 0.2f;
        /// <summary>
        /// Maximum number of snapshots kept in undoDatas; Comand_Do trims the list down to this
        /// size.
        /// </summary>
        public int undoTimes = 2;
        public int randomSampleCount;
        /// <summary>
        /// Chooses in MoveEnd between showing the new card at once with a pop tween and showing it
        /// only when the move ends.
        /// </summary>
        public bool useDrawCardEffect = true;
        public bool isGaming;

        /// <summary>
        /// False during the 0.6 second intro of a new game and set true once the first two cards
        /// appear.
        /// </summary>
        public bool isGameTiming;
        /// <summary>
        /// Busy lock: MoveInput rejects input while it is set. MoveInput, Sort and ClearValueCard
        /// set it; the move-end callback, the end of Sort and ClearValueCard, and Comand_UnDo clear
        /// it. Sort stops its reveal loop early when it finds the flag cleared.
        /// </summary>
        public bool isCardMoving;
        /// <summary>
        /// Grows by the number of each surviving merged NumberCard when a move ends; Comand_UnDo
        /// restores it from the snapshot and ResetScore zeroes it.
        /// </summary>
        public int mergeScore;

        //卡片Value累加和
        public Int64 allNumberSum;

        //用科学计数法表示的累加和
        public string allNumberSum_EINumber;

        //累加和
        public SuperNumber superSum;
        /// <summary>
        /// Four rows of four cells, indexed [row][column]; a null cell is empty.
        /// </summary>
        public MergableCard[][] CardArray = new MergableCard[][] { new MergableCard[LINE_COUNT], new MergableCard[LINE_COUNT], new MergableCard[LINE_COUNT], new MergableCard[LINE_COUNT] };

        /// <summary>
        /// Highest mValue produced by a merge, updated in the move-end callbacks of MoveLine;
        /// Act_NewGame does not reset it.
        /// </summary>
        public int maxValue;
        /// <summary>
        /// Starts at 1; spawned number cards get level - 1 added to their prefab value, and level
        /// is the threshold that ClearLowValueCard uses.
        /// </summary>
        public int level = 1;
        /// <summary>
        /// Counts snapshots pushed by Comand_Do, so it counts accepted moves and bankruptcies;
        /// Comand_UnDo does not roll it back.
        /// </summary>
        public int operationCount;
        public float gamingTime;
        public int historyTopScore;

        /// <summary>
        /// Newest snapshot sits at index 0.
        /// </summary>
        public List<UndoData> undoDatas; //撤回步骤记录

        //事件
        public UnityEvent evt_onPlayStartAnimation;

        public UnityEvent evt_onGameStarted;
        public UnityEvent evt_onGameOvered;
        public UnityEvent evt_onLevelUp;
        /// <summary>
        /// Fired on every accepted move, right after the lines are processed and before any slide
        /// finishes, even when no cards merged.
        /// </summary>
        public UnityEvent evt_onMerge;
        /// <summary>
        /// Fired moveDuration after a move, after the per-line callbacks, so listeners see the
        /// updated score and the absorbed cards already deleted.
        /// </summary>
        public UnityEvent evt_onMoveEnd;

        [Serializable]
        public class UndoData
        {
            /// <summary>
            /// Read back by Comand_UnDo and RemapByConvertedCardArray as 0 for an empty cell, a
            /// positive number as a NumberCard value, and a negative number as a spawner prefab
            /// index.
            /// </summary>
            public int[][] convertedCardArray;
            public int mergeScore;
        }

        public CardSpawner spawner
        {
            get
            {
                // Unity's overloaded bool test also treats a destroyed component as missing, so a
                // destroyed spawner is looked up again.
                if (!_spawner)
                {
                    _spawner = GetComponentInChildren<CardSpawner>();
                }
                return _spawner;
            }
            set => _spawner = value;
        }

        public bool canMove
        {
            // Each direction rescans the whole board, so this can cost up to four full scans.
            get => canMoveUp || canMoveDown || canMoveLeft || canMoveRight;
        }

        public bool canMoveUp { get => GetCanMoveUp(); }
        public bool canMoveDown { get => GetCanMoveDown(); }
        public bool canMoveLeft { get => GetCanMoveLeft(); }
        public bool canMoveRight { get => GetCanMoveRight(); }

        public int emptyCount { get => GetEmptyCount(); }
        /// <summary>
        /// Builds a new snapshot array on every access.
        /// </summary>
        public int[][] convertedCardArray { get => ConvertCardArray(CardArray); }

        public int score { get => mergeScore; }

        public string moveTimes_string
        {
            get
            {
                // Converts operationCount into a year/month/day label using 360-day years and
                // 30-day months. Example: 400 gives year 1, month (400-360)/30 = 1, day 400-360-30
                // = 10; 45 gives month 1, day 15 with no year; 7 gives only the day form.
                string text = "创业" + "";

                int year = operationCount / 360;
                int month = (operationCount - year * 360) / 30;
                int day = operationCount - year * 360 - month * 30;

                if (year == 0)
                {
                    if (month == 0)
                    {
                        text += "第" + day + "天";
                    }
                    else
                    {
                        text += month + "月" + day + "天";
                    }
                }
                else
                {
                    text += year + "年" + month + "月" + day + "天";
                }

                return text;
            }
        }

        #region 控制API

        /// <summary>
        /// 新游戏
        /// </summary>
        public async void Act_NewGame()
        {
            // Timing stays off until the intro delay below has passed.
            isGameTiming = false;
            level = 1;
            operationCount = 0;
            ClearAllCard();
            PlayStartGameAnimton();
            ResetScore();
            ResetUndoData();
            evt_onGameStarted?.Invoke();
            // The board was just cleared, so both calls find an empty cell and neither returns
            // null; the cards stay hidden until the intro delay has passed.
            var card1 = GenerateBasicCard();
            var card2 = GenerateBasicCard();
            card1.gameObject.SetActive(false);
            card2.gameObject.SetActive(false);
            // Sums are computed while the cards are still hidden, so the display is correct before
            // they appear.
            RefreshAllNumberSummation();

            // Gives the start animation 0.6 seconds before the cards pop in.
            await new WaitForSeconds(0.6f);
            isGameTiming = true;
            card1.gameObject.SetActive(true);
            card2.gameObject.SetActive(true);
            card1.showBoard?.PlayGenerateAnimation();
            card2.showBoard?.PlayGenerateAnimation();
        }

        /// <summary>
        /// 继续游戏
        /// </summary>
        public void Act_ContinueGame()
        {
            // Leaves the board, score and undo history untouched; it only refreshes the sums and
            // replays the intro.
            RefreshAllNumberSummation();
            PlayStartGameAnimton();
        }

        /// <summary>
        /// 尝试撤回
        /// </summary>
        public void Act_Undo()
        {
            Comand_UnDo();
        }

        /// <summary>
        /// Action_生成实例
        /// </summary>
        public void API_GenerateInstance()
        {
            // Returns null when the board is full, and the null-conditional chain then skips the
            // animation.
            GenerateBasicCard()?.showBoard?.PlayGenerateAnimation();
        }

        /// <summary>
        /// 整理
        /// </summary>
        /// <param name="corner"></param>
        public async void Sort(int corner = 0)
        {
            // Only 0 to 3 are corners; a negative value passes this check and GetSOrderPositions
            // then treats it like corner 0.
            if (corner > 3)
            {
                return;
            }

            // Takes every card off the board and empties its cell, so the cards can be placed
            // again from scratch.
            List<MergableCard> cards = new List<MergableCard>();
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j])
                    {
                        cards.Add(CardArray[i][j]);
                        CardArray[i][j] = null;
                    }
                }
            }

            // Negating CompareTo puts the highest card first, so the largest card lands on the
            // corner cell at the start of the path.
            cards.Sort((MergableCard x, MergableCard y) =>
            {
                return -x.CompareTo(y);
            });

            // Cards are sorted from high to low and placed along the snake path. Up to 16 cards
            // fit, since positions has one entry per cell.
            Vector2Int[] positions = GetSOrderPositions(corner);
            for (int i = 0; i < cards.Count; i++)
            {
                MergableCard card = cards[i];
                Vector2Int pos = positions[i];
                RectTransform slot = slots[pos.x * LINE_COUNT + pos.y];
                card.SetPosition(slot);
                CardArray[pos.x][pos.y] = card;
                // Cards are placed now but kept inactive until the reveal loop below shows them
                // one by one.
                card.gameObject.SetActive(false);
            }

            // Locks input for the whole reveal; with 16 cards and 0.2 seconds each this lasts
            // about 3.2 seconds.
            isCardMoving = true;
            Debug.Log("开始重组,不可移动");
            foreach (var card in cards)
            {
                if (!card)
                {
                    continue;
                }
                card.gameObject.SetActive(true);
                card.transform.SetAsLastSibling();
                // From() starts the card 80 units toward negative z and eases it back to its slot
                // with an overshoot.
                card.transform.DOMove(card.transform.position + new Vector3(0, 0, -80), moveDuration).From().SetEase(Ease.OutBack);
                await new WaitForSeconds(0.2f);
                PlayMoveSound();
                try
                {
                    card.showBoard?.PlayMergeAnimation();
                }
                catch (Exception)
                {
                }

                // Something else, such as Comand_UnDo, cleared the lock, so the reveal stops here.
                if (!isCardMoving)
                {
                    break;
                }
            }
            isCardMoving = false;
            Debug.Log("重组结束可以移动");
        }

        /// <summary>
        /// 升级本关
        /// </summary>
        public void Act_LevelUp(MergableCard endDelete = null)
        {
            // Level is raised before the clear, so cards at or below the new level are removed.
            level++;
            ClearLowValueCard(endDelete);
            // History is dropped, so undo cannot step back across a level change.
            Comand_ClearUnDo();
            evt_onLevelUp.Invoke();
        }

        /// <summary>
        /// Sets the level directly and clears as Act_LevelUp does, but fires no level-up event.
        /// </summary>
        public void Act_LevelUpTo(int level)
        {
            this.level = level;
            ClearLowValueCard();
            Comand_ClearUnDo();
        }

        public void Act_Bankruptcy()
        {
            //先压一个栈，方便撤回
            Comand_Do();

            // All number cards that share the highest mValue, each with its [row, column] cell.
            Dictionary<NumberCard, Vector2Int> maxCards = GetMaxCards();
            Vector2Int positionSum = Vector2Int.zero;
            int i = 0;
            foreach (var card in maxCards)
            {
                positionSum += card.Value;
                if (i++ == 0)
                {
                    // Only the first entry enumerated is lowered by one step; any other cards at
                    // the maximum keep their value.
                    card.Key.SetValue(card.Key.mValue - 1);
                    card.Key.Show();
                }
            }

            // The average cell of the maximum cards picks the corner. Example: maxima at (0,3) and
            // (1,2) sum to (1,5) and average (0.5, 2.5), which gives corner 1, the top-right.
            int corner = GetPositionCorner(positionSum.x / (float)maxCards.Count, positionSum.y / (float)maxCards.Count);
            Sort(corner);
        }

        #endregion 控制API

        #region 输入

        public void MoveInput(MoveDirection moveDir, out int mergeCount)
        {
            //如果动画执行中，不允许行动
            if (isCardMoving)
            {
                // A move arriving while cards are still animating is dropped and reports zero
                // merges.
                Debug.Log("操作过于繁忙");
                mergeCount = 0;
                return;
            }
            // A move in a blocked direction also returns before Comand_Do, so it pushes no
            // snapshot and leaves operationCount unchanged.
            if (!(moveDir == MoveDirection.Up ? canMoveUp : moveDir == MoveDirection.Down ? canMoveDown : moveDir == MoveDirection.Left ? canMoveLeft : canMoveRight))
            {
                mergeCount = 0;
                return;
            }

            //卡片移动状态
            isCardMoving = true;

            //压栈
            Comand_Do();

            //播放移动音效
            PlayMoveSound();
            // MergeCard may add its own handlers through the ref parameter, and they run together
            // with this one.
            UnityAction onMergeEnd = new UnityAction(() =>
            {
                evt_onMerge.Invoke();
            });
            // This is the first handler in the invocation list, so the lock is released before the
            // per-line deletions and the move-end event run.
            UnityAction onMoveEnd = new UnityAction(() =>
            {
                isCardMoving = false;
                Debug.Log("卡片移动结束");
            });

            int tempMerge = 0;
            switch (moveDir)
            {
                case MoveDirection.Up:
                    Input_Up(ref onMergeEnd, ref onMoveEnd, out tempMerge); break;
                case MoveDirection.Down:
                    Input_Down(ref onMergeEnd, ref onMoveEnd, out tempMerge); break;
                case MoveDirection.Left:
                    Input_Left(ref onMergeEnd, ref onMoveEnd, out tempMerge); break;
                case MoveDirection.Right:
                    Input_Right(ref onMergeEnd, ref onMoveEnd, out tempMerge); break;
            }
            mergeCount = tempMerge;
            // Merge handlers run at once, not after the slide tween.
            onMergeEnd();
            // MoveEnd receives onMoveEnd after every line has added its callbacks to it.
            MoveEnd(onMoveEnd);
        }

        private void MoveEnd(UnityAction onMovingEnd)
        {
            // Appended after the line callbacks, so the event runs after score and deletions; the
            // new-card handlers added below run after it.
            onMovingEnd += new UnityAction(() =>
            {
                evt_onMoveEnd.Invoke();
            });

            MergableCard nextCard = null;
            // A successful move leaves at least one empty cell, because a slide vacates its
            // starting cell and a merge removes a card, so a real position is returned here.
            Vector2Int randomPos = GetRandomEmptyPos();
            nextCard = spawner.GetNextCard();
            var newCard = GenerateSpecialCard(nextCard, randomPos);
            // Deactivated right after creation, so it is hidden unless the branch below shows it
            // at once.
            newCard.gameObject.SetActive(false);

            if (useDrawCardEffect)
            {
                newCard.gameObject.SetActive(true);
                // The new card pops in from 80 units toward negative z while the other cards
                // slide.
                newCard.transform.DOMove(newCard.transform.position + new Vector3(0, 0, -80), moveDuration).From().SetEase(Ease.OutBack);
                onMovingEnd += () =>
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
                // Without the effect, the card stays hidden until the move ends and only then
                // plays its generate animation.
                onMovingEnd += () =>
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

            // CardArray already holds the post-move layout and the new card, so the sums include
            // them.
            RefreshAllNumberSummation();
            // Runs the combined callbacks once the slide tweens have had moveDuration to finish.
            StartCoroutine(IE_Timer(moveDuration, onMovingEnd));
        }

        private void PlayMoveSound()
        {
            AudioManager.instance.PlayMidiMusic_ByNote();
        }

        /// <summary>
        /// Each column i is read as (0,i), (1,i), (2,i), (3,i), so index 0 is row 0 and cards pack
        /// toward row 0. The direction is checked again here because the method is public, and
        /// mergeCount adds up the merges of the four lines.
        /// </summary>
        public void Input_Up(ref UnityAction onMergeEnd, ref UnityAction onMoveEnd, out int mergeCount)
        {
            if (!canMoveUp)
            {
                Debug.Log("没有可以向上执行的操作");
                mergeCount = 0;
                return;
            }
            int tempMerge = 0;
            for (int i = 0; i < LINE_COUNT; i++)
            {
                Vector2Int[] axisValue = new Vector2Int[LINE_COUNT];
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    axisValue[j] = new Vector2Int(j, i);
                }
                int singleMerge;
                MoveLine(axisValue, ref onMergeEnd, ref onMoveEnd, out singleMerge);
                tempMerge += singleMerge;
            }
            mergeCount = tempMerge;
        }

        /// <summary>
        /// Same as Input_Up, but each column is read from row 3 up to row 0, so cards pack toward
        /// row 3.
        /// </summary>
        public void Input_Down(ref UnityAction onMergeEnd, ref UnityAction onMoveEnd, out int mergeCount)
        {
            if (!canMoveDown)
            {
                Debug.Log("没有可以向下执行的操作");
                mergeCount = 0;
                return;
            }
            int tempMerge = 0;
            for (int i = 0; i < LINE_COUNT; i++)
            {
                Vector2Int[] axisValue = new Vector2Int[LINE_COUNT];
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    axisValue[j] = new Vector2Int(3 - j, i);
                }
                int singleMerge;
                MoveLine(axisValue, ref onMergeEnd, ref onMoveEnd, out singleMerge);
                tempMerge += singleMerge;
            }
            mergeCount = tempMerge;
        }

        /// <summary>
        /// Each row i is read from column 0 to column 3, so cards pack toward column 0.
        /// </summary>
        public void Input_Left(ref UnityAction onMergeEnd, ref UnityAction onMoveEnd, out int mergeCount)
        {
            if (!canMoveLeft)
            {
                Debug.Log("没有可以向左执行的操作");
                mergeCount = 0;
                return;
            }
            int tempMerge = 0;
            for (int i = 0; i < LINE_COUNT; i++)
            {
                Vector2Int[] axisValue = new Vector2Int[LINE_COUNT];
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    axisValue[j] = new Vector2Int(i, j);
                }
                int singleMerge;
                MoveLine(axisValue, ref onMergeEnd, ref onMoveEnd, out singleMerge);
                tempMerge += singleMerge;
            }
            mergeCount = tempMerge;
        }

        /// <summary>
        /// Each row i is read from column 3 to column 0, so cards pack toward column 3.
        /// </summary>
        public void Input_Right(ref UnityAction onMergeEnd, ref UnityAction onMoveEnd, out int mergeCount)
        {
            if (!canMoveRight)
            {
                Debug.Log("没有可以向右执行的操作");
                mergeCount = 0;
                return;
            }
            int tempMerge = 0;
            for (int i = 0; i < LINE_COUNT; i++)
            {
                Vector2Int[] axisValue = new Vector2Int[LINE_COUNT];
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    axisValue[j] = new Vector2Int(i, 3 - j);
                }
                int singleMerge;
                MoveLine(axisValue, ref onMergeEnd, ref onMoveEnd, out singleMerge);
                tempMerge += singleMerge;
            }
            mergeCount = tempMerge;
        }

        #endregion 输入

        #region 内部执行逻辑

        private void GameOver()
        {
            //提醒游戏结束
            evt_onGameOvered.Invoke();
        }

        private void UpdateTopScore()
        {
            // Stores the current score without comparing it to the stored value.
            PlayerPrefs.SetInt(TOP_KEY, score);
        }

        private void ResetScore()
        {
            mergeScore = 0;
        }

        /// <summary>
        /// 开始游戏动画效果
        /// </summary>
        public void PlayStartGameAnimton()
        {
            evt_onPlayStartAnimation.Invoke();
        }

        /// <summary>
        /// 执行映射
        /// </summary>
        /// <param name="convertedCardArray"></param>
        public void RemapByConvertedCardArray(int[][] convertedCardArray)
        {
            // Rebuilds the whole board from a snapshot array, destroying every existing card
            // first.
            ClearAllCard();
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (convertedCardArray[i][j] > 0)
                    {
                        // Positive entries become number cards made from prefab 0 with the stored
                        // value set directly.
                        var instance = CreateCard(spawner.GetCard(0)) as NumberCard;
                        instance.SetPosition(slots[i * LINE_COUNT + j].position);
                        instance.SetValue_Instance(convertedCardArray[i][j]);
                        instance.showBoard?.PlayGenerateAnimation();
                        CardArray[i][j] = instance;
                    }
                    else if (convertedCardArray[i][j] < 0)
                    {
                        // Negative entries are passed to the spawner as prefab indices; the cell
                        // stays empty when no card is created.
                        var instance = CreateCard(spawner.GetCard(convertedCardArray[i][j]));
                        if (instance)
                        {
                            instance.SetPosition(slots[i * LINE_COUNT + j].position);
                            instance.showBoard?.PlayGenerateAnimation();
                            CardArray[i][j] = instance;
                        }
                    }
                }
            }
        }

        #endregion 内部执行逻辑

        #region 卡片相关

        private MergableCard CreateCard(MergableCard card_pre, Transform parent = null)
        {
            // Cards are parented under grid unless a parent is given.
            if (!parent)
            {
                parent = grid;
            }
            return Instantiate(card_pre, parent);
        }

        public MergableCard CreateCard(int card_pre_index, Transform parent = null)
        {
            // Resolves a spawner prefab index, which may be negative as in snapshots, and
            // instantiates it.
            return CreateCard(spawner.GetCard(card_pre_index), parent);
        }

        public void DeleteCard(MergableCard card)
        {
            if (card)
            {
                // Unity destroys the object at the end of the frame, so callers clear the
                // CardArray cell themselves.
                Destroy(card.gameObject);
            }
        }

        /// <summary>
        /// 生成移动后的新卡片实例
        /// </summary>
        private MergableCard GenerateBasicCard()
        {
            // Returns null on a full board; otherwise it places spawner prefab 0 at a random empty
            // cell.
            if (GetEmptyCount() == 0)
            {
                Debug.Log("没有空位了");
                return null;
            }
            return GenerateSpecialCard(spawner.GetCard(0));
        }

        private MergableCard GenerateSpecialCard(MergableCard newCard_pre)
        {
            Vector2Int pos = GetRandomEmptyPos();
            // (-1,-1) is the no-empty-cell result of GetRandomEmptyPos.
            if (pos == -Vector2Int.one)
            {
                Debug.Log("没有空位了");
                return null;
            }
            return GenerateSpecialCard(newCard_pre, pos);
        }

        /// <summary>
        /// 生成特殊的卡片
        /// </summary>
        /// <param name="card_pre"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        private MergableCard GenerateSpecialCard(MergableCard newCard_pre, Vector2Int emptyPos)
        {
            if (emptyPos == -Vector2Int.one)
            {
                Debug.Log("没有空位了");
                return null;
            }

            // The card is registered in CardArray only after it has been positioned and set up
            // below.
            MergableCard card = CreateCard(newCard_pre);
            int x = emptyPos.x;
            int y = emptyPos.y;
            card.SetPosition(slots[x * LINE_COUNT + y].position);
            if (card is NumberCard)
            {
                (card as NumberCard).SetValue_Instance((card as NumberCard).mValue + level - 1);
                CardArray[x][y] = card;
            }
            else
            {
                // Any card that is not a NumberCard is cast to EffectCard and its generate effect
                // runs once it is in the array.
                EffectCard effectCard = card as EffectCard;
                CardArray[x][y] = card;
                effectCard.ExcuteGenerateEffect();
            }
            return card;
        }

        /// <summary>
        /// Action_生成特殊的卡片/用于调试
        /// </summary>
        public MergableCard GenerateCard_Inlist(int i)
        {
            // Places the spawner prefab with index i at a random empty cell, or returns null when
            // the board is full.
            return GenerateSpecialCard(spawner.GetCard(i));
        }

        /// <summary>
        /// 移除全部卡片
        /// </summary>
        public void ClearAllCard()
        {
            // Every cell ends as null, whether it held a card or not.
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

        public void ClearLowValueCard(MergableCard endDelete = null)
        {
            // Removes number cards whose mValue is at or below the current level, with a 0.2
            // second step between deletions.
            ClearValueCard(level, 0.2f, endDelete);
        }

        /// <summary>
        /// 移除数字小的卡片
        /// </summary>
        /// <param name="value">小于等于的卡片的值</param>
        /// <param name="duration"></param>
        public async void ClearValueCard(int value, float duration = 0.2f, MergableCard endDelete = null)
        {
            List<MergableCard> removedList = new List<MergableCard>();
            // Locks input from the start so no move runs against cells that are being emptied.
            isCardMoving = true;
            Debug.Log("清除卡片中,不可移动");
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    MergableCard card = CardArray[i][j];
                    if (!card || !(card is NumberCard))
                    {
                        continue;
                    }
                    var numbercard = card as NumberCard;
                    if (numbercard.mValue <= value)
                    {
                        removedList.Add(numbercard);
                        // Cells are freed at once, so later board queries see them empty while the
                        // removal animations still run.
                        CardArray[i][j] = null;
                    }
                }
            }

            if (endDelete)
            {
                // endDelete is animated and destroyed with the others, but this method does not
                // touch its cell.
                removedList.Add(endDelete);
            }

            // If the clear emptied all 16 cells, one basic card is spawned so the board never
            // stays empty.
            if (GetEmptyCount() == 16)
            {
                GenerateBasicCard();
            }
            RefreshAllNumberSummation();

            foreach (var card in removedList)
            {
                // Cards are removed one at a time: animation, then the delay, then destruction and
                // a sound.
                card.showBoard.PlayMergeAnimation();

                // The lock is set again on each step in case something cleared it during the
                // await.
                isCardMoving = true;
                await new WaitForSeconds(duration);
                DeleteCard(card);
                PlayMoveSound();
            }
            isCardMoving = false;
            Debug.Log("清除卡片结束,可移动");
        }

        #endregion 卡片相关

        #region 记录行动栈

        private void ResetUndoData()
        {
            // Replaces the list rather than clearing it, so a new game starts with no history.
            undoDatas = new List<UndoData>();
        }

        public void Comand_Do()
        {
            // The snapshot holds the encoded board and the score, but not the level or
            // operationCount.
            UndoData undoData = new UndoData();
            undoData.convertedCardArray = ConvertCardArray(CardArray);
            undoData.mergeScore = mergeScore;
            undoDatas.Insert(0, undoData);
            // When the list held at most undoTimes entries before the insert, it is one over now
            // and the loop drops the oldest entry.
            if (undoDatas.Count > undoTimes)
            {
                for (int i = undoTimes; i < undoDatas.Count; i++)
                {
                    undoDatas.RemoveAt(i);
                }
            }
            operationCount++;
        }

        public void Comand_UnDo()
        {
            // Releases the lock at once, even while tweens or the timed callbacks of an earlier
            // move are still pending.
            isCardMoving = false;
            if (undoDatas.Count > 0 && undoDatas[0] != null && undoDatas[0].convertedCardArray != null)
            {
                ClearAllCard();
                for (int i = 0; i < LINE_COUNT; i++)
                {
                    for (int j = 0; j < LINE_COUNT; j++)
                    {
                        int index = undoDatas[0].convertedCardArray[i][j];
                        // A positive value is rebuilt as a number card from prefab 0 and given
                        // that value.
                        if (index > 0)
                        {
                            var instance = CreateCard(0) as NumberCard;
                            instance.SetPosition(slots[i * LINE_COUNT + j].position);
                            instance.SetValue_Instance(index);
                            CardArray[i][j] = instance;
                        }
                        else if (index <= -1)
                        {
                            var instance = CreateCard(index);
                            instance.SetPosition(slots[i * LINE_COUNT + j].position);
                            CardArray[i][j] = instance;
                        }
                    }
                }
                mergeScore = undoDatas[0].mergeScore;
                // The used snapshot is popped, so repeated undos walk back through older entries.
                undoDatas.RemoveAt(0);
            }
            else
            {
                Debug.Log("不能继续撤回了");
            }
        }

        public void Comand_ClearUnDo()
        {
            // Used after level changes, so undo cannot restore cards that a level-up removed.
            undoDatas.Clear();
        }

        /// <summary>
        /// 转换卡片阵列中的卡片成对应索引
        /// </summary>
        /// <returns></returns>
        private int[][] ConvertCardArray(MergableCard[][] CardArray)
        {
            // A null board gives a null snapshot, which Comand_UnDo skips.
            if (CardArray == null)
            {
                return null;
            }
            int[][] converted = new int[][] { new int[LINE_COUNT], new int[LINE_COUNT], new int[LINE_COUNT], new int[LINE_COUNT], };
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    // The spawner decides the integer for each cell, including empty ones.
                    converted[i][j] = spawner.ConvertCardToIndex(CardArray[i][j]);
                }
            }
            return converted;
        }

        #endregion 记录行动栈

        #region 执行移动的算法

        /// <summary>
        /// 目前使用
        /// </summary>
        private bool CheckLine(Vector2Int[] axisValues)
        {
            // Gathers the cards of one line in packing order and delegates to the static overload.
            MergableCard[] itemLine = new MergableCard[LINE_COUNT];
            for (int i = 0; i < LINE_COUNT; i++)
            {
                itemLine[i] = CardArray[axisValues[i].x][axisValues[i].y];
            }
            return CheckLine(itemLine);
        }

        /// <summary>
        /// True when the line can change: a card appears after an empty cell, or two cards next to
        /// each other with no gap can merge in either direction. Example: [A, null, null, null]
        /// gives false, while [null, A, null, null] gives true at index 1.
        /// </summary>
        private static bool CheckLine(MergableCard[] CardLine)
        {
            int firstEmptyIndex = -1;
            MergableCard lastCard = null;
            int cardCount = 0;

            for (int i = 0; i < LINE_COUNT; i++)
            {
                MergableCard currentCard = CardLine[i];
                if (currentCard)
                {
                    cardCount++;
                    if (firstEmptyIndex != -1)
                    {
                        // A card after a gap can slide forward.
                        return true;
                    }
                    if (lastCard)
                    {
                        // lastCard is only ever the card directly before this one, since any gap
                        // would already have returned true above.
                        if (lastCard.CanMergeCard(currentCard) || currentCard.CanMergeCard(lastCard))
                        {
                            cardCount--;
                            return true;
                        }
                    }
                    lastCard = currentCard;
                    continue;
                }
                if (firstEmptyIndex == -1)
                {
                    firstEmptyIndex = i;
                }
            }
            return false;
        }

        /// <summary>
        /// 目前使用
        /// </summary>
        /// <param name="axisValues"></param>
        private void MoveLine(Vector2Int[] axisValues, ref UnityAction onMergeEnd, ref UnityAction onMoveEnd, out int mergeCount)
        {
            // Packs one line toward index 0 and merges neighbours in a single pass. Example: [2,
            // 2, null, 4] becomes [merged, 4, null, null]: the second 2 merges into slot 0 and the
            // 4 slides from index 3 to 1. Changes are written back to CardArray at the end, and
            // deletions, scoring and slide animations are queued on onMoveEnd.
            MergableCard[] itemLine = new MergableCard[LINE_COUNT];
            RectTransform[] slotLine = new RectTransform[LINE_COUNT];
            for (int i = 0; i < LINE_COUNT; i++)
            {
                itemLine[i] = CardArray[axisValues[i].x][axisValues[i].y];
                slotLine[i] = slots[axisValues[i].x * LINE_COUNT + axisValues[i].y];
            }

            MergableCard lastCard = null;
            int cardCount = 0;
            int mergeCount_Temp = 0;

            int moveIndex = 0;
            for (int i = 0; i < LINE_COUNT; i++)
            {
                MergableCard currentCard = itemLine[i];
                if (currentCard)
                {
                    cardCount++;
                    // moveIndex is the slot this card packs into: the number of cards kept so far,
                    // minus one.
                    moveIndex = cardCount - 1;
                    if (lastCard)
                    {
                        if (lastCard.CanMergeCard(currentCard) || currentCard.CanMergeCard(lastCard))
                        {
                            mergeCount_Temp++;
                            // The merge removes one card, so the target falls back to the slot of
                            // the previous card.
                            cardCount--;
                            moveIndex--;
                            MergableCard remainedCard, deleteCard;
                            // Whichever card accepts the other remains; the previous card is tried
                            // first.
                            bool lastToCurrent = lastCard.CanMergeCard(currentCard);
                            remainedCard = lastToCurrent ? lastCard : currentCard;
                            deleteCard = !lastToCurrent ? lastCard : currentCard;
                            var mergedCard = remainedCard.MergeCard(deleteCard, ref onMergeEnd, ref onMoveEnd);
                            if (!mergedCard)
                            {
                                // A null result means both cards vanish, so the previous card's
                                // slot is freed as well.
                                cardCount--;
                            }
                            itemLine[i] = null;
                            itemLine[moveIndex] = mergedCard;
                            // The card being processed always travels to the merge slot, whichever
                            // card survives.
                            currentCard.MovePosition(slotLine[moveIndex].position, moveDuration);
                            var _lastCard = lastCard;
                            var _CurrentCard = currentCard;
                            onMoveEnd += () =>
                            {
                                if (mergedCard)
                                {
                                    // Turns the step from index 0 to 1 into a screen direction
                                    // with x as the column change and y as the negated row change;
                                    // for Up, (0,i) to (1,i) gives (0,1).
                                    Vector2Int gridDirection = new Vector2Int(axisValues[0].y - axisValues[1].y, axisValues[1].x - axisValues[0].x);
                                    if (mergedCard is NumberCard)
                                    {
                                        var mergedNumberCard = mergedCard as NumberCard;
                                        // Scoring and deletion wait until the slide has finished.
                                        mergeScore += mergedNumberCard.number;
                                        if (mergedNumberCard.mValue > maxValue)
                                        {
                                            maxValue = mergedNumberCard.mValue;
                                        }
                                    }

                                    // The card that did not come out of the merge is destroyed.
                                    if (mergedCard != _CurrentCard)
                                    {
                                        DeleteCard(_CurrentCard);
                                    }
                                    else
                                    {
                                        DeleteCard(_lastCard);
                                    }
                                }
                                else
                                {
                                    DeleteCard(_CurrentCard);
                                    DeleteCard(_lastCard);
                                }
                            };
                            // Clearing lastCard stops a merged card from merging again in the same
                            // move, so [2, 2, 4] does not collapse into a single card.
                            lastCard = null;
                            continue;
                        }
                    }
                    if (i != moveIndex)
                    {
                        itemLine[i] = null;
                        itemLine[moveIndex] = currentCard;
                        currentCard.MovePosition(slotLine[moveIndex].position, moveDuration);
                        // Number of cells the card travelled, passed on to its landing animation.
                        int moveDistance = i - moveIndex;
                        onMoveEnd += () =>
                        {
                            if (currentCard)
                            {
                                Vector2Int direction = new Vector2Int(axisValues[0].y - axisValues[1].y, axisValues[1].x - axisValues[0].x);
                                try
                                {
                                    currentCard?.showBoard?.PlayDoungAnimation(direction, moveDistance);
                                }
                                catch (Exception)
                                {
                                    throw;
                                }
                            }
                        };
                        lastCard = currentCard;
                    }
                    else
                    {
                        lastCard = currentCard;
                    }
                }
            }
            // The line array is written back to the same cells it was read from, in the same
            // order.
            for (int i = 0; i < LINE_COUNT; i++)
            {
                CardArray[axisValues[i].x][axisValues[i].y] = itemLine[i];
            }
            mergeCount = mergeCount_Temp;
        }

        private IEnumerator IE_Timer(float duration, UnityAction movingCallback)
        {
            // Waits in scaled game time before running the callbacks.
            yield return new WaitForSeconds(duration);
            movingCallback?.Invoke();
        }

        #endregion 执行移动的算法

        #region 获取信息
        /// <summary>
        /// 判断当前局面是否能上移
        /// </summary>
        /// <returns></returns>
        public bool GetCanMoveUp()
        {
            // True as soon as any column can change when packed toward row 0; the other three
            // methods do the same for their own axis orders.
            for (int i = 0; i < LINE_COUNT; i++)
            {
                Vector2Int[] axisValue = new Vector2Int[LINE_COUNT];
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    axisValue[j] = new Vector2Int(j, i);
                }
                if (CheckLine(axisValue))
                {
                    return true;
                }
            }
            return false;
        }

        public bool GetCanMoveDown()
        {
            for (int i = 0; i < LINE_COUNT; i++)
            {
                Vector2Int[] axisValue = new Vector2Int[LINE_COUNT];
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    axisValue[j] = new Vector2Int(3 - j, i);
                }
                if (CheckLine(axisValue))
                {
                    return true;
                }
            }
            return false;
        }

        public bool GetCanMoveLeft()
        {
            for (int i = 0; i < LINE_COUNT; i++)
            {
                Vector2Int[] axisValue = new Vector2Int[LINE_COUNT];
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    axisValue[j] = new Vector2Int(i, j);
                }
                if (CheckLine(axisValue))
                {
                    return true;
                }
            }
            return false;
        }

        public bool GetCanMoveRight()
        {
            for (int i = 0; i < LINE_COUNT; i++)
            {
                Vector2Int[] axisValue = new Vector2Int[LINE_COUNT];
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    axisValue[j] = new Vector2Int(i, 3 - j);
                }
                if (CheckLine(axisValue))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取卡片阵列中空位数量
        /// </summary>
        /// <returns></returns>
        public int GetEmptyCount()
        {
            // Counts null cells; a full board gives 0.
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
        /// 获取卡片数量
        /// </summary>
        /// <returns></returns>
        public int GetCardCount()
        {
            // Starts from 16 and subtracts one for each empty cell.
            int count = LINE_COUNT * LINE_COUNT;
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j] == null)
                    {
                        count--;
                    }
                }
            }
            return count;
        }

        private int GetRandomEmptyIndex()
        {
            int emptyCount = GetEmptyCount();
            if (emptyCount <= 0)
            {
                return -1;
            }
            // The upper bound of the integer Range is exclusive, so the result is 0 to emptyCount
            // - 1.
            return UnityEngine.Random.Range(0, emptyCount);
        }

        public Vector2Int GetRandomEmptyPos()
        {
            int emptyIndex = GetRandomEmptyIndex();
            if (emptyIndex == -1)
            {
                return -Vector2Int.one;
            }
            // Walks the cells row by row until it reaches the chosen empty cell. Example: with
            // empties at (0,2), (1,0) and (3,3), an index of 1 gives (1,0).
            int index = 0;
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j] == null)
                    {
                        if (index == emptyIndex)
                        {
                            return new Vector2Int(i, j);
                        }
                        else
                        {
                            index++;
                        }
                    }
                }
            }
            return -Vector2Int.one;
        }

        /// <summary>
        /// 根据卡片获取位置，找不到就返回(-1,-1)
        /// </summary>
        public Vector2Int GetCardPos(MergableCard card)
        {
            // (-1,-1) is returned when the card is not on the board.
            Vector2Int pos = -Vector2Int.one;
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    MergableCard cellCard = CardArray[i][j];
                    if (cellCard && card == cellCard)
                    {
                        return new Vector2Int(i, j);
                    }
                }
            }
            return pos;
        }

        public int GetTopScore()
        {
            int value = 0;
            // With no stored key the result is 0.
            if (PlayerPrefs.HasKey(TOP_KEY))
            {
                value = PlayerPrefs.GetInt(TOP_KEY);
            }

            return value;
        }

        /// <summary>
        /// 获取最大的卡片值
        /// </summary>
        /// <returns></returns>
        public int GetMaxCardValue()
        {
            // Returns 0 when the board holds no number cards.
            int max = 0;
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j] is NumberCard)
                    {
                        NumberCard numberCard = CardArray[i][j] as NumberCard;
                        if (numberCard.mValue > max)
                        {
                            max = numberCard.mValue;
                        }
                    }
                }
            }

            return max;
        }

        public int GetMinCardValue()
        {
            // 0 means no value seen yet, so a board with no number cards also returns 0.
            int min = 0;
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j] is NumberCard)
                    {
                        NumberCard numberCard = CardArray[i][j] as NumberCard;
                        if (min == 0 || numberCard.mValue < min)
                        {
                            min = numberCard.mValue;
                        }
                    }
                }
            }

            return min;
        }

        private List<MergableCard> GetAllCards()
        {
            List<MergableCard> list = new List<MergableCard>();
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j])
                    {
                        list.Add(CardArray[i][j]);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 获取卡片列表
        /// </summary>
        /// <returns></returns>
        public List<NumberCard> GetAllNumberCards()
        {
            List<NumberCard> list = new List<NumberCard>();
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j] && CardArray[i][j] is NumberCard)
                    {
                        list.Add(CardArray[i][j] as NumberCard);
                    }
                }
            }
            return list;
        }

        private int GetAllNumberCardCount()
        {
            return GetAllNumberCards().Count;
        }

        public int GetLowValueCardCount(int value)
        {
            var allnums = new List<NumberCard>();
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    MergableCard card = CardArray[i][j];
                    if (!card || !(card is NumberCard))
                    {
                        continue;
                    }
                    var numbercard = card as NumberCard;
                    if (numbercard.mValue <= value)
                    {
                        allnums.Add(numbercard);
                    }
                }
            }
            return allnums.Count;
        }

        /// <summary>
        /// 随机获取卡片
        /// </summary>
        /// <returns></returns>
        public NumberCard GetRandomNumberCard()
        {
            // Picks from the list of number cards currently on the board.
            return GetAllNumberCards().GetRandomItem();
        }

        /// <summary>
        /// 获取最大的卡片列表
        /// </summary>
        private Dictionary<NumberCard, Vector2Int> GetMaxCards()
        {
            // Collects every number card whose mValue equals the board maximum, keyed by card with
            // its cell.
            int maxValue = GetMaxCardValue();
            List<NumberCard> allmax = new List<NumberCard>();
            Dictionary<NumberCard, Vector2Int> maxCardDic = new Dictionary<NumberCard, Vector2Int>();
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j] is NumberCard)
                    {
                        NumberCard numberCard = CardArray[i][j] as NumberCard;
                        if (numberCard.mValue == maxValue)
                        {
                            maxCardDic.Add(numberCard, new Vector2Int(i, j));
                        }
                    }
                }
            }
            return maxCardDic;
        }

        /// <summary>
        /// 刷新卡片累加和
        /// </summary>
        public void RefreshAllNumberSummation()
        {
            // The raw total is computed before the scaled string.
            GetWholeValue();
            GetEINumberValue();
        }

        private void GetWholeValue()
        {
            // Plain sum of each number card's number, held in a 64-bit field.
            allNumberSum = 0;

            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j] is NumberCard)
                    {
                        NumberCard numberCard = CardArray[i][j] as NumberCard;
                        allNumberSum += numberCard.number;
                    }
                }
            }
        }

        /// <summary>
        /// 获取当前卡片的累加和，以科学计数法表达
        /// </summary>
        private void GetEINumberValue()
        {
            int value = 0;

            string[] units = new string[] { "", "K", "M", "G", "T", "P", "E", "Z", "Y", "B", "N", "D", };

            int minV = GetMinCardValue();
            int maxV = GetMaxCardValue();
            //这是第几个单位，也就是单位的索引
            int valueUnit = (minV > maxV - 16 ? minV : maxV - 16) / 10;
            for (int i = 0; i < LINE_COUNT; i++)
            {
                for (int j = 0; j < LINE_COUNT; j++)
                {
                    if (CardArray[i][j] is NumberCard)
                    {
                        NumberCard numberCard = CardArray[i][j] as NumberCard;
                        // Each term is 2 to the power (mValue - 10 * unit), cast to int, so cards
                        // more than ten steps below the unit contribute 0. Example: at unit 2 a
                        // card with mValue 30 adds 1024 and one with mValue 20 adds 1.
                        value += (int)CalculateValueByUnit(numberCard.mValue, valueUnit);
                    }
                }
            }

            string unitString = null;
            // Adding to a null string in C# acts as adding to an empty one, so unit 0 gives no
            // suffix.
            if (valueUnit < units.Length)
            {
                unitString += units[valueUnit];
            }
            else
            {
                // Past the end of the table the last suffix is repeated once for every 11 steps
                // and the remainder is added after it. Example: valueUnit 25 gives "DD" plus
                // units[3], so "DDG".
                int counter = valueUnit / (units.Length - 1);
                for (int i = 0; i < counter; i++)
                {
                    unitString += units[units.Length - 1];
                }
                int rest = valueUnit % (units.Length - 1);
                unitString += units[rest];
            }

            allNumberSum_EINumber = value.ToString() + unitString;
            // Keeps the scaled sum and its unit index in raw form next to the display string.
            superSum = new SuperNumber { value = value, unit = valueUnit };
        }

        private float CalculateValueByUnit(int value, int valueUnit)
        {
            // Treats the card value as an exponent of 2 and each unit as a factor of 2 to the
            // power 10.
            return Mathf.Pow(2, value - valueUnit * 10);
        }

        public static Vector2Int[] GetSOrderPositions(int corner)
        {
            // Returns null above 3, while a negative corner still produces the corner 0 path.
            if (corner > 3)
            {
                return null;
            }

            Vector2Int[] poses = new Vector2Int[LINE_COUNT * LINE_COUNT];
            bool isBottom = corner >= 2; //是不是在下边行
            bool isReverse = (corner == 1 || corner == 3); //marix中的数据是不是倒序，行优先在右边逆序
            int j = 0;
            for (int i = 0; i < LINE_COUNT; i++)
            {
                // Corners 2 and 3 start on row 3 and walk upward; corners 0 and 1 start on row 0.
                int x = isBottom ? 3 - i : i;
                for (int k = 0; k < LINE_COUNT; k++)
                {
                    // The column direction flips on every row to form a snake. Corner 0 gives
                    // (0,0)…(0,3), then (1,3)…(1,0); corner 1 starts at (0,3).
                    int y = (isReverse == (i % 2 != 0)) ? k : 3 - k;
                    poses[j] = new Vector2Int(x, y);
                    j++;
                }
            }
            return poses;
        }

        /// <summary>
        /// 根据位置获取所在的角落索引
        /// </summary>
        /// <returns></returns>
        public static int GetPositionCorner(float i, float j)
        {
            // i is a row and j is a column, each split at 2: 0 is top-left, 1 top-right, 2
            // bottom-left and 3 bottom-right, matching GetSOrderPositions.
            int corner = 0;
            if (i < 2)
            {
                corner = j < 2 ? 0 : 1;
            }
            else
            {
                corner = j < 2 ? 2 : 3;
            }
            return corner;
        }

        #endregion 获取信息

        /// <summary>
        /// 卡片合成效果
        /// </summary>
        /// <param name="card"></param>
        /// <param name="delay">销毁延时</param>
        public async void RemoveCard(MergableCard card, float delay = 0)
        {
            // Does nothing for a missing card or one not found on the board; otherwise it frees
            // the cell at once and destroys the card after the delay.
            if (card)
            {
                var pos = GetCardPos(card);
                if (pos != -Vector2Int.one)
                {
                    CardArray[pos.x][pos.y] = null;
                    card.showBoard.PlayMergeAnimation();
                    await new WaitForSeconds(delay);
                    DeleteCard(card);
                }
            }
        }
    }
}
