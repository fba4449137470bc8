// Host: scene "game" built in code as the Unity scene file held it: objects, components, references, prefabs, event bindings.
using System.Collections.Generic;
using System.IO;
using EvlaLio.AudioStudio;
using EvlaLio.Games.YI2048;
using EvlaLio.Plugins;
using EvlaLio.Plugins.AD;
using EvlaLio.Plugins.EIPoolSystem;
using EvlaLio.Plugins.UIEngine;
using EvlaLio.Plugins.UniversalTool;
using EvlaLio.SubGames.Sub2048;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Kit;

namespace Host
{
    /// <summary>
    /// Build makes prefab templates, managers, the top bar, the board and the panels, then loads
    /// Inspector data; each helper below builds one piece and returns its main component for Build
    /// to wire.
    /// </summary>
    public static class GameScene
    {
        // Builds the scene (its roots start inactive, get the Inspector data, then wake as a loaded scene does) and returns the Canvas.
        public static GameObject Build(HostOptions o)
        {
            // Holder for templates; it is passed to ApplyData with the canvas so the templates get
            // their Inspector data too.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false); // prefab assets: templates never awake, their clones do
            // UI buttons, gestures and pointer events need an EventSystem in the scene.
            new GameObject("EventSystem", typeof(EventSystem));
            float W = Screen.width, H = Screen.height;
            var canvas = Go("Canvas", null, 0, 0, W, H, false);
            // Screen pixels: puts the canvas centre at the screen centre.
            Rt(canvas.transform).position = new Vector3(W / 2, H / 2, 0);
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920); // the layout's design size
            canvas.AddComponent<ScreenFit>();
            var gm = canvas.AddComponent<GameManager>();
            var c = canvas.transform;
            var p = prefabs.transform;

            // ---- prefabs ----
            var star = StarPrefab(p);
            var numberCard = Card<BigBossNumberCard>("NumberCard", p, "");
            numberCard.displayMode = NumberCard.DisplayMode.Custom;
            numberCard.mValue = 1; // the basic card is 2^1; the board adds level - 1
            // Order matters: the CardManager takes its RCard, crowCard and pigCard from indices 0,
            // 1 and 2, so inserting or reordering entries changes which prefab fills each role.
            var effects = new List<MergableCard>
            {
                Card<DoubleCard>("DoubleCard", p, "x2"),
                Card<CrowCard>("CrowCard", p, "泣鸮"),
                Card<PigThreeCard>("PigCard", p, "野猪猡"),
                Card<InvestorCard>("InvestorCard", p, "投资人"),
                Card<MoneyCard>("MoneyCard", p, "资金"),
                Card<EvlaLio.Games.YI2048.LevelUpCard>("LevelUpCard", p, "升级"),
            };
            // Floating-text template for the exp row; its text goes through a TextTargetTMPText
            // wrapper.
            var jump = Go("JumpText", p, 0, 0, 120, 50).AddComponent<JumpText>();
            jump.text = TextTarget("jump", jump.transform, 120, 50);
            // Cell layout inside 250x400: level text at the top, icon above centre, name and value
            // below it.
            var bookCell = Img("HandBookCell", p, 0, 0, 250, 400).gameObject.AddComponent<HandBookCell>();
            bookCell.icon = Img("book_icon", bookCell.transform, 0, 60, 200, 200);
            bookCell.text_name = Text("book_name", bookCell.transform, "", 0, -80, 240, 50);
            bookCell.text_value = Text("book_value", bookCell.transform, "", 0, -130, 240, 50);
            bookCell.text_level = Text("book_level", bookCell.transform, "", 0, 170, 240, 50);
            var rankCell = RankCellPrefab("RankCell", p);
            // Template of one ranking page, with its own Page set to hide on close; rows stack in
            // rank_cells with 10 spacing.
            var rankPage = Go("RankBoard", p, 0, 0, 900, 1300).AddComponent<RankPanel>();
            rankPage.page = rankPage.gameObject.AddComponent<Page>();
            rankPage.page.instanceHideOnClose = true;
            rankPage.text_Title = Text("rank_title", rankPage.transform, "", 0, 600, 800, 70);
            rankPage.cell_pre = rankCell;
            rankPage.view = Rt(Go("rank_view", rankPage.transform, 0, 20, 880, 1130).transform);
            rankPage.grid = Rt(Go("rank_cells", rankPage.view, 0, 0, 880, 1130).transform);
            rankPage.grid.gameObject.AddComponent<VerticalLayoutGroup>().spacing = 10;
            // A second copy of the row template, pinned at the bottom of the page with its
            // highlight shown; as a child of the page, not of rank_cells, it sits outside the
            // layout group.
            rankPage.player_outRank = Object.Instantiate(rankCell, rankPage.transform);
            rankPage.player_outRank.name = "rank_player";
            Rt(rankPage.player_outRank).anchoredPosition = new Vector2(0, -600);
            rankPage.player_outRank.bg_yellow.SetActive(true);
            // Handler template for EIAD, kept under the prefab holder; the ADManager gets a
            // separate handler component on its own object.
            var adHandlerPrefab = new GameObject("ToponHandler").AddComponent<ToponHandler>();
            adHandlerPrefab.transform.SetParent(p, false);

            // ---- managers the GameManager finds among its children ----
            Go("NameSystem", c, 0, 0, 0, 0).AddComponent<NameSystem>();
            var location = Go("LocationManager", c, 0, 0, 0, 0).AddComponent<LocationManager>();
            // The lookup URL comes from the host options.
            Go("IPLocation", location.transform, 0, 0, 0, 0).AddComponent<IPLocationUtil>().url = o.LocationUrl;
            var settings = Go("SettingManager", c, 0, 0, 0, 0).AddComponent<SettingManager>();
            // Each swipe direction is forwarded to the matching GameManager input; the board's
            // TouchPanel also feeds this controller.
            var input = Go("InputController", c, 0, 0, 0, 0).AddComponent<InputController2048>();
            input.evt_onMoveUp.AddListener(gm.Input_Up);
            input.evt_onMoveDown.AddListener(gm.Input_Down);
            input.evt_onMoveLeft.AddListener(gm.Input_Left);
            input.evt_onMoveRight.AddListener(gm.Input_Right);
            var audio = BuildAudio(c, o);
            var ads = Go("ADManager", c, 0, 0, 0, 0);
            var adManager = ads.AddComponent<ADManagerTemplate>();
            // The ADManager's handler list holds just the handler component added on its own
            // object.
            adManager.handlers = new List<ADHandler> { ads.AddComponent<ToponHandler>() };
            var eiad = Go("EIAD", c, 0, 0, 0, 0).AddComponent<EIAD>();
            eiad.pre_handlers = new List<ADHandler> { adHandlerPrefab };
            Go("CommonManager", c, 0, 0, 0, 0).AddComponent<CommonManager>().isGMBuild = true;
            Go("EIPool", c, 0, 0, 0, 0).AddComponent<EIPool>();

            // ---- top bar ----
            gm.text_companyFullNames = new List<TMP_Text> { Text("text_companyFullName", c, "", 0, 890, 1000, 70) };
            gm.text_marketValue = Text("text_marketValue", c, "", 0, 820, 600, 60);
            gm.text_calendarData = Text("text_calendarData", c, "", -300, 760, 400, 50);
            gm.text_trunName = Text("text_turnName", c, "", 200, 760, 300, 50);
            // The top bar reuses the star template for its rating row.
            gm.starGrid = StarGrid("StarGrid", c, 200, 700, star.gameObject);
            gm.satisfactionEmoji_Icon = Img("satisfaction_emoji", c, -460, 640, 70, 70);
            // Slide hands its fill image straight into the GameManager field through out; the
            // value range is 0 to 100.
            gm.satisfaction_Slider = Slide<Slider>("satisfaction_slider", c, 0, 640, 700, out gm.satisfaction_SliderFill);
            gm.satisfaction_Slider.minValue = 0;
            gm.satisfaction_Slider.maxValue = 100;
            gm.text_satisfactionValue = Text("text_satisfactionValue", c, "", 440, 640, 150, 50);
            // Each "?" button carries the key for its QuickTipsCaller and sits beside the text of
            // the same subject.
            Tip("satisfaction", c, 510, 640);
            Tip("marketValue", c, 330, 820);
            Tip("calendar", c, -80, 760);
            Tip("turn", c, 380, 760);
            // Level progress row 60 below the satisfaction row: a SettingSlider, rate and max
            // texts on either side, and a JumpTexts holder with the jump-text template.
            var exp = Go("ExpPanel", c, 0, 580, 1000, 50).AddComponent<LevelUpSystem>();
            exp.slider = Slide<SettingSlider>("exp_slider", exp.transform, 0, 0, 700, out _);
            exp.text_rate = Text("text_rate", exp.transform, "", -440, 0, 150, 50);
            exp.text_maxValue = Text("text_maxValue", exp.transform, "", 440, 0, 150, 50);
            exp.jumpTextGrid = Go("JumpTexts", exp.transform, 0, 0, 100, 50).transform;
            exp.pre_jumpText = jump;
            // Placed inside the exp row, which is centred at x 0, so local x 510 lines up with the
            // satisfaction tip.
            Tip("exp", exp.transform, 510, 0);
            gm.levelUpSystem = exp;
            // Reporter picture on the left, and a dialog to its right with the comment text
            // inside.
            var comments = Go("CommentBar", c, 0, 480, 1000, 110).AddComponent<CommentManager>();
            comments.img_reporter = Img("comment_reporter", comments.transform, -440, 0, 100, 100);
            comments.dialog = Rt(Img("comment_dialog", comments.transform, 60, 0, 860, 110));
            comments.text_content = Text("comment_text", comments.dialog, "", 0, 0, 840, 100);
            // The shadow is offset (10, -10) from the reporter and gets the reporter image as its
            // sourceImage.
            Img("comment_reporter_shadow", comments.transform, -430, -10, 100, 100).gameObject.AddComponent<ImageAutoGetSprite>().sourceImage = comments.img_reporter;

            // ---- board: GameController2048 with 16 slots, the card parent and the CardManager; swipes through TouchPanel ----
            var board = Img("Board", c, 0, -70, 960, 960).gameObject;
            var game = board.AddComponent<GameController2048>();
            board.AddComponent<TouchPanel>().inputController = input;
            game.slots = new RectTransform[16];
            // Row-major layout with a 235 step: row is i / 4 (integer division), column is i % 4.
            // Slot 0 sits at (-352.5, 352.5), slot 5 at (-117.5, 117.5), slot 15 at (352.5,
            // -352.5); 220-wide slots leave 15 between neighbours.
            for (int i = 0; i < 16; i++)
                game.slots[i] = Rt(Img("Slot " + i / 4 + "-" + i % 4, board.transform, (i % 4 - 1.5f) * 235, (1.5f - i / 4) * 235, 220, 220));
            // A full-board layer separate from the slot images.
            game.grid = Rt(Go("Grid", board.transform, 0, 0, 960, 960).transform);
            var cards = Go("CardManager", board.transform, 0, 0, 0, 0).AddComponent<CardManager>();
            cards.basicNumberCard = numberCard;
            cards.effectCards = effects;
            cards.RCard = effects[0];
            cards.crowCard = effects[1];
            cards.pigCard = effects[2];
            game.spawner = cards;
            // The lambda captures the audio manager built here rather than looking one up when it
            // plays.
            game.evt_onMerge.AddListener(() => audio.PlayEffect(1)); // the merge sound

            // ---- action buttons ----
            gm.btn_holiday = Btn("btn_holiday", c, "放假", null, -450, -680);
            gm.btn_bankruptcy = Btn("btn_bankruptcy", c, "重组", null, -270, -680);
            gm.btn_weedout = Btn("btn_weedout", c, "淘汰", null, -90, -680);
            gm.btn_cut = Btn("btn_cut", c, "开除", null, 90, -680);
            gm.btn_undo = Btn("btn_undo", c, "撤回", null, 270, -680);
            gm.btn_randomUp = Btn("btn_randomUp", c, "升职", null, 450, -680);
            // Small texts 40 below the centres of four of the buttons.
            gm.text_weedOut = Text("text_weedOut", gm.btn_weedout.transform, "", 0, -40, 150, 30);
            gm.text_cut = Text("text_cut", gm.btn_cut.transform, "", 0, -40, 150, 30);
            gm.text_undo = Text("text_undo", gm.btn_undo.transform, "", 0, -40, 150, 30);
            gm.text_randomUp = Text("text_randomUp", gm.btn_randomUp.transform, "", 0, -40, 150, 30);
            // The prompt starts active and sits between the button row at -680 and the board's
            // lower edge at -550.
            var cut = gm.btn_cut.gameObject.AddComponent<CutCardButton>();
            cut.cuttingPanel = Text("text_cutting", c, "点击一名员工将其开除", 0, -590, 900, 50).gameObject;
            gm.btn_cut.onClick.AddListener(cut.StartCut);

            // ---- panels ----
            gm.handBookPanel = HandBook(c, bookCell);
            var rank = Rank(c, rankPage);
            gm.rank = rank;
            var jsz = Jsz(c);
            gm.jSZ = jsz;
            var levelUp = LevelUp(c, star.gameObject);
            // The investor's panel opens through the board's level-up event.
            game.evt_onLevelUp.AddListener(levelUp.Show);
            var gmPanel = GMPanel(c);
            var settingPanel = Settings(c, gm, settings, gmPanel);
            gmPanel.transform.SetAsLastSibling(); // opened from the settings panel, drawn over it
            // Each entry is (name, caption, panel), and its button opens that panel; x runs -360,
            // -120, 120, 360 along y -840.
            var menu = new[] { ("btn_handbook", "图鉴", gm.handBookPanel.gameObject), ("btn_rank", "排行", rank.gameObject), ("btn_jsz", "假期券", jsz.gameObject), ("btn_setting", "设置", settingPanel) };
            for (int i = 0; i < menu.Length; i++)
            {
                var b = Btn(menu[i].Item1, c, menu[i].Item2, Open(menu[i].Item3), -360 + 240 * i, -840, 200, 110);
                // The jsz entry is found by comparing panel objects, and it gets a 30x30 badge at
                // its button's upper right.
                if (menu[i].Item3 == jsz.gameObject) jsz.go_NewsIcon = Img("jsz_news", b.transform, 80, 40, 30, 30).gameObject;
            }
            // Unlike the other panels, the new-game and tutorial panels are built active.
            gm.NewGamePanel = NewGame(c, gm);
            gm.tutorial = Tutorial(c);
            // The tips box starts inactive, 200x60 at the centre.
            var tips = Img("TipsBox", c, 0, 0, 200, 60, false).gameObject.AddComponent<SimpleTips>();
            tips.text = TextTarget("tips_text", tips.transform, 200, 60);
            foreach (var g in tips.GetComponentsInChildren<Graphic>(true)) g.raycastTarget = false; // a tip takes no presses: the "?" under it still does
            tips.gameObject.AddComponent<ClosePad>().evt_onClose.AddListener(Close(tips.gameObject)); // and any press closes it
            // TipsManager is given the box that tips show in.
            Go("TipsManager", c, 0, 0, 0, 0).AddComponent<TipsManager>().tips = tips;
            // What nothing else starts: a QuickEventTrigger runs it once the game starts (CommonManager raises OnGameStart).
            var starter = Go("GameStart", c, 0, 0, 0, 0).AddComponent<QuickEventTrigger>();
            // One SimpleEvent per action, in this order: the jsz panel's Init, the level-up
            // panel's Init, then the background music.
            foreach (var act in new UnityEngine.Events.UnityAction[] { jsz.Init, levelUp.Init, audio.GetComponent<AudioQuickPlayer>().PlayBGM })
            {
                var e = new QuickEventTrigger.SimpleEvent { type = QuickEventTrigger.TriggerType.OnGameStart, evt_onTriggered = new UnityEngine.Events.UnityEvent() };
                e.evt_onTriggered.AddListener(act);
                starter.events.Add(e);
            }

            // Loaded after every field is wired and before activation: values in scene.json
            // overwrite what the code set above, and components wake already holding them.
            ApplyData(Path.Combine(o.AssetDir, "scene.json"), canvas, prefabs);
            // Activating the canvas wakes its active children; the prefab holder is a separate
            // root and stays inactive.
            canvas.SetActive(true);
            return canvas;
        }

        /// <summary>
        /// A centred text plus a TextTargetTMPText pointing at it; the wrapper is what callers
        /// keep.
        /// </summary>
        static TextTargetTMPText TextTarget(string name, Transform parent, float w, float h)
        {
            var t = Text(name, parent, "", 0, 0, w, h);
            var target = t.gameObject.AddComponent<TextTargetTMPText>();
            target.tmpText = t;
            return target;
        }

        /// <summary>
        /// A 50x50 "?" button whose click calls CallTips on its QuickTipsCaller with the given key;
        /// nothing is returned because only the click needs wiring.
        /// </summary>
        static void Tip(string key, Transform parent, float x, float y)
        {
            var b = Btn("btn_tip_" + key, parent, "?", null, x, y, 50, 50);
            var tip = b.gameObject.AddComponent<QuickTipsCaller>();
            tip.key = key;
            b.onClick.AddListener(tip.CallTips);
        }

        /// <summary>
        /// Shared shape for every card type: a 220x220 root, a ShowBoard child whose root is its
        /// own RectTransform, one background image in color_Images, an icon 20 above centre and the
        /// caption near the bottom.
        /// </summary>
        static T Card<T>(string name, Transform parent, string label) where T : MergableCard
        {
            var card = Go(name, parent, 0, 0, 220, 220).AddComponent<T>();
            var sb = Go("ShowBoard", card.transform, 0, 0, 220, 220).AddComponent<ShowBoard>();
            sb.root = Rt(sb);
            var bg = Img("card_bg", sb.transform, 0, 0, 220, 220);
            sb.color_Images = new List<Image> { bg };
            sb.img_icon = Img("card_icon", sb.transform, 0, 20, 150, 150);
            sb.text_value = Text("card_value", sb.transform, label, 0, -80, 200, 50);
            card.showBoard = sb;
            return card;
        }

        /// <summary>
        /// Three 50x50 images stacked on one spot: the icon, with the high and gray objects over
        /// it.
        /// </summary>
        static Star StarPrefab(Transform p)
        {
            var s = Go("Star", p, 0, 0, 50, 50).AddComponent<Star>();
            s.img_icon = Img("star_icon", s.transform, 0, 0, 50, 50);
            s.high = Img("star_high", s.transform, 0, 0, 50, 50).gameObject;
            s.gray = Img("star_gray", s.transform, 0, 0, 50, 50).gameObject;
            return s;
        }

        /// <summary>
        /// The HorizontalLayoutGroup places the stars; star_grid is the grid's own transform.
        /// </summary>
        static StarGrid StarGrid(string name, Transform parent, float x, float y, GameObject star)
        {
            var g = Go(name, parent, x, y, 300, 50).AddComponent<StarGrid>();
            g.gameObject.AddComponent<HorizontalLayoutGroup>();
            g.star_pre = star;
            g.star_grid = g.transform;
            return g;
        }

        /// <summary>
        /// The highlight object starts inactive, and only the player's copy made in Build turns it
        /// on.
        /// </summary>
        static RankCell RankCellPrefab(string name, Transform p)
        {
            var cell = Img(name, p, 0, 0, 880, 90).gameObject.AddComponent<RankCell>();
            cell.bg_yellow = Img("rank_mine", cell.transform, 0, 0, 880, 90, false).gameObject;
            cell.text_Name = Text("rank_name", cell.transform, "", -150, 0, 560, 80);
            cell.text_Value = Text("rank_value", cell.transform, "", 300, 0, 260, 80);
            return cell;
        }

        /// <summary>
        /// Two audio sources and one MidiMusic with two instruments; the MIDI data is read from
        /// music.mid in the asset directory while the scene is built.
        /// </summary>
        static AudioManager BuildAudio(Transform c, HostOptions o)
        {
            var audio = Go("AudioManager", c, 0, 0, 0, 0).AddComponent<AudioManager>();
            audio.audio_bgm = Go("BGM", audio.transform, 0, 0, 0, 0).AddComponent<AudioSource>();
            audio.audio_effct = Go("Effect", audio.transform, 0, 0, 0, 0).AddComponent<AudioSource>();
            var music = Go("Music", audio.transform, 0, 0, 0, 0).AddComponent<MidiMusic>();
            Go("MidiLoader", music.transform, 0, 0, 0, 0).AddComponent<MidiFileLoader>().midiFileData =
                MidiStaticFunction.LoadMidiFileData(Path.Combine(o.AssetDir, "music.mid"));
            foreach (var name in new[] { "Bass", "Lead" })
            {
                var ins = Go(name, music.transform, 0, 0, 0, 0).AddComponent<MidiInstrument>();
                // Each instrument gets a synth controller on its own object as syncInstrument and
                // is added to the music's list in creation order, Bass then Lead.
                ins.syncInstrument = ins.gameObject.AddComponent<AudioHelm.HelmController>();
                music.instruments.Add(ins);
            }
            audio.midiMusics = new List<MidiMusic> { music };
            audio.gameObject.AddComponent<AudioQuickPlayer>(); // bgmIndex 0, played at game start
            return audio;
        }

        /// <summary>
        /// A horizontal row of cells in a 900x420 view, moved by swipes or by the buttons at the
        /// bottom.
        /// </summary>
        static HandBookPanel HandBook(Transform c, HandBookCell cell)
        {
            var panel = Panel("HandBookPanel", c, 960, 900, out var win);
            var book = panel.AddComponent<HandBookPanel>();
            Text("handbook_title", win, "员工图鉴", 0, 400, 600, 70);
            var view = Go("handbook_view", win, 0, 0, 900, 420);
            var gesture = view.AddComponent<QuickGestrueTrigger>();
            book.cellGrid = Rt(Go("handbook_cells", view.transform, 0, 0, 900, 420).transform);
            book.cellGrid.gameObject.AddComponent<HorizontalLayoutGroup>().spacing = 18;
            book.cellGrid.gameObject.AddComponent<GestrueSubPad>();
            // A left swipe goes to the next cell and a right swipe to the previous one, the same
            // calls the two buttons make.
            gesture.events = new List<GestureEvent> { Gesture(GestureType.SwipeLeft, book.Go_Next), Gesture(GestureType.SwipeRight, book.Go_Pre) };
            book.cell_pre = cell;
            Btn("btn_handbook_pre", win, "上一个", book.Go_Pre, -300, -360, 200, 100);
            Btn("btn_handbook_next", win, "下一个", book.Go_Next, 300, -360, 200, 100);
            Btn("btn_handbook_close", win, "关闭", Close(panel), 0, -360, 200, 100);
            return book;
        }

        /// <summary>
        /// Wraps one action in a fresh UnityEvent for a gesture entry.
        /// </summary>
        static GestureEvent Gesture(GestureType type, UnityEngine.Events.UnityAction act)
        {
            var e = new GestureEvent { type = type, evt_onTriggered = new UnityEngine.Events.UnityEvent() };
            e.evt_onTriggered.AddListener(act);
            return e;
        }

        // RankSystem on the panel: opening the panel (OnEnable) opens the page of the current value level.
        static RankSystem Rank(Transform c, RankPanel page)
        {
            var panel = Panel("RankPanel", c, 960, 1500, out var win);
            var rank = panel.AddComponent<RankSystem>();
            // The pre and next buttons get no listener here; they are handed to the
            // PageController, and rank_pre is the ranking-page template.
            var pages = Go("rank_pages", win, 0, 40, 900, 1300).AddComponent<PageController>();
            pages.btn_pre = Btn("btn_rank_pre", win, "上一榜", null, -300, -690, 200, 90);
            pages.btn_next = Btn("btn_rank_next", win, "下一榜", null, 300, -690, 200, 90);
            Btn("btn_rank_close", win, "关闭", Close(panel), 0, -690, 200, 90);
            rank.pageController = pages;
            rank.grid = pages.transform;
            rank.rank_pre = page;
            return rank;
        }

        static JSZPanel Jsz(Transform c)
        {
            var panel = Panel("JSZPanel", c, 900, 900, out var win);
            var jsz = panel.AddComponent<JSZPanel>();
            Text("jsz_title", win, "假期券", 0, 380, 600, 70);
            jsz.text_Count = Text("jsz_count", win, "", 0, 280, 600, 60);
            jsz.text_TimeLeft = Text("jsz_timeLeft", win, "", 0, 200, 600, 60);
            jsz.btn_GetFreeCount = Btn("btn_jsz_get", win, "领取", null, 0, 80, 300, 100);
            // Made without a caption; it holds two overlapping caption texts, kept by the JSZPanel
            // as the _Do and _Video objects, and the rebuild button below works the same way.
            jsz.btn_Holiday = Btn("btn_jsz_holiday", win, null, null, -200, -100, 320, 110);
            jsz.go_Holiday_Do = Text("jsz_holiday_ticket", jsz.btn_Holiday.transform, "用券放假", 0, 0, 300, 100).gameObject;
            jsz.go_Holiday_Video = Text("jsz_holiday_video", jsz.btn_Holiday.transform, "看视频放假", 0, 0, 300, 100).gameObject;
            jsz.btn_Rebuild = Btn("btn_jsz_rebuild", win, null, null, 200, -100, 320, 110);
            jsz.go_Rebulid_Do = Text("jsz_rebuild_ticket", jsz.btn_Rebuild.transform, "用券重组", 0, 0, 300, 100).gameObject;
            jsz.go_Rebulid_Video = Text("jsz_rebuild_video", jsz.btn_Rebuild.transform, "看视频重组", 0, 0, 300, 100).gameObject;
            Btn("btn_jsz_close", win, "关闭", Close(panel), 0, -360, 200, 100);
            return jsz;
        }

        // The investor's level-up panel: closed only by its two buttons.
        static LevelUpPanel LevelUp(Transform c, GameObject star)
        {
            // Full-screen overlay built inactive with plain Img instead of Panel, so it has no
            // ClosePad.
            var panel = Img("LevelUpPanel", c, 0, 0, Screen.width, Screen.height, false).gameObject;
            var lv = panel.AddComponent<LevelUpPanel>();
            var win = Img("levelup_window", panel.transform, 0, 0, 960, 1300).transform;
            // The rotating shine shares the animal's position; made first, it is drawn beneath the
            // animal.
            Img("levelup_shine", win, 0, 380, 400, 400).gameObject.AddComponent<SimpleRotate>();
            lv.img_animal = Img("levelup_animal", win, 0, 380, 300, 300);
            lv.tr_Stemp = Img("levelup_stamp", win, 250, 300, 150, 150).transform;
            lv.text_Inverstor = Text("levelup_investor", win, "", 0, 100, 880, 260);
            lv.text_turn_last = Text("levelup_turn_last", win, "", -250, -100, 300, 60);
            lv.star_last = StarGrid("levelup_stars_last", win, -250, -160, star);
            lv.text_turn_current = Text("levelup_turn_current", win, "", 250, -100, 300, 60);
            lv.star_current = StarGrid("levelup_stars_current", win, 250, -160, star);
            // Neither button gets a listener here; each carries a small days text below its
            // caption.
            lv.btn_Normal = Btn("btn_levelup_normal", win, "收下", null, -220, -450, 320, 120);
            lv.text_normal = Text("levelup_normal_days", lv.btn_Normal.transform, "", 0, -45, 300, 40);
            lv.btn_Video = Btn("btn_levelup_video", win, "看视频 多拿", null, 220, -450, 320, 120);
            lv.text_plus = Text("levelup_plus_days", lv.btn_Video.transform, "", 0, -45, 300, 40);
            return lv;
        }

        /// <summary>
        /// Debug panel with four GMPanel actions, returned as a GameObject so the settings panel
        /// can open it.
        /// </summary>
        static GameObject GMPanel(Transform c)
        {
            var panel = Panel("GMPanel", c, 800, 900, out var win);
            var gmp = panel.AddComponent<GMPanel>();
            Btn("btn_gm_emotion", win, "满意度100", gmp.AddEmotion, 0, 300, 500, 100);
            Btn("btn_gm_exp", win, "业绩加满", gmp.AddInvestor, 0, 150, 500, 100);
            Btn("btn_gm_rebuild", win, "重组", gmp.Rebuild, 0, 0, 500, 100);
            Btn("btn_gm_ticket", win, "重置领券", gmp.DeleteGettedData, 0, -150, 500, 100);
            Btn("btn_gm_close", win, "关闭", Close(panel), 0, -350, 300, 100);
            return panel;
        }

        // SettingManager stays awake (it applies the saved settings at start); its controls live on the panel.
        static GameObject Settings(Transform c, GameManager gm, SettingManager sm, GameObject gmPanel)
        {
            var panel = Panel("SettingPanel", c, 900, 1200, out var win);
            Text("setting_title", win, "设置", 0, 520, 600, 70);
            Text("setting_sound_label", win, "声音", -250, 380, 300, 60);
            sm.toggle_isMute = Img("toggle_sound", win, 200, 380, 120, 80).gameObject.AddComponent<SettingToggle>();
            Text("setting_music_label", win, "音乐", -250, 260, 300, 60);
            // Volume sliders for music and effects; their fill images are discarded.
            sm.slider_volume_music = Slide<Slider>("slider_music", win, 150, 260, 400, out _);
            Text("setting_effect_label", win, "音效", -250, 140, 300, 60);
            sm.slider_volume_audioEffect = Slide<Slider>("slider_effect", win, 150, 140, 400, out _);
            // Game-mode selector: the < and > buttons step it, and each change reaches
            // GameManager.Act_ChangeGameModel.
            var model = Go("slt_gameModel", win, 0, 10, 600, 80).AddComponent<SettingSelector>();
            model.defualt_tmp_text = Text("text_gameModel", model.transform, "", 0, 0, 300, 80);
            Btn("btn_model_pre", model.transform, "<", model.Pre, -250, 0, 80, 80);
            Btn("btn_model_next", model.transform, ">", model.Next, 250, 0, 80, 80);
            model.onValueChanged.AddListener(gm.Act_ChangeGameModel);
            gm.slt_gameModel = model;
            Btn("btn_restart", win, "新游戏", gm.Act_NewGame, -200, -130, 300, 100);
            var qq = Btn("btn_qq", win, "加群", null, 200, -130, 300, 100);
            qq.onClick.AddListener(qq.gameObject.AddComponent<QQJoinGroup>().Join);
            var gmButton = Btn("btn_gm", win, "GM", Open(gmPanel), -200, -270, 300, 100);
            // AudioManager.instance is read when the button is clicked, not when the scene is
            // built.
            Btn("btn_music_preview", win, "试听", () => AudioManager.instance.SwitchPreviewMidi(), 200, -270, 300, 100);
            gmButton.gameObject.AddComponent<GMObject>();
            panel.AddComponent<ShowVersionPanel>().text_version = Text("text_version", win, "", 0, -420, 600, 50);
            Btn("btn_setting_close", win, "关闭", Close(panel), 0, -520, 300, 100);
            return panel;
        }

        /// <summary>
        /// New-game form: a name input with a random-name button, province and city dropdowns
        /// feeding the panel's handlers, a locate button, a full-name text and two mode tabs.
        /// </summary>
        static NewGamePanel NewGame(Transform c, GameManager gm)
        {
            var panel = Img("NewGamePanel", c, 0, 0, Screen.width, Screen.height).gameObject;
            var ng = panel.AddComponent<NewGamePanel>();
            var win = Img("newgame_window", panel.transform, 0, 0, 960, 1400).transform;
            Text("newgame_title", win, "创建公司", 0, 620, 600, 80);
            ng.text_companyName = Img("input_companyName", win, 0, 450, 600, 90).gameObject.AddComponent<TMP_InputField>();
            ng.text_companyName.textComponent = Text("input_companyName_text", ng.text_companyName.transform, "", 0, 0, 580, 80);
            Btn("btn_randomName", win, "随机", ng.GetRandomName, 380, 450, 140, 90);
            ng.drop_province = Drop("drop_province", win, -200, 300, ng.OnProvinceChanged);
            ng.drop_city = Drop("drop_city", win, 200, 300, ng.OnCityChanged);
            ng.text_location = Text("text_location", win, "", -100, 170, 500, 70);
            Btn("btn_locate", win, "定位", ng.GetLocation, 300, 170, 200, 90);
            ng.text_fullName = Text("text_fullName", win, "", 0, 40, 900, 80);
            var tabs = Go("mode_tabs", win, 0, -120, 800, 100).AddComponent<Catalogue>();
            string[] modes = { "公司模式", "经典模式" };
            // Two mode tabs, at x -200 and 200.
            for (int i = 0; i < modes.Length; i++)
                Tab(tabs, "tab_mode_" + i, modes[i], -200 + 400 * i, 0, 360, 100);
            ng.gameModelSelector = tabs;
            Btn("btn_start", win, "开始创业", gm.OnStartNewGame, 0, -500, 400, 120);
            return ng;
        }

        // A tab of the catalogue: a button that selects its title.
        static void Tab(Catalogue book, string name, string label, float x, float y, float w, float h)
        {
            var tab = Btn(name, book.transform, label, null, x, y, w, h);
            var title = tab.gameObject.AddComponent<CatalogueTitle>();
            tab.onClick.AddListener(title.ToSelectThisTitle);
            // Titles are registered in creation order.
            book.titles.Add(title);
        }

        // TurtorialPanel hides itself in Awake, so it is active in the scene and the GameManager holds it.
        static TurtorialPanel Tutorial(Transform c)
        {
            var panel = Img("TutorialPanel", c, 0, 0, Screen.width, Screen.height).gameObject;
            var tp = panel.AddComponent<TurtorialPanel>();
            var win = Img("tutorial_window", panel.transform, 0, 0, 960, 1300).transform;
            var book = Go("tutorial_catalogue", win, 0, 0, 960, 1300).AddComponent<Catalogue>();
            var pages = Go("tutorial_pages", book.transform, 0, 0, 900, 900).AddComponent<PageController>();
            Btn("btn_tutorial_pre", win, "上一页", book.Select_Pre, -300, -560, 200, 100);
            Btn("btn_tutorial_next", win, "下一页", book.Select_Next, 300, -560, 200, 100);
            book.pageControllers = new List<PageController> { pages };
            string[] lines =
            {
                "滑动屏幕(或方向键)移动所有员工,两名同级员工相遇会合并升级,公司市值随之上涨。",
                "每次操作过去一天。合并让员工满意度+1;撤回、淘汰、开除、升职都要花费满意度。",
                "业绩满了会有投资人到来,完成野猪猡的考验就能升级,解锁新的员工和排行榜。",
            };
            // Each pass makes page i with its text and a tab captioned i + 1, so pages and titles
            // are added in matching order; tabs sit at x -200, 0 and 200.
            for (int i = 0; i < lines.Length; i++)
            {
                var page = Go("tutorial_page_" + i, pages.transform, 0, 0, 900, 900).AddComponent<Page>();
                page.instanceHideOnClose = true;
                Text("tutorial_text_" + i, page.transform, lines[i], 0, 0, 860, 600);
                pages.pages.Add(page);
                Tab(book, "tab_tutorial_" + i, (i + 1).ToString(), -200 + 200 * i, 560, 150, 80);
            }
            tp.catalogue = book;
            Btn("btn_tutorial_finish", win, "开始吧", tp.FinishTutorial, 0, -560, 200, 100);
            return tp;
        }
    }
}
