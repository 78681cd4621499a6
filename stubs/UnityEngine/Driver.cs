// Stands in for the screen and the touch input of the device: prints the live UI, taps, types, calls wired handlers.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>The active objects of the loaded scenes as an indented tree, with the text each Text shows;
        /// unless all, only objects that show text or take input (and their parents).</summary>
        public static string ScreenText(bool all = false)
        {
            var sb = new StringBuilder();
            foreach (var r in Roots().Where(g => g.activeInHierarchy)) Print(r, 0, all, sb);
            return sb.ToString();
        }
        static bool Print(GameObject g, int depth, bool all, StringBuilder sb)
        {
            var line = new StringBuilder(new string(' ', depth * 2) + g.name);
            bool shown = all || depth == 0;
            foreach (var c in g.components)
            {
                var text = c as UI.Text;
                if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) { line.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"'); shown = true; }
                if (c is UI.InputField) { line.Append(" [input]"); shown = true; }
            }
            if (g.components.Any(c => c is IPointerClickHandler || c is IPointerDownHandler || c is IPointerUpHandler) && !(g.components.Any(c => c is UI.InputField))) { line.Append(" [tap]"); shown = true; }
            // a touchable world object (2D collider): its sprite and where it shows on the screen, for drag
            var sprite = g.GetComponent<Collider2D>() == null || Camera.main == null ? null : g.GetComponentsInChildren<SpriteRenderer>().Select(r => r.sprite)
                .Concat(g.GetComponentsInChildren<UI.Image>().Reverse().Select(i => i.sprite)).FirstOrDefault(s => s != null);
            if (sprite != null) { Vector3 p = Camera.main.WorldToScreenPoint(g.transform.position); line.Append(" <").Append(sprite.name).Append(" @").Append(Mathf.RoundToInt(p.x)).Append(',').Append(Mathf.RoundToInt(p.y)).Append('>'); shown = true; }
            var sub = new StringBuilder();
            foreach (var ch in g.transform.children.ToArray()) if (ch.gameObject.activeInHierarchy) shown |= Print(ch.gameObject, depth + 1, all, sub);
            if (shown) sb.Append(line).Append('\n').Append(sub);
            return shown;
        }

        static GameObject Named(string name, Func<GameObject, bool> prefer)
        {
            // "NAME#N": the N-th (from 1, in screen order) of the objects answering to NAME, e.g. one of several list rows
            int hash = name.LastIndexOf('#'), nth = 0;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
            var found = SceneObjects().Where(g => g.activeInHierarchy && (g.name == name || (name.Contains("/") && ("/" + Path(g)).EndsWith("/" + name.TrimStart('/'))))).ToArray();
            // else the object whose Text shows that text (a line break typed \n, as the screen prints it; e.g. one of several buttons made from one prefab), under "PATH/" if given
            if (found.Length == 0)
            {
                int slash = name.LastIndexOf('/');
                string text = name.Substring(slash + 1).Replace("\\n", "\n"), scope = "/" + name.Substring(0, slash + 1).TrimStart('/');
                found = SceneObjects().Where(g => g.activeInHierarchy && g.components.Any(c => c is UI.Text && ((UI.Text)c).text == text) && ("/" + Path(g)).Contains(scope)).ToArray();
            }
            if (nth > 0) return found.OrderBy(ScreenOrder, StringComparer.Ordinal).Skip(nth - 1).FirstOrDefault();
            return found.FirstOrDefault(prefer) ?? found.FirstOrDefault();
        }
        static string ScreenOrder(GameObject g)
        {
            var t = g.transform;
            return t.parent == null ? Roots().ToList().IndexOf(g).ToString("D4") : ScreenOrder(t.parent.gameObject) + "/" + t.parent.children.IndexOf(t).ToString("D4");
        }
        static string Path(GameObject g) { return g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name; }

        /// <summary>A tap on the named object (or the one showing that text): pointer down, up and click as the EventSystem sends them. False if nothing took it.</summary>
        public static bool Tap(string name)
        {
            // a tappable one on a canvas first (a template kept outside any canvas gets no taps)
            var go = Named(name, g => ExecuteEvents.GetEventHandler<IPointerClickHandler>(g) != null && g.GetComponentInParent<Canvas>() != null);
            if (go == null) { Debug.LogWarning("Tap: no active object named " + name); return false; }
            return PointerInput.Tap(go);
        }

        /// <summary>Typing into the named InputField: its text is set (raising onValueChanged), then editing ends (onEndEdit);
        /// into a named Slider: the value it is dragged to.</summary>
        public static bool Type(string name, string text)
        {
            var go = Named(name, g => g.GetComponent<UI.InputField>() != null || g.GetComponent<UI.Slider>() != null);
            float v;
            if (go != null && go.GetComponent<UI.Slider>() != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) { go.GetComponent<UI.Slider>().value = v; return true; }
            var field = go == null ? null : go.GetComponent<UI.InputField>();
            if (field == null) { Debug.LogWarning("Type: no active InputField named " + name); return false; }
            field.text = text;
            field.onEndEdit.Invoke(field.text);
            return true;
        }

        /// <summary>A finger put down at the first screen point ("x,y"), moved to each next one and lifted, a frame each,
        /// as Input's mouse state shows it to code that polls Input; "NAME x,y ..." puts it down on that UI object,
        /// whose handlers get pointer down, drag and up as the EventSystem sends them.</summary>
        public static void Drag(string points)
        {
            var words = points.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var on = words.Length > 0 && !words[0].Contains(",") ? Named(words[0], g => true) : null;
            var pts = words.Where(w => w.Contains(",")).Select(p => p.Split(','))
                .Select(xy => new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture))).ToArray();
            if (pts.Length == 0) return;
            Input.SetMouseButton(0, true);
            Action<Vector2> frame = p => { Input.SetMousePosition(p); RunFrames(1); };
            if (on != null) PointerInput.Drag(on, pts, frame);
            else foreach (var p in pts) frame(p);
            Input.SetMouseButton(0, false);
            RunFrames(1);
        }

        /// <summary>Calls "Type.Method" (or "NAME/Type.Method") on the live component of that type, as a button wired to it in a scene file would;
        /// arg is converted to the method's parameter (an object's name for GameObject or component parameters).</summary>
        public static bool Call(string typeAndMethod, string arg = null)
        {
            int dot = typeAndMethod.LastIndexOf('.');
            if (dot < 0) { Debug.LogWarning("Call: expected Type.Method"); return false; }
            string typeName = typeAndMethod.Substring(0, dot), methodName = typeAndMethod.Substring(dot + 1);
            // "NAME/Type.Method": the one on the named object, where several objects hold such a component
            int slash = typeName.LastIndexOf('/');
            string on = slash < 0 ? null : typeName.Substring(0, slash);
            if (slash >= 0) typeName = typeName.Substring(slash + 1);
            var comps = SceneObjects().OrderBy(g => g.activeInHierarchy ? 0 : 1).SelectMany(g => g.components)
                .Where(c => (c.GetType().Name == typeName || c.GetType().FullName == typeName) && (on == null || c.gameObject == Named(on, g => g == c.gameObject))).ToArray();
            foreach (var c in comps)
            {
                // the parameters past the given argument take their defaults
                int given = arg == null ? 0 : 1;
                var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(x => x.Name == methodName)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault(x => x.GetParameters().Length >= given && x.GetParameters().Skip(given).All(p => p.IsOptional));
                if (m == null) continue;
                var args = m.GetParameters().Select(p => (object)System.Type.Missing).ToArray();
                if (given == 1) args[0] = Convert(arg, m.GetParameters()[0].ParameterType);
                try { m.Invoke(c, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                return true;
            }
            Debug.LogWarning("Call: no live " + typeName + " with a public " + methodName + (arg == null ? "()" : "(arg)"));
            return false;
        }
        static object Convert(string arg, Type t)
        {
            if (t == typeof(string)) return arg;
            if (t.IsEnum) return Enum.Parse(t, arg, true);
            if (t == typeof(GameObject)) return Named(arg, g => true);
            if (typeof(Component).IsAssignableFrom(t)) { var g = Named(arg, x => x.GetComponent(t) != null); return g == null ? null : g.GetComponent(t); }
            return System.Convert.ChangeType(arg, t, CultureInfo.InvariantCulture);
        }
    }
}
