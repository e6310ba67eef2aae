/*
 * Replaces the display calls of a Windows Forms form with guarded versions, so code can run in a
 * test mode or inside a Windows service. Each guarded call first checks the test flag and then
 * returns without touching the window. Outside a service it defers to the base form. Inside a
 * service it does nothing when IsAllowed was set to true, and otherwise throws an
 * ApplicationException whose message comes from the shared logger's Error call. Show, Hide and
 * both ShowDialog overloads hide the base methods with new, so they apply only when called through
 * this type, while Refresh and OnCreateControl are overrides and apply everywhere.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
namespace Core
{
	public class Form : System.Windows.Forms.Form
	{
		private bool IsAllowed_;
		private bool isTest;
		/// <summary>
		/// Write-only; setting it to true makes the guarded calls silent no-ops instead of throwing
		/// when running as a service.
		/// </summary>
		public bool IsAllowed
		{
			set
			{
				this.IsAllowed_ = value;
			}
		}
		public bool IsTest
		{
			get
			{
				return this.isTest;
			}
			set
			{
				this.isTest = value;
			}
		}
		public static bool IsService(uint pID)
		{
			// Mono always reports UserInteractive == false: only Windows can tell a service apart
			return !Environment.UserInteractive && Environment.OSVersion.Platform == PlatformID.Win32NT;
		}
		public new void Show()
		{
			if (this.isTest)
			{
				return;
			}
			if (!Form.IsService((uint)Process.GetCurrentProcess().Id))
			{
				base.Show();
				return;
			}
			if (this.IsAllowed_)
			{
				return;
			}
			throw new ApplicationException(Core.Logger.LoggerSingleton.Instance.Logger.Error("Form cannot be shown: the process runs as a service", new object[0]));
		}
		public new DialogResult ShowDialog()
		{
			if (this.isTest)
			{
				// IsAlive returns false here, so the loop ends at once unless a subclass overrides
				// it; each pass blocks the calling thread for 100 ms.
				while (this.IsAlive())
				{
                    System.Threading.Thread.Sleep(100);
				}
				return DialogResult.Ignore;
			}
			if (Form.IsService((uint)Process.GetCurrentProcess().Id))
			{
				if (this.IsAllowed_)
				{
					return DialogResult.Ignore;
				}
				throw new ApplicationException(Core.Logger.LoggerSingleton.Instance.Logger.Error("Form cannot be shown: the process runs as a service", new object[0]));
			}
			return base.ShowDialog();
		}
        public new void Hide()
		{
			if (this.isTest)
			{
				return;
			}
			if (!Form.IsService((uint)Process.GetCurrentProcess().Id))
			{
				base.Hide();
				return;
			}
			if (!this.IsAllowed_)
			{
				throw new ApplicationException(Core.Logger.LoggerSingleton.Instance.Logger.Error("Form cannot be hidden: the process runs as a service", new object[0]));
			}
		}
		public override void Refresh()
		{
			if (this.isTest)
			{
				return;
			}
			if (!Form.IsService((uint)Process.GetCurrentProcess().Id))
			{
				base.Refresh();
				return;
			}
			if (!this.IsAllowed_)
			{
				throw new ApplicationException(Core.Logger.LoggerSingleton.Instance.Logger.Error("Form cannot be drawn: the process runs as a service", new object[0]));
			}
		}
		public new DialogResult ShowDialog(System.Windows.Forms.Form dialog)
		{
			if (this.isTest)
			{
				return DialogResult.Ignore;
			}
			if (Form.IsService((uint)Process.GetCurrentProcess().Id))
			{
				if (this.IsAllowed_)
				{
					return DialogResult.Ignore;
				}
				throw new ApplicationException(Core.Logger.LoggerSingleton.Instance.Logger.Error("Dialog cannot be shown: the process runs as a service", new object[0]));
			}
			else
			{
				return base.ShowDialog(dialog);
			}
		}
		protected override void OnCreateControl()
		{
			if (this.isTest)
			{
				return;
			}
			if (!Form.IsService((uint)Process.GetCurrentProcess().Id))
			{
				base.OnCreateControl();
				return;
			}
			if (!this.IsAllowed_)
			{
				throw new ApplicationException(Core.Logger.LoggerSingleton.Instance.Logger.Error("Form cannot be drawn: the process runs as a service", new object[0]));
			}
		}
        protected virtual bool IsAlive() {
            return false;
        }
    }
}
