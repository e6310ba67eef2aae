/*
 * Draws a small scrolling line chart into the label's own image and can show the latest value as
 * formatted text. Callers push float samples through AddValue. PushValue scales each sample by
 * Factor and maps it to a pixel row between Minimum and Maximum. It then inserts that row at the
 * front of _points and drops the oldest, so the history length stays fixed. Every paint redraws
 * the whole bitmap from the ItemChartStyle settings before the base label draws the image and
 * text. UpdateImage rebuilds the bitmap and empties the history whenever the range or the chart
 * size changes; style setters call back into the owner to repaint or rebuild.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Localization.Attributes;

namespace Telvanor.GUI.Common.Controls.StatusPanel
{
    [ToolboxBitmap("ToolStripPerformanceCounter.gif")]
    public class ToolStripPerformanceCounter : ToolStripStatusLabel
    {
        /// <summary>
        /// Last pushed sample after scaling by Factor. It is reset to 0 when Enabled changes.
        /// </summary>
        private float _value;
        /// <summary>
        /// Text as of the previous push. Comparing against it decides between raising TextChanged
        /// and a plain repaint.
        /// </summary>
        private string _lastText;
        /// <summary>
        /// True only during GetPreferredSize, so Text can return the fixed sizing text instead of
        /// the live value.
        /// </summary>
        private bool _measuring;
        private bool _automaticText;
        private readonly ItemChartStyle _chartStyle;
        private float _minimum;
        /// <summary>
        /// One pixel row per chart column, newest first. A value of -1 marks a column with no
        /// sample yet, and the length is the image width minus 2.
        /// </summary>
        private readonly List<int> _points = new List<int>();
        /// <summary>
        /// Used as a composite format string with _value as its only argument.
        /// </summary>
        private string _caption = b.A(-1912662951);
        private float _maximum = 100f;
        private float _factor = 1f;

        public ToolStripPerformanceCounter()
        {
            _chartStyle = new ItemChartStyle(this);
            // Writes through base because the new ImageScaling property below ignores writes.
            base.ImageScaling = ToolStripItemImageScaling.None;
            // Builds the first bitmap and an empty history. _chartStyle must already be set,
            // because UpdateImage reads its Size.
            UpdateImage();
        }

        [CategoryLoc("Appearance")]
        [DefaultValue("{0:0}%")]
        public string Caption
        {
            get { return _caption; }
            set
            {
                // Changing the caption does not repaint; the new text appears at the next push or
                // paint.
                if (_caption != value)
                {
                    _caption = value;
                }
            }
        }

        [CategoryLoc("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemChartStyle ChartStyle
        {
            get { return _chartStyle; }
        }

        [DefaultValue(1f)]
        [CategoryLoc("Behavior")]
        public float Factor
        {
            get { return _factor; }
            // Applies only to values pushed afterwards; stored history is not rescaled.
            set { _factor = value; }
        }

        [CategoryLoc("Behavior")]
        [DefaultValue(100f)]
        public float Maximum
        {
            get { return _maximum; }
            set
            {
                if (_maximum != value)
                {
                    _maximum = value;
                    // Rebuilding clears the history, because the stored rows were computed for the
                    // old range.
                    UpdateImage();
                }
            }
        }

        [CategoryLoc("Behavior")]
        [DefaultValue(0f)]
        public float Minimum
        {
            get { return _minimum; }
            set
            {
                if (_minimum != value)
                {
                    _minimum = value;
                    UpdateImage();
                }
            }
        }

        [DefaultValue(false)]
        [CategoryLoc("Behavior")]
        public bool AutomaticText
        {
            get { return _automaticText; }
            set { _automaticText = value; }
        }

        /// <summary>
        /// The background comes from the chart, so these hidden overrides return fixed values and
        /// discard writes.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new Color BackColor
        {
            get { return Color.Empty; }
            set { }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Image BackgroundImage
        {
            get { return null; }
            set { }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override ImageLayout BackgroundImageLayout
        {
            get { return ImageLayout.Center; }
            set { }
        }

        /// <summary>
        /// Passes through to the base image, which holds the chart bitmap.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override Image Image
        {
            get { return base.Image; }
            set { base.Image = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ContentAlignment ImageAlign
        {
            get { return ContentAlignment.MiddleCenter; }
            set { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new ToolStripItemImageScaling ImageScaling
        {
            get { return ToolStripItemImageScaling.None; }
            set { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new Color ImageTransparentColor
        {
            get { return Color.Empty; }
            set { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override string Text
        {
            get
            {
                // In automatic mode the text is built from Caption and the value, and setting Text
                // has no effect.
                if (_automaticText)
                {
                    // While measuring, AutoSizeText keeps the label width steady as the value
                    // changes. A null AutoSizeText falls back to the live text.
                    if (_measuring && _chartStyle.AutoSizeText != null)
                    {
                        return _chartStyle.AutoSizeText;
                    }
                    // A caption that is not a valid format string, such as one with an unmatched
                    // brace, yields empty text instead of an exception.
                    try
                    {
                        return string.Format(_caption, _value);
                    }
                    catch
                    {
                    }
                    return string.Empty;
                }
                return base.Text;
            }
            set
            {
                if (!_automaticText)
                {
                    base.Text = value;
                }
            }
        }

        /// <summary>
        /// The base measurement reads Text, so the flag redirects it to AutoSizeText for this call
        /// only.
        /// </summary>
        public override Size GetPreferredSize(Size constrainingSize)
        {
            _measuring = true;
            Size size = base.GetPreferredSize(constrainingSize);
            _measuring = false;
            return size;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Zeroes the value so the automatic text shows zero after enabling or disabling. The
            // point history is kept.
            _value = 0f;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Redrawing the bitmap before the base label paints it makes every paint reflect the
            // current points and style.
            DrawChart();
            base.OnPaint(e);
        }

        private void DrawChart()
        {
            // Draws directly into the label's bitmap; the using block disposes only the Graphics.
            using (Graphics graphics = Graphics.FromImage(base.Image))
            {
                Rectangle bounds = new Rectangle(0, 0, base.Image.Width, base.Image.Height);
                using (LinearGradientBrush backBrush = new LinearGradientBrush(bounds, base.Enabled ? _chartStyle.BackColorStart : SystemColors.Control, base.Enabled ? _chartStyle.BackColorEnd : SystemColors.Control, _chartStyle.BackColorGradientAngle))
                {
                    graphics.FillRectangle(backBrush, bounds);
                }
                using (Pen gridPen = new Pen(base.Enabled ? _chartStyle.GridColor : Color.LightGray, 1f))
                {
                    // Draws a 3-pixel grid in both directions, with the horizontal lines also
                    // bounded by the width. For a 25x16 image, lines fall at 0, 3, … 24, and rows
                    // past 15 lie outside the bitmap.
                    for (int i = 0; i < base.Image.Width; i += 3)
                    {
                        graphics.DrawLine(gridPen, i, 0, i, base.Image.Height);
                        graphics.DrawLine(gridPen, 0, i, base.Image.Width, i);
                    }
                }
                // Any exception while building or drawing the line, such as _points being shorter
                // than count, leaves this paint without a line.
                try
                {
                    if (base.Enabled)
                    {
                        // Columns run right to left: sample i goes to x = width - i - 2. At width
                        // 25 the newest sample sits at x 23, just inside the border, and count is
                        // 23, matching the ResetPoints length.
                        int count = bounds.Width - 2;
                        List<Point> points = new List<Point>(count);
                        for (int i = 0; i < count; i++)
                        {
                            // Empty slots are skipped. DrawLines needs at least two points, so a
                            // single sample draws nothing.
                            if (_points[i] >= 0)
                            {
                                points.Add(new Point(bounds.Width - i - 2, _points[i]));
                            }
                        }
                        if (points.Count > 1)
                        {
                            using (Pen linePen = new Pen(_chartStyle.LineColor, 1f))
                            {
                                graphics.DrawLines(linePen, points.ToArray());
                            }
                        }
                    }
                }
                catch
                {
                }
                // The border is drawn last, over the grid and line, and one pixel short in each
                // direction so the right and bottom edges stay visible.
                using (Pen borderPen = new Pen(base.Enabled ? _chartStyle.BorderColor : Color.DarkGray, 1f))
                {
                    graphics.DrawRectangle(borderPen, new Rectangle(bounds.Location, new Size(bounds.Width - 1, bounds.Height - 1)));
                }
            }
        }

        private void PushValue(object value)
        {
            // Values that are not boxed floats, such as a boxed double or int, are ignored, as is
            // every value in design mode.
            if (value is float && !DesignMode)
            {
                try
                {
                    _value = (float)value * _factor;
                    int y;
                    // Example with height 16, Minimum 0 and Maximum 100: a value of 25 gives
                    // (13/100)*75 = 9.75, truncated to 9, plus 1 = row 10. A value of 100 gives
                    // row 1 and 0 gives row 14. Values below the minimum go to row 16, one past
                    // the bottom; values above the maximum are pinned to row 1.
                    if (_value < _minimum)
                    {
                        y = base.Image.Height;
                    }
                    else if (!(_value > _maximum))
                    {
                        y = (int)((base.Image.Height - 3) / (_maximum - _minimum) * (_maximum - _value)) + 1;
                    }
                    else
                    {
                        y = 1;
                    }
                    // Inserting then removing the last entry keeps the length fixed. On an empty
                    // list the new sample itself is removed, so nothing is stored.
                    _points.Insert(0, y);
                    _points.RemoveAt(_points.Count - 1);
                    // If the text changed, TextChanged is raised through the base handler;
                    // otherwise only a repaint is requested.
                    if (_lastText != Text)
                    {
                        _lastText = Text;
                        base.OnTextChanged(new EventArgs());
                    }
                    else
                    {
                        Invalidate();
                    }
                }
                catch
                {
                }
            }
        }

        private void ResetPoints()
        {
            _points.Clear();
            // An image 2 pixels wide or less leaves the history empty, so no line is ever drawn.
            if (base.Image.Width > 2)
            {
                for (int i = 0; i < base.Image.Width - 2; i++)
                {
                    _points.Add(-1);
                }
            }
        }

        private void UpdateImage()
        {
            // Cleared first so the old bitmap does not feed into the measured size.
            base.Image = null;
            Size size = base.GetPreferredSize(base.Size);
            // A positive style width or height overrides the measured one, so the default 25x16
            // style gives a 25x16 bitmap.
            if (_chartStyle.Size.Width > 0)
            {
                size.Width = _chartStyle.Size.Width;
            }
            if (_chartStyle.Size.Height > 0)
            {
                size.Height = _chartStyle.Size.Height;
            }
            base.Image = new Bitmap(size.Width, size.Height);
            ResetPoints();
            Invalidate();
        }

        /// <summary>
        /// Public entry point for samples; only a boxed float is accepted.
        /// </summary>
        public void AddValue(object value)
        {
            PushValue(value);
        }

        /// <summary>
        /// Empties the history without touching the current value or text.
        /// </summary>
        public void ClearChart()
        {
            ResetPoints();
            Invalidate();
        }

        /// <summary>
        /// Holds the chart appearance for one owner. Each setter that changes a value repaints the
        /// owner, and Size also rebuilds the owner's bitmap and history.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class ItemChartStyle
        {
            private readonly ToolStripPerformanceCounter _owner;
            /// <summary>
            /// Used only to measure the label width in automatic mode.
            /// </summary>
            private string _autoSizeText = b.A(-1912662955);
            private Color _gridColor = Color.LightGray;
            private Color _backColorStart = Color.White;
            private Color _backColorEnd = Color.LightBlue;
            private Color _borderColor = Color.DarkGray;
            private Color _lineColor = Color.Red;
            private Size _size = new Size(25, 16);
            private float _gradientAngle = 45f;

            public ItemChartStyle(ToolStripPerformanceCounter item)
            {
                _owner = item;
            }

            [CategoryLoc("Appearance")]
            [DefaultValue("100 %")]
            public string AutoSizeText
            {
                get { return _autoSizeText; }
                set
                {
                    if (_autoSizeText != value)
                    {
                        // Null or empty is stored as null, which turns off the fixed measuring
                        // text.
                        _autoSizeText = value != null && value.Length > 0 ? value : null;
                        _owner.Invalidate();
                    }
                }
            }

            [DefaultValue(typeof(Color), "White")]
            [CategoryLoc("Appearance")]
            public Color BackColorStart
            {
                get { return _backColorStart; }
                set
                {
                    if (_backColorStart != value)
                    {
                        _backColorStart = value;
                        _owner.Invalidate();
                        // Also raises the owner's BackColorChanged, while the owner's BackColor
                        // property itself stays fixed.
                        _owner.OnBackColorChanged(new EventArgs());
                    }
                }
            }

            [DefaultValue(typeof(Color), "LightBlue")]
            [CategoryLoc("Appearance")]
            public Color BackColorEnd
            {
                get { return _backColorEnd; }
                set
                {
                    if (_backColorEnd != value)
                    {
                        _backColorEnd = value;
                        _owner.Invalidate();
                        _owner.OnBackColorChanged(new EventArgs());
                    }
                }
            }

            [DefaultValue(45f)]
            [CategoryLoc("Appearance")]
            public float BackColorGradientAngle
            {
                get { return _gradientAngle; }
                set
                {
                    if (_gradientAngle != value)
                    {
                        _gradientAngle = value;
                        _owner.Invalidate();
                        _owner.OnBackColorChanged(new EventArgs());
                    }
                }
            }

            [DefaultValue(typeof(Color), "DarkGray")]
            [CategoryLoc("Appearance")]
            public Color BorderColor
            {
                get { return _borderColor; }
                set
                {
                    if (_borderColor != value)
                    {
                        _borderColor = value;
                        _owner.Invalidate();
                    }
                }
            }

            [CategoryLoc("Appearance")]
            [DefaultValue(typeof(Size), "25, 0")]
            public Size Size
            {
                get { return _size; }
                set
                {
                    if (_size != value)
                    {
                        _size = value;
                        // Rebuilding the image discards every stored sample.
                        _owner.UpdateImage();
                    }
                }
            }

            [CategoryLoc("Appearance")]
            [DefaultValue(typeof(Color), "LightGray")]
            public Color GridColor
            {
                get { return _gridColor; }
                set
                {
                    if (_gridColor != value)
                    {
                        _gridColor = value;
                        _owner.Invalidate();
                    }
                }
            }

            [DefaultValue(typeof(Color), "Red")]
            [CategoryLoc("Appearance")]
            public Color LineColor
            {
                get { return _lineColor; }
                set
                {
                    if (_lineColor != value)
                    {
                        _lineColor = value;
                        _owner.Invalidate();
                    }
                }
            }

            public override string ToString()
            {
                return null;
            }
        }
    }
}
