/*
 * Wraps a FileLoadControl with play and stop buttons to preview the chosen sound. Play requires an
 * entered path that exists on disk, then builds a new AudioPlayer that honours CheckFileFormat. A
 * localized warning appears when playback cannot start. Tooltips are attached when the control is
 * first created.
 */
using Localization;
namespace Engine.Media
{
public class SoundLoadControl : System.Windows.Forms.UserControl
{
/// <summary>
/// Holds the player from the latest PlayStart, and PlayStop acts only on this one.
/// </summary>
protected AudioPlayer player;
/// <summary>
/// Read at each play, so a change applies from the next PlayStart.
/// </summary>
protected bool checkFileFormat;
#region System.Windows.Forms.UserControl Members
protected override void OnCreateControl()
{
base.OnCreateControl();
CreateToolTips();
}
#endregion
private void CreateToolTips()
{
System.Windows.Forms.ToolTip buttonLoadTip = new System.Windows.Forms.ToolTip();
buttonLoadTip.SetToolTip(loadControl.buttonLoad, LocString.KeyToString("C336CE38-A8B7-4C79-843E-E0B907E3F968"));
System.Windows.Forms.ToolTip buttonPlayTip = new System.Windows.Forms.ToolTip();
buttonPlayTip.SetToolTip(buttonPlay, LocString.KeyToString("3E1CB2DC-E596-42AE-8A07-A73C65CD209E"));
System.Windows.Forms.ToolTip buttonStopTip = new System.Windows.Forms.ToolTip();
buttonStopTip.SetToolTip(buttonStop, LocString.KeyToString("B8E9FF91-3A00-4B57-83FF-6B1C9C52FA37"));
}
/// <summary>
/// An unknown format or a constructor error leaves the player empty, so Play returns false and the
/// warning is shown.
/// </summary>
protected void PlayStart()
{
player = new AudioPlayer(FileName, checkFileFormat);
if (!player.Play())
{
System.Windows.Forms.MessageBox.Show(LocString.KeyToString("0D592ECE-0A4F-45D9-8093-D51E23023C1A"),
LocString.KeyToString("9CEF433D-B8DF-4054-A9B5-DAB0DF3E43D5"),
System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
}
}
/// <summary>
/// Exceptions from stopping are swallowed, so this can be called at any time, even before any play.
/// </summary>
public void PlayStop()
{
try
{
if (player != null) player.Stop();
}
catch (System.Exception) { }
}
private void OnButtonPlayClick(object sender, System.EventArgs args)
{
// An empty path and a missing file each show their own warning under the same caption. Only an
// existing file reaches PlayStart.
if (FileName != string.Empty)
{
if (System.IO.File.Exists(FileName)) PlayStart();
else
{
System.Windows.Forms.MessageBox.Show(LocString.KeyToString("B1628607-ACA2-4176-B184-355A4847D944"),
LocString.KeyToString("9CEF433D-B8DF-4054-A9B5-DAB0DF3E43D5"),
System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
}
}
else
{
System.Windows.Forms.MessageBox.Show(LocString.KeyToString("21ADA750-9B95-4FEC-9F72-AC86B39D9A61"),
LocString.KeyToString("9CEF433D-B8DF-4054-A9B5-DAB0DF3E43D5"),
System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
}
}
private void OnButtonStopClick(object sender, System.EventArgs args)
{
PlayStop();
}
/// <summary>
/// Reads and writes the inner text box directly, the same value that FileLoadControl.FileName
/// exposes.
/// </summary>
public string FileName
{
get { return this.loadControl.textBox.Text; }
set { this.loadControl.textBox.Text = value; }
}
public string Title
{
get { return this.loadControl.Title; }
set { this.loadControl.Title = value; }
}
public string Filter
{
get { return this.loadControl.Filter; }
set { loadControl.Filter = value; }
}
public bool CheckFileFormat
{
get { return this.checkFileFormat; }
set { checkFileFormat = value; }
}
protected override void Dispose(bool disposing)
{
if (disposing)
{
if (components != null)
{
this.components.Dispose();
}
}
base.Dispose(disposing);
}
#region Component Designer generated code
private void InitializeComponent()
{
this.buttonStop = new System.Windows.Forms.Button();
this.panelRight = new System.Windows.Forms.Panel();
this.panelFill = new System.Windows.Forms.Panel();
this.buttonPlay = new System.Windows.Forms.Button();
this.loadControl = new Engine.Media.FileLoadControl();
this.panelRight.SuspendLayout();
this.panelFill.SuspendLayout();
this.SuspendLayout();
this.buttonStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top |
System.Windows.Forms.AnchorStyles.Right)));
this.buttonStop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
this.buttonStop.Image = global::Engine.Properties.Resources.StopSound;
this.buttonStop.Location = new System.Drawing.Point(32, 12);
this.buttonStop.Name = "buttonStop";
this.buttonStop.Size = new System.Drawing.Size(23, 23);
this.buttonStop.TabIndex = 12;
this.buttonStop.UseVisualStyleBackColor = true;
this.buttonStop.Click += new System.EventHandler(this.OnButtonStopClick);
this.panelRight.Controls.Add(this.buttonPlay);
this.panelRight.Controls.Add(this.buttonStop);
this.panelRight.Dock = System.Windows.Forms.DockStyle.Right;
this.panelRight.Location = new System.Drawing.Point(329, 0);
this.panelRight.Name = "panelRight";
this.panelRight.Size = new System.Drawing.Size(58, 43);
this.panelRight.TabIndex = 13;
this.panelFill.Controls.Add(this.loadControl);
this.panelFill.Dock = System.Windows.Forms.DockStyle.Fill;
this.panelFill.Location = new System.Drawing.Point(0, 0);
this.panelFill.Name = "panelFill";
this.panelFill.Size = new System.Drawing.Size(329, 43);
this.panelFill.TabIndex = 14;
this.buttonPlay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top |
System.Windows.Forms.AnchorStyles.Right)));
this.buttonPlay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
this.buttonPlay.Image = global::Engine.Properties.Resources.PlaySound;
this.buttonPlay.Location = new System.Drawing.Point(3, 12);
this.buttonPlay.Name = "buttonPlay";
this.buttonPlay.Size = new System.Drawing.Size(23, 23);
this.buttonPlay.TabIndex = 11;
this.buttonPlay.UseVisualStyleBackColor = true;
this.buttonPlay.Click += new System.EventHandler(this.OnButtonPlayClick);
this.loadControl.Dock = System.Windows.Forms.DockStyle.Fill;
this.loadControl.FileName = "";
this.loadControl.Filter = "Wave файлы (*.wav)|*.wav";
this.loadControl.Location = new System.Drawing.Point(0, 0);
this.loadControl.Name = "loadControl";
this.loadControl.Size = new System.Drawing.Size(329, 43);
this.loadControl.TabIndex = 0;
this.loadControl.Title = "Название файла:";
this.loadControl.buttonLoad.Image = global::Engine.Properties.Resources.OpenMusic;
this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
this.Controls.Add(this.panelFill);
this.Controls.Add(this.panelRight);
this.Name = "SoundLoadControl";
this.Size = new System.Drawing.Size(387, 43);
this.panelRight.ResumeLayout(false);
this.panelFill.ResumeLayout(false);
this.ResumeLayout(false);
}
#endregion
private System.ComponentModel.IContainer components = null;
private Engine.Media.FileLoadControl loadControl;
private System.Windows.Forms.Button buttonStop;
private System.Windows.Forms.Panel panelRight;
private System.Windows.Forms.Panel panelFill;
private System.Windows.Forms.Button buttonPlay;
}
}
