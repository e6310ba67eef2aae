using System;
using System.IO;
using System.Text;
using Telvanor.GUI.Common.Forms;
using Telvanor.GUI.Common.Forms.FormManager;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Telvanor.Tests.GUI
{
    /// <summary>
    /// Each test form returns a fixed ID, the same one its DescForm registers. Saved layouts name
    /// forms by this ID, so the layout must find the same form again after a switch.
    /// </summary>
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

    /// <summary>A form holding a check list in columns, as Management's segments panel does.</summary>
    public class ColumnsTestForm : RegisteredForm
    {
        public static readonly Guid ID = new Guid("0F9B1C7E-3D4A-4C55-8E1F-6A2B9D0C1E03");
        public ColumnsTestForm() { Controls.Add(new System.Windows.Forms.CheckedListBox { MultiColumn = true, Dock = System.Windows.Forms.DockStyle.Fill }); }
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
            // The layouts are reloaded after the empty ones are set; until then the manager would
            // still use the layouts it read before.
            manager.ReloadLayouts();
            manager.RegisterForms(new[]
            {
                new DescForm { FormGuid = TreeTestForm.ID, FormType = typeof(TreeTestForm) },
                new DescForm { FormGuid = ListTestForm.ID, FormType = typeof(ListTestForm) },
                new DescForm { FormGuid = ColumnsTestForm.ID, FormType = typeof(ColumnsTestForm) },
            });
            // Disposing the host also disposes the panel and the forms docked in it.
            using (var host = new System.Windows.Forms.Form())
            {
                var panel = new DockPanel { Dock = System.Windows.Forms.DockStyle.Fill };
                host.Controls.Add(panel);
                // the window exists, as the program's main window does when it sets its layout
                host.CreateControl();
                manager.Initialize(panel, null);

                manager.SetLayout(FormLayout.Configuration);
                manager.ShowForm(TreeTestForm.ID, DockState.DockLeft);
                manager.ShowForm(ListTestForm.ID, DockState.Document);
                // the column list shows in the tree's pane, in front of it (as Management's segments panel beside its navigation)
                manager.ShowForm(ColumnsTestForm.ID, DockState.DockLeft);

                // Another layout shows none of the first layout's forms. This proves the placement
                // is held per FormLayout.
                manager.SetLayout(FormLayout.ConfigurationVertical);
                Assert.False(manager.GetFormDescriptor(TreeTestForm.ID).Visible);

                // Switching back must restore each form to the dock state it had in Configuration.
                manager.SetLayout(FormLayout.Configuration);
                RegisteredForm tree = manager.GetFormDescriptor(TreeTestForm.ID).GetForm();
                RegisteredForm list = manager.GetFormDescriptor(ListTestForm.ID).GetForm();
                Assert.Equal(DockState.DockLeft, tree.DockState);
                Assert.Equal(DockState.Document, list.DockState);
                // restored into the tree's pane before the panel gave that pane room; Mono's column list failed on that
                Assert.Equal(DockState.DockLeft, manager.GetFormDescriptor(ColumnsTestForm.ID).GetForm().DockState);
            }
        }
    }
}
