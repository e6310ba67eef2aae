using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Localization;


namespace Engine.Commands.Managment
{
    /// <summary>
    /// базовая команда синхронного взятия под охрану с обходом ШС для 8 разделов pro: разделов и групп разделов
    /// </summary>
    public class BaseReGuardCommand : SimpleManagmentCommand
    {
        public BaseReGuardCommand()
        {
        }

        public BaseReGuardCommand(string key)
            : base(key)
        {
        }

        /// <summary>
        /// Only the icon key is defined here; subclasses assign managmentCommandType and
        /// partitionType before the inherited ProcessCommand reads them.
        /// </summary>
        public override string GetIconKey()
        {
            return "RE_ON_GUARD";
        }
    }
}
