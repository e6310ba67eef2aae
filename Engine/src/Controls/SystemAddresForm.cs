using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Core;
using Localization;

namespace Engine.Controls
{
    /// <summary>
    /// Выбор адаптера сегмента на этом компьютере ("local") или на сервере аппаратуры ("имя:порт").
    /// После OK: AdapterUrl - где адаптер, AdapterName - его имя, AdapterType - его тип.
    /// </summary>
    public class SystemAddresForm : SystemAddresFormLocal
    {
        private readonly TextBox textUrl;
        private readonly Button btRefresh;
        private string adapterUrl;

        public SystemAddresForm(string adapterName)
            : base(adapterName)
        {
            // The form starts at the local machine, and the box shows that.
            adapterUrl = BaseAdapterFactory.Local;
            Label labelUrl = new Label();
            textUrl = new TextBox();
            btRefresh = new Button();
            SuspendLayout();
            labelUrl.Location = new Point(12, 15);
            labelUrl.Size = new Size(90, 18);
            labelUrl.Text = LocString.KeyToString("SystemAddresForm.Url");
            textUrl.Location = new Point(105, 12);
            textUrl.Size = new Size(186, 20);
            textUrl.Text = adapterUrl;
            btRefresh.Location = new Point(297, 10);
            btRefresh.Size = new Size(75, 23);
            btRefresh.Text = LocString.KeyToString("SystemAddresForm.Refresh");
            // Refresh reloads the list from the address currently typed.
            btRefresh.Click += (sender, e) => FillDevices();
            // The list is moved down and shortened below the address row; its bottom stays at 192,
            // as in the base layout.
            listDevices.Location = new Point(12, 42);
            listDevices.Size = new Size(360, 150);
            Controls.Add(labelUrl);
            Controls.Add(textUrl);
            Controls.Add(btRefresh);
            ResumeLayout(false);
        }

        /// <summary>
        /// Где находится выбранный адаптер
        /// </summary>
        public string AdapterUrl
        {
            get { return adapterUrl; }
        }

        /// <summary>
        /// Lists the adapters at the typed address rather than only those of the local factory.
        /// </summary>
        protected override Dictionary<string, string> GetDeviceList()
        {
            string url = string.IsNullOrEmpty(textUrl.Text.Trim()) ? BaseAdapterFactory.Local : textUrl.Text.Trim();
            return ApplicationManager.Instance.GetDeviceList(url, Guid.Empty);
        }

        protected override void btOK_Click(object sender, EventArgs e)
        {
            // Blank or whitespace means local. This is stored before the base handler closes the
            // form.
            adapterUrl = string.IsNullOrEmpty(textUrl.Text.Trim()) ? BaseAdapterFactory.Local : textUrl.Text.Trim();
            base.btOK_Click(sender, e);
        }
    }
}
