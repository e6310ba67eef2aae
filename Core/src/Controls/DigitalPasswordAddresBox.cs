/*
 * TextBox with the same character and prefix filtering as DigitalAddresBox, plus a switch that
 * blocks one window message.
 */
using System;
using System.Windows.Forms;

namespace Core.Controls
{
	public class DigitalPasswordAddresBox : TextBox
	{
		private bool disableBalloonTips;

		public bool DisableBalloonTips
		{
			get
			{
				return disableBalloonTips;
			}
			set
			{
				disableBalloonTips = value;
			}
		}

		protected override void WndProc(ref Message m)
		{
			// When DisableBalloonTips is true, message 5379 is answered with a zero result and
			// never reaches the base TextBox; with the flag off, every message goes to
			// base.WndProc.
			if (m.Msg == 5379 && DisableBalloonTips)
			{
				m.Result = (IntPtr)0;
				return;
			}
			base.WndProc(ref m);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			Text = System.Text.RegularExpressions.Regex.Replace(Text, @"(?:com\d\.|lpt\d\.|nuL\.|con\.|prn\.|aux\.|[\&<>""])+", String.Empty);
			base.OnTextChanged(e);
		}
	}
}
