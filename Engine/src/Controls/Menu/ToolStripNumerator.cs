/*
 * Hosts a label and a numeric spinner inside a drop-down menu item, so a menu can offer a number
 * beside its caption. The constructors build a NumericHostedControl panel, whose label fills the
 * space left of a right-docked spinner, then apply range, default value and optional hiding.
 * GetPreferredSize takes the widest of this control, the sibling menu items and the other
 * numerators, and pushes that width into the panel so the column lines up. Focus and selection are
 * read from the spinner, painting goes through the owner's renderer, and MouseIsOver changes
 * trigger redraws.
 */
#region Imports

using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System;

#endregion

namespace Engine.Controls.Menu
{
    /// <summary>
    /// Provides an embeddable Panel or Form numeric.
    /// </summary>
    /// <filterpriority>1</filterpriority>
    [DefaultProperty("Items")]
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ContextMenuStrip)]
    public partial class ToolStripNumerator : ToolStripControlHostAdv
    {
        #region Constructors

        public ToolStripNumerator()
            : base(new NumericHostedControl())
        {
            // MouseIsOver starts true, the state OnMouseLeave restores, so a new item is not
            // reported as Selected until the pointer enters or the spinner takes focus.
            this._mouseIsOver = true;
        }

        public ToolStripNumerator(string text, Image image, EventHandler onClick, int min, int max)
            : this(text, image, onClick)
        {
            NumericHostedControl hostedContrl = Control as NumericHostedControl;

            if (hostedContrl != null)
            {
                // Minimum is set before Maximum; the spinner lowers Minimum when Maximum drops
                // below it, so min 10 and max 5 ends with both at 5.
                hostedContrl.NumericUpDown.Minimum = min;
                hostedContrl.NumericUpDown.Maximum = max;
                // An empty or inverted range, such as min 3 and max 3, leaves nothing to choose,
                // so the spinner is disabled rather than hidden.
                if (min >= max)
                    hostedContrl.NumericUpDown.Enabled = false;
            }
        }

        public ToolStripNumerator(string text, Image image, EventHandler onClick, int min, int max, int defaultValue)
            : this(text, image, onClick, min, max)
        {
            NumericHostedControl hostedContrl = Control as NumericHostedControl;
            // NumericUpDown.Value throws ArgumentOutOfRangeException when defaultValue lies
            // outside the range set by the chained constructor.
            if (hostedContrl != null)
                hostedContrl.NumericUpDown.Value = defaultValue;
        }

        /// <summary>
        /// Chains with min and max both equal to value, so the spinner is always disabled by the
        /// range check and holds a single fixed number.
        /// </summary>
        public ToolStripNumerator(string text, Image image, EventHandler onClick, int value, bool HideNumericUpDown)
            : this(text, image, onClick, value, value)
        {
            if (HideNumericUpDown)
            {
                NumericHostedControl hostedContrl = Control as NumericHostedControl;
                if (hostedContrl != null)
                    hostedContrl.NumericUpDown.Hide();
            }
        }

        public ToolStripNumerator(string text, Image image, EventHandler onClick, int min, int max, int defaultValue, bool HideNumericUpDown)
            : this(text, image, onClick, min, max)
        {
            NumericHostedControl hostedContrl = Control as NumericHostedControl;

            if (hostedContrl != null)
            {
                hostedContrl.NumericUpDown.Value = defaultValue;
                // Hiding needs both the flag and min times max equal to 1, which holds for min 1
                // and max 1 or for min -1 and max -1, but not for 2 and 2.
                if (HideNumericUpDown && ((min * max) == 1))
                    hostedContrl.NumericUpDown.Hide();
            }
        }
        #endregion

        #region Fields

        private bool _mouseIsOver;

        #endregion

        #region Properties

        /// <summary>
        /// NumericHostedControl derives from Panel, so this returns the hosted panel, through which
        /// Text reaches the label.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Panel PanelControls { get { return Control as Panel; } }

        /// <summary>
        /// Keyboard selection depends on the spinner, so a disabled or hidden spinner makes the
        /// item unselectable.
        /// </summary>
        public override bool CanSelect
        {
            get
            {
                NumericHostedControl hostedContrl = Control as NumericHostedControl;
                if (hostedContrl != null)
                    return hostedContrl.NumericUpDown.CanSelect;
                else return false;
            }
        }
        /// <summary>
        /// Width 100 applies only until GetPreferredSize sets a width; the height of 23 matches the
        /// height GetPreferredSize returns and the spinner's height.
        /// </summary>
        protected override Size DefaultSize { get { return new Size(100, 23); } }

        public override bool Focused
        {
            get
            {
                NumericHostedControl hostedContrl = Control as NumericHostedControl;
                if (hostedContrl != null)
                    return hostedContrl.NumericUpDown.Focused;
                else return false;
            }
        }

        /// <summary>
        /// True while the pointer is outside the item: OnMouseEnter sets it false and OnMouseLeave
        /// sets it true. The item is redrawn only when the value changes.
        /// </summary>
        internal bool MouseIsOver
        {
            get { return _mouseIsOver; }
            set
            {
                if (_mouseIsOver != value)
                {
                    _mouseIsOver = value;
                    Invalidate();
                }
            }
        }

        public override bool Selected
        {
            get
            {
                // Reported as selected while the spinner has focus or while the pointer is over
                // the item.
                NumericHostedControl hostedContrl = Control as NumericHostedControl;
                if (hostedContrl != null)
                    return (hostedContrl.NumericUpDown.Focused) || (!MouseIsOver);
                else return false;
            }
        }

        public override string Text
        {
            // Forwards to NumericHostedControl.Text, which writes the label and refreshes the
            // panel.
            get { return PanelControls.Text; }
            set { PanelControls.Text = value; }
        }

        public NumericUpDown NumericUpDown
        {
            get { return ((NumericHostedControl)this.Control).NumericUpDown; }
            set { ((NumericHostedControl)this.Control).NumericUpDown = value; }
        }

        internal ToolStripRenderer Renderer
        {
            get
            {
                // Without an owner there is no shared renderer, so a new professional renderer is
                // built on each call.
                if (this.Owner != null)
                {
                    return this.Owner.Renderer;
                }
                return new ToolStripProfessionalRenderer();
            }
        }



        #endregion

        #region Methods
        /// <summary>
        /// Width the item needs for itself: the label's preferred width plus a 20 pixel gap plus
        /// the spinner width, such as 80 + 20 + 50 = 150. It is 0 when the hosted control, label or
        /// spinner is missing.
        /// </summary>
        protected int GetControlWidth(Size constrainingSize)
        {
            NumericHostedControl control = Control as NumericHostedControl;
            int size = 0;
            if (control != null && control.MenuItemText != null && control.NumericUpDown != null)
                size = control.MenuItemText.GetPreferredSize(constrainingSize).Width + 20
                  + control.NumericUpDown.Width;
            return size;

        }
        /// <summary>
        /// Sizes every item in the owner to one common width so captions and spinners line up in a
        /// column, and stretches the hosted panel to match.
        /// </summary>
        public override Size GetPreferredSize(Size constrainingSize)
        {
            Size baseSize = base.GetPreferredSize(constrainingSize);

            int width = GetControlWidth(constrainingSize);
            if (this.Owner != null)
            {
                for (int i = 0; i < this.Owner.Items.Count; i++)
                {
                    ToolStripItem item = this.Owner.Items[i];
                    if (item is ToolStripMenuItem)
                    {
                        Size toolStripSize = ((ToolStripMenuItem)item).GetPreferredSize(constrainingSize);
                        // Menu items are reduced by 60 before comparing, so a menu item preferring
                        // 230 counts as 170, which beats this item's own 150.
                        width = Math.Max(width, toolStripSize.Width - 60);
                    }
                    else if (!(item is ToolStripNumerator)) // for now exclude wwritems as they can make the items very wide.                
                    { width = Math.Max(width, item.GetPreferredSize(constrainingSize).Width); }
                    ToolStripNumerator otherItem = item as ToolStripNumerator;
                    // Other numerators add only their label plus spinner width, which keeps their
                    // full preferred size, already widened by this loop, out of the comparison.
                    if (otherItem != null && (otherItem != this))
                    {
                        width = Math.Max(width, otherItem.GetControlWidth(constrainingSize));
                    }
                }
            }
            // Writing the width into the panel here is how the docked label and spinner get
            // resized; GetPreferredSize thus changes layout as well as measuring.
            if (Control as NumericHostedControl != null)
                ((NumericHostedControl)this.Control).Width = width;
            baseSize.Width = width;
            // Height is fixed at 23 whatever the base size or the label reports.
            baseSize.Height = 23;
            return baseSize;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            this.Invalidate();
        }


        /// <summary>
        /// The label covers most of the panel, so it is passed through the base subscription as
        /// well as the panel itself, and mouse events on the caption reach this item too. The
        /// spinner's GotFocus triggers a redraw for the highlight.
        /// </summary>
        protected override void OnSubscribeControlEvents(Control control)
        {
            NumericHostedControl hostedControl = control as NumericHostedControl;
            if (hostedControl != null)
            {
                base.OnSubscribeControlEvents(hostedControl.MenuItemText);
                hostedControl.NumericUpDown.GotFocus += new EventHandler(numericUpDown_GotFocus);
            }
            base.OnSubscribeControlEvents(control);
        }

        void numericUpDown_GotFocus(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        protected override void OnUnsubscribeControlEvents(Control control)
        {
            NumericHostedControl hostedControl = control as NumericHostedControl;
            if (hostedControl != null)
            {
                base.OnUnsubscribeControlEvents(hostedControl.MenuItemText);
                // Removal with a new delegate works because delegates compare by target and
                // method, so this detaches the handler added in OnSubscribeControlEvents.
                hostedControl.NumericUpDown.GotFocus -= new EventHandler(numericUpDown_GotFocus);
            }
            base.OnUnsubscribeControlEvents(control);
        }

        protected override void OnClick(EventArgs e)
        {
            // Walks up the chain of owner items and hides every drop-down menu on the way, so
            // nested menus close before the click is raised.
            for (ToolStripItem item = this.OwnerItem; item != null; item = item.OwnerItem)
            {
                if (item.Owner is ToolStripDropDownMenu)
                {
                    item.Owner.Hide();
                }
            }
            base.OnClick(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.MouseIsOver = false;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.MouseIsOver = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Drawing needs the owner's renderer and layout, so an unowned item paints only what
            // the base draws.
            if (this.Owner != null)
            {
                ToolStripRenderer renderer = this.Renderer;
                Graphics g = e.Graphics;
                DrawMenuItemBackground(renderer, new ToolStripItemRenderEventArgs(g, this));
                Color textColor = SystemColors.MenuText;
                bool rightToLeft = this.RightToLeft == RightToLeft.Yes;
                if ((this.DisplayStyle & ToolStripItemDisplayStyle.Text) == ToolStripItemDisplayStyle.Text)
                {
                    // Text is drawn over the whole item, left-aligned, or right-aligned when
                    // RightToLeft is Yes.
                    Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);
                    renderer.DrawItemText(new ToolStripItemTextRenderEventArgs(g, this, this.Text, rect,
                        textColor, this.Font, rightToLeft ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft));
                }
            }
        }

        /// <summary>
        /// Фон пункта меню. Отрисовщик Mono рисует фон пункта меню только у ToolStripMenuItem (для других
        /// элементов бросает InvalidCastException), .NET - у любого элемента; тогда рисуем фон элемента.
        /// </summary>
        private static void DrawMenuItemBackground(ToolStripRenderer renderer, ToolStripItemRenderEventArgs args)
        {
            try
            {
                renderer.DrawMenuItemBackground(args);
            }
            catch (InvalidCastException)
            {
                renderer.DrawItemBackground(args);
            }
        }
        #endregion

        #region NumericHostedControl Clas

        internal sealed partial class NumericHostedControl : Panel
        {
            #region Constructors

            /// <summary>
            /// Builds the panel hosted by ToolStripNumerator: a caption label and a 50 by 23
            /// spinner, both with the drop-down background colour.
            /// </summary>
            public NumericHostedControl()
            {
                // ResizeRedraw repaints the panel when GetPreferredSize changes its width, and
                // double buffering avoids flicker during that repaint.
                SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
                BackColor = ProfessionalColors.ToolStripDropDownBackground;

                AutoSize = true;
                this.TabStop = true;

                numericUpDown = new CountUpDown();
                numericUpDown.Size = new Size(50, 23);
                numericUpDown.Dock = DockStyle.Right;
                numericUpDown.TabStop = true;
                numericUpDown.LostFocus += new System.EventHandler(this.numericUpDown_LostFocus);
                numericUpDown.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDown_LostFocus);

                MenuItemText = new Label();
                MenuItemText.BackColor = ProfessionalColors.ToolStripDropDownBackground;
                MenuItemText.Dock = DockStyle.Fill;
                MenuItemText.TextAlign = ContentAlignment.MiddleLeft;
                MenuItemText.TabStop = false;
                // The spinner is added last; WinForms docks from the end of the collection, so the
                // spinner claims its right-hand strip first and the label fills the rest.
                this.Controls.AddRange(new Control[] { MenuItemText, numericUpDown });
            }

            #endregion

            #region Fields

            private NumericUpDown numericUpDown;
            private ToolStripNumerator owner;
            private Label menuItemText;

            #endregion

            #region Properties

            public ToolStripNumerator Owner
            {
                get { return owner; }
                set { owner = value; }
            }

            public NumericUpDown NumericUpDown
            {
                get { return numericUpDown; }
                set { numericUpDown = value; }
            }

            public Label MenuItemText
            {
                get { return menuItemText; }
                set { menuItemText = value; }
            }

            /// <summary>
            /// Setting the caption refreshes the panel and, when Owner has been assigned, the
            /// parent as well, so the new label width is shown.
            /// </summary>
            public override string Text
            {
                get { return MenuItemText.Text; }
                set
                {
                    MenuItemText.Text = value;
                    this.Refresh();

                    if (Owner != null)
                    {
                        this.Parent.Refresh();
                    }
                }
            }

            #endregion

            #region Events

            /// <summary>
            /// The panel is a tab stop only to pass focus on: focus moves straight to the spinner,
            /// whose focus state the item's Focused and Selected report.
            /// </summary>
            protected override void OnGotFocus(EventArgs e)
            {
                base.OnGotFocus(e);
                numericUpDown.Focus();
            }

            #endregion
        }

        #endregion
    }
}
