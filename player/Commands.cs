/*
 * Turns each text command into calls on the scene's objects, then lets the host advance one frame.
 * Show walks every root from Host.Roots depth first and records the objects that display a button,
 * text or sprite in _shown. Find later resolves a number against that list, or a name by a fresh
 * depth-first search, so numbers refer to the most recent show. Click calls a button's onClick
 * listeners directly, while hover, unhover and drag first move Host.MousePosition onto the object
 * and then call its pointer handlers. A blank line skips the frame, and key runs one extra frame
 * of its own.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The player's input: runs one command line (show, click, hover, unhover, drag, key, wait, quit), then one
    /// frame. Log lines and sounds go to the same writer as they happen.
    /// </summary>
    public class Commands
    {
        readonly TextWriter _out;
        /// <summary>
        /// Objects numbered by the last show, where number n is at index n-1; entries can later be
        /// destroyed or deactivated, which Find checks before using one.
        /// </summary>
        readonly List<GameObject> _shown = new List<GameObject>();

        public Commands(TextWriter output)
        {
            _out = output;
            // Routes the host's own output lines into the same writer as the command replies, so
            // the two interleave in the order they happen.
            Host.Output = output.WriteLine;
        }

        /// <summary>Runs one command line and then one frame; false when the line is "quit".</summary>
        public bool Run(string line)
        {
            // A null separator splits on any whitespace, and empty entries are dropped, so "
            // click   3 " gives ["click", "3"].
            var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                // A blank line does nothing, not even a frame.
                return true;
            }
            // A missing argument becomes "", which a number lookup rejects and which wait cannot
            // parse.
            string arg = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "quit":
                    return false;
                case "show":
                    Show();
                    break;
                case "click":
                    Click(arg);
                    break;
                case "hover":
                    Each<IPointerEnterHandler>(arg, (h, e) => h.OnPointerEnter(e));
                    break;
                case "unhover":
                    Each<IPointerExitHandler>(arg, (h, e) => h.OnPointerExit(e));
                    break;
                case "drag":
                    Drag(arg, words.Length > 2 ? words[2] : "");
                    break;
                case "key":
                    Key(arg);
                    break;
                case "wait":
                    float seconds;
                    // The invariant culture makes "0.5" mean half a second in every locale.
                    if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        Host.Run(seconds);
                    }
                    else
                    {
                        _out.WriteLine("wait how many seconds?");
                    }
                    break;
                default:
                    _out.WriteLine("unknown command: " + words[0] + " (show, click, hover, unhover, drag, key, wait, quit)");
                    break;
            }
            // The frame runs even after an unknown command, a failed lookup or a bad wait
            // argument.
            Host.Frame();
            return true;
        }

        /// <summary>Prints every active object that shows something, indented by hierarchy and numbered.</summary>
        void Show()
        {
            // Numbering restarts at 1 on each show, so numbers from an earlier show no longer
            // apply.
            _shown.Clear();
            _out.WriteLine("[" + Host.SceneName + "]");
            foreach (var root in Host.Roots.ToList())
            {
                Print(root.transform, 0);
            }
        }

        void Print(Transform t, int depth)
        {
            // An inactive object is skipped together with its whole subtree.
            if (!t.gameObject.activeSelf)
            {
                return;
            }
            var parts = new List<string>();
            var go = t.gameObject;
            var button = go.GetComponent<Button>();
            if (button != null)
            {
                parts.Add(button.interactable ? "button" : "button (disabled)");
            }
            var text = go.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text))
            {
                parts.Add(Quote(text.text));
            }
            var mesh = go.GetComponent<TextMesh>();
            if (mesh != null && !string.IsNullOrEmpty(mesh.text))
            {
                parts.Add(Quote(mesh.text));
            }
            var image = go.GetComponent<Image>();
            if (image != null && image.sprite != null)
            {
                parts.Add("image " + image.sprite.name);
            }
            // Objects with nothing to show get no number, but their children are still visited one
            // level deeper. For example, a bare root "Managers" prints nothing, and its child
            // prints with two spaces of indent.
            if (parts.Count > 0)
            {
                _shown.Add(go);
                // The number is the count after adding, so the first printed object is 1. A button
                // labelled CLOSE prints as "Close: button, "CLOSE"".
                _out.WriteLine("{0}{1}. {2}: {3}", new string(' ', depth * 2), _shown.Count, go.name, string.Join(", ", parts));
            }
            for (int i = 0; i < t.childCount; i++)
            {
                Print(t.GetChild(i), depth + 1);
            }
        }

        static string Quote(string text)
        {
            // Line breaks become " / " and blank lines vanish, so "A\n\nB" prints as "A / B" in
            // quotes.
            return "\"" + string.Join(" / ", text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)) + "\"";
        }

        /// <summary>A number from the last show, or the first active object of that name ("(Clone)" may be left off).</summary>
        GameObject Find(string name)
        {
            int number;
            GameObject found = null;
            // Any name that parses as an integer is taken as a number, so an object literally
            // named "3" can only be reached through its show number.
            if (int.TryParse(name, out number))
            {
                // Out-of-range numbers, destroyed objects (Unity's null comparison) and objects
                // that are now inactive in the hierarchy all count as no match.
                if (number >= 1 && number <= _shown.Count && _shown[number - 1] != null && _shown[number - 1].activeInHierarchy)
                {
                    found = _shown[number - 1];
                }
            }
            else
            {
                // Roots are searched in order, each depth first, and the first match wins.
                found = Host.Roots.Select(r => Search(r.transform, name)).FirstOrDefault(g => g != null);
            }
            if (found == null)
            {
                _out.WriteLine("nothing matches \"" + name + "\"");
            }
            return found;
        }

        static GameObject Search(Transform t, string name)
        {
            if (!t.gameObject.activeSelf)
            {
                return null;
            }
            // "Goblin" matches both "Goblin" and "Goblin(Clone)".
            if (t.gameObject.name == name || t.gameObject.name == name + "(Clone)")
            {
                return t.gameObject;
            }
            for (int i = 0; i < t.childCount; i++)
            {
                var found = Search(t.GetChild(i), name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        void Click(string name)
        {
            var go = Find(name);
            if (go == null)
            {
                return;
            }
            var button = go.GetComponent<Button>();
            if (button == null)
            {
                _out.WriteLine(go.name + " is not a button");
            }
            else if (!button.interactable)
            {
                _out.WriteLine(go.name + " is disabled");
            }
            else
            {
                // Only the onClick listeners run; no pointer events are sent and the mouse
                // position is not moved.
                button.onClick.Invoke();
            }
        }

        /// <summary>Sends a pointer event at the object's position to each of its components that handle it.</summary>
        void Each<T>(string name, Action<T, PointerEventData> send)
        {
            var go = Find(name);
            if (go == null)
            {
                return;
            }
            Host.MousePosition = go.transform.position;
            // Collects every component on the object that implements the handler interface T.
            var handlers = go.GetComponents<Component>().OfType<T>().ToList();
            if (handlers.Count == 0)
            {
                _out.WriteLine(go.name + " does not react to that");
            }
            foreach (var h in handlers)
            {
                // Each handler gets its own event carrying only the object's position.
                send(h, new PointerEventData { position = go.transform.position });
            }
        }

        void Drag(string name, string onto)
        {
            var go = Find(name);
            // The target is looked up only when the dragged object was found, so a failed drag
            // prints a single "nothing matches" line.
            var target = go == null ? null : Find(onto);
            if (target == null)
            {
                return;
            }
            // The whole drag happens at the drop point, with no in-between positions.
            Vector2 drop = target.transform.position;
            Host.MousePosition = drop;
            var components = go.GetComponents<Component>();
            // An object counts as draggable only if it has a begin-drag handler; drag and end
            // handlers alone are not enough.
            if (!components.OfType<IBeginDragHandler>().Any())
            {
                _out.WriteLine(go.name + " cannot be dragged");
                return;
            }
            // Handlers run in the order begin, drag, end, each with a fresh event at the drop
            // point.
            foreach (var h in components.OfType<IBeginDragHandler>())
            {
                h.OnBeginDrag(new PointerEventData { position = drop });
            }
            foreach (var h in components.OfType<IDragHandler>())
            {
                h.OnDrag(new PointerEventData { position = drop });
            }
            foreach (var h in components.OfType<IEndDragHandler>())
            {
                h.OnEndDrag(new PointerEventData { position = drop });
            }
        }

        /// <summary>Holds the key for one frame; the frame after the command sees it released.</summary>
        void Key(string name)
        {
            KeyCode key;
            // Parsing ignores case, so "space" finds KeyCode.Space.
            if (!Enum.TryParse(name, true, out key))
            {
                _out.WriteLine("no such key: " + name);
                return;
            }
            // With the frame that Run adds afterwards, a key command advances two frames: one held
            // and one released.
            Host.SetKey(key, true);
            Host.Frame();
            Host.SetKey(key, false);
        }
    }
}
