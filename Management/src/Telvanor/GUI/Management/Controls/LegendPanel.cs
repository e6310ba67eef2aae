/*
 * Displays a fixed legend of small colored squares, each beside a caption whose text comes from
 * localized strings once the control is created. The designer code lays everything out in eight
 * rows, and the constructor only builds that layout.
 */
namespace Telvanor.GUI.Management.Controls
{
    using System.Windows.Forms;

    using Localization;

    /// <summary>
    /// Represents Legend User Control
    /// </summary>
    public class LegendPanel : UserControl
    {
        public LegendPanel()
        {
            // Builds the whole legend; the captions stay designer placeholders until
            // LocalizeComponents runs on creation.
            InitializeComponent();
        }

        /// <summary>
        /// Localizes component by current language defined by automatic localizer
        /// </summary>
        private void LocalizeComponents()
        {
            // Labels are AutoSize, so replacing the placeholders here lets each caption's width
            // follow the translated text.
            labelPresentMessage.Text = LocString.KeyToString(@"ControlMessages.LegendPresentMessage");
            labelNoConnectionMessage.Text = LocString.KeyToString(@"ControlMessages.LegendNoConnectionMessage");
            labelCommandEnableMessage.Text = LocString.KeyToString(@"ControlMessages.CommandEnable");
            labelInitMessage.Text = LocString.KeyToString(@"ControlMessages.LegendInitMessage");
            labelAlertMessage.Text = LocString.KeyToString(@"ControlMessages.LegendAlertMessage");
            labelFailureMessage.Text = LocString.KeyToString(@"ControlMessages.LegendFailureMessage");
            labelNetworkErrorMessage.Text = LocString.KeyToString(@"ControlMessages.LegendNetworkErrorMessage");
            labelArchivedMessage.Text = LocString.KeyToString(@"ControlMessages.LegendArchivedMessage");
        }

        #region Base Override

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            LocalizeComponents();
        }

        #endregion

        #region Member Fields

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Squares and captions are paired on screen by position, not by name. Squares sit at x 3
        /// in rows 24 pixels apart from y 3 to 171, and each caption sits at x 27, three pixels
        /// lower. So the square named pictureBoxNoConnection (y 27) shows beside
        /// labelPresentMessage (y 30).
        /// </summary>
        private PictureBox pictureBoxNoConnection;
        private PictureBox pictureBoxIndeterminate;
        private PictureBox pictureBoxFailure;
        private PictureBox pictureBoxInit;
        private PictureBox pictureBoxAlert;
        private PictureBox pictureBoxPresent;
        private Label labelPresentMessage;
        private Label labelFailureMessage;
        private Label labelNoConnectionMessage;
        private Label labelNetworkErrorMessage;
        private Label labelInitMessage;
        private Label labelAlertMessage;
        private PictureBox pictureBoxCommandAny;
        private Label labelCommandEnableMessage;
        private Label labelArchivedMessage;
        private PictureBox pictureBoxInternalError;
        #endregion

        #region Methods

        /// <summary>
        /// Releases resources
        /// </summary>
        /// <param name="disposing">Indicates will resources be disposed</param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose, not from a finalizer.
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Initializes and setup component
        /// </summary>
        private void InitializeComponent()
        {
            this.labelPresentMessage = new System.Windows.Forms.Label();
            this.labelNoConnectionMessage = new System.Windows.Forms.Label();
            this.labelCommandEnableMessage = new System.Windows.Forms.Label();
            this.labelInitMessage = new System.Windows.Forms.Label();
            this.labelAlertMessage = new System.Windows.Forms.Label();
            this.labelFailureMessage = new System.Windows.Forms.Label();
            this.pictureBoxIndeterminate = new System.Windows.Forms.PictureBox();
            this.pictureBoxPresent = new System.Windows.Forms.PictureBox();
            this.pictureBoxInternalError = new System.Windows.Forms.PictureBox();
            this.pictureBoxInit = new System.Windows.Forms.PictureBox();
            this.pictureBoxAlert = new System.Windows.Forms.PictureBox();
            this.pictureBoxNoConnection = new System.Windows.Forms.PictureBox();
            this.pictureBoxFailure = new System.Windows.Forms.PictureBox();
            this.labelNetworkErrorMessage = new System.Windows.Forms.Label();
            this.pictureBoxCommandAny = new System.Windows.Forms.PictureBox();
            this.labelArchivedMessage = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIndeterminate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPresent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInternalError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAlert)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNoConnection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxFailure)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCommandAny)).BeginInit();
            this.SuspendLayout();
            // 
            // labelPresentMessage
            // 
            this.labelPresentMessage.AutoSize = true;
            this.labelPresentMessage.Location = new System.Drawing.Point(27, 30);
            this.labelPresentMessage.Name = "labelPresentMessage";
            this.labelPresentMessage.Size = new System.Drawing.Size(80, 13);
            this.labelPresentMessage.TabIndex = 0;
            this.labelPresentMessage.Text = "labelPresentEvt";
            // 
            // labelNoConnectionMessage
            // 
            this.labelNoConnectionMessage.AutoSize = true;
            this.labelNoConnectionMessage.Location = new System.Drawing.Point(27, 150);
            this.labelNoConnectionMessage.Name = "labelNoConnectionMessage";
            this.labelNoConnectionMessage.Size = new System.Drawing.Size(49, 13);
            this.labelNoConnectionMessage.TabIndex = 0;
            this.labelNoConnectionMessage.Text = "labelNoConnect";
            // 
            // labelCommandEnableMessage
            // 
            this.labelCommandEnableMessage.AutoSize = true;
            this.labelCommandEnableMessage.Location = new System.Drawing.Point(27, 126);
            this.labelCommandEnableMessage.Name = "labelCommandEnableMessage";
            this.labelCommandEnableMessage.Size = new System.Drawing.Size(112, 13);
            this.labelCommandEnableMessage.TabIndex = 0;
            this.labelCommandEnableMessage.Text = "labelCommandEnable";
            // 
            // labelInitMessage
            // 
            this.labelInitMessage.AutoSize = true;
            this.labelInitMessage.Location = new System.Drawing.Point(27, 102);
            this.labelInitMessage.Name = "labelInitMessage";
            this.labelInitMessage.Size = new System.Drawing.Size(123, 13);
            this.labelInitMessage.TabIndex = 0;
            this.labelInitMessage.Text = "labelInitialisationEvt";
            // 
            // labelAlertMessage
            // 
            this.labelAlertMessage.AutoSize = true;
            this.labelAlertMessage.Location = new System.Drawing.Point(27, 54);
            this.labelAlertMessage.Name = "labelAlertMessage";
            this.labelAlertMessage.Size = new System.Drawing.Size(129, 13);
            this.labelAlertMessage.TabIndex = 0;
            this.labelAlertMessage.Text = "labelAlertMessageEvt";
            // 
            // labelFailureMessage
            // 
            this.labelFailureMessage.AutoSize = true;
            this.labelFailureMessage.Location = new System.Drawing.Point(27, 78);
            this.labelFailureMessage.Name = "labelFailureMessage";
            this.labelFailureMessage.Size = new System.Drawing.Size(109, 13);
            this.labelFailureMessage.TabIndex = 0;
            this.labelFailureMessage.Text = "labelFailureMessage";
            // 
            // pictureBoxIndeterminate
            // 
            this.pictureBoxIndeterminate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(204)))), ((int)(((byte)(0)))));
            this.pictureBoxIndeterminate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxIndeterminate.Location = new System.Drawing.Point(3, 123);
            this.pictureBoxIndeterminate.Name = "pictureBoxIndeterminate";
            this.pictureBoxIndeterminate.Size = new System.Drawing.Size(18, 18);
            this.pictureBoxIndeterminate.TabIndex = 1;
            this.pictureBoxIndeterminate.TabStop = false;
            // 
            // pictureBoxPresent
            // 
            this.pictureBoxPresent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(204)))), ((int)(((byte)(102)))));
            this.pictureBoxPresent.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxPresent.Location = new System.Drawing.Point(3, 99);
            this.pictureBoxPresent.Name = "pictureBoxPresent";
            this.pictureBoxPresent.Size = new System.Drawing.Size(18, 18);
            this.pictureBoxPresent.TabIndex = 1;
            this.pictureBoxPresent.TabStop = false;
            // 
            // pictureBoxInternalError
            // 
            this.pictureBoxInternalError.BackColor = System.Drawing.Color.Red;
            this.pictureBoxInternalError.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxInternalError.Location = new System.Drawing.Point(3, 147);
            this.pictureBoxInternalError.Name = "pictureBoxInternalError";
            this.pictureBoxInternalError.Size = new System.Drawing.Size(18, 18);
            this.pictureBoxInternalError.TabIndex = 1;
            this.pictureBoxInternalError.TabStop = false;
            // 
            // pictureBoxInit
            // 
            this.pictureBoxInit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.pictureBoxInit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxInit.Location = new System.Drawing.Point(3, 51);
            this.pictureBoxInit.Name = "pictureBoxInit";
            this.pictureBoxInit.Size = new System.Drawing.Size(18, 18);
            this.pictureBoxInit.TabIndex = 1;
            this.pictureBoxInit.TabStop = false;
            // 
            // pictureBoxAlert
            // 
            this.pictureBoxAlert.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(204)))), ((int)(((byte)(0)))));
            this.pictureBoxAlert.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxAlert.Location = new System.Drawing.Point(3, 75);
            this.pictureBoxAlert.Name = "pictureBoxAlert";
            this.pictureBoxAlert.Size = new System.Drawing.Size(18, 18);
            this.pictureBoxAlert.TabIndex = 1;
            this.pictureBoxAlert.TabStop = false;
            // 
            // pictureBoxNoConnection
            // 
            this.pictureBoxNoConnection.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.pictureBoxNoConnection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxNoConnection.Location = new System.Drawing.Point(3, 27);
            this.pictureBoxNoConnection.Name = "pictureBoxNoConnection";
            this.pictureBoxNoConnection.Size = new System.Drawing.Size(18, 18);
            this.pictureBoxNoConnection.TabIndex = 1;
            this.pictureBoxNoConnection.TabStop = false;
            // 
            // pictureBoxFailure
            // 
            this.pictureBoxFailure.BackColor = System.Drawing.Color.Red;
            this.pictureBoxFailure.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxFailure.Location = new System.Drawing.Point(3, 171);
            this.pictureBoxFailure.Name = "pictureBoxFailure";
            this.pictureBoxFailure.Size = new System.Drawing.Size(18, 18);
            this.pictureBoxFailure.TabIndex = 3;
            this.pictureBoxFailure.TabStop = false;
            // 
            // labelNetworkErrorMessage
            // 
            this.labelNetworkErrorMessage.AutoSize = true;
            this.labelNetworkErrorMessage.Location = new System.Drawing.Point(27, 174);
            this.labelNetworkErrorMessage.Name = "labelNetworkErrorMessage";
            this.labelNetworkErrorMessage.Size = new System.Drawing.Size(41, 13);
            this.labelNetworkErrorMessage.TabIndex = 2;
            this.labelNetworkErrorMessage.Text = "label1";
            // 
            // pictureBoxCommandAny
            // 
            this.pictureBoxCommandAny.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.pictureBoxCommandAny.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxCommandAny.Location = new System.Drawing.Point(3, 3);
            this.pictureBoxCommandAny.Name = "pictureBoxCommandAny";
            this.pictureBoxCommandAny.Size = new System.Drawing.Size(18, 18);
            this.pictureBoxCommandAny.TabIndex = 5;
            this.pictureBoxCommandAny.TabStop = false;
            // 
            // labelArchivedMessage
            // 
            this.labelArchivedMessage.AutoSize = true;
            this.labelArchivedMessage.Location = new System.Drawing.Point(27, 6);
            this.labelArchivedMessage.Name = "labelArchivedMessage";
            this.labelArchivedMessage.Size = new System.Drawing.Size(59, 13);
            this.labelArchivedMessage.TabIndex = 4;
            this.labelArchivedMessage.Text = "label1";
            // 
            // LegendPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBoxCommandAny);
            this.Controls.Add(this.labelArchivedMessage);
            this.Controls.Add(this.pictureBoxFailure);
            this.Controls.Add(this.labelNetworkErrorMessage);
            this.Controls.Add(this.labelCommandEnableMessage);
            this.Controls.Add(this.pictureBoxIndeterminate);
            this.Controls.Add(this.labelInitMessage);
            this.Controls.Add(this.labelAlertMessage);
            this.Controls.Add(this.pictureBoxPresent);
            this.Controls.Add(this.pictureBoxInternalError);
            this.Controls.Add(this.pictureBoxInit);
            this.Controls.Add(this.pictureBoxAlert);
            this.Controls.Add(this.pictureBoxNoConnection);
            this.Controls.Add(this.labelNoConnectionMessage);
            this.Controls.Add(this.labelFailureMessage);
            this.Controls.Add(this.labelPresentMessage);
            this.Name = "LegendPanel";
            this.Size = new System.Drawing.Size(169, 193);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIndeterminate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPresent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAlert)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNoConnection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxFailure)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCommandAny)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInternalError)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion
    }
}
