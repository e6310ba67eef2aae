/*
 * Keeps a checked, multi-column list of segments in step with the application's viewer manager, in
 * both directions. Viewer-manager events add, remove, rebuild or re-check list entries. These
 * handlers marshal onto the main form's thread when raised from another thread. A user's click on
 * an entry goes back out as an AddSegment or RemoveSegment call, with the list box as sender.
 * Handlers that change check states themselves detach ItemCheck first, so their own changes are
 * not reported back as user actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Telvanor.GUI.Common.Forms.FormManager;
using Core.tree;
using Engine;
using Engine.Managment;

namespace Telvanor.GUI.Management.Controls.Segments
{
    public partial class SegmentsControl : UserControl
    {
        public SegmentsControl()
        {
            // The data controller is fetched before the event subscriptions below, because any of
            // those handlers may look up nodes through it.
            _dc = ApplicationManager.Instance.GetDataController();
            
            InitializeComponent();
            // The viewer manager may raise these events from other threads; each handler checks
            // InvokeRequired and re-posts itself before touching the list box.
            ApplicationManager.Instance.GetViewerManager().AddSegments += new Action<IDictionary<Guid, bool>>(AddSegments);
            ApplicationManager.Instance.GetViewerManager().RemoveSegments += new Action<IDictionary<Guid, bool>>(RemoveSegments);
            ApplicationManager.Instance.GetViewerManager().FullUpdate += new Action<IEnumerable<Guid>>(FullUpdate);
            ApplicationManager.Instance.GetViewerManager().ChangeSegmentState += new EventHandler<ViewSegmentEventArgs>(Viewer_ChangeSegmentState);
        }



        private sealed partial class SegmentItem
        {
            private Guid _segmentGuid;
            private string _text;
            private int _index;

            public override string ToString()
            {
                return GetText();
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                // Only exact SegmentItem instances compare equal, so a subclass or any other item
                // type in the list never matches.
                if (obj.GetType() != typeof(SegmentItem)) return false;
                return Equals((SegmentItem)obj);
            }

            public override int GetHashCode()
            {
                // The hash uses the guid alone, which suits the probes built with only a guid in
                // RemoveSegments and Viewer_ChangeSegmentState.
                return GetGuid().GetHashCode();
            }
        }

        private readonly DataController _dc;

        private string GetFormat(CustomTreeNode segment)
        {
            // The display text is the localized node-name pattern filled with the node's custom
            // key and its number.
            return string.Format(Localization.LocString.NodeNameFormat, segment.CustomKey, segment.Info.Number);
        }

        private void AddSegments(IEnumerable<KeyValuePair<Guid, bool>> segments)
		{
		    if (FormManager.Instance.MainForm.InvokeRequired)
		    {
		        // The call is re-queued asynchronously on the UI thread; the single argument is
		        // wrapped as the one-element argument array.
		        FormManager.Instance.MainForm.BeginInvoke(new Action<IEnumerable<KeyValuePair<Guid, bool>>>(AddSegments),
		                                                  new[] {segments});
		        return;
		    }
		    foreach (KeyValuePair<Guid, bool> keyValuePair in segments)
            {

                SegmentTreeNode ctn = _dc.GetNode(this, keyValuePair.Key) as SegmentTreeNode;

                if (ctn == null)
                {
                    // A guid that does not resolve to a segment node ends the whole call, so
                    // entries after it in the batch are not added.
                    return;
                }

                SegmentItem newSegment = new SegmentItem(keyValuePair.Key, GetFormat(ctn), ctn.Info.Number);



                // Already-listed segments are skipped, so repeated add events never create
                // duplicates.
                if (!segmentsListBox.Items.Contains(newSegment))
                {
                    // The list is kept in ascending node-number order: for example, with numbers
                    // 2, 5 and 9 listed and a new 6, the loop passes 2 and 5 and stops at 9, so
                    // the new entry is inserted at position 2.
                    int index = 0;


                    foreach (SegmentItem item in segmentsListBox.Items)
                    {
                        if (item.GetIndex() >= newSegment.GetIndex())
                        {
                            break;
                        }
                        index++;
                    }

                    segmentsListBox.Items.Insert(index, newSegment);
                    // ItemCheck stays attached here, so checking the new entry also raises
                    // segmentsList_ItemCheck and reports AddSegment to the viewer manager.
                    segmentsListBox.SetItemChecked(index, true);
                }
            }
		}

        private void RemoveSegments(IEnumerable<KeyValuePair<Guid, bool>> segments)
        {
            if (FormManager.Instance.MainForm.InvokeRequired)
            {
                FormManager.Instance.MainForm.BeginInvoke(new Action<IEnumerable<KeyValuePair<Guid, bool>>>(RemoveSegments),
                                                            new[] { segments });
                return;
            }
            foreach (KeyValuePair<Guid, bool> keyValuePair in segments)
            {

                // Text and index are left blank because Contains and Remove only need to locate
                // the entry already listed for this guid.
                SegmentItem newSegment = new SegmentItem(keyValuePair.Key, string.Empty, 0);

                if (segmentsListBox.Items.Contains(newSegment))
                {
                    segmentsListBox.Items.Remove(newSegment);
                }
            }
        }

        private void FullUpdate(IEnumerable<Guid> checkedSegments)
        {
            if (FormManager.Instance.MainForm.InvokeRequired)
            {
                FormManager.Instance.MainForm.BeginInvoke(new Action<IEnumerable<Guid>>(FullUpdate),
                                                            new[] { checkedSegments });
                return;
            }
            // Every entry is dropped, and the list is rebuilt from the given guids, all of them
            // checked and in the order supplied rather than sorted by number.
            segmentsListBox.Items.Clear();
            segmentsListBox.ItemCheck -= segmentsList_ItemCheck;
            try
            {
                foreach (Guid guid in checkedSegments)
                {
                    CustomTreeNode segment = _dc.GetNode(this, guid);

                    if (segment == null)
                    {
                        // The return still runs the finally block, so ItemCheck is re-attached
                        // even when a missing node cuts the rebuild short.
                        return;
                    }

                    SegmentItem newSegment = new SegmentItem(guid, GetFormat(segment), segment.Info.Number);
                    segmentsListBox.Items.Add(newSegment, true);
                }
                GenerateActions();
            }
            finally
            {
                segmentsListBox.ItemCheck += segmentsList_ItemCheck;
            }
        }

        
        private void GenerateActions()
        {
            List<Guid> segments=new List<Guid>();
            segments.AddRange(segmentsListBox.CheckedItems.OfType<SegmentItem>().Select(x => x.GetGuid()));
        }

        private void Viewer_ChangeSegmentState(object sender, ViewSegmentEventArgs e)
        {
            // Changes that this list box itself started are ignored, so a user's click is not
            // applied a second time.
            if (sender == segmentsListBox)
            {
                return;
            }
            // ItemCheck is detached so that mirroring another view's state does not get reported
            // back to the viewer manager.
            segmentsListBox.ItemCheck -= segmentsList_ItemCheck;
            try
            {
                foreach (var segment in e.Segments)
                {
                    SegmentItem s = new SegmentItem(segment.Key, string.Empty, 0);
                    if (segmentsListBox.Items.Contains(s))
                    {
                        // Guids not present in the list are skipped; for the rest, the entry's
                        // check mark is set to the state carried in the event.
                        segmentsListBox.SetItemChecked(segmentsListBox.Items.IndexOf(s), segment.Value);
                    }
                }
            }
            finally
            {
                segmentsListBox.ItemCheck += segmentsList_ItemCheck;
            }
        }

        private void segmentsList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Only events raised by this control's own list box are forwarded.
            if (segmentsListBox != sender)
            {
                return;
            }
            SegmentItem segment = segmentsListBox.Items[e.Index] as SegmentItem;
            if (segment != null)
            {
                // NewValue is the state the item is about to take, because ItemCheck fires before
                // the check mark changes.
                if (e.NewValue == CheckState.Checked)
                {
                    ApplicationManager.Instance.GetViewerManager().AddSegment(sender, segment.GetGuid());
                }
                else
                {
                    ApplicationManager.Instance.GetViewerManager().RemoveSegment(sender, segment.GetGuid());
                }
            }
        }
    }
}
