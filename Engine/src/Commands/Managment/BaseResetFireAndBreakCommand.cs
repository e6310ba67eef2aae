using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Localization;


namespace Engine.Commands.Managment
{
    /// <summary>
    /// базовая команда синхронного сброса тревоги для 8 разделов pro: разделов и групп разделов
    /// </summary>
    public class BaseResetFireAndBreakCommand : SimpleManagmentCommand
    {
        public BaseResetFireAndBreakCommand()
        {
        }

        public BaseResetFireAndBreakCommand(string key)
            : base(key)
        {
        }

        /// <summary>
        /// Only the icon key is defined here; the inherited ProcessCommand sends the command type
        /// and partitionType that the subclass assigned beforehand.
        /// </summary>
        public override string GetIconKey()
        {
            return "BSHES_8_OPA_CANCEL";
        }
    }
}
