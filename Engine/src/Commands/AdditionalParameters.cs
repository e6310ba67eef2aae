using Core;
using Core.Common;
using Core.tree;

namespace Engine.Commands
{
  /// <summary>
  /// Класс для передачи дополнительных параметров в команду
  /// </summary>
  public class AdditionalParameters
  {
    /// <summary>
    /// Every field keeps its default value until its setter runs; the IAddres fields start as null.
    /// </summary>
    private DeviceTreeNode _currNode;
    private DeviceTreeNode _ksNode;
    private IAddres _newKsAddres;
    private CommandCheckResult _result;
    private IAddres _newDeviceAddres;

    /// <summary>
    /// Новый адрес ЛОКАЛЬНОГО КС
    /// </summary>
    public IAddres newKsAddres
    {
      get { return _newKsAddres; }
      // Setters store any value, null included, without checks, so a command must handle
      // parameters that were never filled.
      set { _newKsAddres = value; }
    }

    /// <summary>
    /// Новый адрес девайса
    /// </summary>
    public IAddres newDeviceAddres
    {
      get { return _newDeviceAddres; }
      set { _newDeviceAddres = value; }
    }

    /// <summary>
    /// ЛОКАЛЬНЫЙ КС
    /// </summary>
    public DeviceTreeNode ksNode
    {
      get { return _ksNode; }
      set { _ksNode = value; }
    }

    /// <summary>
    /// текущий нод
    /// </summary>
    public DeviceTreeNode currNode
    {
      get { return _currNode; }
      set { _currNode = value; }
    }

    /// <summary>
    /// результат проверки
    /// </summary>
    public CommandCheckResult result
    {
      get { return _result; }
      set { _result = value; }
    }
  }
}
