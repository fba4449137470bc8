/*
 * xUnit tests for the game's tool plugins: an experience level curve, countdown and count-up
 * timers, a factory line, an Excel reader, a MIDI loader, a random name library, two object pools
 * and a key-based save store. Most tests open a World in a using statement. It gives each test its
 * own temporary folder and seed and resets them on dispose. Time-based behaviour is advanced with
 * Player.Run or play.Do("wait ...") rather than real waiting. Input files are read from a Data
 * folder, found through TestData or the build output directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using EvlaLio.AudioStudio;
using EvlaLio.ExcelTool;
using EvlaLio.ExpAPI;
using EvlaLio.FactorySystem;
using EvlaLio.Games.YI2048;
using EvlaLio.Plugins.Save;
using EvlaLio.RandomNameLibrayGenerate;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using NewPool = EvlaLio.Plugins.EIPoolSystem;
using OldPool = EvlaLio.Plugins.Pool;

namespace Game.Tests
{
    /// <summary>
    /// Each test builds its own objects, so no state is shared between facts apart from what World
    /// or Play reset.
    /// </summary>
    public class ToolTests
    {
        [Fact]
        public void LevelCurve_GivesLevelRangeAndExpWithinLevel()
        {
            // Player.Reset inside World points the engine at a fresh temporary folder with seed 1.
            using var world = new World();
            var handler = new EILevelHandler();
            // The boundaries are inclusive on the low side: 799 is still level 1, exactly 800 is
            // level 2, and 2600 starts level 3.
            Assert.Equal(1, handler.GetLevelFromExp(0));
            Assert.Equal(1, handler.GetLevelFromExp(799));
            Assert.Equal(2, handler.GetLevelFromExp(800));
            Assert.Equal(3, handler.GetLevelFromExp(2600));
            // A range is (start total, end total), so level 2 spans 2600 - 800 = 1800 experience.
            Assert.Equal(new Vector2Int(0, 800), handler.GetLevelRange(1));
            Assert.Equal(new Vector2Int(800, 2600), handler.GetLevelRange(2));

            // Setting level 2 with 100 inside it gives a total of 800 + 100 = 900, without raising
            // level events.
            handler.SetExp_WithoutNotice(2, 100);
            Assert.Equal(900, handler.sumExp);
            Assert.Equal(2, handler.currentLevel);
            Assert.Equal(100, handler.currentExp);
            // Half a second lets the smoothed value settle on 900 before the next change.
            Player.Run(0.5f);

            // The shown value follows the total over 0.2 s.
            handler.AddExp(1800);
            // Right after AddExp the shown total still lags at the old 900, although the real
            // total is already 2700.
            Assert.Equal(900, handler.sumExp_Smooth);
            Player.Run(0.5f);
            Assert.Equal(2700, handler.sumExp_Smooth);
            // 2700 is 100 past the level 3 start of 2600, and the 2800 divisor is the width of
            // level 3.
            Assert.Equal(3, handler.currentLevel);
            Assert.Equal(100, handler.currentExp);
            Assert.Equal(100f / 2800f, handler.currentExp_nomalized_smooth, 3);
        }

        [Fact]
        public void Timers_CountDownAndUpToTheirFinishEvent()
        {
            using var world = new World();
            // The holder is inactive, so the added components are created without their update
            // loop running on their own.
            var holder = new GameObject("timers");
            holder.SetActive(false);
            var timer = holder.AddComponent<StopingMachine>().workingTimer;
            int finished = 0;
            timer.evt_onTimerFinished.AddListener(() => finished++);
            // Before any start the reverse fill reads 1.
            Assert.Equal(1f, timer.timerValue_fill_revert);

            // Restarting a countdown loads its full time, which is 3 s for this timer.
            timer.ActRestartCount();
            Assert.Equal(3f, timer.timerValue);
            timer.ActCount(1.5f);
            // 1.5 s of 3 s counted gives half, both ways round.
            Assert.Equal(0.5f, timer.timerValue_fill, 3);
            Assert.Equal(0.5f, timer.timerValue_fill_revert, 3);
            // With its second argument this call takes the countdown past zero. It fires the
            // finish event once, stops the timer and clamps the value to 0.
            timer.ActCount(1f, 2f);
            Assert.Equal(1, finished);
            Assert.False(timer.isTimerRuning);
            Assert.Equal(0f, timer.timerValue);

            var capital = holder.AddComponent<GameManager>().capitalTimer;
            // Switched to count-up with a 2 s limit, so the value climbs from 0 towards 2.
            capital.useCountDown = false;
            capital.maxCountTime = 2;
            int started = 0;
            capital.evt_onTimerStart.AddListener(() => started++);
            capital.ActRestartCount();
            Assert.Equal(1, started);
            // ActCount returns true only on the step that finishes; 0.5 of 2 s gives a fill of
            // 0.25.
            Assert.False(capital.ActCount(0.5f));
            Assert.Equal(0.25f, capital.timerValue_fill, 3);
            Assert.True(capital.ActCount(1.5f));
            Assert.False(capital.ActCount(0.5f)); // finished: no second finish
            // After finishing, the count-up value stays at its limit of 2 and the reverse fill is
            // 0.
            Assert.Equal(2f, capital.timerValue);
            Assert.Equal(0f, capital.timerValue_fill_revert);
        }
        /// <summary>
        /// CallerFilePath fills src with this source file's path at compile time, so the Data
        /// folder is found beside the test source, not beside the build output.
        /// </summary>
        static string TestData(string name, [CallerFilePath] string src = "") => Path.Combine(Path.GetDirectoryName(src), "Data", name);

        [Fact]
        public void FactoryLine_ItemsFlowFromMachineToStore()
        {
            // Play loads the factory scene with seed 1, and its Do commands return the printed
            // output.
            using var play = new Play(seed: 1, scene: "factory");
            var store = play.Session.Root.GetComponentInChildren<Store>();
            var belt = play.Session.Root.GetComponentInChildren<BandCarrier>();
            var arm = play.Session.Root.GetComponentInChildren<FactoryRobotArm>(); // its target, the store, has no input slot
            // The bare belt gets no carried item, to check that it still builds its item slot
            // under itself.
            var bare = new GameObject("bare belt").AddComponent<BandCarrier>(); // no carried item set: a copy of the prefab
            var stored = new HashSet<FactoryItemData>();
            string printed = "";
            // 32 waits of 0.5 s run 16 s of game time, sampling the store and belt after each
            // step.
            for (int i = 0; i < 32; i++)
            {
                printed += play.Do("wait 0.5");
                // A HashSet of item data counts distinct copies, so the same item seen on several
                // samples counts once.
                if (store.output.itemDatas) stored.Add(store.output.itemDatas);
                // While the belt holds an item, the arm must report it cannot carry.
                if (belt.output.itemDatas) Assert.False(arm.canCarry);
            }
            // Each item is a fresh copy of the ore; the store takes a new one every few seconds.
            Assert.True(stored.Count >= 4, "items stored: " + stored.Count);
            Assert.All(stored, d => Assert.Equal("矿石", d.itemName));
            Assert.Contains("Belt: carrying 矿石", printed);
            Assert.Contains("Store: store 矿石", printed);
            Assert.Same(bare.transform, bare.carringItemLot.transform.parent);
            // Copies are made from the prefab item, which must stay active itself.
            Assert.True(FactoryManager.instance.item_pre.gameObject.activeSelf);
        }

        [Fact]
        public void ExcelReader_ReadsSheetToTableJsonAndCells_SkippingComments()
        {
            using var world = new World();
            var file = TestData("items.xlsx");
            // The raw table keeps every row, comments included, so it has 5 rows against 2 in the
            // JSON.
            var table = ExcelReader.ReadExcelToDataTable(file).Tables[0];
            Assert.Equal(5, table.Rows.Count);
            Assert.Equal("甲", table.Rows[1][1]);

            // The 注释 column, the 注释 row and the row with an empty first cell are left out.
            var json = ExcelReader.ReadExcelToJson(file);
            var rows = JArray.Parse(json);
            Assert.Equal(2, rows.Count);
            Assert.Equal(new[] { "id", "name", "hp" }, ((JObject)rows[0]).Properties().Select(p => p.Name));
            Assert.Equal(1, (int)rows[0]["id"]);
            Assert.Equal("乙", (string)rows[1]["name"]);
            Assert.Equal(20, (int)rows[1]["hp"]);

            // The flat string array keeps comment cells and rows in sheet order, unlike the JSON.
            Assert.Equal(new[] { "id", "name", "注释", "hp", "1", "甲", "备注", "10", "注释", "x", "y", "z", "空", "5", "2", "乙", "20" },
                ExcelReader.ReadExcelToStringArray(file));

            var outFile = Path.Combine(world.Dir, "out", "items.json");
            // The out subfolder is not created by the test before writing.
            ExcelReader.WriteJson(json, outFile);
            // Line-ending characters are trimmed, so a trailing newline in the written file does
            // not fail the match.
            Assert.Equal(json, File.ReadAllText(outFile).TrimEnd('\r', '\n'));

            // A missing workbook yields null from both the JSON and string-array readers rather
            // than an exception.
            Assert.Null(ExcelReader.ReadExcelToJson(Path.Combine(world.Dir, "missing.xlsx")));
            var log = new List<string>();
            // The log handler is attached only around the second call and removed afterwards, so
            // later tests do not collect into this list.
            Application.LogCallback keep = (s, _, _) => log.Add(s);
            Application.logMessageReceived += keep;
            Assert.Null(ExcelReader.ReadExcelToStringArray(Path.Combine(world.Dir, "missing.xlsx")));
            Application.logMessageReceived -= keep;
            Assert.Contains(log, l => l.Contains("missing.xlsx")); // the cause is logged
        }

        [Fact]
        public void Midi_LoadsNotesWithStartAndEnd()
        {
            // The full file is read from the copy in the build output, not through TestData.
            var data = MidiStaticFunction.LoadMidiFileData(Path.Combine(AppContext.BaseDirectory, "Data", "music.mid"));
            // Division 480: a unit is 120 ticks; the tempo-only track is left out.
            Assert.Equal(31, data.length);
            Assert.Equal(2, data.midiFileTracks.Count);
            var bass = data.midiFileTracks[0].notes;
            Assert.Equal(new[] { 48, 43, 45, 41 }, bass.Select(n => n.note));
            Assert.Equal(new[] { 0f, 8f, 16f, 24f }, bass.Select(n => n.start));
            // The first bass note ends 950 ticks in, which is 950 / 120 units; velocity is scaled
            // to 0..1 by dividing by 127.
            Assert.Equal(950f / 120f, bass[0].end, 3);
            Assert.Equal(80f / 127f, bass[0].velocity, 3);
            var lead = data.midiFileTracks[1].notes;
            Assert.Equal(16, lead.Count);
            Assert.Equal((60, 0f), (lead[0].note, lead[0].start));
            Assert.Equal((62, 2f), (lead[1].note, lead[1].start));

            // Running status with a velocity-0 note-on ending the note; channel 2 and an unmatched note-off are ignored.
            var bytes = new byte[] { 0x4D, 0x54, 0x68, 0x64, 0, 0, 0, 6, 0, 0, 0, 1, 0, 96, 0x4D, 0x54, 0x72, 0x6B, 0, 0, 0, 23,
                0, 0x90, 60, 64, 48, 60, 0, 0, 0x91, 64, 64, 0, 0x80, 69, 0, 48, 0x81, 64, 0, 0, 0xFF, 0x2F, 0 };
            // ReadMidiFile takes any stream, so small hand-built files can be checked from memory.
            var small = MidiStaticFunction.ReadMidiFile(new MemoryStream(bytes));
            Assert.Equal(4, small.length);
            var note = Assert.Single(Assert.Single(small.midiFileTracks).notes);
            Assert.Equal((60, 0f, 2f), (note.note, note.start, note.end));
            Assert.Equal(64f / 127f, note.velocity, 3);

            // A held note under a shorter later one: the notes come in start order, as step and time play read them.
            var held = MidiStaticFunction.ReadMidiFile(new MemoryStream(new byte[] { 0x4D, 0x54, 0x68, 0x64, 0, 0, 0, 6, 0, 0, 0, 1, 0, 96,
                0x4D, 0x54, 0x72, 0x6B, 0, 0, 0, 17, 0, 0x90, 48, 64, 48, 60, 64, 48, 60, 0, 96, 48, 0, 0, 0xFF, 0x2F, 0 }));
            // The notes come out in start order.
            Assert.Equal(new[] { 48, 60 }, Assert.Single(held.midiFileTracks).notes.Select(n => n.note));
        }

        [Fact]
        public void NameLibrary_GeneratesEditsAndWritesJson()
        {
            using var world = new World();
            var gen = new GameObject("names").AddComponent<RandomNameLibrayGenerater>();
            gen.outputFolder = world.Dir;
            gen.outputName = "names";
            // Accepts only characters in the CJK Unified Ideographs block U+4E00 to U+9FFF.
            static bool Hanzi(string s) => s.All(c => c >= 0x4E00 && c <= 0x9FFF);

            gen.ReGenerateLibrary(5);
            Assert.Equal(5, gen.library.Count);
            Assert.All(gen.library, n => Assert.True(n.Length == 2 && Hanzi(n), n));
            // An empty newName is not added, which is why the count only reaches 6 after the
            // second add.
            gen.newName = "";
            gen.AddNewNameToLibrary();
            gen.GenerateNewName();
            gen.AddNewNameToLibrary();
            Assert.Equal(6, gen.library.Count);
            Assert.Equal(gen.newName, gen.library[5]);

            gen.newName2 = "张三";
            // Index 0 regenerates a two-character name and index 4 a three-character one. In both
            // the middle character stays as in the given name.
            gen.GenerateNameByIndex(0);
            Assert.True(gen.newName2.Length == 2 && gen.newName2[1] == '三' && Hanzi(gen.newName2), gen.newName2);
            gen.GenerateNameByIndex(4);
            Assert.True(gen.newName2.Length == 3 && gen.newName2[1] == '三' && Hanzi(gen.newName2), gen.newName2);

            // The JSON file is named from outputFolder and outputName and holds the library as a
            // string list.
            gen.WriteToJsonFile();
            Assert.Equal(gen.library, JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(Path.Combine(world.Dir, "names.json"))));
        }

        [Fact]
        public void Pools_ParkDespawnedObjectsAndReuseThem()
        {
            using var world = new World();
            var parent = new GameObject("parent").transform;
            // The prefab sits under an inactive parent, so it never wakes itself and only spawned
            // copies count Awake.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var prefab = new GameObject("bullet");
            prefab.transform.SetParent(prefabs.transform);
            prefab.AddComponent<AwakeCounter>();

            var a = NewPool.EIPool.SpawnByPrefab(prefab.GetComponent<AwakeCounter>(), parent);
            // Spawning by component or by GameObject goes into the same pool, keyed by the prefab.
            var b = NewPool.EIPool.SpawnByPrefab(prefab, parent);
            var pool = NewPool.EIPool.GetPrefabPool(prefab);
            Assert.Equal(new[] { a.gameObject, b }, pool.spawnedList);
            // Despawning deactivates the object and parks it under the pool's transform.
            NewPool.EIPool.Despawn(a.gameObject);
            Assert.False(a.gameObject.activeSelf);
            Assert.Same(pool.transform, a.transform.parent);
            Assert.Equal(1, a.destroyed);
            // Spawning again reuses the parked object, waking it a second time, and with no parent
            // argument leaves it at the root.
            var again = NewPool.EIPool.SpawnByPrefab(prefab);
            Assert.Same(a.gameObject, again);
            Assert.True(again.activeSelf);
            Assert.Null(again.transform.parent);
            Assert.Equal(2, a.awakes);
            Assert.Empty(pool.despawnedList);

            // The old pool is driven through a pool instance and parks despawned objects the same
            // way.
            var oldA = OldPool.EIPool.SpawnByPrefab(prefab, parent);
            var oldPool = OldPool.EIPool.GetPrefabPool(prefab);
            oldPool.Despawn(oldA.GetComponent<AwakeCounter>());
            Assert.Equal(new[] { oldA }, oldPool.despawnedList);
            Assert.Same(oldPool.transform, oldA.transform.parent);
            var oldAgain = OldPool.EIPool.SpawnByPrefab(prefab, parent);
            Assert.Same(oldA, oldAgain);
            Assert.True(oldAgain.activeInHierarchy);
            Assert.Same(parent, oldAgain.transform.parent);
            Assert.Equal((2, 1), (oldA.GetComponent<AwakeCounter>().awakes, oldA.GetComponent<AwakeCounter>().destroyed));
            // With nothing parked, spawning makes a new instance.
            Assert.NotSame(oldA, OldPool.EIPool.SpawnByPrefab(prefab));
        }

        /// <summary>
        /// Counts Awake and OnDestroy calls so the pool tests can see what each spawn and despawn
        /// triggers.
        /// </summary>
        public class AwakeCounter : MonoBehaviour
        {
            public int awakes, destroyed;
            void Awake() => awakes++;
            void OnDestroy() => destroyed++;
        }

        [Fact]
        public void Save_WritesLoadsChecksAndDeletesPerKey()
        {
            using var world = new World();
            // Contants is false for a key with no file, and load on it throws
            // FileNotFoundException.
            Assert.False(EISave.Contants("slot"));
            Assert.Throws<FileNotFoundException>(() => EISave.load("slot"));
            EISave.Save("{\"a\":1}", "slot");
            // A second save overwrites the first, and the line breaks are gone when loading it
            // back.
            EISave.Save("{\n\"a\":2\n}", "slot");
            Assert.True(EISave.Contants("slot"));
            // Each key is stored as key.json in the world folder.
            Assert.True(File.Exists(Path.Combine(world.Dir, "slot.json")));
            Assert.Equal("{\"a\":2}", EISave.load("slot"));
            EISave.Delete("slot");
            // Deleting a key that is already gone does not throw.
            EISave.Delete("slot");
            Assert.False(EISave.Contants("slot"));
        }
    }
}
