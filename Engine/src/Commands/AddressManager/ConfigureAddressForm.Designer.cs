using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Engine.Commands.AddressManager
{
  public partial class ConfigureAddressForm : Core.Form
  {
    private IContainer components;
    private Button button_ok;
    private Label label1;
    private Label labelSegment;
    private Label labelPos;
    private TextBox textBoxDom;
    private TextBox textBox2;
    private TextBox textBoxnet;

    /// <summary>
    /// Какой-то домен
    /// </summary>
    public int Domain
    {
      set { this.textBoxDom.Text = value.ToString("X2"); }
      get { return Int32.Parse(this.textBoxDom.Text, System.Globalization.NumberStyles.AllowHexSpecifier); }
    }

    /// <summary>
    /// Какой-то сегмент
    /// </summary>
    public int Segment
    {
      set { this.textBox2.Text = value.ToString(); }
      get { return Int32.Parse(this.textBox2.Text); }
    }

    /// <summary>
    /// Позиция узла
    /// </summary>
    public int Cell
    {
      set { this.textBoxnet.Text = value.ToString(); }
      get { return Int32.Parse(this.textBoxnet.Text); }
    }

    /// <summary>
    /// Проверка введённых значений перед закрытием по OK
    /// </summary>
    private void ConfigureAddressForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      int value;
      if (this.DialogResult == DialogResult.OK &&
          !(Int32.TryParse(this.textBoxDom.Text, System.Globalization.NumberStyles.AllowHexSpecifier, null, out value)
            && Int32.TryParse(this.textBox2.Text, out value)
            && Int32.TryParse(this.textBoxnet.Text, out value)))
      {
        MessageBox.Show(this, "Введите корректные числовые значения", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Освобождение ресурсов
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Код, автоматически созданный конструктором форм Windows

    /// <summary>
    /// Построение каркаса
    /// </summary>
    private void InitializeComponent()
    {
      this.button_ok = new Button();
      this.label1 = new Label();
      this.labelSegment = new Label();
      this.labelPos = new Label();
      this.textBoxDom = new TextBox();
      this.textBox2 = new TextBox();
      this.textBoxnet = new TextBox();
      this.SuspendLayout();
      // 
      // button_ok
      // 
      this.button_ok.DialogResult = DialogResult.OK;
      this.button_ok.Location = new Point(108, 108);
      this.button_ok.Name = "button_ok";
      this.button_ok.Size = new Size(75, 23);
      this.button_ok.TabIndex = 0;
      this.button_ok.Text = "OK";
      this.button_ok.UseVisualStyleBackColor = true;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new Point(12, 9);
      this.label1.Name = "label1";
      this.label1.Size = new Size(62, 13);
      this.label1.TabIndex = 1;
      this.label1.Text = "Домен(hex)";
      // 
      // labelSegment
      // 
      this.labelSegment.AutoSize = true;
      this.labelSegment.Location = new Point(12, 38);
      this.labelSegment.Name = "labelSegment";
      this.labelSegment.Size = new Size(49, 13);
      this.labelSegment.TabIndex = 2;
      this.labelSegment.Text = "Сегмент";
      // 
      // labelPos
      // 
      this.labelPos.AutoSize = true;
      this.labelPos.Location = new Point(12, 66);
      this.labelPos.Name = "labelPos";
      this.labelPos.Size = new Size(42, 13);
      this.labelPos.TabIndex = 3;
      this.labelPos.Text = "Позиция";
      // 
      // textBoxDom
      // 
      this.textBoxDom.Location = new Point(83, 9);
      this.textBoxDom.Name = "textBoxDom";
      this.textBoxDom.Size = new Size(100, 20);
      this.textBoxDom.TabIndex = 4;
      // 
      // textBox2
      // 
      this.textBox2.Location = new Point(83, 35);
      this.textBox2.Name = "textBox2";
      this.textBox2.Size = new Size(100, 20);
      this.textBox2.TabIndex = 5;
      // 
      // textBoxnet
      // 
      this.textBoxnet.Location = new Point(83, 63);
      this.textBoxnet.Name = "textBoxnet";
      this.textBoxnet.Size = new Size(100, 20);
      this.textBoxnet.TabIndex = 6;
      // 
      // ConfigureAddressForm
      // 
      this.AcceptButton = this.button_ok;
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(203, 141);
      this.Controls.Add(this.textBoxnet);
      this.Controls.Add(this.textBox2);
      this.Controls.Add(this.textBoxDom);
      this.Controls.Add(this.labelPos);
      this.Controls.Add(this.labelSegment);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.button_ok);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ConfigureAddressForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterScreen;
      this.Text = "Конфигурация адреса";
      this.FormClosing += new FormClosingEventHandler(this.ConfigureAddressForm_FormClosing);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
