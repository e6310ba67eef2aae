/*
 * Status-strip label that warns when any started segment reports a wrong CRC. Both constructors
 * subscribe to three listener-manager events, and each of them, like the initial call, ends in
 * inParentForm. That method rereads every segment's state rather than using the event's arguments.
 * It hops onto the main form's thread, then either shows the fail image with bold red localized
 * text or clears the image and text in regular style. The label's look is therefore recomputed
 * from the whole state list on each event, not toggled per event.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Telvanor.Configuration;
using Telvanor.GUI.Common.Forms.FormManager;
using Telvanor.GUI.Common.Properties;
using Core.Events;
using Core.Managment;
using Engine;
using System.Drawing;
using Localization;
using System.ComponentModel;

namespace Telvanor.GUI.Common.Controls.StatusPanel
{
    public partial class ToolStripCheckerCRC : ToolStripStatusLabel
    {
        /// <summary>
        /// Display states that ResolveStateImage maps to status-strip icons; NotSegments maps to no
        /// icon at all.
        /// </summary>
        private enum CurrnetState
        {
            NotSegments,
            Fail_sum,
            Correct_sum
        }

        public ToolStripCheckerCRC()
        {
            InitializeComponent();

            InitDisplayVariables();

            Subscribe();
        }
        public ToolStripCheckerCRC(IContainer container)
        {
            // Adding the label to the designer container means the container disposes it when the
            // container itself is disposed.
            container.Add(this);

            InitializeComponent();

            InitDisplayVariables();

            Subscribe();
        }

        

        private void Subscribe()
        {
            ApplicationManager.Instance.GetListenerManager().ChangeSegmentState += failSum;
            ApplicationManager.Instance.GetListenerManager().ChangeSystemState += OnSystemStateChanged;
            // The segment-state and removed-segment events both land in failSum; the compiler
            // picks the overload whose parameters match each event's delegate.
            ApplicationManager.Instance.GetListenerManager().OnRemoveReadingSegment += failSum;
        }

        private void InitDisplayVariables()
        {
            inParentForm();

        }

        /// <summary>
        /// Возвращает сообщение о состоянии CRC для указанного внутреннего типа события.
        /// </summary>
        /// <param name="eventType">Внутренний тип события.</param>
        /// <returns>Сообщение о состоянии CRC.</returns>
        private static string ResolveStatusMessage(InternalEventType eventType)
        {
            string resvalue;   
            // When this configuration flag is off, every event type yields empty text, so the
            // label shows no message while the icon and colours still change.
            if (!Telvanor.Configuration.Configuration.Instance.GetBoolParameter("varSCRC", true)) return String.Empty;
            resvalue = string.Empty;

            switch(eventType)
            {
                case InternalEventType.NotFailSum:
                    {
                        // Returns straight away; event types with no case here fall through to the
                        // empty default below.
                        return string.Empty;
                    }
                case InternalEventType.IncorrectCRC:
                    {
                        resvalue = LocString.KeyToString("CRC.Fail_sum");
                        break;
                    }
                case InternalEventType.CorrectCRC:
                    {
                        resvalue = LocString.KeyToString("CRC.Ok_sum");
                        break;
                    }
            }

            return resvalue;
        }

        
        private Image ResolveStateImage( CurrnetState state ) 
        {
            switch( state ) 
            {
                case CurrnetState.Fail_sum: 
                    {
                        return Resources.ActionBuildSegment;
                    }
                case CurrnetState.NotSegments: 
                    {
                        return null;
                    }
                case CurrnetState.Correct_sum: 
                    {
                        return Resources.Action_Programm;
                    }
            }

            // Reached only for values outside the enum, which also clear the image.
            return null;

        }

        private void ChangeDisplayStyle(Font FontType, Color ColorFont, Color ColorBack)
        {
            this.ForeColor = ColorFont;
            this.Font = FontType;
            this.BackColor = ColorBack;
        }

        private void CurrentStateOfOk()
        {
            // Each new font is built from the current one, so the family and size stay the same
            // and only the weight changes.
            this.ChangeDisplayStyle(new Font(Font, FontStyle.Regular),
                                    SystemColors.ControlText,
                                    SystemColors.Control);
        }

        private readonly Color failSumColor = System.Drawing.Color.IndianRed;

        private readonly Color okSumColor = System.Drawing.SystemColors.Control;
        private void CurrentStateOfNotCorrect()
        {
            // Red bold text on the normal control background; only the foreground marks the
            // failure.
            this.ChangeDisplayStyle(new Font(Font, FontStyle.Bold), failSumColor, okSumColor);
        }

        private void inParentForm()
        {
            // Until the main form exists, the label is left untouched, and that includes the
            // constructor's first refresh.
            if (FormManager.Instance.MainForm == null) return;
            if (FormManager.Instance.MainForm.InvokeRequired)
            {
                Action method = inParentForm;
                // Re-queues this same method onto the main form's thread and returns, so the
                // update happens later and asynchronously.
                FormManager.Instance.MainForm.BeginInvoke(method);
                return;
            }
            // A CRC mismatch counts only on a started segment, and one such segment among many is
            // enough to show the failure.
            if (ApplicationManager.Instance.GetListenerManager().GetSegmentStates().Any(m=>m.IsStarted && m.IncorrectCRC))
            {
                this.Image = ResolveStateImage(CurrnetState.Fail_sum);
                this.Text = ResolveStatusMessage(InternalEventType.IncorrectCRC);
                this.CurrentStateOfNotCorrect();
                return;
            }
            this.CurrentStateOfOk();
            this.Image = ResolveStateImage(CurrnetState.NotSegments);
            this.Text = ResolveStatusMessage(InternalEventType.NotFailSum);
            // In the normal state the label ends empty whatever the message lookup returned.
            this.Text = string.Empty;

        }

        /// <summary>
        /// The arguments are ignored, because the refresh rereads every segment's state itself.
        /// </summary>
        private void failSum(Guid guid)
        {
            inParentForm();
        }



        private void failSum(Guid guid, SegmentState segmentState)
        {
            inParentForm();
        }

        private void OnSystemStateChanged()
        {
            inParentForm();
        }

        #region Clean up resourses

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
