// Stand-in for WeifenLuo.WinFormsUI.Docking, written for Telvanor from its callers:
// the states, areas and styles of docked contents, the content interface and the callback
// that LoadFromXml uses to turn a saved content id back into a content.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WeifenLuo.WinFormsUI.Docking
{
    /// <summary>Where a content is shown. Hidden and Unknown are not places but conditions.</summary>
    public enum DockState
    {
        Unknown, Float,
        DockTopAutoHide, DockLeftAutoHide, DockBottomAutoHide, DockRightAutoHide,
        Document, DockTop, DockLeft, DockBottom, DockRight,
        Hidden
    }

    /// <summary>The places a content may go to.</summary>
    [Flags]
    public enum DockAreas
    {
        Float = 1, DockLeft = 2, DockRight = 4, DockTop = 8, DockBottom = 16, Document = 32
    }

    /// <summary>How the document area is shown (all styles show documents as tabs here).</summary>
    public enum DocumentStyle { DockingMdi, DockingWindow, DockingSdi, SystemMdi }

    /// <summary>
    /// Turns the persist string of a saved content back into a content. Telvanor's contents
    /// persist as their form GUID, and its FormManager hands a method taking that GUID.
    /// </summary>
    public delegate IDockContent DeserializeDockContent(Guid persistId);

    public interface IDockContent
    {
        DockContentHandler DockHandler { get; }
    }

    /// <summary>A read-only view of a list of contents.</summary>
    public class DockContentCollection : ReadOnlyCollection<IDockContent>
    {
        internal DockContentCollection(IList<IDockContent> list) : base(list) { }
    }

    public class DockContentEventArgs : EventArgs
    {
        public DockContentEventArgs(IDockContent content) { Content = content; }
        public IDockContent Content { get; }
    }

    static class DockStates
    {
        public static bool IsAutoHide(DockState s) =>
            s == DockState.DockLeftAutoHide || s == DockState.DockRightAutoHide ||
            s == DockState.DockTopAutoHide || s == DockState.DockBottomAutoHide;

        public static bool IsPlace(DockState s) => s != DockState.Unknown && s != DockState.Hidden;

        /// <summary>The area flag a state needs (auto-hide needs the edge it hides at).</summary>
        public static DockAreas Area(DockState s)
        {
            switch (s)
            {
                case DockState.Float: return DockAreas.Float;
                case DockState.Document: return DockAreas.Document;
                case DockState.DockLeft: case DockState.DockLeftAutoHide: return DockAreas.DockLeft;
                case DockState.DockRight: case DockState.DockRightAutoHide: return DockAreas.DockRight;
                case DockState.DockTop: case DockState.DockTopAutoHide: return DockAreas.DockTop;
                case DockState.DockBottom: case DockState.DockBottomAutoHide: return DockAreas.DockBottom;
                default: return 0;
            }
        }

        public static DockState ToAutoHide(DockState s)
        {
            switch (s)
            {
                case DockState.DockLeft: return DockState.DockLeftAutoHide;
                case DockState.DockRight: return DockState.DockRightAutoHide;
                case DockState.DockTop: return DockState.DockTopAutoHide;
                case DockState.DockBottom: return DockState.DockBottomAutoHide;
                default: return s;
            }
        }

        public static DockState FromAutoHide(DockState s)
        {
            switch (s)
            {
                case DockState.DockLeftAutoHide: return DockState.DockLeft;
                case DockState.DockRightAutoHide: return DockState.DockRight;
                case DockState.DockTopAutoHide: return DockState.DockTop;
                case DockState.DockBottomAutoHide: return DockState.DockBottom;
                default: return s;
            }
        }

        public static DockState FromStyle(System.Windows.Forms.DockStyle style)
        {
            switch (style)
            {
                case System.Windows.Forms.DockStyle.Left: return DockState.DockLeft;
                case System.Windows.Forms.DockStyle.Right: return DockState.DockRight;
                case System.Windows.Forms.DockStyle.Top: return DockState.DockTop;
                case System.Windows.Forms.DockStyle.Bottom: return DockState.DockBottom;
                case System.Windows.Forms.DockStyle.Fill: return DockState.Document;
                default: throw new ArgumentException("A content cannot be docked with DockStyle.None.", nameof(style));
            }
        }
    }
}
