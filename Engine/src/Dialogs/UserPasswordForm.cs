/*
 * Prompts for a login and password and shows the system name and file path in a label, shortening
 * the path when it is too wide. The constructor measures the text with the default font against
 * the label width and calls CreateShortFileName only when the full name does not fit. The tooltip
 * always shows the full path. A false type argument fixes and locks the login field. OK copies
 * both textboxes into the inherited login and password fields before the base handling runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text;
using Localization;

namespace Engine.Dialogs
{
  public class UserPasswordForm : AutorisationForm
  {

    #region Constructor and Destructor

    public UserPasswordForm(string fileName, string system, bool type)
    {

      this.InitializeComponent();

      this.CancelButton = null;
      // The bitmap only supplies a Graphics for measuring. The path label prefix plus the full
      // file name is measured in the default font and compared with the label width.
      Bitmap objBitmap = new Bitmap(500, 100);
      Graphics objGraphics = Graphics.FromImage(objBitmap);
      SizeF textSize = objGraphics.MeasureString(LocString.ALVIVO.Dialogs.LBL_PATH + fileName, Control.DefaultFont);
      if (this.labelSystem.Width > textSize.Width)
      {
        this.labelSystem.Text = string.Format(LocString.KeyToString(LocKeys.Dialogs.PASSWORD_FORM_SYSTEM_LABEL), system, fileName);
      }
      else
      {

        string shortFileName = CreateShortFileName(Path.GetDirectoryName(fileName), Path.GetFileName(fileName));
        this.labelSystem.Text = string.Format(
          LocString.KeyToString(LocKeys.Dialogs.PASSWORD_FORM_SYSTEM_LABEL),
          system,
          shortFileName);
      }

      ToolTip tipSystem = new ToolTip();

      tipSystem.SetToolTip(this.labelSystem, string.Format(LocString.KeyToString(LocKeys.Dialogs.PASSWORD_FORM_SYSTEM_LABEL), system, fileName));

      this.textBoxLogin.Select();

      // When type is false, the login field is filled with a fixed name and disabled, so only the
      // password can be entered.
      if (!type)
      {
        this.textBoxLogin.Text = "valnolin";
        this.textBoxLogin.Enabled = false;
      }
      // Manual positioning centres the form on the primary screen. For example, a 1080-pixel-high
      // screen and a 180-pixel-high form give Top = 450.
      this.StartPosition = FormStartPosition.Manual;
      this.Top = (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2;
      this.Left = (Screen.PrimaryScreen.Bounds.Width - this.Width) / 2;

    }

    #endregion

    #region Protected Changers

    protected override void SetLogin(string value)
    {
      this.login = value;
      // A null or empty value is stored but leaves the textbox and focus unchanged. Otherwise the
      // login is shown and focus moves to the password box.
      if (!string.IsNullOrEmpty(this.login))
      {
        this.textBoxLogin.Text = this.login;
        this.textBoxPassword.Select();
      }
    }

    #endregion

    #region Protected Methods

    protected override void InitializeComponentStringsLoc()
    {
      base.InitializeComponentStringsLoc();
      this.btCancel.Text = LocString.KeyToString(LocKeys.Dialogs.PASSWORD_FORM_CANCEL_BUTTON_TEXT);
    }

    protected override void OnCreateControl()
    {
      base.OnCreateControl();
      this.textBoxLogin.Focus();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Shortens the text recursively in two phases. While the prefix plus the name is wider than
    /// the label, the middle third of the name is replaced by dots, so a 30-character name becomes
    /// 10 + "..." + 10 = 23 characters. Then the last folder of path is replaced by dots, so
    /// C:\a\b\c with f.cfg gives C:\a\b\...\f.cfg. If that is still too wide, the method recurses
    /// with C:\a\b, dropping one more folder, until the text fits or no folder part is left.
    /// </summary>
    private string CreateShortFileName(string path, string fileName)
    {
      Bitmap objBitmap = new Bitmap(500, 100);
      Graphics objGraphics = Graphics.FromImage(objBitmap);

      SizeF textSize = objGraphics.MeasureString(LocString.ALVIVO.Dialogs.LBL_PATH + fileName, Control.DefaultFont);
      if (this.labelSystem.Width < textSize.Width)
      {
        int dotCount = fileName.Length / 3;
        string shortFileName = fileName.Substring(0, dotCount) + @"..." + fileName.Substring(dotCount * 2);

        return this.CreateShortFileName(path, shortFileName);
      }

      string[] pathParts = path.Split(Path.DirectorySeparatorChar);
      StringBuilder builder = new StringBuilder();

      for (int i = 0; i < pathParts.Length - 1; i++)
      {
        builder.Append(pathParts[i] + Path.DirectorySeparatorChar);
      }

      string shortPath = builder.ToString() + @"..." + Path.DirectorySeparatorChar + Path.GetFileName(fileName);
      textSize = objGraphics.MeasureString(LocString.ALVIVO.Dialogs.LBL_PATH + shortPath, Control.DefaultFont);
      if (this.labelSystem.Width > textSize.Width || builder.Length == 0)
      {
        return shortPath;
      }

      return this.CreateShortFileName(builder.ToString().Remove(builder.ToString().Length - 1), fileName);
    }

    /// <summary>
    /// The fields are filled before the base OK handling so that it sees the values just typed.
    /// </summary>
    private void btOK_Click(object sender, EventArgs eventArgs)
    {
      this.password = this.textBoxPassword.Text;
      this.login = this.textBoxLogin.Text;

      base.btOK_Click(sender, eventArgs);
    }

    #endregion

    #region Overriden Methods

    /// <summary>
    /// Forces a normal, fixed-size window before the base Shown handling runs.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
      this.WindowState = FormWindowState.Normal;
      this.FormBorderStyle = FormBorderStyle.FixedSingle;
      base.OnShown(e);
    }

    #endregion

    #region IDisposable Members

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserPasswordForm));
      this.labelSystem = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(114, 50);
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(214, 82);
      // 
      // textBoxLogin
      // 
      this.textBoxLogin.Location = new System.Drawing.Point(268, 47);
      // 
      // textBoxPassword
      // 
      this.textBoxPassword.Location = new System.Drawing.Point(268, 79);
      // 
      // logoPictureBox
      // 
      this.logoPictureBox.Size = new System.Drawing.Size(96, 97);
      // 
      // panel1
      // 
      this.panel1.Location = new System.Drawing.Point(0, 108);
      // 
      // btOK
      // 
      this.btOK.Click += new System.EventHandler(this.btOK_Click);
      // 
      // labelSystem
      // 
      this.labelSystem.Location = new System.Drawing.Point(114, 12);
      this.labelSystem.Name = "labelSystem";
      this.labelSystem.Size = new System.Drawing.Size(280, 27);
      this.labelSystem.TabIndex = 5;
      this.labelSystem.Text = "label4";
      // 
      // UserPasswordForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(406, 150);
      this.Controls.Add(this.labelSystem);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "UserPasswordForm";
      this.Text = "IXDALIN Configurator";
      this.Controls.SetChildIndex(this.labelSystem, 0);
      this.Controls.SetChildIndex(this.label1, 0);
      this.Controls.SetChildIndex(this.label2, 0);
      this.Controls.SetChildIndex(this.textBoxPassword, 0);
      this.Controls.SetChildIndex(this.textBoxLogin, 0);
      this.Controls.SetChildIndex(this.panel1, 0);
      this.Controls.SetChildIndex(this.logoPictureBox, 0);
      ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    #region Fields

    protected System.Windows.Forms.Label labelSystem;

    private System.ComponentModel.IContainer components = null;

    #endregion
  }
}
