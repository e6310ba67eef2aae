#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Telvanor.GUI.Common.Properties;
using Localization;

#endregion

namespace Telvanor.GUI.Common.Dialogs
{
    /// <summary>
    /// Диалоговое окно <see cref="AboutBox"/>.
    /// </summary>
    public class AboutBox : Core.Form
    {
        /// <summary>
        /// Строит диалоговое окошко AboutBox.
        /// </summary>
        public AboutBox()
        {
            // The layout is built first. The assembly reference is switched to the entry assembly
            // afterwards, but still before OnCreateControl fills in any text, so every label
            // describes the launched program rather than this library.
            InitializeComponent();
            ptrAssembly = Assembly.GetEntryAssembly();
        }

        /// <summary>
        /// Производит стандартную локализацию формы.
        /// </summary>
        private void UpdateLocalization()
        {
            lbCompany.Text = LocString.KeyToString("AboutBoxForm_Company");
            tbDescription.Text = LocString.KeyToString("AboutBoxForm_Descriptionommon");
            lbVersion.Text = LocString.KeyToString("AboutBoxForm_CommonVersion");
            lbProductName.Text = LocString.KeyToString("AboutBoxForm_ProductName");
            lbCopyright.Text = LocString.KeyToString("AboutBoxForm_Copyright");
            okButton.Text = LocString.KeyToString("Common_OK");
            // The window title is the localized template with the product name put into {0}. If
            // the product attribute is missing, an empty string is inserted.
            Text = string.Format(LocString.KeyToString("AboutBoxForm_Text"), AssemblyProduct);
            lbProductName.Text = string.Format("{0}", AssemblyProduct);
            // The short version goes into the localized template. For example, a template "Version
            // {0}" with version "1.2" gives "Version 1.2".
            lbVersion.Text = string.Format(LocString.KeyToString("AboutBox_Version"), AssemblyVersion);
            lbCopyright.Text = AssemblyCopyright;
            lbCompany.Text = AssemblyCompany;
            // Each library entry starts with "\r\n", so in the multiline text box every library
            // appears on its own line below the description.
            tbDescription.Text = string.Format("{0}{1}", AssemblyDescription, AssemblyVersions);
        }

        /// <summary>
        /// Обновление локализации при создании формы.
        /// </summary>
        protected override void OnCreateControl()
        {
            // The base call runs first so the control is fully created before its text is set.
            // Localizing here, rather than in the constructor, uses the entry-assembly reference
            // already set.
            base.OnCreateControl();
            UpdateLocalization();
        }

        #region Assembly Attribute Accessors

        /// <summary>
        /// Заголовок сборки.
        /// </summary>
        /// <value>The assembly title.</value>
        public string AssemblyTitle
        {
            get
            {
                return Core.AssemblyHelper.GetAssemblyTitle(ptrAssembly);
            }
        }

        /// <summary>
        /// Версия.
        /// </summary>
        /// <value>The assembly version.</value>
        public string AssemblyVersion
        {
            get
            {
                return Core.AssemblyHelper.GetAssemblyShortVersion(ptrAssembly);
            }
        }

        /// <summary>
        /// Версия файла.
        /// </summary>
        /// <value>The assembly file version.</value>
        public string AssemblyFileVersion
        {
            get
            {
                return ptrAssembly.GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Описание сборки.
        /// </summary>
        /// <value>The assembly description.</value>
        public string AssemblyDescription
        {
            get
            {
                // The second argument false means attributes on base types are not searched. If
                // the attribute is absent the getter returns an empty string, not null.
                object[] attributes = ptrAssembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                return attributes.Length == 0 ? string.Empty : ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        /// <summary>
        /// Название продукта.
        /// </summary>
        /// <value>The assembly product.</value>
        public string AssemblyProduct
        {
            get
            {
                object[] attributes = ptrAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                return attributes.Length == 0 ? string.Empty : ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        /// <summary>
        /// Информация о правах.
        /// </summary>
        /// <value>The assembly copyright.</value>
        public string AssemblyCopyright
        {
            get
            {
                object[] attributes = ptrAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                return attributes.Length == 0 ? string.Empty : ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        /// <summary>
        /// Компания.
        /// </summary>
        /// <value>The assembly company.</value>
        public string AssemblyCompany
        {
            get
            {
                object[] attributes = ptrAssembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                return attributes.Length == 0 ? string.Empty : ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }

        /// <summary>
        /// Конфигурации сборки - release или debug.
        /// </summary>
        /// <value>The assembly configuration.</value>
        public string AssemblyConfiguration
        {
            get
            {
                object[] attributes = ptrAssembly.GetCustomAttributes(typeof(AssemblyConfigurationAttribute), false);
                return attributes.Length == 0 ? string.Empty : ((AssemblyConfigurationAttribute)attributes[0]).Configuration;
            }
        }
        #endregion

        /// <summary>
        /// Версии всех используемых dll.
        /// </summary>
        /// <value>The assembly versions.</value>
        public string AssemblyVersions
        {
            get
            {
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

                // An assembly loaded without a file on disk has an empty Location. In that case no
                // folder can be compared, so the library list is empty.
                if (string.IsNullOrEmpty(ptrAssembly.Location))
                    return string.Empty;

                List<string> vAssemblyVers = new List<string>();
                FileInfo fi1 = new FileInfo(ptrAssembly.Location);

                if (fi1.Directory != null)
                    foreach (Assembly t in assemblies)
                        if (!t.IsDynamic && t.ManifestModule.ScopeName != "<Unknown>" && !string.IsNullOrEmpty(t.Location))
                        {
                            FileInfo fi2 = new FileInfo(t.Location);

                            // The check is a plain substring test on folder paths. A library in a
                            // subfolder such as "...\App\plugins" matches "...\App", and the entry
                            // assembly itself also matches. Assemblies named "Aga.Controls" or
                            // containing "Microsoft.DirectX.Direct3D" are skipped.
                            if ((fi2.Directory != null) && (fi2.Directory.ToString().Contains(fi1.Directory.ToString()) &&
                                (t.GetName().Name != "Aga.Controls") && !t.GetName().Name.Contains("Microsoft.DirectX.Direct3D")))
                            {
                                // The configuration name is wrapped in parentheses only when it is
                                // present. For example, "Debug" yields " (Debug)", and an empty
                                // value adds nothing.
                                string config = Core.AssemblyHelper.GetAssemblyConfiguration(t);
                                if (!string.IsNullOrEmpty(config))
                                    config = string.Format(" ({0})", config);
                                vAssemblyVers.Add(string.Format("\r\n{0} V:{1}{2}", Core.AssemblyHelper.GetAssemblyTitle(t),
                                                                Core.AssemblyHelper.GetAssemblyVersion(t), config));
                            }
                        }

                StringBuilder vAssemblyVer = new StringBuilder();
                if (vAssemblyVers.Count > 0)
                {
                    // Every entry begins with the same "\r\n", so sorting orders the lines by
                    // title. The localized header is added only when at least one library matched.
                    vAssemblyVers.Sort();
                    vAssemblyVer.Append(LocString.KeyToString("AboutBoxForm_DescriptionLibrary"));
                    foreach (string s in vAssemblyVers)
                        vAssemblyVer.Append(s);
                }
                return vAssemblyVer.ToString();
            }
        }

        /// <summary>
        /// Освобождает все ресурсы, занятые <see cref="AboutBox"/>.
        /// </summary>
        /// <param name="disposing">Если необходимо удалить управляемые ресурсы, установите значение true, иначе установите значение false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose call, not from a
            // finalizer. The base class then releases the form itself.
            if (disposing)
            {
                if (vComponents != null)
                    vComponents.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Отрисовка формы.
        /// </summary>
        private void InitializeComponent()
        {
            tlpMain = new TableLayoutPanel();
            pbLogo = new PictureBox();
            lbProductName = new Label();
            lbVersion = new Label();
            lbCopyright = new Label();
            lbCompany = new Label();
            tbDescription = new TextBox();
            okButton = new Button();
            tlpMain.SuspendLayout();
            ((ISupportInitialize)(pbLogo)).BeginInit();
            SuspendLayout();
            // 
            // tlpMain
            // 
            tlpMain.ColumnCount = 2;
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.81295F));
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 66.18705F));
            tlpMain.Controls.Add(pbLogo, 0, 0);
            tlpMain.Controls.Add(lbProductName, 1, 0);
            tlpMain.Controls.Add(lbVersion, 1, 1);
            tlpMain.Controls.Add(lbCopyright, 1, 2);
            tlpMain.Controls.Add(lbCompany, 1, 3);
            tlpMain.Controls.Add(tbDescription, 1, 4);
            tlpMain.Controls.Add(okButton, 1, 5);
            tlpMain.Dock = DockStyle.Fill;
            tlpMain.Location = new Point(9, 9);
            tlpMain.Name = "tlpMain";
            tlpMain.RowCount = 6;
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpMain.Size = new Size(417, 265);
            tlpMain.TabIndex = 0;
            // 
            // pbLogo
            // 
            pbLogo.Dock = DockStyle.Fill;
            pbLogo.Image = Resources.LogoAboutBox;
            pbLogo.Location = new Point(3, 3);
            pbLogo.Name = "pbLogo";
            tlpMain.SetRowSpan(pbLogo, 6);
            pbLogo.Size = new Size(135, 259);
            pbLogo.SizeMode = PictureBoxSizeMode.Zoom;
            pbLogo.TabIndex = 12;
            pbLogo.TabStop = false;
            // 
            // lbProductName
            // 
            lbProductName.Dock = DockStyle.Fill;
            lbProductName.Location = new Point(147, 0);
            lbProductName.Margin = new Padding(6, 0, 3, 0);
            lbProductName.MaximumSize = new Size(0, 17);
            lbProductName.Name = "lbProductName";
            lbProductName.Size = new Size(267, 17);
            lbProductName.TabIndex = 19;
            lbProductName.Text = "ProductName";
            lbProductName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lbVersion
            // 
            lbVersion.Dock = DockStyle.Fill;
            lbVersion.Location = new Point(147, 26);
            lbVersion.Margin = new Padding(6, 0, 3, 0);
            lbVersion.MaximumSize = new Size(0, 17);
            lbVersion.Name = "lbVersion";
            lbVersion.Size = new Size(267, 17);
            lbVersion.TabIndex = 0;
            lbVersion.Text = "Version";
            lbVersion.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lbCopyright
            // 
            lbCopyright.Dock = DockStyle.Fill;
            lbCopyright.Location = new Point(147, 52);
            lbCopyright.Margin = new Padding(6, 0, 3, 0);
            lbCopyright.MaximumSize = new Size(0, 17);
            lbCopyright.Name = "lbCopyright";
            lbCopyright.Size = new Size(267, 17);
            lbCopyright.TabIndex = 21;
            lbCopyright.Text = "Copyright";
            lbCopyright.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lbCompany
            // 
            lbCompany.Dock = DockStyle.Fill;
            lbCompany.Location = new Point(147, 78);
            lbCompany.Margin = new Padding(6, 0, 3, 0);
            lbCompany.MaximumSize = new Size(0, 17);
            lbCompany.Name = "lbCompany";
            lbCompany.Size = new Size(267, 17);
            lbCompany.TabIndex = 22;
            lbCompany.Text = "Company";
            lbCompany.TextAlign = ContentAlignment.MiddleLeft;
            lbCompany.Visible = false;
            // 
            // tbDescription
            // 
            tbDescription.Dock = DockStyle.Fill;
            tbDescription.Location = new Point(147, 107);
            tbDescription.Margin = new Padding(6, 3, 3, 3);
            tbDescription.Multiline = true;
            tbDescription.Name = "tbDescription";
            tbDescription.ReadOnly = true;
            tbDescription.ScrollBars = ScrollBars.Both;
            tbDescription.Size = new Size(267, 126);
            tbDescription.TabIndex = 23;
            tbDescription.TabStop = false;
            tbDescription.Text = "Description";
            // 
            // okButton
            // 
            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.DialogResult = DialogResult.Cancel;
            okButton.Location = new Point(339, 239);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 24;
            okButton.Text = "&OK";
            // 
            // AboutBox
            // 
            AcceptButton = okButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = okButton;
            ClientSize = new Size(435, 283);
            Controls.Add(tlpMain);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutBox";
            Padding = new Padding(9);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "AboutBox";
            tlpMain.ResumeLayout(false);
            tlpMain.PerformLayout();
            ((ISupportInitialize)(pbLogo)).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Designer component container released in Dispose.
        /// </summary>
        private IContainer vComponents;

        private TableLayoutPanel tlpMain;

        private PictureBox pbLogo;

        private Label lbProductName;

        private Label lbVersion;

        private Label lbCopyright;

        /// <summary>
        /// Its text is set from the company attribute, but the designer hides this label with
        /// Visible = false.
        /// </summary>
        private Label lbCompany;

        /// <summary>
        /// Multiline, read-only, scrollable box that holds the description followed by the library
        /// list.
        /// </summary>
        private TextBox tbDescription;

        /// <summary>
        /// It is both AcceptButton and CancelButton, with DialogResult.Cancel, so Enter, Esc and a
        /// click all close the dialog.
        /// </summary>
        private Button okButton;

        /// <summary>
        /// Source for every attribute getter. This initializer gives the executing assembly, and
        /// the constructor then replaces it with the entry assembly.
        /// </summary>
        private readonly Assembly ptrAssembly = Assembly.GetExecutingAssembly();
    }
}
