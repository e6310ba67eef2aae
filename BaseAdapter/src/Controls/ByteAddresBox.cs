/*
 * A text box for entering a byte sequence as hexadecimal pairs. Every text change goes through
 * OnTextChanged, which removes non-hex characters, uppercases the rest and puts a colon between
 * pairs when Split is on. It then recomputes Valid and raises Validated. SetAddres writes bytes
 * into the box by assigning Text, so its output takes that same path, and GetAddres parses the
 * current text back into bytes.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BaseAdapter.Controls
{
    public class ByteAddresBox : TextBox
    {
        private bool _settedAddres;

        private bool _valid;
        private bool _isSplit;

        public ByteAddresBox()
        {
            _valid = false;
            SettedAddres = false;
            MaxLength = 1000;
            _isSplit = true;
        }

        public bool Split
        {
            get { return _isSplit; }
            set { _isSplit = value; }
        }

        /// <summary>
        /// Signals if Adress Was Setted with SetAddres
        /// </summary>
        public bool SettedAddres
        {
            get { return this._settedAddres; }
            set { this._settedAddres = value; }
        }

        public bool Valid
        {
            get { return _valid; }
            set { _valid = value; }
        }

        /// <summary>
        /// MaxLength is given in bytes, but the base control stores a character count. n bytes need
        /// 2n digits plus n-1 colons, so setting 6 stores 17, and (17+1)/3 gives 6 back. The
        /// constructor's 1000 therefore allows 2999 characters.
        /// </summary>
        public override int MaxLength
        {
            get
            {
                return (base.MaxLength + 1 ) / 3;
            }

            set
            {
                base.MaxLength = value*2 + value - 1;
            }
        }

        public byte[] GetAddres()
        {
            if (string.IsNullOrEmpty(Text))
                return new byte[0];

            // Without Split, the text is first regrouped by putting a colon after every pair
            // except the last, so "A1B2C3" becomes "A1:B2:C3". Each piece is then parsed as base
            // 16.
            var Numbs = (_isSplit ? Text : Regex.Replace(Text, "(..)(?!$)", "$1:")).Split(':');
            var Addr = new byte[Numbs.Length];

            for (int i = 0; i < Math.Min(Numbs.Length, base.MaxLength); i++)
                Addr[i] = Convert.ToByte(Numbs[i], 16);

            return Addr;
        }

        public void SetAddres(byte[] bytes)
        {
            Text = string.Empty;
            SettedAddres = true;
            StringBuilder str = new StringBuilder();

            // Each byte becomes two uppercase hex digits, with a leading zero added where needed
            // (0x5 gives "05"). With Split a colon follows every byte, the last one included.
            // Assigning Text runs OnTextChanged, which rebuilds the separators.
            foreach (var b in bytes)
            {
                var s = System.Convert.ToString(b, 16);
                if (s.Length == 1)
                    s = "0" + s;

                if (_isSplit)
                    str.Append(s.ToUpper() + ":");
                else
                    str.Append(s.ToUpper());
            }

            Text = (str + string.Empty).Trim();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            int cursorPos = SelectionStart;
            var str = Regex.Replace(Text, "[^0-9a-fA-F]", string.Empty);
            str = str.ToUpper();

            string cpy = str;
            if (_isSplit)
            {
                // z counts the colons already inserted, so each new one lands after the next pair
                // in the growing string: "a1b2c" becomes "A1:B2:C".
                int z = 0;
                for (int i = 2; i <= cpy.Length - 1; i += 2)
                {
                    str = str.Insert(i + z, ":");
                    z++;
                }
            }
            Text = str;

            if (Text.Replace(":", string.Empty).Length == str.Replace(":", string.Empty).Length)
                SelectionStart = cursorPos + 1;

            base.OnTextChanged(e);
            Validate(Text);

            this.OnValidated(new System.ComponentModel.CancelEventArgs());
        }

        /// <summary>
        /// Valid is true only when the text length equals the character capacity, meaning the box
        /// is completely filled, such as 17 characters for a MaxLength of 6.
        /// </summary>
        private bool Validate(string address)
        {
            if (address.Length != base.MaxLength)
            {
                Valid = false;
                return false;
            }

            Valid = true;
            return true;
        }
    }
}
