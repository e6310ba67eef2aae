/*
 * A combo box whose text is kept as uppercase hex pairs separated by colons and can be read back
 * as a byte array. Each text change strips non-hex characters, regroups the rest in pairs and
 * raises Validated. GetByteArray splits the text on the colons and parses each piece as base 16.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BaseAdapter.Controls
{
    public class ByteComboBox : ComboBox
    {
        private IContainer components;

        protected override void OnTextChanged(EventArgs e)
        {
            int cursorPos = SelectionStart;
            var str = Regex.Replace(Text, "[^0-9a-fA-F]", string.Empty);
            str = str.ToUpper();

            string cpy = str;
            for (int i = 2, j = 0; i <= cpy.Length - 1; i += 2)
            {
                str = str.Insert(i + j, ":");
                j++;
            }

            Text = str;
            if (Text.Replace(":", string.Empty).Length == str.Replace(":", string.Empty).Length)
                SelectionStart = cursorPos + 1;
                
            base.OnTextChanged(e);
            this.OnValidated(new System.ComponentModel.CancelEventArgs());
        }

        public byte[] GetByteArray()
        {
            if (string.IsNullOrEmpty(Text))
                return new byte[0];

            var Numbs = Text.Split(':');
            var Addr = new byte[Numbs.Length];

            // A MaxLength of 0 means the combo box has no limit, so every piece is parsed.
            // Otherwise only the first MaxLength pieces are converted, and any remaining array
            // slots stay zero.
            for (int i = 0; i < (MaxLength > 0 ? Math.Min(Numbs.Length, MaxLength) : Numbs.Length); i++)
                Addr[i] = Convert.ToByte(Numbs[i], 16);

            return Addr;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
