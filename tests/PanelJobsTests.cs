/*
 * Each test drives the host's scene through Play. It sends text commands (click, tap, swipe, wait,
 * arrow moves) and checks what was printed, the live Unity objects, the settings JSON saved in
 * PlayerPrefs, or the notes recorded under the Played alias. Tests that check loading make a
 * folder with KeptDir and open two Play sessions on it in turn, so the second loads what the first
 * saved. They then delete the folder themselves. Process-wide values (AudioListener.volume,
 * Application.version, the screen resolution, a log callback) are put back after the test, because
 * later tests read them too.
 */
using System.Linq;
using EvlaLio.Games.YI2048;
using EvlaLio.Plugins;
using EvlaLio.Plugins.UIEngine;
using EvlaLio.SubGames.Sub2048;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Played = AudioHelm.HelmController;

namespace Game.Tests
{
    /// <summary>Jobs G18-G24 (tips, settings, tutorial, game mode, music, GM panel, panel helpers) through the host's scene.</summary>
    public class PanelJobsTests
    {
        /// <summary>
        /// FindObjectsOfTypeAll also returns inactive objects, so a closed panel can still be found
        /// and checked for activeSelf. Objects under a root named "Prefabs" are skipped so a
        /// template with the same name is not picked. First throws when nothing matches, which
        /// fails the test.
        /// </summary>
        static GameObject Obj(string name) =>
            Resources.FindObjectsOfTypeAll<GameObject>().First(g => g.name == name && g.transform.root.name != "Prefabs");

        // A save folder kept across two sessions (Play deletes only folders it made itself).
        static string KeptDir() => System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game2048-" + System.Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Each recorded note becomes its instrument name followed by its note number, joined by
        /// spaces in the order they were recorded, for example "Lead60 Bass48".
        /// </summary>
        static string Notes() => string.Join(" ", Played.Played.Select(p => p.instrument + p.note));

        [Fact] // G18
        public void Tips_ShowTheKeysTextAtItsButtonSizedToTheText()
        {
            using var play = Play.Started();
            // The click's printed output carries the tip's text line, so the key-to-text lookup is
            // checked without reading the scene.
            var shown = play.Do("click btn_tip_satisfaction");

            Assert.Contains("tips_text: 员工满意度：有合并的一步+1，使用功能会消耗满意度。", shown);
            var box = (RectTransform)Obj("TipsBox").transform;
            var text = box.GetComponentInChildren<TMPro.TMP_Text>();
            Assert.True(box.gameObject.activeSelf);
            Assert.Equal(Obj("btn_tip_satisfaction").transform.position, box.position);
            Assert.Equal(Vector3.one, box.localScale);
            Assert.InRange(box.rect.width, 200f, 400f); // too tall at 200 wide: made near square
            // The height must equal the text's preferred height to two decimals, so the box fits
            // the text with no padding.
            Assert.Equal(text.preferredHeight, box.rect.height, 2);

            play.Manager.tips.ShowTipsByKey(Vector3.zero, "no such key"); // only logged
            // Half a second is waited so any delayed change would show; the box must still hold
            // the earlier tip's text and position.
            play.Do("wait 0.5");
            Assert.StartsWith("员工满意度", text.text);
            Assert.Equal(Obj("btn_tip_satisfaction").transform.position, box.position);
            play.Do("click btn_tip_marketValue"); // its box lies over the next "?"
            // The box opened by the marketValue tip covers this button, yet the click must still
            // reach it and show the turn tip.
            Assert.Contains("tips_text: 融资轮次", play.Do("click btn_tip_turn"));
        }

        [Fact] // G19
        public void Settings_MuteAndVolumesAreAppliedSavedAndLoaded()
        {
            // The same folder is handed to both sessions, so the second one loads the settings the
            // first one saved.
            var dir = KeptDir();
            using (var play = Play.Started(dir: dir))
            {
                play.Do("click btn_setting");
                var mark = new GameObject("sound_on_mark").AddComponent<ToggleActiveSwitcher>(); // a switcher on the toggle
                // The handler goes on the mark's object and is given to toggle_sound's
                // SettingToggle, and the mark is registered with it. Toggling sound should
                // therefore show or hide the mark.
                Obj("toggle_sound").GetComponent<SettingToggle>().toggleSwitcher = mark.gameObject.AddComponent<ToggleSwitcherHandler>();
                mark.GetComponent<ToggleSwitcherHandler>().switchers.Add(mark);
                // The first click mutes. The listener volume drops to 0, Is_Mute is saved as true
                // in the Key_Settings JSON, and the mark is hidden.
                play.Do("click toggle_sound");
                Assert.Equal(0f, AudioListener.volume);
                Assert.True((bool)JObject.Parse(PlayerPrefs.GetString("Key_Settings"))["Is_Mute"]);
                Assert.False(mark.gameObject.activeSelf);
                play.Do("click toggle_sound");
                Assert.Equal(1f, AudioListener.volume);
                Assert.True(mark.gameObject.activeSelf);
                // The switcher can also be set directly, without going through the toggle.
                mark.SetValueInstance(false);
                Assert.False(mark.gameObject.activeSelf);

                play.Do("tap slider_music"); // the middle of the bar
                Assert.Equal(0.5f, AudioListener.volume, 3);
                Assert.Equal(0.5f, (float)JObject.Parse(PlayerPrefs.GetString("Key_Settings"))["Volume_Music"], 3);
            }
            // The volume is put back to 1 before the second session, so a 0.5 read after loading
            // can only come from the saved settings.
            AudioListener.volume = 1f;
            using (var again = new Play(seed: 1, dir: dir))
            {
                Assert.Equal(0.5f, AudioListener.volume, 3);
                Assert.Equal(0.5f, Obj("slider_music").GetComponent<Slider>().value, 3);
                // The toggle loads as on, matching the unmuted state left by the second click.
                Assert.True(Obj("toggle_sound").GetComponent<Toggle>().isOn);
            }
            // Play keeps folders it was given, so the test deletes this one itself.
            System.IO.Directory.Delete(dir, true);
        }

        [Fact] // G20
        public void Tutorial_TurnsPagesOnTheFirstGameOnly()
        {
            var dir = KeptDir();
            using (var play = new Play(seed: 1, dir: dir))
            {
                // On the first game, pressing start opens the tutorial at page 0.
                Assert.Contains("tutorial_text_0:", play.Do("click btn_start"));
                Assert.Contains("tutorial_text_1:", play.Do("click btn_tutorial_next"));
                Assert.Contains("tutorial_text_0:", play.Do("click tab_tutorial_0")); // the tabs follow the buttons
                var page = play.Do("click tab_tutorial_2");
                Assert.Contains("tutorial_text_2:", page);
                // Moving from page 0 straight to page 2 prints that page 0's text went away, so
                // only one page shows at a time.
                Assert.Contains("gone: tutorial_text_0", page);
                Assert.Contains("tutorial_text_1:", play.Do("click btn_tutorial_pre"));

                play.Do("click btn_tutorial_finish");
                Assert.False(Obj("TutorialPanel").activeSelf);
                // Finishing the tutorial saves TurtorialPanel.key, which the second session reads.
                Assert.True(PlayerPrefs.HasKey(TurtorialPanel.key));
            }
            using (var again = new Play(seed: 1, dir: dir))
            {
                again.Do("click btn_setting");
                again.Do("click btn_restart");
                again.Do("click btn_start");
                Assert.False(Obj("TutorialPanel").activeSelf);
                // A restarted game starts with exactly two number cards and no tutorial, because
                // the key from the first session is found.
                Assert.Equal(2, again.Manager.gameController.GetAllNumberCards().Count);
            }
            System.IO.Directory.Delete(dir, true);
        }

        [Fact] // G21
        public void GameMode_ComesFromTheNewGameTabsAndTheSettingsSelector()
        {
            using var play = new Play(seed: 1);
            // The mode tab is chosen before the game starts; tab 1 gives ClassicMode.
            play.Do("click tab_mode_1");
            play.Do("click btn_start");
            play.Do("click btn_tutorial_finish");
            Assert.Equal(GameModel.ClassicMode, play.Manager.gameData.gameModel);

            Assert.Contains("text_gameModel: 经典模式", play.Do("click btn_setting"));
            // Stepping the selector changes gameData.gameModel at once, not when the panel closes.
            Assert.Contains("text_gameModel: 公司模式", play.Do("click btn_model_next"));
            Assert.Equal(GameModel.CompanyMode, play.Manager.gameData.gameModel);
            play.Do("click btn_setting_close");
            // A move makes the game save, so GameData_Last holds the mode picked in settings.
            play.Do("left");
            // The company mode picked in settings is stored in the save as the integer 0.
            Assert.Equal(0, (int)JObject.Parse(PlayerPrefs.GetString("GameData_Last"))["gameModel"]);
        }

        [Fact] // G22
        public void Music_BgmAtStartAStepPerMoveMergeSoundAndPreview()
        {
            using var play = Play.Started();
            var audio = AudioManager.instance;
            Assert.Equal("bgm_office", audio.audio_bgm.clip.name);
            // The background music is started once, at the start of the game.
            Assert.Equal(1, audio.audio_bgm.playCount);

            // Notes pile up across the session, so the list is cleared before each stretch that is
            // checked.
            Played.Played.Clear();
            play.Do("left"); // merges two cards: one step of the tune
            Assert.Equal("Lead60 Bass48", Notes());
            Assert.Equal("sfx_merge", audio.audio_effct.clip.name);
            // The next move adds only a lead note, Lead62, with no bass.
            play.Do("right");
            Assert.Equal("Lead60 Bass48 Lead62", Notes());

            play.Do("click btn_setting");
            Played.Played.Clear();
            // The first click starts the preview and the second click below stops it.
            play.Do("click btn_music_preview");
            play.Do("wait 1"); // 120 bpm: a lead note every 0.25 s, from the top of the tune
            // The preview starts from the top of the tune with the bass first.
            Assert.StartsWith("Bass48 Lead60 Lead62 Lead64 Lead65", Notes());
            play.Do("click btn_music_preview");
            Played.Played.Clear();
            play.Do("wait 1");
            // After the second click, a further second of play records nothing.
            Assert.Empty(Played.Played);
        }

        [Fact] // G22: the end of the tune starts it again, a semitone up
        public void Music_StepPlayStartsTheTuneAgainAfterItsLastStep()
        {
            using var play = Play.Started();
            var audio = AudioManager.instance;
            for (int i = 0; i < 16; i++) audio.PlayMidiMusic_ByNote(); // the lead's 16 notes, the last ends the tune
            // The last step's notes are given time to sound before the list is cleared.
            play.Do("wait 1");
            Played.Played.Clear();
            audio.PlayMidiMusic_ByNote(); // no silent step between
            audio.PlayMidiMusic_ByNote();
            play.Do("wait 1");
            // The two steps after the end play 61 and 63, one above the tune's first two lead
            // notes (60 and 62).
            Assert.Equal("Lead61 Lead63", Notes());
        }

        [Fact] // G23
        public void GMPanel_SetsSatisfactionExpRebuildsAndResetsTheTicket()
        {
            using var play = Play.Started();
            play.Manager.jSZ.data.hasGetted = true; // as today's claim leaves it
            play.Do("click btn_setting");
            play.Do("click btn_gm");

            // The emotion button sets satisfaction to 100, and the click's output shows the
            // percent text updated.
            Assert.Contains("text_satisfactionValue: 100%", play.Do("click btn_gm_emotion"));
            Assert.Equal(100, play.Manager.satisfaction);

            play.Do("click btn_gm_exp");
            var exp = play.Manager.levelUpSystem;
            // The exp button fills exp to exactly levelUpNeedExp, so the next gain triggers the
            // level up.
            Assert.Equal(exp.levelUpNeedExp, exp.data.exp);

            var day = play.Manager.gameData.operationCount;
            var undo = play.Manager.gameController.undoDatas.Count;
            play.Do("click btn_gm_rebuild");
            Assert.Equal(day + 1, play.Manager.gameData.operationCount);
            // A rebuild moves the day forward by one and pushes one undo entry, so it can be
            // undone like a move.
            Assert.Equal(undo + 1, play.Manager.gameController.undoDatas.Count);

            play.Do("click btn_gm_ticket");
            Assert.False(play.Manager.jSZ.data.hasGetted);
            // The reset is saved too: hasGetted is false both in memory and in the JSON saved
            // under JSZ_Free_Count.
            Assert.False((bool)JObject.Parse(PlayerPrefs.GetString("JSZ_Free_Count"))["hasGetted"]);

            play.Do("tap GMPanel"); // outside both windows: closes both
            foreach (var move in new[] { "down", "right", "up" }) // the next card's exp reaches the target
                if (exp.data.level == 0) play.Do(move);
            Assert.Equal(1, exp.data.level);
        }

        [Fact] // G24: ClosePad
        public void ClosePad_TapOutsideTheWindowClosesThePanel()
        {
            using var play = Play.Started();
            play.Do("click btn_handbook");
            // A tap inside the window must not close the panel, so the next button still works.
            play.Do("tap HandBookPanel_window");
            play.Do("click btn_handbook_next");
            Assert.True(Obj("HandBookPanel").activeSelf);
            // A tap on the panel's own area outside the window closes it.
            play.Do("tap HandBookPanel");
            Assert.False(Obj("HandBookPanel").activeSelf);
        }

        [Fact] // G24: QuickGestrueTrigger and GestrueSubPad
        public void Gestures_SwipesOnTheHandbookTurnItsCells()
        {
            using var play = Play.Started();
            play.Do("click btn_handbook");
            var book = play.Manager.handBookPanel;
            int start = book.currentIndex;
            play.Do("swipe left handbook_cells"); // through the sub pad
            Assert.Equal(start + 1, book.currentIndex);
            // A swipe on the view itself turns the cells too, not only a swipe that passes through
            // the sub pad.
            play.Do("swipe left handbook_view");
            Assert.Equal(start + 2, book.currentIndex);
            play.Do("swipe right handbook_cells");
            Assert.Equal(start + 1, book.currentIndex);
            // A vertical swipe leaves the index unchanged; only left and right turn cells.
            play.Do("swipe up handbook_cells");
            Assert.Equal(start + 1, book.currentIndex);
        }

        [Fact] // G24: ShowVersionPanel, QQJoinGroup, CommonManager/GMObject, ImageAutoGetSprite
        public void SettingsPanelHelpers_VersionQQGroupToastAndGMOnlyButton()
        {
            // Every log message is collected so the test can check what the group-join button
            // logged.
            var log = new System.Collections.Generic.List<string>();
            Application.LogCallback keep = (s, _, _) => log.Add(s);
            Application.logMessageReceived += keep;
            try
            {
                using var play = Play.Started();
                // The shadow image takes its sprite from the reporter image.
                Assert.Equal(Obj("comment_reporter").GetComponent<Image>().sprite, Obj("comment_reporter_shadow").GetComponent<Image>().sprite);
                CommonManager.instance.isGMBuild = false; // GM-only objects hide on their first start
                new GameObject("CommonManager (2)").AddComponent<CommonManager>(); // a second, as a reloaded scene brings: it goes
                Assert.False(CommonManager.instance.isGMBuild); // and the first stays the instance
                // The version text is built from Application.version when the settings panel
                // opens.
                Application.version = "2.3";
                var shown = play.Do("click btn_setting");
                Assert.Contains("text_version: version:2.3", shown);
                // The GM-only label is hidden, so the click prints nothing for it.
                Assert.DoesNotContain("btn_gm_label", shown);

                play.Do("click btn_qq");
                // List.Contains compares whole strings, so the logged message must be exactly this
                // text.
                Assert.Contains("拉起加群", log);
                Assert.DoesNotContain(log, l => l.Contains("JoinQQGroup")); // no Android call off Android
            }
            finally
            {
                // The callback and version are restored in finally, so a failed assert does not
                // leave them changed for later tests.
                Application.logMessageReceived -= keep;
                Application.version = "1.0";
            }
        }

        [Fact] // G24: ScreenFit
        public void ScreenFit_MatchesHeightOnWideScreensAndWidthOnTallOnes()
        {
            try
            {
                // The reference is the 1080x1920 restored below (aspect 0.5625). 1440x1920 (0.75)
                // is wider and expects a match of 1, meaning height. 1080x2400 (0.45) is taller
                // and expects 0, meaning width.
                foreach (var (w, h, match) in new[] { (1440, 1920, 1f), (1080, 2400, 0f) })
                {
                    Screen.SetResolution(w, h, true);
                    // A new session is started after each resolution change, so the canvas scaler
                    // is set up under that resolution.
                    using var play = new Play(seed: 1);
                    var scaler = Obj("Canvas").GetComponent<CanvasScaler>();
                    Assert.Equal(CanvasScaler.ScaleMode.ScaleWithScreenSize, scaler.uiScaleMode);
                    Assert.Equal(match, scaler.matchWidthOrHeight);
                }
            }
            finally { Screen.SetResolution(1080, 1920, true); }
        }
    }
}
