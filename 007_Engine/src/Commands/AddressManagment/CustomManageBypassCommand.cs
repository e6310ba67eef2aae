namespace Engine.Commands.AddressManagment
{
    /// <summary>
    /// Абстрактная команда байпасса
    /// </summary>
    public abstract class CustomManageBypassCommand : CustomManageCommand
    {
        /// <summary>
        /// Позвращает тип команды
        /// </summary>
        protected override byte GetCommandType()
        {
            return 0;
        }
    }
}
