// Host: one running scene and the typed commands (keys, swipes, clicks, taps, typing, picks, waits) that drive it; prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using EvlaLio.Plugins;
using EvlaLio.SubGames.Sub2048;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Settings for one Session; Parse can set only Scene, Seed, DataDir and Log, so the other
    /// fields keep their defaults.
    /// </summary>
    public class HostOptions
    {
        public string Scene = "game";
        /// <summary>
        /// Masking keeps the low 16 bits, so the default seed lies in 0..65535 even when TickCount
        /// is negative.
        /// </summary>
        public int Seed = Environment.TickCount & 0xffff;
        public string DataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".business2048");
        public string AssetDir = Path.Combine(AppContext.BaseDirectory, "Data");
        public string Adcode = "110105";       // what the stand-in location service answers
        public float SecondsPerCommand = 0.5f;  // frames run after each command
        public bool Log;                        // print the game's Debug.Log lines too (warnings and errors always print)
        public string LocationUrl;              // set by Session from the stand-in server

        /// <summary>
        /// Flags are read left to right, so a repeated flag's last value wins. An unknown word or a
        /// flag with no value throws ArgumentException; a seed that is not an integer throws from
        /// int.Parse instead.
        /// </summary>
        public static HostOptions Parse(string[] args)
        {
            var o = new HostOptions();
            for (int i = 0; i < args.Length; i++)
            {
                // Next moves the loop's own index onto the value it returns, so the for loop does
                // not read that value again as a flag.
                string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException(args[i] + " needs a value");
                switch (args[i])
                {
                    case "--scene": o.Scene = Next(); break;
                    case "--seed": o.Seed = int.Parse(Next(), CultureInfo.InvariantCulture); break;
                    case "--data": o.DataDir = Next(); break;
                    case "--log": o.Log = true; break;
                    default: throw new ArgumentException("unknown option " + args[i]);
                }
            }
            // Checked after the loop, so a --scene anywhere in the arguments is validated; these
            // are the two scenes the constructor can build.
            if (o.Scene != "game" && o.Scene != "factory") throw new ArgumentException("unknown scene " + o.Scene);
            return o;
        }
    }

    /// <summary>
    /// The constructor resets Player and starts the server before building the scene; Dispose stops
    /// the server but leaves the built objects in place.
    /// </summary>
    public sealed class Session : IDisposable
    {
        public readonly HostOptions Options;
        public readonly GameObject Root;
        readonly StandIn.StandInServer server;
        /// <summary>
        /// Text of each component as last printed; Changes prints only entries that differ from it.
        /// </summary>
        Dictionary<Component, string> shown = new Dictionary<Component, string>();
        string shownBoard = "";

        public Session(HostOptions o)
        {
            Options = o;
            Directory.CreateDirectory(o.DataDir);
            Player.Reset(o.DataDir, o.Seed);
            Debug.unityLogger.filterLogType = o.Log ? LogType.Log : LogType.Warning;
            server = StandIn.StandInServer.Start(o.Adcode);
            EITime.url = server.ConfigUrl;
            // One request before the game's first: warms the HTTP stack so answers arrive within a command's frames.
            var warm = UnityEngine.Networking.UnityWebRequest.Get(server.ConfigUrl).SendWebRequest();
            // Waits up to 5000 ms; a timeout is ignored and construction goes on.
            SpinWait.SpinUntil(() => warm.isDone, 5000);
            o.LocationUrl = server.LocationUrl;
            Root = o.Scene == "factory" ? FactoryScene.Build(o) : GameScene.Build(o);
            // One command's worth of frames runs before anything is printed, so the first printout
            // shows the scene after its startup frames.
            Run(o.SecondsPerCommand);
        }

        public void Dispose() => server.Stop();

        // Frames of 1/60 s; a short sleep between them lets loopback HTTP answers arrive.
        public void Run(float seconds)
        {
            // Frames round up: 0.5 s gives 30, 0.01 s gives 1, 0 gives none. Each frame advances
            // the game a fixed 1/60 s whatever the wall-clock time.
            for (int i = 0, n = Mathf.CeilToInt(seconds * 60f); i < n; i++)
            {
                Player.Frame(1f / 60f);
                Thread.Sleep(1);
            }
        }

        // Runs one command line, then frames, and returns what changed on screen (or the whole screen for "show").
        public string Execute(string line)
        {
            // Only the first word is split off, so the argument may hold spaces; a null or blank
            // line returns an empty string and runs no frames.
            var parts = (line ?? "").Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            string cmd = parts[0].ToLowerInvariant(), arg = parts.Length > 1 ? parts[1].Trim() : "";
            string error = null;
            try
            {
                switch (cmd)
                {
                    case "up": case "down": case "left": case "right":
                        Input.PressKey(Moves[cmd].key); break;
                    case "swipe":
                        error = Swipe(arg); break;
                    case "click": case "tap":
                        error = Press(arg, cmd == "click"); break;
                    case "type":
                        error = Type(arg); break;
                    case "pick":
                        error = Pick(arg); break;
                    case "wait":
                        // Rejects non-numbers and negatives; parsing ignores the locale, so 2.5
                        // always means two and a half seconds. The wait replaces the usual
                        // post-command frames.
                        if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var s) || s < 0) return "wait needs seconds, e.g. wait 2\n";
                        Run(s);
                        return Changes();
                    case "show":
                        // No frames run; this full printout becomes the baseline for the next
                        // Changes.
                        return Screen();
                    case "quit": case "exit":
                        return "";
                    default:
                        return "unknown command '" + cmd + "' (up down left right, swipe DIR [NAME], click NAME, tap NAME|ROW,COL, type NAME TEXT, pick NAME INDEX, wait S, show, quit)\n";
                }
            }
            catch (Exception e)
            {
                // An exception becomes a one-line message; no frames run and the baseline is kept,
                // so anything the failed command did change shows in the next printout.
                error = "error: " + e.GetType().Name + ": " + e.Message;
            }
            if (error != null) return error + "\n";
            Run(Options.SecondsPerCommand);
            return Changes();
        }

        /// <summary>
        /// Each direction gives the arrow key pressed for a move and the screen-space unit vector a
        /// swipe follows.
        /// </summary>
        static readonly Dictionary<string, (KeyCode key, Vector2 dir)> Moves = new Dictionary<string, (KeyCode, Vector2)>
        {
            ["up"] = (KeyCode.UpArrow, Vector2.up), ["down"] = (KeyCode.DownArrow, Vector2.down),
            ["left"] = (KeyCode.LeftArrow, Vector2.left), ["right"] = (KeyCode.RightArrow, Vector2.right),
        };

        // swipe DIR [NAME]: a drag across the board's TouchPanel, or across the named object.
        string Swipe(string arg)
        {
            var p = arg.Split(' ', 2);
            if (!Moves.TryGetValue(p[0].ToLowerInvariant(), out var move)) return "swipe needs a direction: up, down, left or right";
            GameObject target = null;
            string error = "nothing here takes swipes";
            if (p.Length > 1) target = Find(p[1].Trim(), out error);
            else if (Root.GetComponentInChildren<TouchPanel>() is TouchPanel pad) target = pad.gameObject;
            if (!target) return error;
            var from = PointerInput.ScreenPoint(target);
            // Drags 200 screen units in the chosen direction; left from (300, 400) ends at (100,
            // 400).
            PointerInput.Drag(target, from, from + move.dir * 200f);
            return null;
        }

        // click: a button (or clickable object) by name, pressed at its centre; tap: a press on any object, at a point of it no child covers.
        // The press is one frame of Input (code that polls it sees it); then the object pressed gets the click, as on release.
        string Press(string name, bool button)
        {
            var go = Find(name, out var error);
            if (!go) return error;
            Vector2 at;
            if (button)
            {
                // Only the object's own components count, not those of its children.
                if (!go.GetComponent<Selectable>() && go.GetComponent<IPointerClickHandler>() == null) return name + " is not a button";
                if (go.GetComponent<Selectable>() is Selectable sel && !sel.interactable) return name + " is not interactable now";
                at = PointerInput.ScreenPoint(go);
                var top = Top(at);
                // The topmost hit at the centre must be the object or a descendant (IsChildOf is
                // true for the object itself); anything else on top blocks the click.
                if (top && !top.transform.IsChildOf(go.transform)) return name + " is covered by " + top.name;
            }
            else at = FreePoint(go);
            var target = Top(at);
            Input.SetMouse(at, isDown: true);
            Player.Frame(1f / 60f);
            if (target) PointerInput.Click(target);
            // The release is only set here; the frames Execute runs next are the first to see it.
            Input.SetMouse(at, isUp: true);
            return null;
        }

        static GameObject Top(Vector2 at) => PointerInput.RaycastAt(at).Select(r => r.gameObject).FirstOrDefault();

        // The centre, or else a point near a corner where the object itself is the topmost thing hit (so a panel's backdrop is tapped outside its window).
        static Vector2 FreePoint(GameObject go)
        {
            // The cast throws for an object without a RectTransform, which Execute reports as an
            // error message.
            var c = new Vector3[4];
            ((RectTransform)go.transform).GetWorldCorners(c);
            Vector2 lo = c[0], hi = c[2];
            // Tried in order: centre, then 5% in from each corner. For corners (0, 0) and (200,
            // 100) the points are (100, 50), (10, 5), (190, 5), (10, 95), (190, 95).
            foreach (var f in new[] { new Vector2(.5f, .5f), new Vector2(.05f, .05f), new Vector2(.95f, .05f), new Vector2(.05f, .95f), new Vector2(.95f, .95f) })
            {
                var pt = lo + Vector2.Scale(hi - lo, f);
                if (Top(pt) == go) return pt;
            }
            // No point had the object on top, so the centre is used and the tap lands on whatever
            // covers it.
            return (lo + hi) / 2f;
        }

        string Type(string arg)
        {
            var p = arg.Split(' ', 2);
            var go = Find(p[0], out var error);
            if (!go) return error;
            var field = go.GetComponent<TMP_InputField>();
            if (!field) return p[0] + " is not a text field";
            // Replaces the whole text at once; "type NAME" with nothing after it empties the
            // field.
            field.text = p.Length > 1 ? p[1] : "";
            return null;
        }

        string Pick(string arg)
        {
            var p = arg.Split(' ');
            var go = Find(p[0], out var error);
            if (!go) return error;
            var drop = go.GetComponent<TMP_Dropdown>();
            if (!drop) return p[0] + " is not a dropdown";
            // A bad or missing index lists the choices, e.g. "pick needs an index from 0 to 2: 0
            // Low, 1 Mid, 2 High".
            if (p.Length < 2 || !int.TryParse(p[1], out var i) || i < 0 || i >= drop.options.Count)
                return "pick needs an index from 0 to " + (drop.options.Count - 1) + ": " + string.Join(", ", drop.options.Select((x, k) => k + " " + x.text));
            drop.value = i;
            return null;
        }

        // Objects by name, active ones first; prefab templates are never found. "R,C" names the card (or else the slot) in row R, column C of the board, counted from 1.
        GameObject Find(string name, out string error)
        {
            error = null;
            var game = Root.GetComponentInChildren<GameController2048>();
            var rc = name.Split(',');
            // Only inside 1..4 and only with a GameController2048: "2,3" gives CardArray[1][2] or,
            // when that cell is empty, slots[6]. "5,1" and other pairs are looked up as names.
            if (game && rc.Length == 2 && int.TryParse(rc[0], out var r) && int.TryParse(rc[1], out var c) && r >= 1 && r <= 4 && c >= 1 && c <= 4)
            {
                var card = game.CardArray[r - 1][c - 1];
                return card ? card.gameObject : game.slots[(r - 1) * 4 + c - 1].gameObject;
            }
            // FindObjectsOfTypeAll also returns inactive objects; anything whose root is named
            // Prefabs is dropped.
            var all = Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g.name == name && g.transform.root.name != "Prefabs").ToList();
            // An active match wins; when every match is inactive the result is null.
            var go = all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
            if (!go) error = "no object named '" + name + "'";
            else if (!go.activeInHierarchy) { error = name + " is not on screen now"; go = null; }
            return go;
        }

        // ---- printing ----
        public string Screen()
        {
            var sb = new StringBuilder();
            shownBoard = Board();
            shown = Texts();
            sb.Append(shownBoard);
            foreach (var t in shown) sb.Append(t.Key.name).Append(": ").Append(t.Value).Append('\n');
            return sb.ToString();
        }

        public string Changes()
        {
            var sb = new StringBuilder();
            var board = Board();
            if (board != shownBoard) sb.Append(board);
            var now = Texts();
            foreach (var t in now)
                if (!shown.TryGetValue(t.Key, out var old) || old != t.Value) sb.Append(t.Key.name).Append(": ").Append(t.Value).Append('\n');
            // Texts printed before that are now empty, inactive or no longer found are listed by
            // name.
            var gone = shown.Keys.Where(k => !now.ContainsKey(k)).Select(k => k.name).ToList();
            if (gone.Count > 0) sb.Append("(gone: ").Append(string.Join(", ", gone)).Append(")\n");
            shownBoard = board;
            shown = now;
            return sb.ToString();
        }

        // Every active text with something in it, in hierarchy order; the cards are printed as the board instead.
        Dictionary<Component, string> Texts()
        {
            var grid = Root.GetComponentInChildren<GameController2048>()?.grid;
            var d = new Dictionary<Component, string>();
            // Root first, then every other root object that is active in the hierarchy.
            foreach (var root in new[] { Root }.Concat(Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g.transform.parent == null && g != Root && g.activeInHierarchy)))
            {
                // Inactive objects are skipped. TMP texts under the board grid are left out
                // because Board prints the cards; legacy Text is not filtered by the grid.
                foreach (var t in root.GetComponentsInChildren<TMP_Text>())
                    if (!string.IsNullOrEmpty(t.text) && !(grid && t.transform.IsChildOf(grid))) d[t] = OneLine(t.text);
                foreach (var t in root.GetComponentsInChildren<Text>())
                    if (!string.IsNullOrEmpty(t.text)) d[t] = OneLine(t.text);
            }
            return d;
        }

        /// <summary>
        /// Keeps each text on one printed line: "a\r\nb" becomes "a / b".
        /// </summary>
        static string OneLine(string s) => s.Replace("\r", "").Replace("\n", " / ");

        string Board()
        {
            var game = Root.GetComponentInChildren<GameController2048>();
            if (!game) return FactoryScene.Show(Root);
            var sb = new StringBuilder("board:\n");
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    var card = game.CardArray[i][j];
                    // Empty cells print a dot; a big-boss card prints its value and card name, a
                    // number card its value, any other card its showBoard text or else its type
                    // name. Padding to 10 aligns columns unless an entry is longer.
                    string s = !card ? "." : card is EvlaLio.Games.YI2048.BigBossNumberCard b ? b.string_value + " " + b.cardData?.cardName
                        : card is NumberCard n ? n.string_value : card.showBoard ? card.showBoard.valueString : card.GetType().Name;
                    sb.Append(' ').Append(s.PadRight(10));
                }
                sb.Append('\n');
            }
            return sb.ToString();
        }
    }
}
