// The command-script language: drives frames, touches, taps and keys, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using _TheGame.Scripts;
using _TheGame.Scripts.StateMachine;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Turns script lines into EngineHost calls. Execute parses and dispatches each line,
    /// ActiveObjects supplies the object order that Click, Type and Show search, and Print carries
    /// every message out.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Uses the EngineHost.Output delegate when one is set, otherwise Console.WriteLine, and
        /// calls whichever it picked with the text.
        /// </summary>
        static void Print(string text) => (EngineHost.Output ?? Console.WriteLine)(text);

        /// <summary>
        /// Invariant culture makes "0.5" parse as one half on any locale; malformed text throws
        /// FormatException.
        /// </summary>
        static float Num(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        // One command; `#` starts a comment. Input commands (touch, drag, release, click, key) take one frame.
        public static void Execute(string line)
        {
            // Everything from the first '#' is dropped, so "wait 2 # settle" runs as "wait 2", and
            // a '#' inside typed text cuts the text there.
            int comment = line.IndexOf('#');
            if (comment >= 0) line = line.Substring(0, comment);
            // The whitespace split is capped at three parts, which keeps the rest whole: "type
            // Name hello  world" gives type, Name and "hello  world". A missing argument throws
            // IndexOutOfRangeException in the cases below.
            var parts = line.Trim().Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return;
            Print("> " + string.Join(" ", parts));
            switch (parts[0].ToLowerInvariant())
            {
                case "wait":
                    EngineHost.Run(Num(parts[1]));
                    break;
                case "touch":
                    EngineHost.TouchDown(new Vector2(Num(parts[1]), Num(parts[2])));
                    // One frame runs after the input, so the game sees it before the next command.
                    EngineHost.Step();
                    break;
                case "drag":
                    EngineHost.TouchMove(new Vector2(Num(parts[1]), Num(parts[2])));
                    EngineHost.Step();
                    break;
                case "release":
                    EngineHost.TouchUp();
                    EngineHost.Step();
                    break;
                case "click":
                    Click(parts[1]);
                    break;
                case "type":
                    Type(parts[1], parts.Length > 2 ? parts[2] : "");
                    break;
                case "key":
                    // Key names match case-insensitively, so "space" and "Space" both give
                    // KeyCode.Space.
                    if (!Enum.TryParse(parts[1], true, out KeyCode key)) { Print("unknown key " + parts[1]); break; }
                    EngineHost.PressKey(key);
                    EngineHost.Step();
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Print("unknown command " + parts[0]);
                    break;
            }
        }

        // Active objects in hierarchy order (roots in creation order, then depth first).
        static IEnumerable<GameObject> ActiveObjects()
        {
            var stack = new Stack<Transform>();
            // Roots are pushed in reverse and children last to first, so the pops run depth first
            // in creation order: roots A and B, where A has children A1 and A2, yield A, A1, A2,
            // B.
            foreach (var root in EngineHost.AllGameObjects.Where(go => go.transform.parent == null).Reverse())
                stack.Push(root.transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                // Skipping an inactive object also skips its whole subtree, because its children
                // are never pushed.
                if (!t.gameObject.activeInHierarchy) continue;
                yield return t.gameObject;
                for (int i = t.childCount - 1; i >= 0; i--) stack.Push(t.GetChild(i));
            }
        }

        static void Click(string name)
        {
            // The first same-named active object whose Button is enabled and interactable wins;
            // same-named objects without a usable button are passed over. The lazy walk stops at
            // that match.
            var button = ActiveObjects().Where(go => go.name == name)
                .Select(go => go.GetComponent<Button>())
                .FirstOrDefault(b => b != null && b.enabled && b.interactable);
            if (button == null)
            {
                Print("no active button " + name);
                return;
            }
            // Invokes the listeners directly, without pointer events, then runs one frame so their
            // effects land.
            button.onClick.Invoke();
            EngineHost.Step();
        }

        static void Type(string name, string text)
        {
            // The first same-named active object that carries TMP_Text or a legacy Text gets the
            // text, with TMP_Text checked first; later matches are left unchanged.
            foreach (var go in ActiveObjects().Where(go => go.name == name))
            {
                var tmp = go.GetComponent<TMP_Text>();
                if (tmp != null) { tmp.text = text; return; }
                var legacy = go.GetComponent<Text>();
                if (legacy != null) { legacy.text = text; return; }
            }
            Print("no active text " + name);
        }

        // The current state, the UI texts and buttons on screen, and a line about the world.
        static void Show()
        {
            var navigator = Navigator.instance;
            var state = navigator != null && navigator.topState != null ? navigator.topState.GetName().ToString() : "none";
            Print("-- screen (state " + state + ") --");
            foreach (var go in ActiveObjects())
            {
                var button = go.GetComponent<Button>();
                // Only enabled Button components are listed as buttons; a disabled one falls
                // through to the text check below.
                if (button != null && button.enabled)
                {
                    var label = go.GetComponentInChildren<TMP_Text>()?.text ?? go.GetComponentInChildren<Text>()?.text;
                    Print("  [" + go.name + "]" + (!string.IsNullOrEmpty(label) ? " \"" + label + "\"" : "")
                        + (button.interactable ? "" : " (not interactable)"));
                    continue;
                }
                // Texts directly under a Button were already shown as its label. Deeper
                // descendants are not skipped.
                if (go.transform.parent != null && go.transform.parent.GetComponent<Button>() != null) continue;
                // Only TextMeshProUGUI is read here, so world-space TextMeshPro labels, such as a
                // cube's hit points, are not listed.
                var text = go.GetComponent<TextMeshProUGUI>()?.text ?? go.GetComponent<Text>()?.text;
                // Trim removes only U+200B, so a text made solely of zero-width spaces counts as
                // empty and is skipped; ordinary spaces still print.
                if (!string.IsNullOrEmpty(text?.Trim('\u200b'))) Print("  " + go.name + ": " + text);
            }
            // Both Find calls see active objects only, so the inactive prefab ship and cube are
            // never counted. For example, a ship at (1.234, 0, 10.06) with 3 cubes prints "ship at
            // x=1.23 z=10.1, 3 cubes".
            var ship = Object.FindObjectOfType<PlayerCharacter>();
            var cubes = Object.FindObjectsOfType<TargetCube>().Length;
            Print("  world: " + (ship != null
                ? string.Format(CultureInfo.InvariantCulture, "ship at x={0:0.00} z={1:0.0}", ship.transform.position.x, ship.transform.position.z)
                : "no ship") + ", " + cubes + " cubes");
        }
    }
}
