/*
 * Shows a tabbed preferences dialog that copies application and per-user settings from the
 * configuration singleton into check boxes, a language list, a logo file picker and a traffic
 * interval panel, and writes them back. LoadConfig fills the controls and SaveConfig writes them
 * back. OnCreateControl later applies localized captions and removes tabs according to the data
 * model type and the user's rights. Two copy-option check boxes and the language list write to the
 * configuration as soon as they change; the rest wait for SaveConfig. SaveConfig writes the
 * configuration file first and only then switches the locale and re-localizes the forms.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Telvanor.Configuration;
using Telvanor.GUI.Common.Dialogs;
using Telvanor.GUI.Common.Forms.FormManager;
using Telvanor.GUI.Common.Forms.PreferenceForms;
using Core.tree.TreeBuilders;
using Core.Visualizer;
using Engine;
using Engine.Media;
using Localization;

namespace Telvanor.GUI.Config.Forms.PreferenceForms
{
    public class PreferenceForm : BasePreferenceFormWithUpdate
    {
        private IContainer components;
        private TabControl tcMainPreferenceForm;
        private TabPage tpGeneralPreference;
        private TabPage tpDesignPreference;
        private CheckBox cShowFullPathCheckBox;
        private CheckBox cFindMacAddressCheckBox;
        private GroupBox groupBox2;
        private CheckBox cShowPictureCheckBox;
        private TabPage tpMainFormPreference;
        private CheckBox cShowAddPacketsCheckBox;
        private CheckBox cNotShowIfDeviceNotConnectedCheckBox;
        private GroupBox groupBox3;
        private CheckBox cShowStatusBarCheckBox;
        private FileLoadControl logoFileControl;
        private GroupBox groupBox1;
        private CheckBox cCheckProgramDatabaseCheckBox;
        private Button btUpdateCheckBox;
        private CheckBox cForFourIconButtonCheckBox;
        private CheckBox cShowDescInMenuCheckBox;
        private CheckBox cShowSinglePacketDialogsCheckBox;
        private Button btEditConfig;
        private CheckBox cCheckLibPcapCheckBox;
        private GroupBox groupBox5;
        /// <summary>
        /// Maps each language combo item index to the full path of its locale file; LoadLocales
        /// fills this and the combo items together, so the keys match the combo indices.
        /// </summary>
        private readonly Dictionary<int, string> locales = new Dictionary<int, string>();
        private TrafficPreferencePanel trafficUpdate;
        private CheckBox cShowTrafficCheckbox;
        private TabPage tp3dElementsPreference;
        private CheckBox cAutoSelectGraphDirectionCheckbox;
        private GroupBox groupBox8;
        private CheckBox cMaximizeElementsAfterShowCheckBox;
        private GroupBox gbTrafficUpdae;
        private TabPage tpToolStripPreference;
        private CheckBox cIconLightCheckBox;
        private GroupBox groupBox10;
        private ComboBox cLangComboBox;
        private GroupBox gbSelectButtonChecks;
        private CheckBox cFullCheckCheckBox;
        private CheckBox cOnlyMarkCheckBox;
        private GroupBox groupBox11;
        private Button btEditToolStrips;

        public PreferenceForm()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent. From then on, any change to the pcap box
            // updates the dependent four-icon box, including a change made by LoadConfig.
            cCheckLibPcapCheckBox.CheckedChanged += cCheckLibPcapCheckBox_CheckedChanged;
            // Reaches into the traffic panel's inner track bar and left panel, so both must stay
            // accessible members of TrafficPreferencePanel for this to compile.
            trafficUpdate.trafficTrackBar.BackColor = SystemColors.Window;
            trafficUpdate.leftPanel.BackColor = SystemColors.Window;
            RemoveSideTabPages();

            // Runs once at construction, so the combo selection reflects the "Language" parameter
            // as it stood when the form was built.
            LoadLocales();
        }

        /// <summary>
        /// Replaces the designer captions with strings looked up by key. Controls not assigned
        /// here, such as the icon, pcap and panel-behaviour boxes, keep the text set in
        /// InitializeComponent.
        /// </summary>
        private void InitLocalStrings()
        {
            cCheckProgramDatabaseCheckBox.Text = LocString.KeyToString("Main.Args.Check_database");
            tpGeneralPreference.Text = LocString.KeyToString("Main.Args.General");
            gbSelectButtonChecks.Text = LocString.KeyToString("Main.Args.CheckButtonsOnSelect");
            groupBox2.Text = LocString.KeyToString("Main.Args.ElementPanels");
            groupBox1.Text = LocString.KeyToString("Main.Args.ProgramUpdate");
            groupBox5.Text = LocString.KeyToString("Main.Args.TableColumns");
            tpToolStripPreference.Text = LocString.KeyToString("Main.Args.Toolstrips");
            btEditToolStrips.Text = LocString.KeyToString("Main.Args.Edit_toolstrips");
            cAutoSelectGraphDirectionCheckbox.Text = LocString.KeyToString("Main.Args.AutoGraphDirection");
            gbTrafficUpdae.Text = LocString.KeyToString("Main.Args.TrafficUpdateInterval");
            groupBox10.Text = LocString.KeyToString("Main.Args.Language");
            btUpdateCheckBox.Text = LocString.KeyToString("Main.Args.Update_check");
            cShowPictureCheckBox.Text = LocString.KeyToString("Main.Args.Show_picture");
            cShowSinglePacketDialogsCheckBox.Text = LocString.KeyToString("Main.Args.Show_packet_form");
            groupBox8.Text = LocString.KeyToString("Main.Args.PanelsBehavior");
            groupBox3.Text = LocString.KeyToString("Main.Args.SettingsPanels");
            cShowFullPathCheckBox.Text = LocString.KeyToString("Main.Args.Copy_full_path");
            cFindMacAddressCheckBox.Text = LocString.KeyToString("Main.Args.Copy_mac_in_source");
            Text = LocString.KeyToString("Main.Args.ConfigureProgram");
            cShowAddPacketsCheckBox.Text = LocString.KeyToString("Main.Args.Show_add_packets");
            btEditConfig.Text = LocString.KeyToString("Main.Args.Edit_app_config");
            tpDesignPreference.Text = LocString.KeyToString("Main.Args.Design");
            cShowStatusBarCheckBox.Text = LocString.KeyToString("Main.Args.Show_menu_text");
        }

        /// <summary>
        /// Captions, the capture-mode check and the rights check run here rather than in the
        /// constructor, so they use the data model and current user as they are when the control is
        /// created.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            InitLocalStrings();

            // Скрываем интервал обновления трафика для режима захвата
            if (ApplicationManager.Instance.GetDataModel().GetModelType() == BuilderTypeEnum.TCPCaptureTree)
                gbTrafficUpdae.Visible = false;

            // Only the Administrator rights value passes true and keeps every tab; any other value
            // removes two more pages.
            LoadDisableParameters(Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserRights() ==
                                  Core.UserRights.Administrator);
        }

        /// <summary>
        /// The two removed pages stay alive with their controls, and LoadConfig and SaveConfig
        /// still read and write those boxes. Their values therefore round-trip through the
        /// configuration even though the user cannot see them.
        /// </summary>
        private void RemoveSideTabPages()
        {
            tcMainPreferenceForm.TabPages.Remove(tpMainFormPreference);
            tcMainPreferenceForm.TabPages.Remove(tp3dElementsPreference);
        }

        /// <summary>
        /// Expects RemoveSideTabPages to have run already. Of the five pages, a non-administrator
        /// is then left with only tpDesignPreference.
        /// </summary>
        private void LoadDisableParameters(bool hasRights)
        {
            if (hasRights)
                return;

            tcMainPreferenceForm.TabPages.Remove(tpGeneralPreference);
            tcMainPreferenceForm.TabPages.Remove(tpToolStripPreference);
            // Mono не показывает вкладку, ставшую выбранной вместо удаленной
            if (tcMainPreferenceForm.SelectedTab != null)
                tcMainPreferenceForm.SelectedTab.Show();
        }

        /// <summary>
        /// Lists every *.xml file in Content/Locale under the application base directory. Each
        /// caption is the CultureInfo display name built from the file name, for example
        /// "ru-RU.xml" becomes CultureInfo("ru-RU"). A name that CultureInfo rejects falls back to
        /// the raw file name.
        /// </summary>
        private void LoadLocales()
        {
            // The combo and the dictionary are cleared together, so item indices and dictionary
            // keys restart from zero in step.
            cLangComboBox.Items.Clear();
            locales.Clear();

            string path = Telvanor.Configuration.Configuration.Instance.GetParameter("Language");
            var dir = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "Locale"));

            // If the folder is missing, the list stays empty and no language can be picked.
            if (!dir.Exists)
                return;

            foreach (FileInfo fi in dir.GetFiles("*.xml"))
            {
                string name;
                try
                {
                    // Replace removes every ".xml" occurrence in the name, not only the trailing
                    // extension.
                    var info = new CultureInfo(fi.Name.Replace(".xml", String.Empty));
                    name = info.DisplayName;
                }
                catch (Exception)
                {
                    name = fi.Name;
                }

                // Items.Add returns the new item's index, which becomes the key later read in
                // cLangComboBox_SelectionChangeCommitted.
                int id = cLangComboBox.Items.Add(name);
                locales.Add(id, fi.FullName);

                // This is an exact, case-sensitive comparison of full paths; a stored path written
                // any other way leaves nothing selected.
                if (fi.FullName == path)
                    cLangComboBox.SelectedIndex = id;
            }
        }

        /// <summary>
        /// Some values go through SetParameter and others through SetUserParameter, and the key
        /// names follow the code, not the control names. For example, cShowPictureCheckBox is
        /// stored as "ShowMacAddress" and cAutoSelectGraphDirectionCheckbox as "HideMagnet".
        /// </summary>
        protected override void SaveConfig()
        {
            Telvanor.Configuration.Configuration.Instance.SetParameter("LogoFile", logoFileControl.Text);

            Telvanor.Configuration.Configuration.Instance.SetUserParameter("ShowAddPackets", cShowAddPacketsCheckBox.Checked);
            Telvanor.Configuration.Configuration.Instance.SetParameter("CheckDatabase", cCheckProgramDatabaseCheckBox.Checked);
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("ShowPacketDetailForm", cShowSinglePacketDialogsCheckBox.Checked);

            FormManager.Instance.MainForm.RefreshButtonsImages();

            // The stored value is read before it is overwritten, so the menu layouts are rebuilt
            // only on a real change. Moving the write above this test would skip the refresh.
            if(Telvanor.Configuration.Configuration.Instance.GetBoolParameter("ShowGroupRemove", false) != cNotShowIfDeviceNotConnectedCheckBox.Checked)
            {
                Telvanor.Configuration.Configuration.Instance.SetParameter("ShowGroupRemove", cNotShowIfDeviceNotConnectedCheckBox.Checked);
                FormManager.Instance.MainForm.RefreshStateMenuLayouts();
            }

            // Same read-compare-write pattern, so the grip style is refreshed only when the
            // menu-text option actually flips.
            if (Telvanor.Configuration.Configuration.Instance.GetBoolParameter("ShowMenuText", false) != cShowStatusBarCheckBox.Checked)
            {
                Telvanor.Configuration.Configuration.Instance.SetUserParameter("ShowMenuText", cShowStatusBarCheckBox.Checked);
                FormManager.Instance.MainForm.RefreshGripStyle();
            }
            
            Telvanor.Configuration.Configuration.Instance.SetParameter("HideMagnet", cAutoSelectGraphDirectionCheckbox.Checked);

            Telvanor.Configuration.Configuration.Instance.SetUserParameter("TrafficUpdateInterval", trafficUpdate.GetSeconds());

            Telvanor.Configuration.Configuration.Instance.SetParameter("MaximizeByShow", cMaximizeElementsAfterShowCheckBox.Checked);
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("TrafficVisible", cShowTrafficCheckbox.Checked);
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("FullCheckButton", cFullCheckCheckBox.Checked);
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("OnlyMarkButton", cOnlyMarkCheckBox.Checked);
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("ShowMacAddress", cShowPictureCheckBox.Checked);

            // Stored as the enum's byte value, which LoadConfig parses back with byte.TryParse.
            if (cIconLightCheckBox.Checked)
                Telvanor.Configuration.Configuration.Instance.SetUserParameter("IconsType", (byte) IconsType.GOST);
            else
                Telvanor.Configuration.Configuration.Instance.SetUserParameter("IconsType", (byte) IconsType.Default);

            Telvanor.Configuration.Configuration.Instance.SetUserParameter("ShowDescriptionToolStrip", cShowDescInMenuCheckBox.Checked);

            Telvanor.Configuration.Configuration.Instance.SetParameter("CheckLibPcap", cCheckLibPcapCheckBox.Checked);
            Telvanor.Configuration.Configuration.Instance.SetParameter("ForFourIconButton", cForFourIconButtonCheckBox.Checked);
            // Runs before SaveToFile, so anything it puts into the configuration goes into the
            // same file write.
            FormManager.Instance.MainForm.SaveMainForm();

            Telvanor.Configuration.Configuration.Instance.SaveToFile();

            // Вот это надо запихнуть сюда потому что идет запись файла конфигурации
            LocalizeStringFactory.Instance.SetCurrentLocale(Path.GetFileNameWithoutExtension(Telvanor.Configuration.Configuration.Instance.GetParameter("Language") ?? String.Empty));
            // Follows SetCurrentLocale so forms are re-localized from the new locale. For example,
            // a stored path ending in en-US.xml selects "en-US", and a null "Language" value
            // becomes an empty name.
            FormManager.Instance.ReinitLocalization();
        }

        /// <summary>
        /// Mirrors SaveConfig key by key, passing a per-key default for absent values;
        /// CheckDatabase, HideMagnet, MaximizeByShow and FullCheckButton default to true. Assigning
        /// Checked fires CheckedChanged when the value changes, so the copy-option handlers write
        /// their value straight back.
        /// </summary>
        protected override void LoadConfig()
        {
            logoFileControl.Text = Telvanor.Configuration.Configuration.Instance.GetParameter("LogoFile");
            bool copyInSource = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("CopyCurrentRowInSource",false);
            cFindMacAddressCheckBox.Checked = copyInSource;
            bool copyFullPath = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("CopyFullPathOfFile", false);
            cShowFullPathCheckBox.Checked = copyFullPath; 
            cShowAddPacketsCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("ShowAddPackets",false);
            cNotShowIfDeviceNotConnectedCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("ShowGroupRemove",false);
            cShowSinglePacketDialogsCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("ShowPacketDetailForm",false);
            cCheckProgramDatabaseCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("CheckDatabase",true);
            cAutoSelectGraphDirectionCheckbox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("HideMagnet",true);
            cShowStatusBarCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("ShowMenuText",false);

            int trafficTimeout;
            // A missing or non-numeric value leaves trafficTimeout at 0, which is passed to
            // SetSeconds unchanged.
            int.TryParse(Telvanor.Configuration.Configuration.Instance.GetParameter("TrafficUpdateInterval"),out trafficTimeout);
            trafficUpdate.SetSeconds(trafficTimeout);

            cMaximizeElementsAfterShowCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("MaximizeByShow", true);
            cShowTrafficCheckbox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("TrafficVisible",false);
            cFullCheckCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("FullCheckButton", true);
            cOnlyMarkCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("OnlyMarkButton", false);
            cShowPictureCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("ShowMacAddress",false);

            string iconType = Telvanor.Configuration.Configuration.Instance.GetParameter("IconsType");

            byte iconTypeID;
            // An absent or unparseable IconsType becomes Default. Any parsed byte is cast without
            // a range check, and only GOST ticks the box.
            if (!byte.TryParse(iconType, out iconTypeID))
                iconTypeID = (byte) IconsType.Default;

            IconsType itype = (IconsType) iconTypeID;
            cIconLightCheckBox.Checked = itype == IconsType.GOST;
            cShowDescInMenuCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("ShowDescriptionToolStrip", false);

            cForFourIconButtonCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("ForFourIconButton", false);
            // Loaded after the four-icon box. If this assignment turns the pcap box from checked
            // to unchecked, its handler disables and clears the value just loaded above. For
            // example, a stored ForFourIconButton true ends up false.
            cCheckLibPcapCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("CheckLibPcap", false);
        }

        /// <summary>
        /// Writes to the configuration instance on every change, independent of SaveConfig, which
        /// does not handle this key.
        /// </summary>
        private void cFindMacAddressCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Telvanor.Configuration.Configuration.Instance.SetParameter("CopyCurrentRowInSource", cFindMacAddressCheckBox.Checked);
        }

        private void cShowFullPathCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Telvanor.Configuration.Configuration.Instance.SetParameter("CopyFullPathOfFile", cShowFullPathCheckBox.Checked);
        }
        
        private void btEditConfig_Click(object sender, EventArgs e)
        {
            new EventsPreferenceForm().ShowDialog();
        }

        private void btEditToolStrips_Click(object sender, EventArgs e)
        {
            new ToolStripsPreferenceForm().ShowDialog();
        }

        private void btUpdateCheckBox_Click(object sender, EventArgs e)
        {
            CheckUpdate();
        }

        /// <summary>
        /// Stores the chosen file's full path at once by looking up the selected index. SaveConfig
        /// later reads it back to switch the locale.
        /// </summary>
        private void cLangComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("Language", locales[cLangComboBox.SelectedIndex]);
        }

        /// <summary>
        /// Ties the four-icon box to the pcap box. Unchecking pcap disables the four-icon box and
        /// forces it off; re-checking pcap re-enables it but leaves it unchecked.
        /// </summary>
        private void cCheckLibPcapCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            cForFourIconButtonCheckBox.Enabled = cCheckLibPcapCheckBox.Checked;

            if (!cForFourIconButtonCheckBox.Enabled)
                cForFourIconButtonCheckBox.Checked = false;
        }
        #region Component Designer

        /// <summary>
        /// Disposes the designer component container, if any, before the base form releases its
        /// controls.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds the five tab pages and their controls with Russian designer captions and wires
        /// the click, check and selection handlers. Captions not replaced in InitLocalStrings keep
        /// this text at run time.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(PreferenceForm));
            this.tcMainPreferenceForm = new TabControl();
            this.tpGeneralPreference = new TabPage();
            this.cAutoSelectGraphDirectionCheckbox = new CheckBox();
            this.cCheckProgramDatabaseCheckBox = new CheckBox();
            this.tpDesignPreference = new TabPage();
            this.groupBox10 = new GroupBox();
            this.cLangComboBox = new ComboBox();
            this.groupBox2 = new GroupBox();
            this.btEditToolStrips = new Button();
            this.cShowSinglePacketDialogsCheckBox = new CheckBox();
            this.cShowStatusBarCheckBox = new CheckBox();
            this.cShowAddPacketsCheckBox = new CheckBox();
            this.groupBox5 = new GroupBox();
            this.btEditConfig = new Button();
            this.cShowFullPathCheckBox = new CheckBox();
            this.cFindMacAddressCheckBox = new CheckBox();
            this.tpToolStripPreference = new TabPage();
            this.groupBox1 = new GroupBox();
            this.btUpdateCheckBox = new Button();
            this.gbTrafficUpdae = new GroupBox();
            this.trafficUpdate = new TrafficPreferencePanel();
            this.tpMainFormPreference = new TabPage();
            this.cIconLightCheckBox = new CheckBox();
            this.cShowPictureCheckBox = new CheckBox();
            this.gbSelectButtonChecks = new GroupBox();
            this.cOnlyMarkCheckBox = new CheckBox();
            this.cFullCheckCheckBox = new CheckBox();
            this.logoFileControl = new FileLoadControl();
            this.groupBox3 = new GroupBox();
            this.cShowTrafficCheckbox = new CheckBox();
            this.cNotShowIfDeviceNotConnectedCheckBox = new CheckBox();
            this.tp3dElementsPreference = new TabPage();
            this.groupBox11 = new GroupBox();
            this.cForFourIconButtonCheckBox = new CheckBox();
            this.cCheckLibPcapCheckBox = new CheckBox();
            this.groupBox8 = new GroupBox();
            this.cShowDescInMenuCheckBox = new CheckBox();
            this.cMaximizeElementsAfterShowCheckBox = new CheckBox();
            this.containerPanel.SuspendLayout();
            this.tcMainPreferenceForm.SuspendLayout();
            this.tpGeneralPreference.SuspendLayout();
            this.tpDesignPreference.SuspendLayout();
            this.groupBox10.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.tpToolStripPreference.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gbTrafficUpdae.SuspendLayout();
            this.tpMainFormPreference.SuspendLayout();
            this.gbSelectButtonChecks.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tp3dElementsPreference.SuspendLayout();
            this.groupBox11.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.SuspendLayout();
            // 
            // containerPanel
            // 
            this.containerPanel.Controls.Add(this.tcMainPreferenceForm);
            this.containerPanel.Size = new Size(494, 342);
            // 
            // tcMainPreferenceForm
            // 
            this.tcMainPreferenceForm.Controls.Add(this.tpGeneralPreference);
            this.tcMainPreferenceForm.Controls.Add(this.tpDesignPreference);
            this.tcMainPreferenceForm.Controls.Add(this.tpToolStripPreference);
            this.tcMainPreferenceForm.Controls.Add(this.tpMainFormPreference);
            this.tcMainPreferenceForm.Controls.Add(this.tp3dElementsPreference);
            this.tcMainPreferenceForm.Dock = DockStyle.Fill;
            this.tcMainPreferenceForm.Location = new Point(0, 0);
            this.tcMainPreferenceForm.Name = "tcMainPreferenceForm";
            this.tcMainPreferenceForm.SelectedIndex = 0;
            this.tcMainPreferenceForm.Size = new Size(494, 342);
            this.tcMainPreferenceForm.TabIndex = 4;
            // 
            // tpGeneralPreference
            // 
            this.tpGeneralPreference.Controls.Add(this.cAutoSelectGraphDirectionCheckbox);
            this.tpGeneralPreference.Controls.Add(this.cCheckProgramDatabaseCheckBox);
            this.tpGeneralPreference.Location = new Point(4, 22);
            this.tpGeneralPreference.Name = "tpGeneralPreference";
            this.tpGeneralPreference.Padding = new Padding(3);
            this.tpGeneralPreference.Size = new Size(486, 316);
            this.tpGeneralPreference.TabIndex = 0;
            this.tpGeneralPreference.Text = "Основные";
            this.tpGeneralPreference.UseVisualStyleBackColor = true;
            // 
            // cAutoSelectGraphDirectionCheckbox
            // 
            this.cAutoSelectGraphDirectionCheckbox.AutoSize = true;
            this.cAutoSelectGraphDirectionCheckbox.Location = new Point(8, 29);
            this.cAutoSelectGraphDirectionCheckbox.Name = "cAutoSelectGraphDirectionCheckbox";
            this.cAutoSelectGraphDirectionCheckbox.Size = new Size(202, 17);
            this.cAutoSelectGraphDirectionCheckbox.TabIndex = 9;
            this.cAutoSelectGraphDirectionCheckbox.Text = "Автоматически изменять направление графиков";
            this.cAutoSelectGraphDirectionCheckbox.UseVisualStyleBackColor = true;
            // 
            // cCheckProgramDatabaseCheckBox
            // 
            this.cCheckProgramDatabaseCheckBox.AutoSize = true;
            this.cCheckProgramDatabaseCheckBox.Location = new Point(8, 6);
            this.cCheckProgramDatabaseCheckBox.Name = "cCheckProgramDatabaseCheckBox";
            this.cCheckProgramDatabaseCheckBox.Size = new Size(253, 17);
            this.cCheckProgramDatabaseCheckBox.TabIndex = 7;
            this.cCheckProgramDatabaseCheckBox.Text = "Проверять и обновлять базу программы";
            this.cCheckProgramDatabaseCheckBox.UseVisualStyleBackColor = true;
            // 
            // tpDesignPreference
            // 
            this.tpDesignPreference.Controls.Add(this.groupBox10);
            this.tpDesignPreference.Controls.Add(this.groupBox2);
            this.tpDesignPreference.Controls.Add(this.groupBox5);
            this.tpDesignPreference.Location = new Point(4, 22);
            this.tpDesignPreference.Name = "tpDesignPreference";
            this.tpDesignPreference.Padding = new Padding(3);
            this.tpDesignPreference.Size = new Size(192, 74);
            this.tpDesignPreference.TabIndex = 1;
            this.tpDesignPreference.Text = "Дизайн";
            this.tpDesignPreference.UseVisualStyleBackColor = true;
            // 
            // groupBox10
            // 
            this.groupBox10.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.groupBox10.Controls.Add(this.cLangComboBox);
            this.groupBox10.Location = new Point(8, 236);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new Size(176, 0);
            this.groupBox10.TabIndex = 12;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "Выбор языка";
            // 
            // cLangComboBox
            // 
            this.cLangComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cLangComboBox.FormattingEnabled = true;
            this.cLangComboBox.Location = new Point(6, 19);
            this.cLangComboBox.Name = "cLangComboBox";
            this.cLangComboBox.Size = new Size(160, 21);
            this.cLangComboBox.TabIndex = 0;
            this.cLangComboBox.SelectionChangeCommitted += this.cLangComboBox_SelectionChangeCommitted;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.btEditToolStrips);
            this.groupBox2.Controls.Add(this.cShowSinglePacketDialogsCheckBox);
            this.groupBox2.Controls.Add(this.cShowStatusBarCheckBox);
            this.groupBox2.Controls.Add(this.cShowAddPacketsCheckBox);
            this.groupBox2.Location = new Point(8, 110);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(176, 120);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Панели элементов";
            // 
            // btEditToolStrips
            // 
            this.btEditToolStrips.Location = new Point(6, 88);
            this.btEditToolStrips.Name = "btEditToolStrips";
            this.btEditToolStrips.Size = new Size(160, 23);
            this.btEditToolStrips.TabIndex = 14;
            this.btEditToolStrips.Text = "Панели инструментов";
            this.btEditToolStrips.UseVisualStyleBackColor = true;
            this.btEditToolStrips.Click += btEditToolStrips_Click;
            // 
            // cShowSinglePacketDialogsCheckBox
            // 
            this.cShowSinglePacketDialogsCheckBox.AutoSize = true;
            this.cShowSinglePacketDialogsCheckBox.Location = new Point(6, 19);
            this.cShowSinglePacketDialogsCheckBox.Name = "cShowSinglePacketDialogsCheckBox";
            this.cShowSinglePacketDialogsCheckBox.Size = new Size(110, 17);
            this.cShowSinglePacketDialogsCheckBox.TabIndex = 13;
            this.cShowSinglePacketDialogsCheckBox.Text = "Показывать окно просмотра пакетов";
            this.cShowSinglePacketDialogsCheckBox.UseVisualStyleBackColor = true;
            // 
            // cShowStatusBarCheckBox
            // 
            this.cShowStatusBarCheckBox.AutoSize = true;
            this.cShowStatusBarCheckBox.Location = new Point(6, 42);
            this.cShowStatusBarCheckBox.Name = "cShowStatusBarCheckBox";
            this.cShowStatusBarCheckBox.Size = new Size(119, 17);
            this.cShowStatusBarCheckBox.TabIndex = 12;
            this.cShowStatusBarCheckBox.Text = "Показывать текст на панели действий";
            this.cShowStatusBarCheckBox.UseVisualStyleBackColor = true;
            // 
            // cShowAddPacketsCheckBox
            // 
            this.cShowAddPacketsCheckBox.AutoSize = true;
            this.cShowAddPacketsCheckBox.Location = new Point(6, 65);
            this.cShowAddPacketsCheckBox.Name = "cShowAddPacketsCheckBox";
            this.cShowAddPacketsCheckBox.Size = new Size(354, 17);
            this.cShowAddPacketsCheckBox.TabIndex = 9;
            this.cShowAddPacketsCheckBox.Text = "Отображать статистику захваченных пакетов";
            this.cShowAddPacketsCheckBox.UseVisualStyleBackColor = true;
            // 
            // groupBox5
            // 
            this.groupBox5.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.groupBox5.Controls.Add(this.btEditConfig);
            this.groupBox5.Controls.Add(this.cShowFullPathCheckBox);
            this.groupBox5.Controls.Add(this.cFindMacAddressCheckBox);
            this.groupBox5.Location = new Point(8, 6);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new Size(176, 98);
            this.groupBox5.TabIndex = 2;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Столбцы в таблицах";
            // 
            // btEditConfig
            // 
            this.btEditConfig.Location = new Point(6, 65);
            this.btEditConfig.Name = "btEditConfig";
            this.btEditConfig.Size = new Size(160, 23);
            this.btEditConfig.TabIndex = 2;
            this.btEditConfig.Text = "Редактировать";
            this.btEditConfig.UseVisualStyleBackColor = true;
            this.btEditConfig.Click += btEditConfig_Click;
            // 
            // cShowFullPathCheckBox
            // 
            this.cShowFullPathCheckBox.AutoSize = true;
            this.cShowFullPathCheckBox.Location = new Point(6, 19);
            this.cShowFullPathCheckBox.Name = "cShowFullPathCheckBox";
            this.cShowFullPathCheckBox.Size = new Size(255, 17);
            this.cShowFullPathCheckBox.TabIndex = 0;
            this.cShowFullPathCheckBox.Text = "Показывать полные пути к файлам в качестве URI";
            this.cShowFullPathCheckBox.UseVisualStyleBackColor = true;
            this.cShowFullPathCheckBox.CheckedChanged += cShowFullPathCheckBox_CheckedChanged;
            // 
            // cFindMacAddressCheckBox
            // 
            this.cFindMacAddressCheckBox.AutoSize = true;
            this.cFindMacAddressCheckBox.Location = new Point(6, 42);
            this.cFindMacAddressCheckBox.Name = "cFindMacAddressCheckBox";
            this.cFindMacAddressCheckBox.Size = new Size(261, 17);
            this.cFindMacAddressCheckBox.TabIndex = 1;
            this.cFindMacAddressCheckBox.Text = "Копировать MAC в столбец \"Источник\"";
            this.cFindMacAddressCheckBox.UseVisualStyleBackColor = true;
            this.cFindMacAddressCheckBox.CheckedChanged += cFindMacAddressCheckBox_CheckedChanged;
            // 
            // tpToolStripPreference
            // 
            this.tpToolStripPreference.Controls.Add(this.groupBox1);
            this.tpToolStripPreference.Controls.Add(this.gbTrafficUpdae);
            this.tpToolStripPreference.Location = new Point(4, 22);
            this.tpToolStripPreference.Name = "tpToolStripPreference";
            this.tpToolStripPreference.Padding = new Padding(3);
            this.tpToolStripPreference.Size = new Size(486, 316);
            this.tpToolStripPreference.TabIndex = 3;
            this.tpToolStripPreference.Text = "Навигация";
            this.tpToolStripPreference.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.btUpdateCheckBox);
            this.groupBox1.Location = new Point(6, 98);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(470, 58);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Обновление программы";
            // 
            // btUpdateCheckBox
            // 
            this.btUpdateCheckBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.btUpdateCheckBox.Location = new Point(6, 19);
            this.btUpdateCheckBox.Name = "btUpdateCheckBox";
            this.btUpdateCheckBox.Size = new Size(458, 23);
            this.btUpdateCheckBox.TabIndex = 2;
            this.btUpdateCheckBox.Text = "Проверить наличие обновлений";
            this.btUpdateCheckBox.UseVisualStyleBackColor = true;
            this.btUpdateCheckBox.Click += btUpdateCheckBox_Click;
            // 
            // gbTrafficUpdae
            // 
            this.gbTrafficUpdae.Controls.Add(this.trafficUpdate);
            this.gbTrafficUpdae.Location = new Point(6, 6);
            this.gbTrafficUpdae.Name = "gbTrafficUpdae";
            this.gbTrafficUpdae.Size = new Size(470, 86);
            this.gbTrafficUpdae.TabIndex = 14;
            this.gbTrafficUpdae.TabStop = false;
            this.gbTrafficUpdae.Text = "Интервал обновления данных трафика";
            // 
            // trafficUpdate
            // 
            this.trafficUpdate.Dock = DockStyle.Top;
            this.trafficUpdate.Location = new Point(3, 16);
            this.trafficUpdate.Name = "trafficUpdate";
            this.trafficUpdate.Size = new Size(464, 64);
            this.trafficUpdate.TabIndex = 10;
            // 
            // tpMainFormPreference
            // 
            this.tpMainFormPreference.Controls.Add(this.cIconLightCheckBox);
            this.tpMainFormPreference.Controls.Add(this.cShowPictureCheckBox);
            this.tpMainFormPreference.Controls.Add(this.gbSelectButtonChecks);
            this.tpMainFormPreference.Controls.Add(this.logoFileControl);
            this.tpMainFormPreference.Controls.Add(this.groupBox3);
            this.tpMainFormPreference.Location = new Point(4, 22);
            this.tpMainFormPreference.Name = "tpMainFormPreference";
            this.tpMainFormPreference.Padding = new Padding(3);
            this.tpMainFormPreference.Size = new Size(192, 74);
            this.tpMainFormPreference.TabIndex = 2;
            this.tpMainFormPreference.Text = "На главном окне";
            this.tpMainFormPreference.UseVisualStyleBackColor = true;
            // 
            // cIconLightCheckBox
            // 
            this.cIconLightCheckBox.AutoSize = true;
            this.cIconLightCheckBox.Location = new Point(12, 239);
            this.cIconLightCheckBox.Name = "cIconLightCheckBox";
            this.cIconLightCheckBox.Size = new Size(145, 17);
            this.cIconLightCheckBox.TabIndex = 14;
            this.cIconLightCheckBox.Text = "Использовать светлые иконки в панели элементов";
            this.cIconLightCheckBox.UseVisualStyleBackColor = true;
            // 
            // cShowPictureCheckBox
            // 
            this.cShowPictureCheckBox.AutoSize = true;
            this.cShowPictureCheckBox.Location = new Point(9, 97);
            this.cShowPictureCheckBox.Name = "cShowPictureCheckBox";
            this.cShowPictureCheckBox.Size = new Size(316, 17);
            this.cShowPictureCheckBox.TabIndex = 13;
            this.cShowPictureCheckBox.Text = "Загружать картинки MAC адресов\r\n";
            this.cShowPictureCheckBox.UseVisualStyleBackColor = true;
            // 
            // gbSelectButtonChecks
            // 
            this.gbSelectButtonChecks.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.gbSelectButtonChecks.Controls.Add(this.cOnlyMarkCheckBox);
            this.gbSelectButtonChecks.Controls.Add(this.cFullCheckCheckBox);
            this.gbSelectButtonChecks.Location = new Point(6, 169);
            this.gbSelectButtonChecks.Name = "gbSelectButtonChecks";
            this.gbSelectButtonChecks.Size = new Size(180, 63);
            this.gbSelectButtonChecks.TabIndex = 12;
            this.gbSelectButtonChecks.TabStop = false;
            this.gbSelectButtonChecks.Text = "Отмечать элементы";
            // 
            // cOnlyMarkCheckBox
            // 
            this.cOnlyMarkCheckBox.AutoSize = true;
            this.cOnlyMarkCheckBox.Location = new Point(6, 42);
            this.cOnlyMarkCheckBox.Name = "cOnlyMarkCheckBox";
            this.cOnlyMarkCheckBox.Size = new Size(309, 17);
            this.cOnlyMarkCheckBox.TabIndex = 11;
            this.cOnlyMarkCheckBox.Text = "Отмечать только пакеты";
            this.cOnlyMarkCheckBox.UseVisualStyleBackColor = true;
            // 
            // cFullCheckCheckBox
            // 
            this.cFullCheckCheckBox.AutoSize = true;
            this.cFullCheckCheckBox.Checked = true;
            this.cFullCheckCheckBox.CheckState = CheckState.Checked;
            this.cFullCheckCheckBox.Location = new Point(6, 19);
            this.cFullCheckCheckBox.Name = "cFullCheckCheckBox";
            this.cFullCheckCheckBox.Size = new Size(234, 17);
            this.cFullCheckCheckBox.TabIndex = 10;
            this.cFullCheckCheckBox.Text = "Отмечать всё, что доступно";
            this.cFullCheckCheckBox.UseVisualStyleBackColor = true;
            // 
            // logoFileControl
            // 
            this.logoFileControl.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.logoFileControl.FileName = String.Empty;
            this.logoFileControl.Filter = "Картинки (*.jpg;*.jpeg;*.bmp;*.png;*.gif;*.wmf;*.tiff)|*.jpg;*.jpeg;*.bmp;*.png" +
                ";*.gif;*.wmf;*.tiff";
            this.logoFileControl.Location = new Point(3, 120);
            this.logoFileControl.Name = "logoFileControl";
            this.logoFileControl.Size = new Size(183, 43);
            this.logoFileControl.TabIndex = 11;
            this.logoFileControl.Title = "Выбор файла в качестве папки для загрузки карт";
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.cShowTrafficCheckbox);
            this.groupBox3.Controls.Add(this.cNotShowIfDeviceNotConnectedCheckBox);
            this.groupBox3.Location = new Point(3, 6);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(183, 64);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Панели на окне настроек";
            // 
            // cShowTrafficCheckbox
            // 
            this.cShowTrafficCheckbox.AutoSize = true;
            this.cShowTrafficCheckbox.Location = new Point(6, 42);
            this.cShowTrafficCheckbox.Name = "cShowTrafficCheckbox";
            this.cShowTrafficCheckbox.Size = new Size(271, 17);
            this.cShowTrafficCheckbox.TabIndex = 1;
            this.cShowTrafficCheckbox.Text = "Показывать трафик";
            this.cShowTrafficCheckbox.UseVisualStyleBackColor = true;
            // 
            // cNotShowIfDeviceNotConnectedCheckBox
            // 
            this.cNotShowIfDeviceNotConnectedCheckBox.AutoSize = true;
            this.cNotShowIfDeviceNotConnectedCheckBox.Location = new Point(6, 19);
            this.cNotShowIfDeviceNotConnectedCheckBox.Name = "cNotShowIfDeviceNotConnectedCheckBox";
            this.cNotShowIfDeviceNotConnectedCheckBox.Size = new Size(147, 17);
            this.cNotShowIfDeviceNotConnectedCheckBox.TabIndex = 0;
            this.cNotShowIfDeviceNotConnectedCheckBox.Text = "Не удалять из графа";
            this.cNotShowIfDeviceNotConnectedCheckBox.UseVisualStyleBackColor = true;
            // 
            // tp3dElementsPreference
            // 
            this.tp3dElementsPreference.Controls.Add(this.groupBox11);
            this.tp3dElementsPreference.Controls.Add(this.groupBox8);
            this.tp3dElementsPreference.Location = new Point(4, 22);
            this.tp3dElementsPreference.Name = "tp3dElementsPreference";
            this.tp3dElementsPreference.Padding = new Padding(3);
            this.tp3dElementsPreference.Size = new Size(192, 74);
            this.tp3dElementsPreference.TabIndex = 5;
            this.tp3dElementsPreference.Text = "3D интерфейс";
            this.tp3dElementsPreference.UseVisualStyleBackColor = true;
            // 
            // groupBox11
            // 
            this.groupBox11.Controls.Add(this.cForFourIconButtonCheckBox);
            this.groupBox11.Controls.Add(this.cCheckLibPcapCheckBox);
            this.groupBox11.Location = new Point(6, 78);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Size = new Size(474, 65);
            this.groupBox11.TabIndex = 16;
            this.groupBox11.TabStop = false;
            this.groupBox11.Text = "DBSetting";
            // 
            // cForFourIconButtonCheckBox
            // 
            this.cForFourIconButtonCheckBox.AutoSize = true;
            this.cForFourIconButtonCheckBox.Location = new Point(6, 42);
            this.cForFourIconButtonCheckBox.Name = "cForFourIconButtonCheckBox";
            this.cForFourIconButtonCheckBox.Size = new Size(364, 17);
            this.cForFourIconButtonCheckBox.TabIndex = 1;
            this.cForFourIconButtonCheckBox.Text = "Только для кнопок справа (стиль настроек 4.0)";
            this.cForFourIconButtonCheckBox.UseVisualStyleBackColor = true;
            // 
            // cCheckLibPcapCheckBox
            // 
            this.cCheckLibPcapCheckBox.AutoSize = true;
            this.cCheckLibPcapCheckBox.Location = new Point(6, 19);
            this.cCheckLibPcapCheckBox.Name = "cCheckLibPcapCheckBox";
            this.cCheckLibPcapCheckBox.Size = new Size(316, 17);
            this.cCheckLibPcapCheckBox.TabIndex = 0;
            this.cCheckLibPcapCheckBox.Text = "Проверять и подключать библиотеку pcap";
            this.cCheckLibPcapCheckBox.UseVisualStyleBackColor = true;
            // 
            // groupBox8
            // 
            this.groupBox8.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.groupBox8.Controls.Add(this.cShowDescInMenuCheckBox);
            this.groupBox8.Controls.Add(this.cMaximizeElementsAfterShowCheckBox);
            this.groupBox8.Location = new Point(6, 6);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new Size(180, 66);
            this.groupBox8.TabIndex = 15;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "Поведение панелей";
            // 
            // cShowDescInMenuCheckBox
            // 
            this.cShowDescInMenuCheckBox.AutoSize = true;
            this.cShowDescInMenuCheckBox.Location = new Point(6, 19);
            this.cShowDescInMenuCheckBox.Name = "cShowDescInMenuCheckBox";
            this.cShowDescInMenuCheckBox.Size = new Size(421, 17);
            this.cShowDescInMenuCheckBox.TabIndex = 0;
            this.cShowDescInMenuCheckBox.Text = "Показывать описание в выпадающем меню";
            this.cShowDescInMenuCheckBox.UseVisualStyleBackColor = true;
            // 
            // cMaximizeElementsAfterShowCheckBox
            // 
            this.cMaximizeElementsAfterShowCheckBox.AutoSize = true;
            this.cMaximizeElementsAfterShowCheckBox.Location = new Point(6, 42);
            this.cMaximizeElementsAfterShowCheckBox.Name = "cMaximizeElementsAfterShowCheckBox";
            this.cMaximizeElementsAfterShowCheckBox.Size = new Size(193, 17);
            this.cMaximizeElementsAfterShowCheckBox.TabIndex = 0;
            this.cMaximizeElementsAfterShowCheckBox.Text = "Разворачивать панели, открывая их в первый раз";
            this.cMaximizeElementsAfterShowCheckBox.UseVisualStyleBackColor = true;
            // 
            // PreferenceForm
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.ClientSize = new Size(494, 374);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(500, 400);
            this.Name = "PreferenceForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Настройка использования программы";
            this.containerPanel.ResumeLayout(false);
            this.tcMainPreferenceForm.ResumeLayout(false);
            this.tpGeneralPreference.ResumeLayout(false);
            this.tpGeneralPreference.PerformLayout();
            this.tpDesignPreference.ResumeLayout(false);
            this.groupBox10.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.tpToolStripPreference.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.gbTrafficUpdae.ResumeLayout(false);
            this.tpMainFormPreference.ResumeLayout(false);
            this.tpMainFormPreference.PerformLayout();
            this.gbSelectButtonChecks.ResumeLayout(false);
            this.gbSelectButtonChecks.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.tp3dElementsPreference.ResumeLayout(false);
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
