// The phone's touch screen, keys and screen at the host's console: each line typed there is a player's action,
// played between frames (a press, drag or swipe over several frames), and `look` prints what the screen shows.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static class Phone
    {
        static readonly ConcurrentQueue<string> s_lines = new ConcurrentQueue<string>();
        // What the current command still does, one step a frame.
        static readonly Queue<Action> s_steps = new Queue<Action>();
        static GameObject s_pressed;

        public static void ReadConsole()
        {
            new System.Threading.Thread(() => { string line; while ((line = Console.ReadLine()) != null) s_lines.Enqueue(line.Trim()); }) { IsBackground = true }.Start();
        }

        // Before each frame: the next step of the command under way, else the next command typed.
        public static void BeforeFrame()
        {
            if (s_steps.Count > 0) { s_steps.Dequeue()(); return; }
            while (s_steps.Count == 0 && s_lines.TryDequeue(out string line)) Command(line);
            if (s_steps.Count > 0) s_steps.Dequeue()();
        }

        static void Say(string text) { Console.WriteLine("Host: t=" + Time.time.ToString("0.0") + "s " + text); }

        static void Command(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            string rest = line.Substring(words[0].Length).Trim();
            switch (words[0])
            {
                case "tap": Tap(rest); break;
                case "press": Press(rest); break;
                case "release": s_steps.Enqueue(Release); break;
                case "hold": Hold(words); break;
                case "drag": Drag(words); break;
                case "swipe": Swipe(words); break;
                case "touch": Touch(rest); break;
                case "key": Key(rest); break;
                case "pause": Engine.Pause(true); Say("app sent to the background"); break;
                case "resume": Engine.Pause(false); Say("app back in the foreground"); break;
                case "type": Type(rest); break;
                case "tilt": Tilt(rest); break;
                case "look": Look(); break;
                case "wait": Wait(words); break;
                default: Say("unknown command: " + line + " (tap, press, release, hold, drag, swipe, touch, key back, pause, resume, type, tilt, look, wait)"); break;
            }
        }

        // What a finger reaches, as `look` lists it: the UI's buttons, then the scene's objects, each with an enabled collider
        // and seen on the screen; the second and later of one name are told apart as <name>#2, <name>#3, ...
        static List<KeyValuePair<string, GameObject>> Reachable()
        {
            var objects = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(go => go.collider != null && go.collider.enabled && Shown(go)).ToList();
            var counts = new Dictionary<string, int>();
            var reachable = new List<KeyValuePair<string, GameObject>>();
            foreach (GameObject go in objects.Where(IsUi).Concat(objects.Where(go => !IsUi(go))))
            {
                int n = counts[go.name] = counts.TryGetValue(go.name, out int before) ? before + 1 : 1;
                reachable.Add(new KeyValuePair<string, GameObject>(n == 1 ? go.name : go.name + "#" + n, go));
            }
            return reachable;
        }

        // The object that `look` lists under that name, or null after saying so.
        static GameObject Find(string name)
        {
            GameObject go = Reachable().Where(o => o.Key == name).Select(o => o.Value).FirstOrDefault();
            if (go == null) Say("no object " + name + " on the screen");
            return go;
        }

        static bool IsUi(GameObject go) { return NGUITools.FindInParents<UIRoot>(go) != null; }

        // Where the object is on the screen: through the UI camera for the UI, the main camera for the scene.
        static Vector2 ScreenPoint(GameObject go)
        {
            Camera camera = IsUi(go) ? UICamera.mainCamera : Camera.main;
            return camera != null ? (Vector2)camera.WorldToScreenPoint(go.transform.position) : new Vector2(Screen.width / 2f, Screen.height / 2f);
        }

        // NGUI's whole tap on a button: press, release, click.
        static void Tap(string name)
        {
            if (EtceteraAndroid.AnswerAlert(name)) { Say("tap " + name + " (the dialog's button)"); return; }
            GameObject go = Find(name);
            if (go == null) return;
            bool tapped = UICamera.Tap(go);
            Say("tap " + name + (tapped ? "" : ": it takes no touch"));
        }

        // A finger down on the object: NGUI's OnPress on a UI object, and the engine's touch (mouse button 0) at its screen point.
        static void Press(string name)
        {
            GameObject go = Find(name);
            if (go == null) return;
            if (IsUi(go) && !UICamera.Press(go, true)) { Say("press " + name + ": it takes no touch"); return; }
            s_pressed = go;
            Input.BeginTouch(0, ScreenPoint(go));
            Say("press " + name);
        }

        // The finger up again: over the same UI object, NGUI clicks it.
        static void Release()
        {
            GameObject go = s_pressed;
            s_pressed = null;
            Input.EndTouch(0);
            if (go == null) { Say("release: nothing is pressed"); return; }
            if (IsUi(go))
            {
                UICamera.Press(go, false);
                UICamera.Click(go);
            }
            Say("release " + go.name);
        }

        static bool Seconds(string[] words, int index, out float seconds)
        {
            seconds = 0f;
            return words.Length > index && float.TryParse(words[index], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds);
        }

        // Frames in which the finger stays as it is (and the next commands wait).
        static void Pass(float seconds)
        {
            for (int i = 1; i < seconds / Engine.FrameStep; i++) s_steps.Enqueue(() => { });
        }

        static void Hold(string[] words)
        {
            if (!Seconds(words, 2, out float seconds)) { Say("hold <name> <seconds>"); return; }
            s_steps.Enqueue(() => Press(words[1]));
            Pass(seconds);
            s_steps.Enqueue(Release);
        }

        // The next commands typed wait that many seconds of game time (for a script of commands typed at once).
        static void Wait(string[] words)
        {
            if (!Seconds(words, 1, out float seconds)) { Say("wait <seconds>"); return; }
            s_steps.Enqueue(() => { });
            Pass(seconds);
        }

        const int MoveFrames = 10;

        // NGUI's drag and drop from one object onto another, the finger moving across the screen between them; with seconds,
        // the finger then stays on the target that long, rubbing to and fro across it (a sponge scrubbed over the frog).
        static void Drag(string[] words)
        {
            if (words.Length < 3) { Say("drag <name> <target> [seconds]"); return; }
            GameObject item = Find(words[1]), target = Find(words[2]);
            if (item == null || target == null) return;
            int rub = Seconds(words, 3, out float seconds) ? (int)(seconds / Engine.FrameStep) : 0;
            // The finger goes to where the target is on the screen at each step (the camera may be moving).
            Vector2 from = ScreenPoint(item);
            Stroke(item, from, MoveFrames + rub, i => i <= MoveFrames ? Vector2.Lerp(from, ScreenPoint(target), (float)i / MoveFrames)
                : ScreenPoint(target) + Vector2.right * (Screen.width / 40f) * Mathf.Sin(i * 0.6f), () =>
            {
                if (IsUi(item)) UICamera.Release(item, target);
                Say("drag " + item.name + " onto " + target.name);
            });
        }

        // A quick finger move across the object (a scroll view under NGUI, the gesture recognizers in the scene).
        static void Swipe(string[] words)
        {
            Vector2 direction;
            switch (words.Length < 3 ? "" : words[2])
            {
                case "left": direction = Vector2.left; break;
                case "right": direction = Vector2.right; break;
                case "up": direction = Vector2.up; break;
                case "down": direction = Vector2.down; break;
                default: Say("swipe <name> <left|right|up|down>"); return;
            }
            GameObject go = Find(words[1]);
            if (go == null) return;
            // The finger crosses the object: it starts two steps before its screen point and passes over it.
            Vector2 step = direction * (Screen.width / 3f / 5), from = ScreenPoint(go) - step * 2f;
            Stroke(go, from, 5, i => from + step * i, () =>
            {
                if (IsUi(go)) UICamera.Press(go, false);
                Say("swipe " + go.name + " " + words[2]);
            });
        }

        // A finger down on the object at a screen point, moved one position a frame (NGUI's OnDrag on a UI object too), and
        // lifted; then the end of the gesture.
        static void Stroke(GameObject go, Vector2 from, int moves, Func<int, Vector2> position, Action end)
        {
            Vector2 at = from;
            s_steps.Enqueue(() =>
            {
                if (IsUi(go)) UICamera.Press(go, true);
                Input.BeginTouch(0, from);
            });
            for (int i = 1; i <= moves; i++)
            {
                int move = i;
                s_steps.Enqueue(() =>
                {
                    Vector2 next = position(move);
                    if (IsUi(go)) UICamera.Drag(go, next - at);
                    Input.MoveTouch(0, next);
                    at = next;
                });
            }
            s_steps.Enqueue(() =>
            {
                Input.EndTouch(0);
                end();
            });
        }

        // A finger tap on a scene object: down and up at its screen point.
        static void Touch(string name)
        {
            GameObject go = Find(name);
            if (go == null) return;
            Vector2 at = ScreenPoint(go);
            s_steps.Enqueue(() => Input.BeginTouch(0, at));
            s_steps.Enqueue(() => { Input.EndTouch(0); Say("touch " + name + " at " + at); });
        }

        // The phone's back key is the engine's Escape.
        static void Key(string name)
        {
            if (name != "back") { Say("key back"); return; }
            s_steps.Enqueue(() => Input.PressKey(KeyCode.Escape));
            s_steps.Enqueue(() => { Input.ReleaseKey(KeyCode.Escape); Say("key back"); });
        }

        // The phone tilted to a side by 20 degrees, or laid flat again (its accelerometer, Input.acceleration), until the next tilt.
        static void Tilt(string side)
        {
            float x = side == "left" ? -1f : side == "right" ? 1f : side == "flat" ? 0f : float.NaN;
            if (float.IsNaN(x)) { Say("tilt <left|right|flat>"); return; }
            Input.acceleration = new Vector3(x * Mathf.Sin(20f * Mathf.Deg2Rad), 0f, -Mathf.Cos(x * 20f * Mathf.Deg2Rad));
            Say("tilt " + side);
        }

        // Text typed into the selected input field (a tap selects one), then the keyboard's return.
        static void Type(string text)
        {
            UIInput input = UICamera.selectedObject != null ? UICamera.selectedObject.GetComponent<UIInput>() : null;
            if (input == null || !input.enabled) { Say("type: no input field is selected"); return; }
            input.value = text;
            input.Submit();
            Say("type " + text + " into " + input.name);
        }

        // A UI object is seen unless it (or the widget or panel above it) is transparent, it is scaled down to nothing (as the menus hide buttons)
        // or it is out of the screen (as the closed inventory below its lower edge). A scene object is seen where its screen point lies on the
        // screen, in front of the camera, unless it is scaled down to less than a pixel there (as a worm that was hit). Either is seen only beyond
        // its camera's near clip plane: the UI camera's lies behind the camera (-10, as NGUI's), so a widget at a small negative z is seen.
        static bool Shown(GameObject go)
        {
            UIRoot root = NGUITools.FindInParents<UIRoot>(go);
            if (root != null && Mathf.Abs(go.transform.lossyScale.y) < 0.01f * Mathf.Abs(root.transform.lossyScale.y)) return false;
            Camera camera = root != null ? UICamera.mainCamera : Camera.main;
            if (camera == null) return root == null;
            Vector3 at = camera.WorldToScreenPoint(go.transform.position);
            if (at.z < camera.nearClipPlane || at.x < 0f || at.y < 0f || at.x > Screen.width || at.y > Screen.height) return false;
            if (root == null)
                return go.collider == null || ((Vector2)(camera.WorldToScreenPoint(go.collider.bounds.max) - camera.WorldToScreenPoint(go.collider.bounds.min))).magnitude >= 1f;
            UIRect rect = NGUITools.FindInParents<UIRect>(go);
            return rect == null || rect.finalAlpha > 0.001f;
        }

        // What the screen shows: the open panels, the objects a tap reaches (with an enabled collider), the bars' fill, the visible labels' text.
        public static void Look()
        {
            var objects = UnityEngine.Object.FindObjectsOfType<GameObject>();
            var reachable = Reachable();
            string Names(IEnumerable<string> list) { return string.Join(", ", list.Distinct()); }
            Say("look");
            Console.WriteLine("  panels: " + Names(objects.Where(go => go.GetComponent<UIPanel>() != null && go.GetComponent<UIPanel>().enabled && go.GetComponent<UIPanel>().finalAlpha > 0.001f).Select(go => go.name)));
            Console.WriteLine("  buttons: " + Names(reachable.Where(o => IsUi(o.Value)).Select(o => o.Key)));
            Console.WriteLine("  scene: " + Names(reachable.Where(o => !IsUi(o.Value)).Select(o => o.Key)));
            Console.WriteLine("  bars: " + string.Join(" | ", UnityEngine.Object.FindObjectsOfType<UISprite>()
                .Where(sprite => sprite.type == UIBasicSprite.Type.Filled && Shown(sprite.gameObject))
                .Select(sprite => sprite.transform.parent.parent.name + ": " + Mathf.RoundToInt(sprite.fillAmount * 100) + "%")));
            // The frog's animation, as the player sees it (the clap hands game's frog holds out the hand to tap).
            GameObject frog = GameObject.FindGameObjectWithTag("Player");
            if (frog != null && frog.GetComponent<Animator>() != null)
                Console.WriteLine("  frog: " + Animator.NameOf(frog.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).nameHash));
            SkinnedMeshRenderer mesh = frog != null ? frog.GetComponentInChildren<SkinnedMeshRenderer>() : null; // the mouth, as the lip sync sets it
            if (mesh != null && LipSync.Instance != null) Console.WriteLine("  mouth: " + string.Join(", ", LipSync.Instance.BlendShapPhonems.Select(p => p.Name + " " + Mathf.RoundToInt(mesh.GetBlendShapeWeight(p.Index)))));
            if (EtceteraAndroid.Alert != null)
                Console.WriteLine("  dialog: " + EtceteraAndroid.Alert[0] + " | " + EtceteraAndroid.Alert[1] + " | buttons: " + string.Join(", ", EtceteraAndroid.Alert.Skip(2)));
            Console.WriteLine("  labels: " + string.Join(" | ", UnityEngine.Object.FindObjectsOfType<UILabel>()
                .Where(label => Shown(label.gameObject) && !string.IsNullOrEmpty(label.text)).Select(label => label.name + ": " + label.text.Replace("\n", " "))));
        }
    }
}
