namespace Engine.Commands
{
  /// <summary>
  /// Коды типа устройства (BaseCustomInfo.Type), как их сообщает память устройства.
  /// </summary>
  public static class ModelObjectType
  {
    /// <summary>
    /// Семейство контроллеров БШЭС/МШС: вид устройства задается подтипом (см. DeviceTypesTable.xml).
    /// </summary>
    public const byte SubType = 22;
  }
}
