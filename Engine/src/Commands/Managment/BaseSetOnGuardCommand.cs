using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Localization;


namespace Engine.Commands.Managment
{
    /// <summary>
    /// базовая команда синхронной постановки на охрану для 8 разделов pro: разделов и групп разделов
    /// </summary>
    public class BaseSetOnGuardCommand : SimpleManagmentCommand
    {
        public BaseSetOnGuardCommand()
        {
        }

        public BaseSetOnGuardCommand(string key)
            : base(key)
        {
        }

        /// <summary>
        /// Only the icon key is defined here; subclasses set managmentCommandType and
        /// partitionType, otherwise the inherited ProcessCommand sends their defaults.
        /// </summary>
        public override string GetIconKey()
        {
            return "BSHES_8_OPA";
        }
    }
}
