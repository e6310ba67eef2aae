/*
 * Hosts a SegmentsControl and shows or hides its own registered form through FormManager,
 * depending on the data model type and on how many segments the viewer holds. Layout changes, new
 * data and viewer add, remove and full-update events all lead to the same visibility check. That
 * check runs only while the current layout is Managment, so visibility in other layouts is left
 * alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telvanor.GUI.Common.Forms;
using Telvanor.GUI.Common.Forms.FormManager;
using Telvanor.GUI.Management.Controls.Segments;
using Core.tree.TreeBuilders;
using DataManager.Events;
using Engine;

namespace Telvanor.GUI.Management.Forms.Segments
{
    public class SegmentsForm : RegisteredForm
    {
        public static readonly Guid ID = new Guid(StringLookup.Get(1286848692));
        private IContainer components;
        private SegmentsControl segmentsControl;
        /// <summary>
        /// The controller is taken once, when the form is constructed, and reused for every
        /// visibility check.
        /// </summary>
        private readonly DataController dataController = ApplicationManager.Instance.GetDataController();

        public SegmentsForm()
        {
            InitializeComponent();
            FormManager.Instance.ChangeLayout += OnLayoutOrDataChanged;
            ApplicationManager.Instance.GetDataModel().DataNew += OnLayoutOrDataChanged;
            ApplicationManager.Instance.GetViewerManager().AddSegments += OnAddSegments;
            ApplicationManager.Instance.GetViewerManager().RemoveSegments += OnRemoveSegments;
            ApplicationManager.Instance.GetViewerManager().FullUpdate += OnFullUpdate;
        }

        public override Guid GetFormID()
        {
            return ID;
        }

        /// <summary>
        /// This is the layout gate shared by the viewer segment handlers; their segment arguments
        /// are not used.
        /// </summary>
        private void UpdateVisibilityInLayout()
        {
            if (FormManager.Instance.CurrentLayout != FormLayout.Managment)
            {
                return;
            }
            UpdateVisibility();
        }

        private void OnAddSegments(IDictionary<Guid, bool> segments)
        {
            UpdateVisibilityInLayout();
        }

        private void OnRemoveSegments(IDictionary<Guid, bool> segments)
        {
            UpdateVisibilityInLayout();
        }

        private void OnFullUpdate(IEnumerable<Guid> segments)
        {
            UpdateVisibilityInLayout();
        }

        /// <summary>
        /// Without a registered descriptor, nothing happens. Locator and Network models hide the
        /// form if it is visible. Otherwise, with more than one segment, ShowForm is called only
        /// when the form is hidden. With one or no segments, ShowForm is called whether or not the
        /// form is already visible. For example, three segments with a visible form make no call,
        /// while one segment with a visible form still calls ShowForm.
        /// </summary>
        private void UpdateVisibility()
        {
            FormDescription description = FormManager.Instance.GetFormDescriptor(ID);
            if (description == null)
            {
                return;
            }
            bool visible = description.Visible;
            if (dataController.GetDataModelType() == BuilderTypeEnum.Locator)
            {
                if (visible)
                {
                    FormManager.Instance.HideForm(ID);
                }
                return;
            }
            if (dataController.GetDataModelType() == BuilderTypeEnum.Network)
            {
                if (visible)
                {
                    FormManager.Instance.HideForm(ID);
                }
                return;
            }
            if (ApplicationManager.Instance.GetViewerManager().GetSegments().Count() > 1)
            {
                if (!visible)
                {
                    FormManager.Instance.ShowForm(ID);
                }
            }
            else
            {
                FormManager.Instance.ShowForm(ID);
            }
        }

        /// <summary>
        /// This handles both FormManager layout changes and DataNew from the data model.
        /// </summary>
        private void OnLayoutOrDataChanged(object sender, EventArgs e)
        {
            if (FormManager.Instance.CurrentLayout != FormLayout.Managment)
            {
                return;
            }
            UpdateVisibility();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.segmentsControl = new SegmentsControl();
            this.SuspendLayout();
            // 
            // segmentsControl
            // 
            this.segmentsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.segmentsControl.Location = new System.Drawing.Point(0, 0);
            this.segmentsControl.Name = StringLookup.Get(1286848745);
            this.segmentsControl.Size = new System.Drawing.Size(358, 83);
            this.segmentsControl.TabIndex = 0;
            // 
            // SegmentsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(358, 83);
            this.Controls.Add(this.segmentsControl);
            this.Name = StringLookup.Get(1286848759);
            this.Text = StringLookup.Get(1286848706);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
