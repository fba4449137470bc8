/*
 * Picks the card that spawns next on the 2048 board. It lays two special events over a weighted
 * random choice between NCard and RCard. Each draw without a pig event feeds experience to the
 * level-up system, and when that system reports a spawn a pig event starts. The pig event's state
 * lives in the shared CardManagerData: isPig, countPig and startPigDay. While the event runs, a
 * pig is reissued when none is on the board, and a timeout removes every pig. OnPigFinished arms a
 * crow event that reissues crows the same way. The comment helpers fill placeholder maps and pass
 * the text to CommentManager.
 */
using System.Collections.Generic;
using UnityEngine;
using EvlaLio.SubGames.Sub2048;

namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// YI2048小游户卡片生成器
    /// </summary>
    public class CardManager : CardSpawner
    {
        /// <summary>
        /// 大佬卡片数据
        /// </summary>
        public List<BigBossCardData> customCardDatas;
        /// <summary>
        /// Lazily resolves the GameManager. If the static instance is unset, it finds one in the
        /// scene and calls SingletonInit, then caches that instance. This needs a GameManager in
        /// the scene. The new modifier hides the base class's member of the same name.
        /// </summary>
        private GameManager _manager;
        public new GameManager manager
        {
            get
            {
                if (!GameManager.instance)
                {
                    FindObjectOfType<GameManager>().SingletonInit();
                }
                if (!_manager)
                {
                    _manager = GameManager.instance;
                }
                return _manager;
            }
            set => _manager = value;
        }
        public LevelUpSystem levelUpSystem => manager.levelUpSystem;
        public GameController2048 manager2048 => manager.gameController;
        public CommentManager commentManager => manager.commentManager;
        /// <summary>
        /// 基础数值卡片
        /// </summary>
        public MergableCard NCard { get => basicNumberCard; set => basicNumberCard = value; }
        /// <summary>
        /// 鸭妈妈卡片
        /// </summary>
        public MergableCard RCard;
        /// <summary>
        /// 泣鸮卡片
        /// </summary>
        public MergableCard crowCard;
        /// <summary>
        /// 野猪猡卡片
        /// </summary>
        public MergableCard pigCard;
        /// <summary>
        /// Backing store for the event properties. Each of them reads or writes this object
        /// directly, so it must be assigned before GetNextCard or any comment helper runs.
        /// </summary>
        public CardManagerData data;
        /// <summary>
        /// 泣鸮正在出现?
        /// </summary>
        public bool isCrow { get => data.isCrow; set => data.isCrow = value; }
        /// <summary>
        /// 野猪猡正在出现?
        /// </summary>
        public bool isPig { get => data.isPig; set => data.isPig = value; }
        /// <summary>
        /// 泣鸮次数
        /// </summary>
        public int countCrow { get => data.countCrow; set => data.countCrow = value; }
        /// <summary>
        /// 野猪猡次数
        /// </summary>
        public int countPig { get => data.countPig; set => data.countPig = value; }
        /// <summary>
        /// 泣鸮的总次数
        /// </summary>
        public int maxCrowCount => manager.levelUpSystem.data.crowCount;
        /// <summary>
        /// 野猪猡的总次数
        /// </summary>
        public int maxPigCount => 3;
        /// <summary>
        /// 野猪猡的最大天数
        /// </summary>
        public int maxPigDay { get => data.maxPigDay; set => data.maxPigDay = value; }
        /// <summary>
        /// 野猪猡的开始天数
        /// </summary>
        public int startPigDay { get => data.startPigDay; set => data.startPigDay = value; }
        /// <summary>
        /// 野猪猡剩余天数
        /// </summary>
        public int leftDay => 10 - (manager.operationCount - startPigDay);
        /// <summary>
        /// 场上存在泣鸮卡片
        /// </summary>
        public bool hasCrow
        {
            // Scans every cell of the jagged CardArray and stops at the first CrowCard. Null cells
            // fail the is test and are skipped.
            get
            {
                foreach (MergableCard[] cardArray in manager2048.CardArray)
                {
                    foreach (MergableCard card in cardArray)
                    {
                        if (card is CrowCard)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// 场上存在野猪猡卡片
        /// </summary>
        public bool hasPig
        {
            // Same full-board scan as hasCrow, but it matches PigThreeCard.
            get
            {
                foreach (MergableCard[] cardArray in manager2048.CardArray)
                {
                    foreach (MergableCard card in cardArray)
                    {
                        if (card is PigThreeCard)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// 所有类型卡片的权重组
        /// </summary>
        public List<float> cardWeights = new List<float>() { 90f, 10f, 1f };
        /// <summary>
        /// 追加采样次数
        /// </summary>
        public int extraSampleCount = 20;
        void Start()
        {
        }

        /// <summary>
        /// YI2048版本特殊的获得下一卡片规则
        /// </summary>
        /// <returns></returns>
        public override MergableCard GetNextCard()
        {
            // Only while no pig event is active does a draw feed experience to the level-up
            // system. The whole step is skipped when levelUpSystem is missing.
            if (!isPig)
            {
                //满足条件生成野猪猡卡片
                if (levelUpSystem)
                {
                    var exp = 1;
                    //若最大值大于玩家等级5级, 提速
                    var maxValue = manager.maxValue;
                    var level = manager2048.level;
                    // Experience starts at 1 and grows by how far maxValue exceeds level + 5. For
                    // example, level 3 and maxValue 10 give 1 + 10 - 8 = 3.
                    if (maxValue > level + 5)
                    {
                        exp = exp + maxValue - (level + 5);
                    }
                    // A true result from AddExp starts the pig event on this same draw, and the
                    // draw returns a pig.
                    var canSpawn = levelUpSystem.AddExp(exp);
                    if (canSpawn)
                    {
                        // Starting the event counts this first pig as 1. It records the current
                        // operation for leftDay and replaces the static merge list that all
                        // PigThreeCard instances share.
                        isPig = true;
                        countPig = 1;
                        startPigDay = manager.operationCount;
                        PigThreeCard.mergedValues = new List<int>();
                        // The comment is built after the list reset, so its order placeholder is
                        // empty on this first show.
                        ShowComment_SSRing();
                        return pigCard;
                    }
                }

            }
            // Runs on the draws after the event has started. Each of them queues another SSR
            // comment before the checks below.
            if (isPig)
            {
                ShowComment_SSRing();
                // With no pig on the board, another pig is issued, up to maxPigCount in total.
                // With 3, the count goes 1 at the start, then 2, then 3. At 3 the flags are
                // cleared while that third pig is still returned.
                if (!hasPig)//场上不存在野猪猡卡片
                {
                    countPig++;
                    if (countPig >= maxPigCount)
                    {
                        isPig = false;
                        countPig = 0;
                    }
                    return pigCard;
                }
                // leftDay is 10 minus the operations since startPigDay. For example, startPigDay
                // 40 and operationCount 50 give 0, so the event times out here. This check runs
                // only while a pig is on the board.
                if (leftDay <= 0)
                {
                    isPig = false;
                    countPig = 0;
                    //清除野猪猡
                    foreach (MergableCard[] cardArray in manager2048.CardArray)
                    {
                        foreach (MergableCard card in cardArray)
                        {
                            if (card is PigThreeCard)
                            {
                                // Each pig is removed with zero delay.
                                manager2048.RemoveCard(card, 0f);
                            }
                        }
                    }
                    // The failure comment is queued before mergedValues is cleared, so it can
                    // still list the merged values.
                    ShowComment_SSRFailure();
                    PigThreeCard.mergedValues.Clear();
                }
            }
            // Crow issuing mirrors the pig logic but has no time limit. It starts only after
            // OnPigFinished sets isCrow. With maxCrowCount 2 and countCrow at 0, the first crow
            // makes the count 1 and the second makes it 2, which clears the flags.
            if (isCrow)
            {
                if (!hasCrow)
                {
                    countCrow++;
                    if (countCrow >= maxCrowCount)
                    {
                        isCrow = false;
                        countCrow = 0;
                    }
                    return crowCard;
                }
            }
            // Only the first two weights enter the pool, for NCard and RCard, so cardWeights needs
            // at least two entries. With 90 and 10, NCard comes up about 90% of the time.
            List<float> randomPool = new List<float>() {
                cardWeights[0], cardWeights[1]
            };
            //1.普通出牌
            int index = GetRandomIndex(randomPool);
            // Any index other than 0 falls through to RCard.
            switch (index)
            {
                //产生数字卡片
                case 0:
                    return NCard;
                //产生鸭妈妈卡片
                case 1:
                default:
                    return RCard;
            }
        }
        /// <summary>
        /// Only raises isCrow. GetNextCard's crow branch issues the crows from the next draw on.
        /// </summary>
        public void OnPigFinished()
        {
            isCrow = true;
        }
        /// <summary>
        /// 获取随机索引
        /// </summary>
        /// <param name="cardWeights">权重数组</param>
        /// <returns></returns>
        public int GetRandomIndex(List<float> cardWeights)
        {
            // Roulette selection: a uniform value in the range 0 to weightSum has each weight
            // subtracted from it until it is below the current weight. For example, weights 90 and
            // 10 with a draw of 95: 95 is not below 90, so it becomes 5, and 5 is below 10, giving
            // index 1. A draw equal to weightSum, which Unity's float Range can return, or
            // all-zero weights leave index at 0.
            var index = 0;
            //1.首先求权重的总和
            var weightSum = 0f;
            for (int i = 0; i < cardWeights.Count; i++)
            {
                weightSum += cardWeights[i];
            }

            //2.在 0 - weightSum范围内生成了一个随机权重,这里可以理解为一个索引值
            var random = Random.Range(0f, weightSum);
            //side:引入额外的随机数,影响权重采样
            for (int i = 0; i < extraSampleCount; i++)
            {
                random = Random.Range(0f, weightSum);
            }
            //3.循环遍历权重集合来取出对应的索引
            for (int i = 0; i < cardWeights.Count; i++)
            {
                if (random < cardWeights[i])
                {
                    index = i;
                    break;
                }
                else
                {
                    random -= cardWeights[i];
                }
            }
            return index;
        }
        /// <summary>
        /// SSR-大佬卡片出现
        /// </summary>
        public void ShowComment_SSRing()
        {
            // Builds an SSR comment from entries whose type4 is 0. It fills the remaining-days and
            // order placeholders and queues the comment with the pig sprite.
            CommentType type = CommentType.SSR;
            List<CommentDataReceive> comments = new List<CommentDataReceive>();
            List<CommentDataReceive> filterComments = new List<CommentDataReceive>();
            // commentsDic is filled in CommentManager.Start, so this needs that Start to have run.
            // The entries are copied into a local list, so filtering leaves the shared list as it
            // was.
            comments.AddRange(commentManager.commentsDic[type]);
            if (comments.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            foreach (var item in comments)
            {
                if (item.type4 == 0)
                {
                    filterComments.Add(item);
                }
            }
            CommentDataReceive commentData = new CommentDataReceive();
            for (int i = 0; i < comments.Count; i++)
            {
                commentData = filterComments.GetRandomItem();
            }

            Dictionary<string, string> pair = new Dictionary<string, string>();
            // Keys keep their brackets because Replace matches whole bracketed tokens, brackets
            // included.
            pair.Update<string, string>("[剩余天数]", leftDay.ToString());
            string sort = "";
            foreach (var cardValue in PigThreeCard.mergedValues)
            {
                // Each merged value v picks item v - 1 of customCardDatas through GetCiycleItem.
                // For example, merged values 2 and 5 give the names of items 1 and 4, each wrapped
                // in brackets.
                sort = sort + "[" + customCardDatas.GetCiycleItem(cardValue - 1).cardName + "]";
            }
            pair.Update<string, string>("[队列排序]", sort);
            Sprite icon = commentManager.sprite_pig;
            commentManager.ShowComment(commentData, pair, icon);
        }
        /// <summary>
        /// SSR-大佬卡片失效
        /// </summary>
        public void ShowComment_SSRFailure()
        {
            // Same flow as ShowComment_SSRing, but it uses SSR entries with sign 2.
            CommentType type = CommentType.SSR;
            List<CommentDataReceive> comments = new List<CommentDataReceive>();
            comments.AddRange(commentManager.commentsDic[type]);
            if (comments.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }
            var filterComments = comments.FilterBySign(2);
            CommentDataReceive commentData = new CommentDataReceive();
            for (int i = 0; i < comments.Count; i++)
            {
                commentData = filterComments.GetRandomItem();
            }

            Dictionary<string, string> pair = new Dictionary<string, string>();
            // When called from GetNextCard's timeout, leftDay is already zero or below, and that
            // is the number shown.
            pair.Update<string, string>("[剩余天数]", leftDay.ToString());
            string ids = "";
            foreach (var cardValue in PigThreeCard.mergedValues)
            {
                // Lists merged values as P-prefixed numbers. For example, values 2 and 5 give "P2
                // P5 ".
                ids = ids + "P" + cardValue.ToString() + " ";
            }
            pair.Update<string, string>("[队列排序]", ids);
            Sprite icon = commentManager.sprite_pig;
            commentManager.ShowComment(commentData, pair, icon);
        }
        /// <summary>
        /// SR-泣鸮卡片出现
        /// </summary>
        public void ShowComment_SR()
        {
            // Picks an SR entry with sign 0, fills the remaining-count placeholder and queues it
            // with the crow sprite.
            CommentType type = CommentType.SR;
            List<CommentDataReceive> comments = new List<CommentDataReceive>();
            comments.AddRange(commentManager.commentsDic[type]);
            if (comments.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }
            CommentDataReceive commentData = new CommentDataReceive();
            for (int i = 0; i < comments.Count; i++)
            {
                commentData = comments.FilterBySign(0).GetRandomItem();
            }

            Dictionary<string, string> pair = new Dictionary<string, string>();
            // With countCrow = 1 this shows maxCrowCount remaining, the level system's cap.
            pair.Update<string, string>("[剩余次数]", (maxCrowCount - countCrow + 1).ToString());
            Sprite icon = commentManager.sprite_crow;
            commentManager.ShowComment(commentData, pair, icon);
        }
        /// <summary>
        /// SR-泣鸮卡片结束
        /// </summary>
        public void ShowComment_CrowFinish()
        {
            // Uses SR entries with sign 1 and an empty placeholder map. Replace therefore strips
            // every bracketed token from the text.
            CommentType type = CommentType.SR;
            List<CommentDataReceive> comments = new List<CommentDataReceive>();
            comments.AddRange(commentManager.commentsDic[type]);
            if (comments.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }
            CommentDataReceive commentData = new CommentDataReceive();
            for (int i = 0; i < comments.Count; i++)
            {
                commentData = comments.FilterBySign(1).GetRandomItem();
            }

            Dictionary<string, string> pair = new Dictionary<string, string>();
            Sprite icon = commentManager.sprite_crow;
            commentManager.ShowComment(commentData, pair, icon);
        }
    }
}
