/*
 * Shows one segment's status as a small icon plus a text label, driving both from internal events
 * passed in through ProcessEvent. Every event goes through HandleEvent, which first stops both 500
 * ms timers and resets the label colour. It then picks an icon or animation by event type and
 * rewrites the label with the segment's programmer version. greenTimer animates the icon by
 * cycling through Timer_ImageList, while _BlinkTimer toggles the label between normal and red
 * text. Text and icon updates made from another thread are queued onto the control's thread with
 * BeginInvoke.
 */
using System;
using System.Windows.Forms;
using Engine;
using Core.Events;
using Localization;
using Core.tree;
using Core;
using System.Drawing;
using Telvanor.GUI.Common.Properties;
using Core.Programmers;

namespace Telvanor.GUI.Common.Controls.StatusPanel
{
    partial class SegmentStatusPanel: SegmentStatusControl
    {
        /// <summary>
        /// Position in Timer_ImageList of the next animation frame; only the greenTimer tick
        /// handler reads and advances it.
        /// </summary>
        private int index;
        private readonly DataController dataController = ApplicationManager.Instance.GetDataController();

        private enum ImageType
        {
            Disconnect,
            ConnectionError
        }

        public SegmentStatusPanel() : base()
        {
            
            InitializeComponent();

            // Runs the starting status through the same path as later events, so the timers,
            // colour and icon begin in the state that status calls for; which case applies depends
            // on the base class's currentStatus.
            HandleEvent(new InternalEvent(Guid.Empty, currentStatus, DateTime.Now));
        }


        private void ChengeSegmentInfoText()
        {
            segmentInfo.Text = LocString.KeyToString("Range.Segment_Not_Work");
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Once the control is created, the label switches to the localized "not working" text,
            // replacing the designer's literal text.
            ChengeSegmentInfoText();
        }

        private delegate void SetSegmentInfo(string status);

        void TimerEventProcessorPictureBox(object sender, EventArgs args)
        {
            // Wraps before reading, so with eight images the frames go 0 to 7 and then restart at
            // 0.
            if (index >= Timer_ImageList.Images.Count) index = 0;
            ic_syncro.Image = Timer_ImageList.Images[index];
            index++;
        }

        private void OnProgrammerMessage(CustomEventDescriptor hwEvent)
        {
            // Any missing piece (an empty segment id, no controller, no tree node or no
            // programmer) leaves the label text unchanged.
            if (hwEvent.GetSegment() == Guid.Empty) return;
            if (dataController == null) return;
            SegmentControlTreeNode _SegmentControlTreeNode = dataController.GetSegmentControllerNode(this, hwEvent.GetSegment());
            if (_SegmentControlTreeNode == null) return;
            BaseProgrammer programmer = _SegmentControlTreeNode.GetDeviceInfo().Programmer;
            if (programmer == null) return;
            // The localized template receives the node's text as argument 0 and the programmer's
            // version as argument 1.
            SegmentInfo(String.Format(LocString.KeyToString("Range.Segment_Pereprogrammed"), _SegmentControlTreeNode.Text, programmer.GetVersion()));
        }

        private void SegmentInfo(string status)
        {
            if (segmentInfo.InvokeRequired)
            {
                SetSegmentInfo d = new SetSegmentInfo(SegmentInfo);
                // Asynchronous: the caller returns before the text changes, and the queued call
                // re-enters this method on the UI thread.
                segmentInfo.BeginInvoke(d, new object[] { status });
                return;
            }
            this.segmentInfo.Text = status;
        }
        private delegate void IncStateImageIndex(ImageType index);

        private void IncStateImage(ImageType index)
        {
            if (ic_syncro.InvokeRequired)
            {
                IncStateImageIndex d = new IncStateImageIndex(IncStateImage);
                segmentInfo.BeginInvoke(d, new object[] { index });
                return;
            }

            switch (index)
            {
                case ImageType.Disconnect:
                    ic_syncro.Image = Properties.Resources.GrayRange;
                    break;
                case ImageType.ConnectionError:
                    ic_syncro.Image = Properties.Resources.RedRange;
                    break;
            }
        }

        private void HandleEvent(InternalEvent e)
        {
            // Stopping both timers and resetting the colour first means a new event never leaves
            // the previous animation running; only the case below that needs a timer starts one.
            greenTimer.Stop();
            _BlinkTimer.Stop();
            this.StopBlinkLabel();

            // Event types without a case leave both timers stopped and the icon and text as they
            // were.
            switch (e.EventType)
            {
                case InternalEventType.ExtendedError:
                    this.IncStateImage(ImageType.Disconnect);
                    this.OnProgrammerMessage((CustomEventDescriptor)e);
                    break;
                case InternalEventType.SetSegmentStatus:
                    this.OnProgrammerMessage((CustomEventDescriptor)e);
                    greenTimer.Start();
                    break;
                case InternalEventType.CommunicationError:
                    IncStateImage(ImageType.ConnectionError);
                    _BlinkTimer.Start();
                    this.OnProgrammerMessage((CustomEventDescriptor)e);
                    break;
            }
        }

        protected override void ProcessEvent(InternalEvent e)
        {
            HandleEvent(e);
        }

        private void StopBlinkLabel()
        {
            this.segmentInfo.ForeColor = System.Drawing.SystemColors.ControlText;
        }

        private void StartBlinkLabel()
        {
            this.segmentInfo.ForeColor = System.Drawing.Color.Red;
        }
        
        private void BlinkalkLabel(object sender, EventArgs e)
        {
            // Each 500 ms tick flips between ControlText and red, so one full blink cycle takes
            // one second.
            if (this.segmentInfo.ForeColor == System.Drawing.SystemColors.ControlText)
            {
                this.StartBlinkLabel();
            }
            else
            {
                this.StopBlinkLabel();
            }
            
        }
    }
}
