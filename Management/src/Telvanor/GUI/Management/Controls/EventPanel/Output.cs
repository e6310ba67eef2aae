/*
 * Shows an HTML report from a memory stream in a browser window with Save and Close buttons. The
 * constructor gives the stream to the browser and keeps a byte copy. Saving writes the browser's
 * stream when it returns one, and otherwise that copy.
 */
namespace Telvanor.GUI.Management.Controls.EventPanel
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    using Localization;

    public class Output : Core.Form
    {
        #region Member Fields

        private System.ComponentModel.IContainer components;
        private WebBrowser webBrowser;
        private ToolStrip toolStrip;
        private ToolStripButton toolStripButtonSave;
        private ToolStripButton toolStripButtonClose;

        #endregion

        /// <summary>
        /// Set once in the constructor, so every save starts from the same bytes.
        /// </summary>
        private readonly byte[] document;

        /// <summary>
        /// The stream must be a MemoryStream, or the cast below throws; it is rewound so the
        /// browser reads it from the start rather than from its current position.
        /// </summary>
        public Output(Stream InputStream)
        {
            this.InitializeComponent();
            // The title is the current time in a localized format, and it is also the default file
            // name offered when saving.
            Text = DateTime.Now.ToString(LocString.KeyToString(@"ControlMessages.Output.Content"));
            InputStream.Position = 0;
            webBrowser.DocumentStream = InputStream;
            // без движка браузера (Mono) DocumentStream не возвращается: сохраняется сам документ,
            // копией - чтение при сохранении закрывает поток, а сохранить можно не раз
            document = ((MemoryStream)InputStream).ToArray();
        }

        #region Methods

        private void LocalizeComponents()
        {
            toolStripButtonSave.Text = LocString.KeyToString(@"ControlMessages.Output.btnSave");
            toolStripButtonClose.Text = LocString.KeyToString(@"ControlMessages.Output.btnClose");
        }

        #region Base Override

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            LocalizeComponents();
        }

        #endregion

        #region Event Handlers

        private void toolStripButtonSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog
                                            {
                                                FileName = this.Text + @".html",
                                                Filter = @"HTML (*.html)|*.html"
                                            })
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // FileMode.Create overwrites an existing file of the chosen name.
                    using (FileStream Stream = new FileStream(dlg.FileName, FileMode.Create, FileAccess.Write))
                    {
                        Stream source = webBrowser.DocumentStream ?? new MemoryStream(document);
                        source.Position = 0;
                        using (BinaryReader Reader = new BinaryReader(source))
                        {
                            // The whole stream is read into one buffer of its length and written
                            // in a single call; disposing the writer also closes the file.
                            byte[] Source = new byte[source.Length];
                            Reader.Read(Source, 0, Source.Length);
                            using (BinaryWriter Writer = new BinaryWriter(Stream))
                            {
                                Writer.Write(Source);
                            }
                        }
                    }
                }
            }
        }

        private void toolStripButtonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The browser is added before the tool strip, so the strip (docked to the top by default)
        /// is laid out first and the browser fills the space beneath it.
        /// </summary>
        private void InitializeComponent()
        {
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonClose = new System.Windows.Forms.ToolStripButton();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point(0, 25);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = StringLookup.Get(1286853872);
            this.webBrowser.Size = new System.Drawing.Size(650, 496);
            this.webBrowser.TabIndex = 0;
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonSave,
            this.toolStripButtonClose});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = StringLookup.Get(1286856649);
            this.toolStrip.Size = new System.Drawing.Size(650, 25);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Text = StringLookup.Get(1286856649);
            // 
            // toolStripButtonSave
            // 
            this.toolStripButtonSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSave.Image = (System.Drawing.Image)ImageResources.OutputSave;
            this.toolStripButtonSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSave.Name = StringLookup.Get(1286856666);
            this.toolStripButtonSave.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonSave.Text = StringLookup.Get(1286853826);
            this.toolStripButtonSave.Click += new System.EventHandler(this.toolStripButtonSave_Click);
            // 
            // toolStripButtonClose
            // 
            this.toolStripButtonClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonClose.Image = (System.Drawing.Image)ImageResources.OutputClose;
            this.toolStripButtonClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonClose.Name = StringLookup.Get(1286856356);
            this.toolStripButtonClose.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonClose.Text = StringLookup.Get(1286853689);
            this.toolStripButtonClose.Click += new System.EventHandler(this.toolStripButtonClose_Click);
            // 
            // Output
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(650, 521);
            this.Controls.Add(this.webBrowser);
            this.Controls.Add(this.toolStrip);
            this.Name = StringLookup.Get(1286853638);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = StringLookup.Get(1286853638);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #endregion
    }
}
