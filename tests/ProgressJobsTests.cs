/*
 * These tests check progression: experience and levels, effect cards, the handbook, the rank
 * boards, the comment feed, satisfaction and the daily ticket. Moves are usually sent as arrow
 * commands. MoveUntil cycles the four directions until a condition holds, OnBoard gathers cards of
 * one type from the grid, and SetBoard replaces the grid. Each test fixes a seed so the random
 * cards and rates come out the same on every run. The daily-ticket tests call ServerAnswered,
 * which pumps frames until jSZ's time request finishes. They therefore need the time server to
 * answer within 20 seconds.
 */
using System;
using System.Linq;
using EvlaLio.Games.YI2048;
using EvlaLio.SubGames.Sub2048;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs G11-G17: experience and level up, effect cards, handbook, rank, comments, satisfaction, daily ticket.</summary>
    public class ProgressJobsTests
    {
        /// <summary>
        /// MoveUntil steps through these in this order, using the move count modulo 4.
        /// </summary>
        static readonly string[] Keys = { "left", "up", "right", "down" };

        // Moves round the four directions until done() holds; fails after max moves.
        static void MoveUntil(Play play, Func<bool> done, int max = 60)
        {
            // The condition is checked before each move, so if it already holds no move is made.
            for (int n = 0; !done(); n++)
            {
                // The count is checked before the move, so at most max moves are sent. With max 4
                // the moves are left, up, right and down, and the test fails if the condition is
                // still false after them.
                Assert.True(n < max, "not reached after " + max + " moves");
                play.Do(Keys[n % 4]);
            }
        }

        /// <summary>
        /// The grid rows are flattened and filtered by type; OfType also drops empty cells that are
        /// null.
        /// </summary>
        static T[] OnBoard<T>(GameManager m) where T : MergableCard =>
            m.gameController.CardArray.SelectMany(r => r).OfType<T>().ToArray();

        /// <summary>
        /// Rows are given top to bottom as ints, with negative values for the effect cards used in
        /// the tests. The remap runs first, then the number summation is refreshed for the new
        /// grid.
        /// </summary>
        static void SetBoard(GameManager m, params int[][] rows)
        {
            m.gameController.RemapByConvertedCardArray(rows);
            m.gameController.RefreshAllNumberSummation();
        }

        // Runs frames until the panel's request for the server's time has its answer.
        static void ServerAnswered(Play play)
        {
            // The limit is wall-clock time, not frame time, because the answer comes over the
            // network.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (play.Manager.jSZ.isLoading)
            {
                Assert.True(clock.Elapsed.TotalSeconds < 20, "no answer from the time server");
                // A short real sleep between frames gives the request time to finish; each frame
                // advances the game by 1/60 s.
                System.Threading.Thread.Sleep(5);
                play.Session.Run(1f / 60f);
            }
            play.Session.Run(1f / 60f); // the answer lands after the frame's Update; the next frame shows it
        }

        // ---- G11 ----
        [Fact]
        public void LevelUp_ExpFillsPigThenLevelsUp_PanelVideoCloseGivesCrowsAndSavedTicket()
        {
            using var play = Play.Started(seed: 4); // its next rate (A) grants other crows than the finished one (B)
            var m = play.Manager;
            var exp = m.levelUpSystem;
            var panel = m.GetComponentInChildren<LevelUpPanel>(true);
            // The key is pressed directly rather than through a command, and 0.1 s is run so the
            // exp jump text and slider update can be read.
            Input.PressKey(KeyCode.LeftArrow);
            play.Session.Run(0.1f);
            Assert.Equal("+1", exp.jumpTextGrid.GetComponentInChildren<JumpText>().text.text);
            Assert.Equal(1f, exp.slider.value);
            // After one move the exp slider shows 1 against a maximum of 10.
            Assert.Equal("10", exp.text_maxValue.text);

            MoveUntil(play, () => OnBoard<PigThreeCard>(m).Length > 0); // the exp is full: the pig comes
            int crows = exp.data.crowCount;
            Assert.NotEqual(exp.currentRate.crowCount, crows); // the finished rate's crows, not the next rate's
            // The level-up panel is not shown while only the pig is on the board.
            Assert.False(panel.gameObject.activeSelf);

            // Three pigs met by different employees: the level rises, low cards go, stars, turn and handbook follow.
            MoveUntil(play, () => m.level == 2);
            // After the level up no number card of value 2 or less is left.
            Assert.All(m.gameController.GetAllNumberCards(), c => Assert.True(c.mValue > 2));
            // The market value text equals the sum of the number fields of the cards left.
            Assert.Equal(m.gameController.GetAllNumberCards().Sum(c => c.number).ToString(), m.text_marketValue.text);
            Assert.Equal("天使轮", m.text_trunName.text);
            Assert.Equal("Z轮", m.GetTurnNameByTurnIndex(m.turnNamesArray.Length + 25)); // past the names, letters: the 26th is Z
            // One of two stars is lit: the first shows its high image and the second its gray one.
            Assert.Equal((1, 2), (m.starGrid.starCount, m.starGrid.maxStarCount));
            Assert.True(m.starGrid.stars[0].high.activeSelf && m.starGrid.stars[1].gray.activeSelf);
            Assert.Equal(2, m.handBookPanel.handBookCells[0].cardValue);

            // The investor's panel: the first card let go, 种子轮 -> 天使轮, the crows to come.
            Assert.True(panel.gameObject.activeSelf);
            Assert.Contains(exp.currentRate.rateName, panel.text_Inverstor.text);
            Assert.Contains("蜜蜂", panel.text_Inverstor.text);
            Assert.Equal(("种子轮", "天使轮"), (panel.text_turn_last.text, panel.text_turn_current.text));
            // The plain reward shows the crow count saved before the rate moved on, and the video
            // reward shows three more.
            Assert.Equal(crows + "天", panel.text_normal.text);
            Assert.Equal(crows + 3 + "天", panel.text_plus.text);
            var shine = panel.GetComponentInChildren<SimpleRotate>().transform;
            var angle = shine.localEulerAngles.z;
            play.Do("wait 1");
            // DeltaAngle measures the turn across the 0/360 wrap, so the shine turned 30 degrees
            // in one second.
            Assert.Equal(30f, Mathf.DeltaAngle(angle, shine.localEulerAngles.z), 1); // SimpleRotate (G24)
            // The video button closes the panel, adds the three extra crows and gives one free
            // ticket, which is saved under JSZPanel.key.
            play.Do("click btn_levelup_video");
            play.Do("wait 0.5");
            Assert.Equal(0, exp.jumpTextGrid.childCount); // each jump text goes when it lands
            Assert.False(panel.gameObject.activeSelf);
            Assert.Equal(crows + 3, exp.data.crowCount);
            Assert.Equal(1, m.jSZ.data.freeCount);
            Assert.Contains("\"freeCount\":1", PlayerPrefs.GetString(JSZPanel.key));
            MoveUntil(play, () => OnBoard<CrowCard>(m).Length > 0, 4); // then the crows come
        }

        // ---- G12 ----
        [Fact]
        public void EffectCards_DoubleAndCrowDoubleTheirCard_PigTakesEachValueOnce()
        {
            using var play = Play.Started(seed: 3);
            var m = play.Manager;
            m.cardManager.countPig = 1; // a pig of a running event, not its last
            // The rows pair a number with an effect card: 1 with -1, 3 with -2, 2 with the pig
            // (-3), then the pig before a 2.
            SetBoard(m, new[] { 1, -1, 0, 0 }, new[] { 3, -2, 0, 0 }, new[] { 2, -3, 0, 0 }, new[] { -3, 2, 0, 0 });
            play.Do("left");
            var b = m.gameController.CardArray;
            Assert.Equal(2, ((NumberCard)b[0][0]).mValue);
            Assert.Equal(4, ((NumberCard)b[1][0]).mValue);
            Assert.Equal(2, ((NumberCard)b[2][0]).mValue);
            // Only the merge on the third row reaches the pig, so 2 is the only value it recorded.
            Assert.Equal(new[] { 2 }, PigThreeCard.mergedValues);
            Assert.IsType<PigThreeCard>(b[3][0]); // a value already reported does not meet the pig again
            Assert.Equal(2, ((NumberCard)b[3][1]).mValue);
            Assert.Single(OnBoard<PigThreeCard>(m));
            // The pig from the third row is gone, yet the level stays 1 because countPig marks
            // this pig as not the event's last.
            Assert.Equal(1, m.level);
        }

        [Fact]
        public void PigEvent_StaysNineDays_LeavesOnTheTenthWithTheFailureComment()
        {
            using var play = Play.Started(seed: 3);
            var m = play.Manager;
            var cards = m.cardManager;
            // The grid holds a pig in the top left corner and a 1 in the bottom right one.
            SetBoard(m, new[] { -3, 0, 0, 0 }, new int[4], new int[4], new[] { 0, 0, 0, 1 });
            cards.isPig = true;
            cards.countPig = 1;
            cards.data.PigMergedValues = new System.Collections.Generic.List<int>();
            // The event started nine days ago, so the next move is still within it and the one
            // after is the tenth day.
            cards.startPigDay = m.operationCount - 9;
            play.Do("left");
            Assert.Single(OnBoard<PigThreeCard>(m));
            play.Do("right");
            Assert.Empty(OnBoard<PigThreeCard>(m));
            Assert.False(cards.isPig);
            // The pig leaves without being met, so the level does not rise.
            Assert.Equal(1, m.level);
            var feed = m.commentManager;
            // The failure comment may be showing already or still waiting, so both the queue and
            // the current comment are searched; the current one can be null.
            Assert.Contains(feed.commentQueue.Append(feed.currentComment), c => c != null && c.content.Contains("拂袖而去"));
        }

        // Cards the board only makes on request: the YI2048 LevelUpCard raises the level, investor and money cards leave.
        [Fact]
        public void GeneratedCards_LevelUpCardRaisesLevel_InvestorAndMoneyLeave()
        {
            using var play = Play.Started(seed: 3);
            var m = play.Manager;
            // Three cards are made from their ids directly; none is placed in a way the test can
            // find afterwards.
            var made = new[] { -6, -4, -5 }.Select(i => m.gameController.GenerateCard_Inlist(i)).ToArray();
            play.Do("wait 1");
            // Within one second the level is 2, no effect card is left, and the turn name has
            // moved to the next round.
            Assert.Equal(2, m.level);
            Assert.All(made, c => Assert.True(c == null));
            Assert.Empty(OnBoard<EffectCard>(m));
            Assert.Equal("天使轮", m.text_trunName.text);
        }

        // ---- G13 ----
        [Fact]
        public void HandBook_ShowsUnlockedAndLockedCells_PagesAndUnlocksTheNextCard()
        {
            using var play = Play.Started(seed: 3);
            var book = play.Manager.handBookPanel;
            play.Do("click btn_handbook");
            // The handbook starts with ten cells; only cell 0 is unlocked, and a locked cell shows
            // placeholders for its name and level.
            Assert.Equal(10, book.handBookCells.Count);
            Assert.Equal(("蜜蜂", "p1"), (book.handBookCells[0].text_name.text, book.handBookCells[0].text_level.text));
            Assert.Equal(("???", "??"), (book.handBookCells[1].text_name.text, book.handBookCells[1].text_level.text));
            play.Do("click btn_handbook_next");
            play.Do("click btn_handbook_next");
            // Each page step moves the cell grid by one cellSpace to the left, and the back button
            // moves it one to the right.
            Assert.Equal(-2 * book.cellSpace, book.cellGrid.anchoredPosition.x);
            play.Do("click btn_handbook_pre");
            Assert.Equal(-book.cellSpace, book.cellGrid.anchoredPosition.x);
            play.Do("click btn_handbook_close");

            MoveUntil(play, () => play.Manager.gameData.unLockValue == 2);
            // The unlock reaches the handbook cell after a short delay, so half a second is waited
            // before reading it.
            play.Do("wait 0.5");
            Assert.True(book.handBookCells[1].isUnlocked);
            Assert.Equal("小鸡", book.handBookCells[1].text_name.text);
        }

        // Unlocking the last cell adds a locked one after it.
        [Fact]
        public void HandBook_UnlockingTheLastCellAddsALockedNext()
        {
            using var play = Play.Started(seed: 3);
            var book = play.Manager.handBookPanel;
            book.SetUnlockValue(10);
            play.Do("wait 0.5");
            // Cell i holds card value i + 1. Unlocking 10 unlocks cell 9 and adds cell 10, value
            // 11, locked, for 11 cells in all.
            Assert.Equal(11, book.handBookCells.Count);
            Assert.True(book.handBookCells[9].isUnlocked);
            Assert.Equal((11, false), (book.handBookCells[10].cardValue, book.handBookCells[10].isUnlocked));

            // After a rebuild above MinCardCount, the next unlock still has its cell and a locked one after it.
            book.SetUnlockValueWithoutNotify(12);
            // The count is set to 12 without the unlock steps, then 13 is unlocked. Cell 12 (value
            // 13) is unlocked and cell 13 (value 14) is added locked, for 14 cells.
            book.SetUnlockValue(13);
            play.Do("wait 0.5");
            Assert.Equal(14, book.handBookCells.Count);
            Assert.True(book.handBookCells[12].isUnlocked);
            Assert.Equal((14, false), (book.handBookCells[13].cardValue, book.handBookCells[13].isUnlocked));
        }

        // ---- G14 ----
        [Fact]
        public void Rank_ProvinceBoardWithPlayerRow_ChinaUnlocked_LibrariesLocked()
        {
            using var play = Play.Started(seed: 4); // 福建省福州市: the boards' names differ
            var m = play.Manager;
            var name = m.gameData.companyName;
            play.Do("click btn_rank");
            var pages = m.rank.pageController;
            var page = pages.currentPage.GetComponent<RankPanel>();
            // The first board is titled with the company's province string.
            Assert.Equal(name.string_pv + "市值排行榜", page.text_Title.text);
            Assert.Equal(name.string_ct + name.mName + "有限公司", m.text_companyFullNames[0].text);
            // While the player is outside the list, their row shows "99+. " before the full
            // company name.
            Assert.Equal("99+. " + m.text_companyFullNames[0].text, page.player_outRank.text_Name.text);
            Assert.True(page.player_inRank.gameObject.activeSelf);
            play.Do("click btn_rank_next");
            Assert.Equal("中国市值排行榜", pages.currentPage.GetComponent<RankPanel>().text_Title.text);
            // The third board is still locked, so the next button is not interactable and the host
            // prints this line instead of running the click.
            Assert.Equal("btn_rank_next is not interactable now\n", play.Do("click btn_rank_next"));
            Assert.Equal(new[] { true, true, false, false, false }, m.rank.ranks.Select(r => r.isInitialized));

            // Past the China board's threshold in play: the player row moves up, the board above opens, the top bar follows.
            m.gameData.unLockValue = 14;
            SetBoard(m, new[] { 0, 0, 0, 14 }, new int[4], new int[4], new int[4]);
            play.Do("left");
            Assert.Equal(1, m.rank.currentRankLevel);
            // Only the board the player now sits on uses the player cell.
            Assert.Equal(new[] { false, true, false }, m.rank.ranks.Take(3).Select(r => r.usePlayerCell));
            Assert.Equal(new[] { true, true, true, false, false }, m.rank.ranks.Select(r => r.isInitialized));
            // The company name now starts with the province string instead of the city string.
            Assert.Equal(name.string_pv + name.mName + "有限公司", m.text_companyFullNames[0].text);
        }

        // Past the last threshold: every board opens, the player is on the last one, named from it.
        [Fact]
        public void Rank_PastEveryThreshold_UsesTheLastBoard()
        {
            var exceptions = new System.Collections.Generic.List<string>();
            // Only exceptions are collected, so the test fails if reaching the last board logs any
            // exception.
            Application.LogCallback keep = (s, _, type) => { if (type == LogType.Exception) exceptions.Add(s); };
            Application.logMessageReceived += keep;
            using var play = Play.Started(seed: 3);
            var m = play.Manager;
            m.levelUpSystem.data.rateIndex = 0; // keeps the pig away
            m.gameData.unLockValue = 37; // a value the handbook has already shown
            SetBoard(m, new[] { 0, 0, 0, 37 }, new int[4], new int[4], new int[4]);
            play.Do("left");
            Application.logMessageReceived -= keep;
            Assert.Empty(exceptions);
            // Rank level 4 is the last of the five boards, which all open.
            Assert.Equal(4, m.rank.currentRankLevel);
            Assert.All(m.rank.ranks, r => Assert.True(r.isInitialized));
            Assert.Equal("地球" + m.gameData.companyName.mName + "有限公司", m.companyFullName);
            play.Do("click btn_rank");
            var page = m.rank.pageController.currentPage.GetComponent<RankPanel>();
            Assert.Equal("太阳系市值排行榜", page.text_Title.text);
            Assert.True(page.usePlayerCell && page.player_inRank.gameObject.activeSelf);
        }

        // ---- G15 ----
        [Fact]
        public void Comments_UnlockCommentFilledTypedInWithTheNewcomersAvatar()
        {
            using var play = Play.Started(seed: 3);
            var m = play.Manager;
            var feed = m.commentManager;
            MoveUntil(play, () => m.gameData.unLockValue == 2);
            // At 0.1 s the comment is still being typed; by 2 s it is complete, so the early text
            // must be a shorter start of the full one.
            play.Do("wait 0.1");
            string typing = feed.text_content.text;
            play.Do("wait 2");
            string full = feed.text_content.text;
            Assert.Contains("小鸡", full);
            // No bracket is left, so every placeholder in the comment template was filled.
            Assert.DoesNotContain("[", full);
            Assert.True(typing.Length < full.Length && full.StartsWith(typing), typing + " / " + full);
            // The reporter avatar is the outline icon of custom card data 1, the newly unlocked
            // card.
            Assert.Same(m.cardManager.customCardDatas[1].icon_outline, feed.img_reporter.sprite);
        }

        // The queue shows higher priorities first, a priority above 3 cuts in, and a showing 5 turns lower ones away.
        [Fact]
        public void Comments_PriorityQueue()
        {
            using var play = Play.Started(seed: 3);
            var feed = play.Manager.commentManager;
            Assert.Null(feed.currentComment);
            // The placeholder in brackets has no entry in the empty dictionary. It is removed from
            // the text, and the default reporter sprite is used.
            feed.ShowComment(new CommentDataReceive { content = "甲[未知]" }, new System.Collections.Generic.Dictionary<string, string>());
            play.Do("wait 2");
            Assert.Equal("甲", feed.text_content.text);
            Assert.Same(feed.sprite_qier, feed.img_reporter.sprite);
            feed.ShowComment("乙", 1);
            feed.ShowComment("丙", 3);
            play.Do("wait 2");
            // Comments of priority 1 and 3 wait behind the one showing, which stays on screen.
            Assert.Equal("甲", feed.text_content.text);
            play.Do("wait 9");
            // After the current comment ends, priority 3 is shown before priority 1, though
            // priority 1 was queued first.
            Assert.Equal("丙", feed.text_content.text);
            feed.ShowComment("丁", 5);
            play.Do("wait 1");
            // Priority 5 is above 3, so it replaces the current comment within a second.
            Assert.Equal("丁", feed.text_content.text);
            feed.ShowComment("戊", 4);
            // Priority 4 arriving while a 5 is showing is dropped, not queued, while the earlier
            // priority 1 comment stays queued.
            Assert.DoesNotContain(feed.commentQueue, c => c.content == "戊");
            Assert.Contains(feed.commentQueue, c => c.content == "乙");
        }

        // ---- G16 ----
        [Fact]
        public void Satisfaction_MeterColourEmojiAndPercentFollowTheValue()
        {
            using var play = Play.Started(seed: 3);
            var m = play.Manager;
            // Each check reads the value, the slider, the percent text, the fill colour and the
            // emoji sprite together.
            void Shows(int value, Color fill, int emoji)
            {
                Assert.Equal(value, m.satisfaction);
                Assert.Equal(value, m.satisfaction_Slider.value);
                Assert.Equal(value + "%", m.text_satisfactionValue.text);
                Assert.Equal(fill, m.satisfaction_SliderFill.color);
                Assert.Same(m.satisfactionEmoji_Sprites[emoji], m.satisfactionEmoji_Icon.sprite);
            }
            Shows(50, m.stf_green, 2);
            play.Do("left");
            play.Do("click btn_undo");
            // After a move and an undo, satisfaction reads 40, with the yellow fill and emoji 1.
            Shows(40, m.stf_yellow, 1);
            play.Do("click btn_cut");
            var card = m.gameController.GetRandomNumberCard();
            var at = m.gameController.GetCardPos(card);
            // The cut tool is used on a random card. Its grid position is sent as a tap with 1
            // added to each coordinate, as the host's tap command takes them.
            play.Do("tap " + (at.x + 1) + "," + (at.y + 1));
            Shows(10, m.stf_red, 0);
            play.Do("click btn_holiday");
            play.Do("wait 1");
            // A holiday sets satisfaction to 100, with the green fill and emoji 4.
            Shows(100, m.stf_green, 4);
        }

        // ---- G17 ----
        [Fact]
        public void DailyTicket_ClaimOnceAday_SavedAndPaysAHoliday()
        {
            using var play = Play.Started(seed: 3);
            var m = play.Manager;
            var jsz = m.jSZ;
            play.Do("click btn_jsz");
            // Opening the panel asks the server for the time, and the claim button works only
            // after that answer.
            ServerAnswered(play);
            play.Do("click btn_jsz_get");
            ServerAnswered(play);
            Assert.Equal(1, jsz.data.freeCount);
            Assert.Contains("\"freeCount\":1,\"hasGetted\":true", PlayerPrefs.GetString(JSZPanel.key));
            // Once claimed the button is not interactable, so the host refuses a second click.
            Assert.Equal("btn_jsz_get is not interactable now\n", play.Do("click btn_jsz_get"));
            jsz.GetFreeCount(); // the server's time is asked again at claim: still the same day
            ServerAnswered(play);
            Assert.Equal(1, jsz.data.freeCount);

            int day = m.operationCount;
            play.Do("click btn_jsz_holiday");
            Assert.False(jsz.gameObject.activeSelf);
            Assert.Equal(100, m.satisfaction);
            // A holiday uses up the ticket. It closes the panel, sets satisfaction to 100, moves
            // the day on by one and saves freeCount 0.
            Assert.Equal(day + 1, m.operationCount);
            Assert.Contains("\"freeCount\":0", PlayerPrefs.GetString(JSZPanel.key));

            // The server's time reads as the clock's where the local offset is not 1970's (+07:30 then, +08:00 now).
            var zone = Environment.GetEnvironmentVariable("TZ");
            try
            {
                Environment.SetEnvironmentVariable("TZ", "Asia/Singapore");
                // TimeZoneInfo caches the local zone, so the cache is cleared after changing TZ
                // and again after restoring it.
                TimeZoneInfo.ClearCachedData();
                jsz.GetTime();
                ServerAnswered(play);
                // The parsed server time must be within the last minute of the local clock under
                // that zone.
                Assert.InRange(jsz.now, DateTime.Now.AddMinutes(-1), DateTime.Now);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        // A claim made before the last reset at 05:00 allows a new one; a ticket pays a rebuild too.
        [Fact]
        public void DailyTicket_ClaimAgainAfterTheReset_PaysARebuild()
        {
            using var play = Play.Started(seed: 3);
            var m = play.Manager;
            var jsz = m.jSZ;
            // The last claim is dated 04:00 yesterday, which is before the latest 05:00 reset at
            // any hour. After 05:00 the last reset is today's, and before 05:00 it is yesterday's
            // 05:00, still later than 04:00.
            jsz.data = new JSZData { freeCount = 0, hasGetted = true, lastRewardTime = DateTime.Now.AddDays(-1).Date.AddHours(4) };
            play.Do("click btn_jsz");
            ServerAnswered(play);
            Assert.True(jsz.canGetFreeCount);
            play.Do("click btn_jsz_get");
            ServerAnswered(play);
            Assert.Equal(1, jsz.data.freeCount);

            int day = m.operationCount;
            play.Do("click btn_jsz_rebuild");
            // Two seconds are waited so the rebuild has finished before the board and ticket count
            // are read.
            play.Do("wait 2");
            Assert.Equal(0, jsz.data.freeCount);
            Assert.Equal(day + 1, m.operationCount);
            Assert.Contains(m.gameController.CardArray[0], c => c != null); // the board is sorted toward a corner
        }
    }
}
