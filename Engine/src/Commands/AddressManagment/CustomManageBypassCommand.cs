namespace Engine.Commands.AddressManagment
{
    /// <summary>
    /// Абстрактная команда байпасса
    /// </summary>
    public abstract class CustomManageBypassCommand : CustomManageCommand
    {
        protected CustomManageBypassCommand()
        {
        }

        protected CustomManageBypassCommand(string key)
            : base(key)
        {
        }

        /// <summary>
        /// Позвращает тип команды
        /// </summary>
        protected override byte GetCommandType()
        {
            // Type byte 0. The parameter byte is still left to derived classes.
            return 0;
        }
    }
}
