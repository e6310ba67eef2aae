// Stand-in for DevExpress (DevExpress.XtraEditors.SplitContainerControl), written for Telvanor from
// its callers: a WinForms SplitContainer with the DevExpress names (SplitterPosition, Horizontal).
// Horizontal = true (the default) lays Panel1 and Panel2 side by side; SplitterPosition is the size
// of Panel1 (Panel1 keeps its size when the control is resized), kept until the control is large enough to honour it.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class SplitContainerControl : SplitContainer, ISupportInitialize
    {
        private int splitterPosition = -1;
        private bool initializing;
        private bool resizing;

        public SplitContainerControl()
        {
            Orientation = Orientation.Vertical;
            FixedPanel = FixedPanel.Panel1;
            SplitterMoved += delegate
            {
                if (!initializing && !resizing && CanApply(SplitterDistance)) splitterPosition = SplitterDistance;
            };
        }

        /// <summary>True: the panels stand side by side; false: one above the other.</summary>
        [DefaultValue(true)]
        public bool Horizontal
        {
            get { return Orientation == Orientation.Vertical; }
            set { Orientation = value ? Orientation.Vertical : Orientation.Horizontal; ApplyPosition(); }
        }

        /// <summary>The size of Panel1 along the split, in pixels.</summary>
        public int SplitterPosition
        {
            get { return splitterPosition >= 0 && !CanApply(splitterPosition) ? splitterPosition : SplitterDistance; }
            set { splitterPosition = Math.Max(0, value); ApplyPosition(); }
        }

        void ISupportInitialize.BeginInit()
        {
            initializing = true;
        }

        void ISupportInitialize.EndInit()
        {
            initializing = false;
            ApplyPosition();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            resizing = true;
            try { base.OnSizeChanged(e); }
            finally { resizing = false; }
            ApplyPosition();
        }

        private int Length { get { return Orientation == Orientation.Vertical ? Width : Height; } }

        private bool CanApply(int position)
        {
            return position >= Panel1MinSize && position <= Length - Panel2MinSize - SplitterWidth;
        }

        private void ApplyPosition()
        {
            if (initializing || splitterPosition < 0 || !CanApply(splitterPosition)) return;
            if (SplitterDistance != splitterPosition) SplitterDistance = splitterPosition;
        }
    }
}
