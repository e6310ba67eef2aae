using System.ComponentModel;
using Core.tree.TreeBuilders;
using Engine.MenuBuilders;

using Telvanor.GUI.Common.TreeEnvironment;
using Telvanor.GUI.Common.Visitors.HWUsers;

using Telvanor.GUI.Config.MenuBuilders;

using BshsSystem = Telvanor.GUI.Common.Visitors.HWUsers.BshsSystem;
using MshsSystem = Telvanor.GUI.Common.Visitors.HWUsers.MshsSystem;

namespace Telvanor.GUI.Config.Controls.HWUsersForm
{
    /// <summary>
    /// Вкладка "Пользователи": группы аппаратных пользователей и пользователи
    /// </summary>
    [ToolboxItem(true)]
    public class HWUserPropertyForm : CommonPropertyForm
    {
        public HWUserPropertyForm()
            : base()
        {
            // The drag visitors are set only here and are never replaced in SetVisitor, so they
            // stay the same for every model type.
            dragOverVisitor = new HWUserDragOverVisitor();
            dragDropVisitor = new HWUserDragDropVisitor(dataController, GetVisitor, nodes, GetViewMode(), NodeDeleter);
            descriptionVisitor = new DescriptionVisitor(GetViewMode(), dataController);
        }

        public override int GetViewMode()
        {
            return (int)Telvanor.GUI.Common.Consts.ViewModes.HWUsersConfig;
        }

        protected override void SetVisitor()
        {
            switch (dataModel.GetModelType())
            {
                case BuilderTypeEnum.ArchiveBshs:
                    // BSHS archives get their own tree visitor and description visitor. The two
                    // are switched together.
                    SetNewVisitor(new BshsSystem.Visitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new BshsSystem.DescriptionVisitor(GetViewMode(), dataController);
                    break;
                case BuilderTypeEnum.ArchiveMshs:
                    // ArchiveMshs uses the same tree visitor as the default case; only the
                    // description visitor differs.
                    SetNewVisitor(new Visitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new MshsSystem.DescriptionVisitor(GetViewMode(), dataController);
                    break;
                default:
                    // The default case also resets the description visitor, so switching back from
                    // an archive model drops the archive's visitor.
                    SetNewVisitor(new Visitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new DescriptionVisitor(GetViewMode(), dataController);
                    break;
            }
        }

        protected override IMenuBuilder GetMenuBuilder()
        {
            return new HWUserPropertyMenuBuilder();
        }
    }
}
