using Core.tree;
using Core.Commands;
using Core;
using Localization;

namespace Engine.Commands
{
    /// <summary>
    /// Базовый класс для дополнительных сервисных комманд
    /// </summary>
    public abstract class AdditionalCommand : BaseCommand
    {
        /// <summary>
        /// Each service command must return the name under which it is listed.
        /// </summary>
        public abstract string GetCommandName();
    }
}
