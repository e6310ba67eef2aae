/*
 * Abstract base for manage commands that fixes command type 4 and parameter 0 for every subclass.
 * Its constructors only pass the optional key to CustomManageCommand.
 */
namespace Engine.Commands.AddressManagment
{
  public abstract class CustomManageAlarmResetCommand : CustomManageCommand
  {
      protected CustomManageAlarmResetCommand()
      {
      }

      protected CustomManageAlarmResetCommand(string key)
          : base(key)
      {
      }

    /// <summary>
    /// Позвращает тип команды
    /// </summary>
    protected override byte GetCommandType()
    {
        return 4;
    }

    /// <summary>
    /// Возвращает параметр
    /// </summary>
    protected override byte GetPar()
    {
      return 0;
    }
  }
}
