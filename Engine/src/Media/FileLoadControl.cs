/*
 * A caption, a path text box and a browse button in one control. The button opens a file dialog
 * using Filter and writes the chosen path into the text box, which both FileName and Text read and
 * write.
 */
namespace Engine.Media
{
public class FileLoadControl : System.Windows.Forms.UserControl
{
public FileLoadControl()
{
InitializeComponent();
}
private string filter;
public string Filter
{
get { return this.filter; }
set { filter = value; }
}
public string FileName
{
get { return this.textBox.Text; }
set { this.textBox.Text = value; }
}
public string Title
{
get { return this.label.Text; }
set { this.label.Text = value; }
}
private void OnButtonLoadClick(object sender, System.EventArgs args)
{
System.Windows.Forms.OpenFileDialog openFileDialog = new
System.Windows.Forms.OpenFileDialog();
// An empty filter falls back to all files. Cancelling the dialog keeps the current path.
openFileDialog.Filter = Filter != string.Empty ? Filter : "Все файлы (*.*)|*.*";
if (System.Windows.Forms.DialogResult.OK == openFileDialog.ShowDialog())
{
FileName = openFileDialog.FileName;
}
}
public override string Text
{
get { return this.textBox.Text; }
set { this.textBox.Text = value; }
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
this.label = new System.Windows.Forms.Label();
this.textBox = new System.Windows.Forms.TextBox();
this.buttonLoad = new System.Windows.Forms.Button();
this.panelButtons = new System.Windows.Forms.Panel();
this.panelFill = new System.Windows.Forms.Panel();
this.panelButtons.SuspendLayout();
this.panelFill.SuspendLayout();
this.SuspendLayout();
this.label.AutoSize = true;
this.label.Location = new System.Drawing.Point(0, 0);
this.label.Name = "label";
this.label.Size = new System.Drawing.Size(49, 13);
this.label.TabIndex = 7;
this.label.Text = "sdfsdfsdf";
this.textBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top |
System.Windows.Forms.AnchorStyles.Left)
| System.Windows.Forms.AnchorStyles.Right)));
this.textBox.Location = new System.Drawing.Point(3, 15);
this.textBox.Name = "textBox";
this.textBox.Size = new System.Drawing.Size(328, 20);
this.textBox.TabIndex = 8;
this.buttonLoad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top |
System.Windows.Forms.AnchorStyles.Right)));
this.buttonLoad.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
this.buttonLoad.Image = global::Engine.Properties.Resources.Open;
this.buttonLoad.Location = new System.Drawing.Point(2, 12);
this.buttonLoad.Name = "buttonLoad";
this.buttonLoad.Size = new System.Drawing.Size(30, 23);
this.buttonLoad.TabIndex = 9;
this.buttonLoad.UseVisualStyleBackColor = true;
this.buttonLoad.Click += new System.EventHandler(this.OnButtonLoadClick);
this.panelButtons.Controls.Add(this.buttonLoad);
this.panelButtons.Dock = System.Windows.Forms.DockStyle.Right;
this.panelButtons.Location = new System.Drawing.Point(337, 0);
this.panelButtons.Name = "panelButtons";
this.panelButtons.Size = new System.Drawing.Size(35, 43);
this.panelButtons.TabIndex = 10;
this.panelFill.Controls.Add(this.textBox);
this.panelFill.Controls.Add(this.label);
this.panelFill.Dock = System.Windows.Forms.DockStyle.Fill;
this.panelFill.Location = new System.Drawing.Point(0, 0);
this.panelFill.Name = "panelFill";
this.panelFill.Size = new System.Drawing.Size(337, 43);
this.panelFill.TabIndex = 11;
this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
this.Controls.Add(this.panelFill);
this.Controls.Add(this.panelButtons);
this.Name = "FileLoadControl";
this.Size = new System.Drawing.Size(372, 43);
this.panelButtons.ResumeLayout(false);
this.panelFill.ResumeLayout(false);
this.panelFill.PerformLayout();
this.ResumeLayout(false);
}
#endregion
private System.ComponentModel.IContainer components = null;
private System.Windows.Forms.Label label;
/// <summary>
/// SoundLoadControl reads this box and restyles this button through these fields.
/// </summary>
protected internal System.Windows.Forms.TextBox textBox;
protected internal System.Windows.Forms.Button buttonLoad;
private System.Windows.Forms.Panel panelButtons;
private System.Windows.Forms.Panel panelFill;
}
}
