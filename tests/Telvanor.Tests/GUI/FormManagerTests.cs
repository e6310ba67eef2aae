using System;
using System.IO;
using System.Text;
using Telvanor.GUI.Common.Forms;
using Telvanor.GUI.Common.Forms.FormManager;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Telvanor.Tests.GUI
{
    public class TreeTestForm : RegisteredForm
    {
        public static readonly Guid ID = new Guid("0F9B1C7E-3D4A-4C55-8E1F-6A2B9D0C1E01");
        public override Guid GetFormID() { return ID; }
    }

    public class ListTestForm : RegisteredForm
    {
        public static readonly Guid ID = new Guid("0F9B1C7E-3D4A-4C55-8E1F-6A2B9D0C1E02");
        public override Guid GetFormID() { return ID; }
    }

    public class FormManagerTests
    {
        [Fact]
        public void ALayoutKeepsWhereItsFormsWereDockedAcrossALayoutSwitch()
        {
            // every layout starts empty (as the settings hold them)
            var empty = new MemoryStream();
            new DockPanel().SaveAsXml(empty, Encoding.Unicode);
            foreach (FormLayout layout in Enum.GetValues(typeof(FormLayout)))
                Telvanor.Configuration.Configuration.Instance.SetUserParameter(layout + "_layout", Convert.ToBase64String(empty.ToArray()));

            FormManager manager = FormManager.Instance;
            manager.ReloadLayouts();
            manager.RegisterForms(new[]
            {
                new DescForm { FormGuid = TreeTestForm.ID, FormType = typeof(TreeTestForm) },
                new DescForm { FormGuid = ListTestForm.ID, FormType = typeof(ListTestForm) },
            });
            using (var host = new System.Windows.Forms.Form())
            {
                var panel = new DockPanel { Dock = System.Windows.Forms.DockStyle.Fill };
                host.Controls.Add(panel);
                manager.Initialize(panel, null);

                manager.SetLayout(FormLayout.Configuration);
                manager.ShowForm(TreeTestForm.ID, DockState.DockLeft);
                manager.ShowForm(ListTestForm.ID, DockState.Document);

                manager.SetLayout(FormLayout.ConfigurationVertical);
                Assert.False(manager.GetFormDescriptor(TreeTestForm.ID).Visible);

                manager.SetLayout(FormLayout.Configuration);
                RegisteredForm tree = manager.GetFormDescriptor(TreeTestForm.ID).GetForm();
                RegisteredForm list = manager.GetFormDescriptor(ListTestForm.ID).GetForm();
                Assert.Equal(DockState.DockLeft, tree.DockState);
                Assert.Equal(DockState.Document, list.DockState);
            }
        }
    }
}
