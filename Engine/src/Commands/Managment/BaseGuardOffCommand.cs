using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Localization;


namespace Engine.Commands.Managment
{
    /// <summary>
    /// базовая команда синхронного снятия с охраны для 8 разделов pro: разделов и групп разделов
    /// </summary>
    public class BaseGuardOffCommand : SimpleManagmentCommand
    {
        public BaseGuardOffCommand()
        {
        }

        public BaseGuardOffCommand(string key)
            : base(key)
        {
        }

        /// <summary>
        /// Only the icon key is defined here; the inherited ProcessCommand sends whatever
        /// managmentCommandType and partitionType hold, so subclasses set both first.
        /// </summary>
        public override string GetIconKey()
        {
            return "BSHES_8_GROUP_CANCEL";
        }
    }
}
