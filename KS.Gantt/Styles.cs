/*
 * Keeps colours as packed ARGB integers, where 0 means no colour, and draws bars, boxes and lines
 * with GDI+. BackgroundStyle fills the outline that Gantt.Shape gives for a bar style. When its
 * blend is TophHalf and a gloss colour is set, it also fades that gloss over the upper half,
 * clipped to the outline. BarFormatStyle and BoxFormatStyle each wrap a BackgroundStyle, and
 * BoxFormatStyle draws a border on the same outline. An empty colour makes the matching drawing
 * step do nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace KS.Gantt
{
    /// <summary>
    /// Where a background takes its gloss.
    /// </summary>
    public enum GradientBlendStyle
    {
        None,
        TophHalf
    }

    /// <summary>
    /// A fill colour with an optional gloss.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class BackgroundStyle
    {
        /// <summary>
        /// Each field holds a value made by Pack; the default 0 reads back as Color.Empty.
        /// </summary>
        private int color;
        private int gloss;
        private int blend;

        public BackgroundStyle() { }

        internal BackgroundStyle(Color color)
        {
            Color = color;
        }

        public Color Color
        {
            // Because the value passes through Pack and Unpack, a named colour such as Color.Red
            // comes back as an unnamed colour with the same ARGB value.
            get => Unpack(color);
            set => color = Pack(value);
        }

        public Color GlossColor
        {
            get => Unpack(gloss);
            set => gloss = Pack(value);
        }

        public GradientBlendStyle GlossBlendStyle
        {
            // The int is cast back without a range check; the default 0 is None.
            get => (GradientBlendStyle)blend;
            set => blend = (int)value;
        }

        /// <summary>
        /// A colour as the styles keep it: its ARGB value, 0 for none.
        /// </summary>
        internal static int Pack(Color color) => color.IsEmpty ? 0 : color.ToArgb();

        /// <summary>
        /// Fully transparent black has ARGB 0, so it reads back as Color.Empty, which means no
        /// colour, and cannot be stored.
        /// </summary>
        internal static Color Unpack(int argb) => argb == 0 ? Color.Empty : Color.FromArgb(argb);

        /// <summary>
        /// Fills the shape of a bar style in rect, then its gloss.
        /// </summary>
        internal void Fill(Graphics g, Rectangle rect, Gantt.BarStyles barStyle)
        {
            // With no colour or an empty rect, nothing is drawn and no path is built.
            if (Color.IsEmpty || rect.Width <= 0 || rect.Height <= 0)
                return;
            using (GraphicsPath path = Gantt.Shape(rect, barStyle))
            using (Brush brush = new SolidBrush(Color))
            {
                g.FillPath(brush, path);
                if (GlossBlendStyle != GradientBlendStyle.TophHalf || GlossColor.IsEmpty)
                    return;
                // The gloss covers the upper half, never less than one pixel: a height of 20 gives
                // 10, and a height of 1 gives 1/2 = 0, raised to 1.
                Rectangle top = new Rectangle(rect.X, rect.Y, rect.Width, Math.Max(1, rect.Height / 2));
                // The brush's rectangle reaches one pixel above and one below top, so the fade
                // from GlossColor to its fully transparent form spans all of top's rows.
                using (Brush gloss = new LinearGradientBrush(new Rectangle(top.X, top.Y - 1, top.Width, top.Height + 2),
                    GlossColor, Color.FromArgb(0, GlossColor), LinearGradientMode.Vertical))
                {
                    // The clip is saved, narrowed to the bar's outline so the rectangular gloss
                    // stays inside the shape, and then restored.
                    Region clip = g.Clip;
                    g.SetClip(path, CombineMode.Intersect);
                    g.FillRectangle(gloss, top);
                    g.Clip = clip;
                }
            }
        }

        /// <summary>
        /// An empty colour shows as empty text.
        /// </summary>
        public override string ToString() => Color.IsEmpty ? "" : Color.ToString();
    }

    /// <summary>
    /// A background drawn with its gloss.
    /// </summary>
    [Serializable]
    public class GlossyBackgroundStyle : BackgroundStyle
    {
        public GlossyBackgroundStyle() { }

        internal GlossyBackgroundStyle(Color color, Color gloss) : base(color)
        {
            GlossColor = gloss;
            // A GlossyBackgroundStyle made with the parameterless constructor has no gloss colour
            // and blend None, so it draws no gloss.
            GlossBlendStyle = GradientBlendStyle.TophHalf;
        }
    }

    /// <summary>
    /// The colour of a line.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class LineStyle
    {
        public LineStyle() { }

        private int color;

        internal LineStyle(Color color)
        {
            Color = color;
        }

        public Color Color
        {
            get => BackgroundStyle.Unpack(color);
            set => color = BackgroundStyle.Pack(value);
        }

        internal void Draw(Graphics g, int x1, int y1, int x2, int y2)
        {
            // With no colour, no pen is made and nothing is drawn.
            if (Color.IsEmpty)
                return;
            using (Pen pen = new Pen(Color))
                g.DrawLine(pen, x1, y1, x2, y2);
        }

        public override string ToString() => Color.IsEmpty ? "" : Color.ToString();
    }

    /// <summary>
    /// The colour of a text.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ForegroundStyle
    {
        public ForegroundStyle() { }

        private int color;

        internal ForegroundStyle(Color color)
        {
            Color = color;
        }

        public Color Color
        {
            get => BackgroundStyle.Unpack(color);
            set => color = BackgroundStyle.Pack(value);
        }

        public override string ToString() => Color.IsEmpty ? "" : Color.ToString();
    }

    /// <summary>
    /// The background of a bar.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class BarFormatStyle
    {
        public BarFormatStyle() { }

        internal BarFormatStyle(Color color)
        {
            // This replaces the empty default that the field initializer assigned before the
            // constructor body ran.
            BackgroundStyle = new BackgroundStyle(color);
        }

        private BackgroundStyle back = new BackgroundStyle();

        public BackgroundStyle BackgroundStyle
        {
            get => back;
            set => back = value;
        }

        public override string ToString() => BackgroundStyle.ToString();
    }

    /// <summary>
    /// The background of a header cell or a shaded day.
    /// </summary>
    [Serializable]
    public class HeaderFormatStyle : BarFormatStyle
    {
        public HeaderFormatStyle() { }

        internal HeaderFormatStyle(Color back) : base(back) { }
    }

    /// <summary>
    /// A filled, glossed and bordered box.
    /// </summary>
    public class BoxFormatStyle : IDisposable
    {
        /// <summary>
        /// Both parts are fixed per box; callers change their colours instead of replacing them.
        /// </summary>
        public BackgroundStyle BackgroundStyle { get; } = new BackgroundStyle();

        public LineStyle BorderStyle { get; } = new LineStyle();

        /// <summary>
        /// Fills rect in the shape of barStyle, glosses it and draws its border.
        /// </summary>
        public void DrawBox(Graphics g, Rectangle rect, Gantt.BarStyles barStyle)
        {
            // The fill comes first so the border is drawn over its edge; the border uses a second
            // path built from the same rect and style.
            BackgroundStyle.Fill(g, rect, barStyle);
            if (BorderStyle.Color.IsEmpty)
                return;
            using (GraphicsPath path = Gantt.Shape(rect, barStyle))
            using (Pen pen = new Pen(BorderStyle.Color))
                g.DrawPath(pen, path);
        }

        /// <summary>
        /// There is nothing to release here, because pens, brushes and paths are created and
        /// disposed within each draw call.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>
    /// Hands out the colours of a fixed list in turn.
    /// </summary>
    public class ColorCycler
    {
        private static readonly Color[] colors =
        {
            Color.RoyalBlue, Color.OrangeRed, Color.SeaGreen, Color.Gold, Color.MediumOrchid,
            Color.DarkCyan, Color.Tomato, Color.YellowGreen, Color.SteelBlue, Color.Chocolate
        };

        private int next;

        /// <summary>
        /// Each cycler starts at the first colour and wraps around: the eleventh call returns
        /// RoyalBlue again.
        /// </summary>
        public Color PopColor()
        {
            Color color = colors[next];
            next = (next + 1) % colors.Length;
            return color;
        }
    }
}
