namespace Engine.Commands
{
  /// <summary>
  /// Коды подтипа устройства (BaseCustomInfo.SubType) внутри семейства <see cref="ModelObjectType.SubType"/>.
  /// </summary>
  public static class ModelObjectClass
  {
    /// <summary>
    /// БШЭС-8 в исполнении МШС4: контроллер со своими шлейфами, разделами и реле (см. DeviceTypesTable.xml).
    /// </summary>
    public const byte Bshes8Device = 4;
  }
}
