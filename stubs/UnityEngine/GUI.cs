// Stand-in for Unity's immediate-mode GUI (UnityEngine): GUI, GUILayout, GUILayoutOption,
// GUILayoutUtility, GUIContent, GUIStyle, GUISkin, Event and EventType. Nothing is drawn: a simple
// layout (areas, vertical and horizontal groups, fixed line height, width from options or text)
// gives every control a rect, the Repaint pass is recorded for the host (GUIRecord.LastFrame), and
// the host's clicks and typed keys come in as MouseUp and KeyDown passes (GUIFrame, run by the
// frame loop).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum EventType
    {
        MouseUp = 1, KeyDown = 4, Repaint = 7, Layout = 8,
        repaint = 7 // Unity's old lowercase name
    }

    public class Event
    {
        public static Event current;

        public EventType type;
        public KeyCode keyCode;
        public char character;
        public Vector2 mousePosition;  // GUI coordinates: pixels, top-left origin

        internal bool used;
        internal GUIRecord.ClickRequest click; // what a MouseUp pass clicks
    }

    public class GUIContent
    {
        public string text = "";
        public Texture image;

        public GUIContent(string text) { this.text = text ?? ""; }
        public GUIContent(Texture image) { this.image = image; }
    }

    // Styles and skins only hold a look; nothing here reads them.
    public class GUIStyle { }

    public class GUISkin { }

    public class GUILayoutOption
    {
        internal enum Kind { Width, Height, MaxHeight, ExpandWidth, ExpandHeight }
        internal readonly Kind kind;
        internal readonly float value;

        internal GUILayoutOption(Kind kind, float value) { this.kind = kind; this.value = value; }
    }

    // The per-frame record and the host's clicks and keys.
    public static class GUIRecord
    {
        public class Control
        {
            public string Kind;     // Label, Button, Box, TextField, TextArea, Toggle, Slider
            public string Text;     // caption, or the text of a text field
            public Rect Rect;       // GUI coordinates (top-left origin)
            public bool Enabled;
            public object Value;    // Toggle: bool; Slider: float; TextField/TextArea: bool focused;
                                    // Button/Box with an image: the image's name

            public override string ToString()
            {
                string s = Kind + " \"" + Text + "\"";
                if (Value != null) s += " = " + Convert.ToString(Value, CultureInfo.InvariantCulture);
                if (!Enabled) s += " (disabled)";
                return s + string.Format(CultureInfo.InvariantCulture, " at {0:0},{1:0} {2:0}x{3:0}",
                    Rect.x, Rect.y, Rect.width, Rect.height);
            }
        }

        internal class ClickRequest
        {
            public string Text;         // null: by point
            public int Occurrence;
            public Vector2 Point;
        }

        // What the Repaint pass of the last frame drew, in drawing order.
        public static List<Control> LastFrame = new List<Control>();

        // The occurrence-th (0-based) button or toggle with this text, in the next frame's MouseUp
        // pass, returns true (a toggle flips) if it is enabled. An image-only button matches by its
        // image's name.
        public static void Click(string text, int occurrence = 0)
        {
            ClickRequest c = new ClickRequest();
            c.Text = text ?? "";
            c.Occurrence = occurrence;
            GUIFrame.Queue(EventType.MouseUp, KeyCode.None, '\0', c);
        }

        // A click at a GUI point (top-left origin): the first enabled button/toggle/slider/text
        // field whose rect holds it takes it (a slider takes the value at that x, a text field the
        // focus).
        public static void ClickAt(Vector2 guiPoint)
        {
            ClickRequest c = new ClickRequest();
            c.Point = guiPoint;
            GUIFrame.Queue(EventType.MouseUp, KeyCode.None, '\0', c);
        }

        // One KeyDown event per character, for the focused text field. '\b' deletes, '\n' is Return.
        // As in Unity, each character's key is also pressed to Input in that frame.
        public static void Type(string text)
        {
            foreach (char ch in text ?? "")
            {
                KeyCode key = KeyCode.None;
                char c = char.ToLowerInvariant(ch);
                if (c >= 'a' && c <= 'z') key = KeyCode.A + (c - 'a');
                else if (c >= '0' && c <= '9') key = KeyCode.Alpha0 + (c - '0');
                else if (c == ' ') key = KeyCode.Space;
                else if (c == '\b') key = KeyCode.Backspace;
                else if (c == '\n' || c == '\r') key = KeyCode.Return;
                GUIFrame.Queue(EventType.KeyDown, key, c == '\r' ? '\n' : ch, null);
                if (key != KeyCode.None) Input.Press(key);
            }
        }

        // A KeyDown event for a key without a character (Return, KeypadEnter, Backspace, Escape...).
        public static void KeyEvent(KeyCode key)
        {
            GUIFrame.Queue(EventType.KeyDown, key, '\0', null);
        }
    }

    // Called by the frame loop: the passes of one frame and the per-pass layout state.
    internal static class GUIFrame
    {
        internal const float LineHeight = 22f, Spacing = 4f, CharWidth = 8f, Padding = 12f;

        internal class Group
        {
            public bool horizontal, area;
            public float x, y, width;   // width NaN: as wide as its content
            public float cursor;        // next x (horizontal) or y (vertical)
            public float extentW, extentH;
        }

        private static readonly List<Event> _queue = new List<Event>();
        internal static readonly Stack<Group> groups = new Stack<Group>();
        internal static readonly Stack<Group> areas = new Stack<Group>();
        internal static Rect lastRect;
        internal static string nextControlName;
        internal static int fieldCount, clickMatches;
        internal static string focused;
        internal static bool selectAll;
        private static List<GUIRecord.Control> _record;

        internal static void Queue(EventType type, KeyCode key, char character, GUIRecord.ClickRequest click)
        {
            Event e = new Event();
            e.type = type;
            e.keyCode = key;
            e.character = character;
            e.click = click;
            _queue.Add(e);
        }

        // Layout, the host's queued KeyDown/MouseUp events in the order given, Repaint.
        internal static IEnumerable<Event> Events()
        {
            List<Event> list = new List<Event>();
            list.Add(NewEvent(EventType.Layout));
            list.AddRange(_queue);
            _queue.Clear();
            list.Add(NewEvent(EventType.Repaint));
            return list;
        }

        private static Event NewEvent(EventType type)
        {
            Event e = new Event();
            e.type = type;
            return e;
        }

        internal static void BeginPass(Event e)
        {
            Event.current = e;
            Vector3 mouse = Input.mousePosition;
            e.mousePosition = new Vector2(mouse.x, Screen.height - mouse.y);
            if (e.click != null) e.mousePosition = e.click.Text == null ? e.click.Point : CenterOf(e.click);
            GUI.enabled = true;
            groups.Clear();
            areas.Clear();
            Group root = new Group();
            root.area = true;
            root.width = Screen.width;
            groups.Push(root);
            areas.Push(root);
            lastRect = new Rect();
            nextControlName = null;
            fieldCount = 0;
            clickMatches = 0;
            if (e.type == EventType.Repaint) _record = new List<GUIRecord.Control>();
        }

        internal static void EndPass()
        {
            Event.current = null;
        }

        internal static void EndFrame()
        {
            if (_record != null) GUIRecord.LastFrame = _record;
            _record = null;
        }

        internal static void Reset()
        {
            _queue.Clear();
            _record = null;
            GUIRecord.LastFrame = new List<GUIRecord.Control>();
            focused = null;
            selectAll = false;
            Event.current = null;
            GUI.enabled = true;
            GUI.skin = null;
        }

        // Where the last frame drew the control a click by text aims at.
        private static Vector2 CenterOf(GUIRecord.ClickRequest c)
        {
            int n = 0;
            foreach (GUIRecord.Control ctl in GUIRecord.LastFrame)
                if ((ctl.Kind == "Button" || ctl.Kind == "Toggle") && Matches(ctl.Text, ctl.Value as string, c.Text) && n++ == c.Occurrence)
                    return new Vector2(ctl.Rect.x + ctl.Rect.width / 2, ctl.Rect.y + ctl.Rect.height / 2);
            Vector3 mouse = Input.mousePosition;
            return new Vector2(mouse.x, Screen.height - mouse.y);
        }

        private static bool Matches(string text, string imageName, string wanted)
        {
            return text == wanted || (text == "" && imageName != null && imageName == wanted);
        }

        internal static void Record(string kind, string text, Rect rect, object value)
        {
            if (_record == null || Event.current == null || Event.current.type != EventType.Repaint) return;
            GUIRecord.Control c = new GUIRecord.Control();
            c.Kind = kind;
            c.Text = text ?? "";
            c.Rect = rect;
            c.Enabled = GUI.enabled;
            c.Value = value;
            _record.Add(c);
        }

        // True once, for the control a MouseUp pass clicks: by text (button, toggle) or by point.
        // A disabled control never takes a click; a click by text on a disabled one is spent.
        internal static bool Clicked(Rect rect, string text, string imageName, bool byText)
        {
            Event e = Event.current;
            if (e == null || e.type != EventType.MouseUp || e.used || e.click == null) return false;
            if (e.click.Text != null)
            {
                if (!byText || !Matches(text, imageName, e.click.Text) || clickMatches++ != e.click.Occurrence) return false;
                e.used = true;
                return GUI.enabled;
            }
            if (!GUI.enabled || !rect.Contains(e.click.Point)) return false;
            e.used = true;
            return true;
        }

        // The control's rect in the current group, from its natural size and the options.
        internal static Rect Place(float w, float h, GUILayoutOption[] options)
        {
            Group g = groups.Peek();
            bool fixedWidth = false, noExpand = false;
            float maxH = float.MaxValue;
            if (options != null)
                foreach (GUILayoutOption o in options)
                {
                    if (o == null) continue;
                    if (o.kind == GUILayoutOption.Kind.Width) { w = o.value; fixedWidth = true; }
                    else if (o.kind == GUILayoutOption.Kind.Height) h = o.value;
                    else if (o.kind == GUILayoutOption.Kind.MaxHeight) maxH = o.value;
                    else if (o.kind == GUILayoutOption.Kind.ExpandWidth && o.value == 0) noExpand = true;
                }
            if (!fixedWidth && !noExpand && !g.horizontal && !float.IsNaN(g.width)) w = g.width;
            h = Math.Min(h, maxH);
            Rect r = Advance(g, w, h);
            lastRect = r;
            return r;
        }

        private static Rect Advance(Group g, float w, float h)
        {
            Rect r = g.horizontal ? new Rect(g.x + g.cursor, g.y, w, h) : new Rect(g.x, g.y + g.cursor, w, h);
            g.cursor += (g.horizontal ? w : h) + Spacing;
            g.extentW = Math.Max(g.extentW, r.x + r.width - g.x);
            g.extentH = Math.Max(g.extentH, r.y + r.height - g.y);
            return r;
        }

        internal static void BeginGroup(bool horizontal, GUILayoutOption[] options)
        {
            Group parent = groups.Peek();
            Group g = new Group();
            g.horizontal = horizontal;
            g.x = parent.horizontal ? parent.x + parent.cursor : parent.x;
            g.y = parent.horizontal ? parent.y : parent.y + parent.cursor;
            g.width = parent.horizontal ? float.NaN : parent.width;
            if (options != null)
                foreach (GUILayoutOption o in options)
                    if (o != null && o.kind == GUILayoutOption.Kind.Width) g.width = o.value;
            groups.Push(g);
        }

        internal static void EndGroup()
        {
            if (groups.Count < 2 || groups.Peek().area) return; // unmatched End: ignored
            Group g = groups.Pop();
            float w = float.IsNaN(g.width) ? g.extentW : g.width;
            lastRect = Advance(groups.Peek(), w, g.extentH);
        }

        internal static void BeginArea(Rect rect)
        {
            Group outer = areas.Peek();
            Group a = new Group();
            a.area = true;
            a.x = outer.x + rect.x;
            a.y = outer.y + rect.y;
            a.width = rect.width;
            groups.Push(a);
            areas.Push(a);
        }

        internal static void EndArea()
        {
            if (areas.Count < 2) return;
            Group a = areas.Pop();
            while (groups.Count > 0 && groups.Pop() != a) { }
        }

        // A GUI.* rect is relative to the innermost area.
        internal static Rect InArea(Rect r)
        {
            Group a = areas.Peek();
            return new Rect(a.x + r.x, a.y + r.y, r.width, r.height);
        }

        // Natural size of a text: the longest line, and one line height per (wrapped) line.
        internal static Vector2 TextSize(string text, float wrapWidth)
        {
            float w = 0, lines = 0;
            foreach (string line in (text ?? "").Split('\n'))
            {
                float lw = line.Length * CharWidth + Padding;
                w = Math.Max(w, lw);
                lines += wrapWidth > Padding && !float.IsNaN(wrapWidth) ? Math.Max(1f, (float)Math.Ceiling(lw / wrapWidth)) : 1f;
            }
            return new Vector2(w, lines * LineHeight);
        }

        internal static Rect PlaceText(string text, GUILayoutOption[] options, float extraWidth)
        {
            Group g = groups.Peek();
            Vector2 size = TextSize(text, g.horizontal ? float.NaN : g.width);
            return Place(size.x + extraWidth, size.y, options);
        }

        internal static string TakeName()
        {
            string name = nextControlName;
            nextControlName = null;
            return name;
        }

        // Keyboard editing of the focused field; Unity selects all on focus, so the first key
        // replaces the text.
        internal static string Edit(string text, Rect rect, int maxLength, bool multiline)
        {
            string id = TakeName() ?? ("#field" + fieldCount);
            fieldCount++;
            if (Clicked(rect, null, null, false) && focused != id) { focused = id; selectAll = true; }
            Event e = Event.current;
            text = text ?? "";
            if (e != null && e.type == EventType.KeyDown && !e.used && focused == id)
            {
                char c = e.character;
                bool enter = e.keyCode == KeyCode.Return || e.keyCode == KeyCode.KeypadEnter || c == '\n';
                if (e.keyCode == KeyCode.Backspace || c == '\b')
                {
                    text = selectAll ? "" : text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
                    selectAll = false;
                    e.used = true;
                }
                else if ((enter && multiline) || (!enter && c != '\0' && !char.IsControl(c)))
                {
                    if (selectAll) text = "";
                    if (maxLength <= 0 || text.Length < maxLength) text += enter ? '\n' : c;
                    selectAll = false;
                    e.used = true;
                }
            }
            Record(multiline ? "TextArea" : "TextField", text, rect, focused == id);
            return text;
        }
    }

    public static class GUI
    {
        public static GUISkin skin;
        public static bool enabled = true;

        public static void Label(Rect position, string text)
        {
            GUIFrame.TakeName();
            GUIFrame.Record("Label", text, GUIFrame.InArea(position), null);
        }

        public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text)); }

        public static bool Button(Rect position, GUIContent content)
        {
            GUIFrame.TakeName();
            return DoButton(GUIFrame.InArea(position), content);
        }

        internal static bool DoButton(Rect r, GUIContent content)
        {
            string text = content == null ? "" : content.text ?? "";
            string image = content != null && content.image != null ? content.image.name : null;
            GUIFrame.Record("Button", text, r, image);
            return GUIFrame.Clicked(r, text, image, true);
        }

        public static void SetNextControlName(string name) { GUIFrame.nextControlName = name; }

        public static void FocusControl(string name)
        {
            if (GUIFrame.focused == name) return;
            GUIFrame.focused = string.IsNullOrEmpty(name) ? null : name;
            GUIFrame.selectAll = true;
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Kind.Width, width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Kind.Height, height); }
        public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(GUILayoutOption.Kind.MaxHeight, maxHeight); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(GUILayoutOption.Kind.ExpandWidth, expand ? 1 : 0); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(GUILayoutOption.Kind.ExpandHeight, expand ? 1 : 0); }

        public static void Label(string text, params GUILayoutOption[] options) { Label(text, null, options); }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUIFrame.TakeName();
            GUIFrame.Record("Label", text, GUIFrame.PlaceText(text, options, 0), null);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            GUIFrame.TakeName();
            return GUI.DoButton(GUIFrame.PlaceText(text, options, 0), new GUIContent(text));
        }

        public static void Box(GUIContent content, params GUILayoutOption[] options)
        {
            GUIFrame.TakeName();
            string text = content == null ? "" : content.text ?? "";
            Rect r = text == "" && content != null && content.image != null
                ? GUIFrame.Place(64, 64, options) : GUIFrame.PlaceText(text, options, 0);
            GUIFrame.Record("Box", text, r, content != null && content.image != null ? content.image.name : null);
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            GUIFrame.TakeName();
            Rect r = GUIFrame.PlaceText(text, options, 20);
            if (GUIFrame.Clicked(r, text ?? "", null, true)) value = !value;
            GUIFrame.Record("Toggle", text, r, value);
            return value;
        }

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            GUIFrame.TakeName();
            Rect r = GUIFrame.Place(100, GUIFrame.LineHeight, options);
            Event e = Event.current;
            if (GUIFrame.Clicked(r, null, null, false))
            {
                float t = r.width > 0 ? Mathf.Clamp01((e.click.Point.x - r.x) / r.width) : 0f;
                value = leftValue + t * (rightValue - leftValue);
            }
            GUIFrame.Record("Slider", "", r, value);
            return value;
        }

        public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
        {
            Rect r = GUIFrame.PlaceText(text, options, 0);
            return GUIFrame.Edit(text, r, maxLength, false);
        }

        public static string TextArea(string text, params GUILayoutOption[] options)
        {
            Rect r = GUIFrame.PlaceText(text, options, 0);
            return GUIFrame.Edit(text, r, 0, true);
        }

        public static void BeginArea(Rect screenRect) { GUIFrame.BeginArea(screenRect); }
        public static void EndArea() { GUIFrame.EndArea(); }
        public static void BeginVertical(params GUILayoutOption[] options) { GUIFrame.BeginGroup(false, options); }
        public static void EndVertical() { GUIFrame.EndGroup(); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { GUIFrame.BeginGroup(true, options); }
        public static void EndHorizontal() { GUIFrame.EndGroup(); }

        // The content is laid out as a vertical group; nothing scrolls, the position comes back as given.
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            GUIFrame.BeginGroup(false, options);
            return scrollPosition;
        }

        public static void EndScrollView() { GUIFrame.EndGroup(); }

        // Takes no room: controls simply follow one another.
        public static void FlexibleSpace() { }
    }

    public static class GUILayoutUtility
    {
        public static Rect GetLastRect() { return GUIFrame.lastRect; }
    }
}
