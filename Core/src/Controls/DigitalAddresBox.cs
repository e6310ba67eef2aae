/*
 * TextBox that, on every text change, deletes the characters & < > " and the case-sensitive
 * prefixes com, lpt (each followed by a digit and a dot), nuL., con., prn. and aux., e.g.
 * "a<b>com1.x" becomes "abx".
 */
using System;
using System.Windows.Forms;

namespace Core.Controls
{
	public class DigitalAddresBox : TextBox
	{
		protected override void OnTextChanged(EventArgs e)
		{
			Text = System.Text.RegularExpressions.Regex.Replace(Text, @"(?:com\d\.|lpt\d\.|nuL\.|con\.|prn\.|aux\.|[\&<>""])+", String.Empty);
			base.OnTextChanged(e);
		}
	}
}
