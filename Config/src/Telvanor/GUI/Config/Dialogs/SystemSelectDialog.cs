/*
 * Dialog that asks the user to pick a system type and exposes the choice through SystemType once
 * OK is clicked. The texts set by the designer are replaced with localized strings when the
 * control is created.
 */
using System;
using System.Windows.Forms;
using Localization;
using Core.tree.TreeBuilders;
using Engine.Dialogs;

namespace Telvanor.GUI.Config.Dialogs
{
    public partial class SystemSelectDialog : BaseOKCancelDialog
    {
        public SystemSelectDialog()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Starts as ArchiveSimple and changes only in the OK click handler, so reading SystemType
        /// before OK, or after Cancel with no earlier OK, returns this default.
        /// </summary>
        private BuilderTypeEnum enumType = BuilderTypeEnum.ArchiveSimple;

        public BuilderTypeEnum SystemType
        {
            get { return enumType; }
        }

        private void SetLocalization()
        {
            rbBshs.Text = LocString.KeyToString(@"st_bshs");
            rbMshs.Text = LocString.KeyToString(@"st_mshs");
            Text = LocString.KeyToString(@"SelectSystemType");
            gbSystemType.Text = LocString.KeyToString(@"SsAsu");
            chIgnoreChecks.Text = LocString.KeyToString(@"ChIgnoreChecks");
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            SetLocalization();
        }

        private void OnButtonOkClick(object sender, EventArgs e)
        {
            if (rbMshs.Checked) enumType = BuilderTypeEnum.ArchiveBshs;
            else enumType = BuilderTypeEnum.ArchiveSimple;
        }
    } 
}
