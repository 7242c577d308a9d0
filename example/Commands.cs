/*
 * Drives the game from text commands. Do splits a line and sends its first word to a handler that
 * presses a Button, calls a public script method by reflection, or feeds mouse or key input, and
 * then lets PlayerLoop advance so the game can react. Around each command Do takes a State
 * snapshot of what the player sees and reports each key that changed, appeared or vanished. That
 * report follows the messages and new script errors that Flush drains. Handlers locate objects
 * through FindAll, which walks every scene root depth first and puts showing objects first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // A player's commands, one a line, each answered with what changed.
    public static partial class Host
    {
        const float Settle = 0.6f;   // after a press: long enough for a panel to open and PanelManager to take the next

        public static string Do(string line)
        {
            // Splitting on a null separator breaks on any whitespace, and RemoveEmptyEntries drops
            // the gaps, so "tap   Play" gives two words. A blank line returns an empty answer
            // before any snapshot is taken.
            var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            var before = State();
            string note = null;
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "tap": note = Tap(words); break;
                    case "click": note = Click(words); break;
                    case "swipe": note = Swipe(words); break;
                    case "key":
                        // Parsing ignores case, so "key escape" works; an unknown name gives the
                        // usage line without advancing time.
                        if (words.Length < 2 || !Enum.TryParse<KeyCode>(words[1], true, out var key)) return "usage: key <KeyCode>";
                        Input.PressKey(key);
                        PlayerLoop.Step();
                        PlayerLoop.Run(Settle);
                        break;
                    case "wait":
                        // With the invariant culture, "0.5" is the only decimal form accepted, so
                        // "wait 0,5" gives the usage line.
                        if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var s)) return "usage: wait <seconds>";
                        PlayerLoop.Run(s);
                        break;
                    // show answers directly with no diff, but it still drains Flush so its
                    // messages are not carried into the next command's answer.
                    case "show": return Flush() + Show();
                    case "help": return Help;
                    default: return "unknown command '" + words[0] + "'\n" + Help;
                }
            }
            catch (Exception e)
            {
                // Any handler exception becomes a one-line note, so the diff still runs. A
                // TargetInvocationException from a reflected call is unwrapped, so the note shows
                // the called method's own exception type and message.
                note = "! " + (e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e).ToString().Split('\n')[0];
            }
            // Messages and errors raised during the command come first, then the note, then the
            // changed keys.
            var sb = new StringBuilder(Flush());
            if (note != null) sb.AppendLine(note.StartsWith("  ") ? note : "  " + note);
            var after = State();
            bool changed = false;
            foreach (var kv in after)
            {
                // A key missing before leaves old null, so it prints as its new value alone. For
                // example, gold going from 10 to 12 prints "  gold: 10 -> 12", while a new map key
                // prints "  map: levels 1-20".
                before.TryGetValue(kv.Key, out var old);
                if (old == kv.Value) continue;
                sb.AppendLine("  " + kv.Key + ": " + (old == null ? "" : old + " -> ") + kv.Value);
                changed = true;
            }
            // Keys that disappear, such as score and table when Play is left, are reported as
            // gone.
            foreach (var kv in before)
                if (!after.ContainsKey(kv.Key)) { sb.AppendLine("  " + kv.Key + ": " + kv.Value + " -> (gone)"); changed = true; }
            // A note on its own, such as a usage line, counts as an answer, so "(no change)"
            // appears only when there is neither a note nor a change.
            if (!changed && note == null) sb.AppendLine("  (no change)");
            return sb.ToString().TrimEnd('\n', '\r');
        }

        /// <summary>
        /// quit never reaches Do, because Program's loop breaks on it first; passed to Do it would
        /// be an unknown command.
        /// </summary>
        const string Help =
            "tap <object> <Method> [arg]   a button: that public method of the object's script\n" +
            "tap <object>                  press the object's Button (onClick)\n" +
            "click <object> | click <x> <y>  tap the screen where the object is (cards, hand, save, used, fish)\n" +
            "swipe <dx>                    mouse down at x=0, up at x=dx\n" +
            "key <KeyCode>                 e.g. key Escape\n" +
            "wait <seconds>                let time pass\n" +
            "show                          the scene, panels, money, texts and the table\n" +
            "quit";

        // Messages to the platform and new script errors since the last call.
        public static string Flush()
        {
            var sb = new StringBuilder(pending.ToString());
            pending.Clear();
            var errors = PlayerLoop.Errors;
            // errorsSeen counts the errors already reported. With 5 errors and errorsSeen at 3,
            // entries 3 and 4 are reported, each by its first line only, and errorsSeen ends at 5.
            for (; errorsSeen < errors.Count; errorsSeen++) sb.AppendLine("  ! error: " + errors[errorsSeen].Split('\n')[0]);
            return sb.ToString();
        }

        // ---------------------------------------------------------------- tap

        static string Tap(string[] w)
        {
            // Returns null on success, or a one-line reason otherwise. With two words it presses a
            // Button; with more it calls a named method.
            if (w.Length < 2) return "usage: tap <object> [<Method> [arg]]";
            // While the EventSystem object is switched off, neither form of tap goes through.
            if (!EventSystem.activeSelf) return "(input blocked: the EventSystem is off)";
            var objects = FindAll(w[1]);
            if (objects.Count == 0) return "no object '" + w[1] + "'";
            if (w.Length == 2)
            {
                // FindAll puts showing objects first, so a showing Button wins over a hidden one
                // with the same name. The chosen object must then be showing and its Button
                // component enabled.
                var go = objects.FirstOrDefault(o => o.GetComponent<Button>() != null);
                if (go == null) return w[1] + " has no Button";
                if (!go.activeInHierarchy) return w[1] + " is not showing";
                if (!go.GetComponent<Button>().enabled) return w[1] + " is not enabled";
                // Invoking onClick runs the listeners directly, with no pointer events and no
                // interactable check.
                go.GetComponent<Button>().onClick.Invoke();
                PlayerLoop.Run(Settle);
                return null;
            }
            // Every word after the method name becomes one argument, so "tap Board SetTitle Big
            // Fish" passes "Big Fish".
            string arg = w.Length > 3 ? string.Join(" ", w.Skip(3)) : null;
            // The scripts on each candidate object are searched in turn. Because showing objects
            // come first, reaching a hidden object that has the method means no showing one had
            // it.
            foreach (var go in objects)
                foreach (var mb in Scripts(go))
                {
                    // Meeting a SystemNotify script ends the search at once with a refusal, before
                    // the method is even looked up on it.
                    if (mb is SystemNotify) return "SystemNotify's methods are the platform's callbacks: no button reaches them";
                    var m = FindMethod(mb.GetType(), w[2], arg != null);
                    if (m == null) continue;
                    if (!go.activeInHierarchy) return w[1] + " is not showing";
                    object[] args = arg == null ? new object[0] : new[] { Parse(arg, m.GetParameters()[0].ParameterType) };
                    m.Invoke(mb, args);
                    PlayerLoop.Run(Settle);
                    return null;
                }
            return "no public method " + w[2] + (arg == null ? "()" : "(arg)") + " on " + w[1];
        }

        static IEnumerable<MonoBehaviour> Scripts(GameObject go)
        {
            return go.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.gameObject == go);
        }

        // A button can call a public method with no parameter or one string, int, float or bool (these first).
        static MethodInfo FindMethod(Type t, string name, bool withArg)
        {
            var ms = t.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == name && m.GetParameters().Length == (withArg ? 1 : 0) && !IsEngine(m.DeclaringType)).ToList();
            Type[] order = { typeof(string), typeof(int), typeof(float), typeof(bool) };
            // With an argument, the sort key is (index + 5) % 5. That gives string 0, int 1, float
            // 2, bool 3, and 4 for any other type, whose index is -1, so other types come last.
            // OrderBy is stable, so ties keep GetMethods order.
            return ms.OrderBy(m => withArg ? (Array.IndexOf(order, m.GetParameters()[0].ParameterType) + order.Length + 1) % (order.Length + 1) : 0).FirstOrDefault();
        }

        static object Parse(string s, Type t)
        {
            if (t == typeof(string)) return s;
            if (t == typeof(int)) return int.Parse(s, CultureInfo.InvariantCulture);
            if (t == typeof(float)) return float.Parse(s, CultureInfo.InvariantCulture);
            // Only "1", "true" and "on" (the words in any case) give true. Any other text, "yes"
            // included, gives false rather than failing.
            if (t == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("on", StringComparison.OrdinalIgnoreCase);
            throw new ArgumentException("can't pass '" + s + "' as " + t.Name);
        }

        // ---------------------------------------------------------------- click, swipe

        static string Click(string[] w)
        {
            Vector3 p;
            // Two numbers make a screen point. With three words where one is not a number, neither
            // branch fits and the usage line is returned.
            if (w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
                && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
                p = new Vector3(x, y, 0);
            else if (w.Length == 2)
            {
                var target = ClickTarget(w[1]);
                if (target == null) return "no object '" + w[1] + "' showing";
                p = target.Value;
            }
            else return "usage: click <object> | click <x> <y>";
            Input.PressMouse(p);
            PlayerLoop.Step();
            PlayerLoop.Run(Settle);
            return null;
        }

        static Vector3? ClickTarget(string name)
        {
            var gm = GameManagerInstance();
            // save, used and hand name GameManager positions only while its object is active;
            // otherwise they are looked up as object names.
            if (gm != null && name == "save") return gm.savePos;
            if (gm != null && name == "used") return gm.usedPos;
            // hand aims at the last card in the hand list, or at handPos when the hand is empty.
            if (gm != null && name == "hand") return gm.handCardList.Count > 0 ? gm.handCardList[gm.handCardList.Count - 1].transform.position : gm.handPos;
            var go = FindAll(name).FirstOrDefault(o => o.activeInHierarchy);
            return go == null ? (Vector3?)null : go.transform.position;
        }

        static string Swipe(string[] w)
        {
            if (w.Length < 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var dx)) return "usage: swipe <dx>";
            // The press at the origin and the release at (dx, 0, 0) land in separate frames, so
            // "swipe -300" is a drag 300 units to the left.
            Input.PressMouse(Vector3.zero);
            PlayerLoop.Step();
            Input.ReleaseMouse(new Vector3(dx, 0, 0));
            PlayerLoop.Step();
            PlayerLoop.Run(Settle);
            return null;
        }

        // ---------------------------------------------------------------- finding objects

        public static GameObject Find(string name) { return FindAll(name).FirstOrDefault(); }

        // Objects by name or path ("A/B"), showing ones first; "LevelButton<n>" is the map button now showing
        // level n; a script's class name finds the object that carries it.
        public static List<GameObject> FindAll(string name)
        {
            var objects = Everything().ToList();
            var c = Regex.Match(name, @"^c(\d+)\.(\d+)\.(\d+)$");
            // A card alias answers on its own, even with no match, and no other rule is tried.
            // Only showing table cards count, and the text must equal CardAlias exactly, so
            // c01.2.3 never matches.
            if (c.Success)
                return objects.Where(o => o.activeInHierarchy && CardAlias(o) == name).ToList();
            var f = Regex.Match(name, @"^fish(\d+)$");
            if (f.Success && FishSpawn.instance != null)
            {
                var fish = FishSpawn.instance.GetComponentsInChildren<Fish>();
                int n = int.Parse(f.Groups[1].Value);
                // fish1 is the first Fish under FishSpawn in hierarchy order, the same numbering
                // Show prints. An index out of range falls through to the name rules.
                if (n >= 1 && n <= fish.Length) return new List<GameObject> { fish[n - 1].gameObject };
            }
            var m = Regex.Match(name, @"^LevelButton(\d+)$");
            if (m.Success)
            {
                int n = int.Parse(m.Groups[1].Value);
                var buttons = objects.Select(o => o.GetComponent<LevelButton>()).Where(b => b != null && b.index == n).Select(b => b.gameObject).ToList();
                if (buttons.Count > 0) return Showing(buttons);
            }
            // Leading and trailing slashes are trimmed, so "/A/B/" means "A/B". A path only has to
            // match the end of an object's full path, so "B" alone finds every object named B.
            string[] parts = name.Trim('/').Split('/');
            var named = objects.Where(o => PathEnds(o, parts)).ToList();
            if (named.Count > 0) return Showing(named);
            return Showing(objects.Where(o => Scripts(o).Any(s => s.GetType().Name == name)).ToList());
        }

        static List<GameObject> Showing(List<GameObject> list)
        {
            return list.Where(o => o.activeInHierarchy).Concat(list.Where(o => !o.activeInHierarchy)).ToList();
        }

        static bool PathEnds(GameObject go, string[] parts)
        {
            // Walks up the parents from the last part. Parts [Panel, OK] match Canvas/Panel/OK,
            // but not an OK at a root, whose missing parent fails the test.
            Transform t = go.transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.gameObject.name != parts[i]) return false;
                t = t.parent;
            }
            return true;
        }

        // every object in the scene (not the prefabs), depth first from the roots
        static IEnumerable<GameObject> Everything()
        {
            var seen = new HashSet<GameObject>();
            // The roots are copied before walking. Null roots, objects that have a parent, and the
            // Prefabs object are skipped, and the seen set drops any object reached twice.
            foreach (var root in PlayerLoop.roots.ToList())
            {
                if (root == null || root.transform.parent != null || root == Prefabs) continue;
                foreach (var go in Tree(root)) if (seen.Add(go)) yield return go;
            }
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            for (int i = 0; i < go.transform.children.Count; i++)
                foreach (var c in Tree(go.transform.GetChild(i).gameObject)) yield return c;
        }

        // ---------------------------------------------------------------- what the player sees

        static GameManager GameManagerInstance()
        {
            var gm = GameManager.instance;
            // An inactive GameManager counts as none, so Play-only keys, click targets and table
            // lines vanish while it is hidden.
            return gm != null && gm.gameObject.activeInHierarchy ? gm : null;
        }

        static string ActivePanels()
        {
            var pm = PanelManager.instance;
            if (pm == null) return "";
            var open = new List<string>();
            for (int i = 0; i < pm.transform.children.Count; i++)
            {
                var c = pm.transform.GetChild(i).gameObject;
                // Only direct children of the PanelManager that carry a PanelBase and are open by
                // their own active flag are listed, in child order. No PanelManager gives "", and
                // none open gives "none".
                if (c.activeSelf && c.GetComponent<PanelBase>() != null) open.Add(c.name);
            }
            return open.Count == 0 ? "none" : string.Join(", ", open);
        }

        static string CardName(Card card)
        {
            if (card == null) return "-";
            int value = card.cardValue;
            // 100 is the Joker and 0-12 index the names, so 9 gives "10" and 12 gives "K". Any
            // other value prints as its number.
            return value == 100 ? "Joker" : value >= 0 && value < 13 ? new[] { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" }[value] : value.ToString();
        }

        // a table card's name for the player: c<layer>.<row>.<column>
        static string CardAlias(GameObject go)
        {
            var gm = GameManagerInstance();
            // Returns null for any object not in the table list. Otherwise it uses the Card's x, y
            // and z, so 2, 0 and 5 give "c2.0.5".
            if (gm == null || !gm.tableCardList.Contains(go)) return null;
            var card = go.GetComponent<Card>();
            return "c" + card.x + "." + card.y + "." + card.z;
        }

        static string CardLine(GameObject go)
        {
            var card = go.GetComponent<Card>();
            var marks = new List<string>();
            if (card.isGold) marks.Add("gold");
            if (card.isBlue) marks.Add("blue");
            string obstacle = card.cardType == CardType.UpDown ? (card.upDownValue == 1 ? " down" : " up") : "";
            var flags = new Dictionary<string, bool> { { "bandage", card.isbandage }, { "key#", card.isKey }, { "lock#", card.isLock }, { "moss", card.isMoss },
                { "vine", card.isVine }, { "chain ", card.isChain }, { "kelp ", card.isKelp }, { "leaf", card.isLeaf }, { "mossupdown", card.isMossUpDown }, { "vineupdown", card.isVineUpDown } };
            // Names ending in # or a space get specialValue appended: key# with 3 prints " key#3",
            // and chain with 2 prints " chain 2". The others print only their name.
            foreach (var kv in flags)
                if (kv.Value) obstacle += " " + kv.Key + (kv.Key.EndsWith("#") || kv.Key.EndsWith(" ") ? card.specialValue.ToString() : "");
            // The columns are fixed: the alias is padded to 8, the name to 5, the face to 4 and
            // free/covered to 7, followed by the obstacles and colour marks.
            return string.Format("    {0,-8} {1,-5} {2,-4} {3,-7}{4}{5}", CardAlias(go), CardName(card),
                card.isBack ? "down" : "up", card.isPressed ? "covered" : "free",
                obstacle, marks.Count > 0 ? " [" + string.Join(",", marks) + "]" : "");
        }

        // The short state compared before and after each command.
        static Dictionary<string, string> State()
        {
            var s = new Dictionary<string, string>();
            var sm = SceneManager.instance;
            if (sm == null) return s;
            s["scene"] = sm.nowScene.ToString();
            var stack = PanelManager.instance == null ? null : PanelManager.instance.panelStack;
            s["panel"] = stack == null || stack.Count == 0 ? "none" : stack.Peek().gameObject.name;
            s["showing"] = ActivePanels();
            s["gold"] = DataManager.GetGoldCount().ToString();
            s["silver"] = DataManager.GetGoldSilverCount().ToString();
            s["lives"] = DataManager.GetStrengthCount() + "/" + DataManager.GetSteengthMax();
            s["stage"] = DataManager.stage.ToString();
            // Covers six tool slots, 0 to 5: "-" where GetToolStatus is true, otherwise the count,
            // for example "2 - 0 1 5 3".
            s["tools"] = string.Join(" ", Enumerable.Range(0, 6).Select(i => DataManager.GetToolStatus(i) ? "-" : DataManager.GetToolCount(i).ToString()));
            s["undo"] = DataManager.GetUnDoCount().ToString();
            s["volume"] = "music " + PlayerPrefs.GetFloat("Music", 1) + ", sound " + PlayerPrefs.GetFloat("Sound", 1);
            int open = 0;
            // Scans down from levelCount and stops at the first level whose GetStageStatus is
            // false. With 100 levels, false only for 1-12, it gives "up to 12"; if all are true it
            // stays 0.
            for (int i = LevelButtonManager.levelCount; i > 0 && open == 0; i--) if (!DataManager.GetStageStatus(i)) open = i;
            s["unlocked"] = "up to " + open;
            // The manager is found even while hidden, but map is set only when it is showing. The
            // range comes from the active LevelButtons under it with an index above 0, for example
            // "levels 21-40".
            var lbm = Everything().FirstOrDefault(o => o.GetComponent<LevelButtonManager>() != null);
            if (lbm != null && lbm.activeInHierarchy)
            {
                var shown = lbm.GetComponentsInChildren<LevelButton>().Select(b => b.index).Where(i => i > 0).OrderBy(i => i).ToList();
                if (shown.Count > 0) s["map"] = "levels " + shown.First() + "-" + shown.Last();
            }
            var puzzle = PanelManager.instance == null ? null : PanelManager.instance.transform.Find("Puzzle");
            if (puzzle != null && puzzle.gameObject.activeSelf)
            {
                var p = puzzle.GetComponent<PanelPuzzle>();
                // index and mask are read by name through Get, and an inactive mask counts as a
                // placed piece. For example, inactive masks 0 and 3 of 9 give "pieces set: 0,3 of
                // 9".
                int map = (int)Get(p, "index");
                var pieces = (Get(p, "mask") as GameObject[]) ?? new GameObject[0];
                s["puzzle"] = "map " + map + ", pieces set: " + (pieces.Any(g => !g.activeSelf) ? string.Join(",", Enumerable.Range(0, pieces.Length).Where(i => !pieces[i].activeSelf)) : "none") + " of " + pieces.Length;
            }
            var help = PanelManager.instance == null ? null : PanelManager.instance.transform.Find("Help");
            if (help != null && help.gameObject.activeSelf)
            {
                var pages = help.GetComponent<PanelHelp>().text;
                // The page is one plus the index of the first active page object, so none active
                // gives "page 0".
                s["help"] = "page " + (Array.FindIndex(pages, g => g.activeSelf) + 1) + " of " + pages.Length;
            }
            var gm = GameManagerInstance();
            if (gm != null && s["scene"] == "Play")
            {
                s["score"] = gm.currentScore.ToString();
                var ui = GameUIManager.instance;
                if (ui != null && ui.handCardCount != null) s["hand"] = ui.handCardCount.handCount.text;
                s["used"] = gm.usedCardList.Count == 0 ? "-" : CardName(gm.usedCardList.Peek().GetComponent<Card>());
                s["table"] = gm.tableCardList.Count + " (" + gm.tableCardList.Count(g => !g.GetComponent<Card>().isPressed) + " free)";
                s["over"] = gm.isGameOver.ToString();
            }
            if (s["scene"] == "Fish" && FishSpawn.instance != null) s["fish"] = FishSpawn.instance.fishCount.text;
            return s;
        }

        public static string Summary()
        {
            return string.Join("\n", State().Select(kv => "  " + kv.Key + ": " + kv.Value));
        }

        static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parent) names.Add(t.gameObject.name);
            names.Reverse();
            return string.Join("/", names);
        }

        public static string Show()
        {
            var sb = new StringBuilder(Summary()).AppendLine();
            sb.AppendLine("  texts:");
            // Lists every enabled, non-empty Text on a showing object by its full path. Texts
            // whose parent has a LevelButton are skipped, and line breaks become spaces so each
            // text stays on one line.
            foreach (var go in Everything().Where(o => o.activeInHierarchy))
            {
                var text = go.GetComponent<Text>();
                if (text == null || string.IsNullOrEmpty(text.text) || !text.enabled) continue;
                if (go.transform.parent != null && go.transform.parent.GetComponent<LevelButton>() != null) continue;
                sb.AppendLine("    " + PathOf(go) + " = " + text.text.Replace("\n", " "));
            }
            var gm = GameManagerInstance();
            if (gm != null && SceneManager.instance.nowScene == SceneType.Play)
            {
                sb.AppendLine("  table (name, value, face, free/covered, obstacle):");
                foreach (var go in gm.tableCardList) sb.AppendLine(CardLine(go));
            }
            if (FishSpawn.instance != null && FishSpawn.instance.gameObject.activeInHierarchy)
            {
                sb.AppendLine("  fish (name, type, gold to collect, hungry):");
                var fish = FishSpawn.instance.GetComponentsInChildren<Fish>();
                // Fish are numbered from 1 in GetComponentsInChildren order, the same order
                // FindAll uses for fishN, so the printed names can be typed back.
                for (int i = 0; i < fish.Length; i++)
                {
                    var f = fish[i];
                    sb.AppendLine("    fish" + (i + 1) + "  type " + f.fishType + (f.canCollect ? "  gold" : "") +
                        (f.fishFood != null ? "  hungry" : ""));
                }
            }
            return sb.ToString().TrimEnd('\n', '\r');
        }
    }
}
