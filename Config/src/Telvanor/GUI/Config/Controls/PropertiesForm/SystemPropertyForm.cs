using System.ComponentModel;
using Core.tree.TreeBuilders;
using Engine.MenuBuilders;

using Telvanor.GUI.Common.TreeEnvironment;
using Telvanor.GUI.Common.Visitors.PropertiesForm;

using Telvanor.GUI.Config.MenuBuilders;

using BshsSystem = Telvanor.GUI.Common.Visitors.PropertiesForm.BshsSystem;
using MshsSystem = Telvanor.GUI.Common.Visitors.PropertiesForm.MshsSystem;

namespace Telvanor.GUI.Config.Controls.PropertiesForm
{
    /// <summary>
    /// Вкладка "Система": дерево устройств системы
    /// </summary>
    [ToolboxItem(true)]
    public class SystemPropertyForm : CommonPropertyForm
    {
        public SystemPropertyForm()
            : base()
        {
            // These drag visitors take no arguments and are never replaced in SetVisitor, so every
            // model type uses them.
            dragOverVisitor = new PropertiesFormsDragOverVisitor();
            dragDropVisitor = new PropertiesFormsDragDropVisitor();
            descriptionVisitor = new DescriptionVisitor(GetViewMode(), dataController);
            // отметка устройства, для прошивки которого в файле прошивок есть более новая версия
            mainTreeView.NodeControls.Add(new FirmwareUpdateIcon { ParentColumn = NodeIcon.ParentColumn });
        }

        public override int GetViewMode()
        {
            return (int)Telvanor.GUI.Common.Consts.ViewModes.SystemConfig;
        }

        protected override void SetVisitor()
        {
            switch (dataModel.GetModelType())
            {
                // ArchiveBshs is the only branch that installs an edit visitor here. The other
                // branches leave the edit visitor as it was.
                case BuilderTypeEnum.ArchiveBshs:
                    SetNewVisitor(new BshsSystem.Visitor(treeModel, nodes, dataController, GetHolder()));
                    SetNewEditVisitor(new BshsSystem.EditVisitor(dataController, GetViewMode()));
                    descriptionVisitor = new BshsSystem.DescriptionVisitor(GetViewMode(), dataController);
                    break;
                case BuilderTypeEnum.ArchiveMshs:
                    SetNewVisitor(new MshsSystem.Visitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new MshsSystem.DescriptionVisitor(GetViewMode(), dataController);
                    break;
                // The default case resets the description visitor as well, so an archive's visitor
                // does not outlive a change of model type.
                default:
                    SetNewVisitor(new Visitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new DescriptionVisitor(GetViewMode(), dataController);
                    break;
            }
        }

        protected override IMenuBuilder GetMenuBuilder()
        {
            return new SystemPropertyMenuBuilder();
        }
    }
}
