using System;
using System.Collections.Generic;
using Core.Controls;

namespace Core.Managment
{
  /// <summary>
  /// Базовый класс управления для устройств, которые не имеют состояния, но имеют свои атрибуты в конфигурации (колокола, и т.д.)
  /// </summary>
  public abstract class BaseDeviceManagment : BaseManagment
  {
    /// <summary>
    /// Возвращает цвет устройства
    /// </summary>
    /// <returns></returns>
    public override System.Drawing.Color GetItemColor()
    {
      // These devices have no state, so the color is a fixed black.
      return System.Drawing.Color.Black;
    }
    /// <summary>
    /// Получает вектор состояния
    /// </summary>
    /// <returns></returns>
    public override object GetStatusObject()
    {
      // There is no state vector, which matches the null from StateVectorType.
      return null;
    }
    /// <summary>
    /// Обработчик изменения состояния для ручного режима
    /// </summary>
    /// <param name="o">Управляемое устройство</param>
    public override void InitialState(object o)
    {
    }
    /// <summary>
    /// Обработчик изменения состояния для ручного режима (для прерывания состояния, если оно есть)
    /// </summary>
    /// <param name="o">Управляемое устройство</param>
    public override void InitialBreakState(object o)
    {
    }

    /// <summary>
    /// Обработчик всплывающих подсказок
    /// </summary>
    public override List<ToolTip> ProcessToolTip()
    {
      // A new empty list is returned on each call, so callers may change it.
      return new List<ToolTip>();
    }

    /// <summary>
    /// Нужно ли отображать состояние группы СОТ в панели событий
    /// </summary>
    /// <returns></returns>
    public override bool IsShowAutoUpdate()
    {
      return true;
    }

    /// <summary>
    /// возвращает тип вектора состояния, если таковой имеется. для элементов с векторами состояния рекомендуется перегружать с возвратом соответствующего типа
    /// </summary>
    /// <returns></returns>
    public override Type StateVectorType()
    {
      // Null means the device has no state vector type; override this method in classes that have
      // one.
      return null;
    }

    /// <summary>
    /// Возвращает состояние объекта, циализированное от фона
    /// </summary>
    /// <returns></returns>
    protected override ManagmentItemCondition GetManagmentItemConditionByItemEvent()
    {
      // Disable is passed as the third argument to ChangeConditionByEvent along with the current
      // event and condition.
      return ManagmentUtils.ChangeConditionByEvent(ManagmentItemEvent, ManagmentItemCondition, Core.Managment.ManagmentItemCondition.Disable);
    }

  }

  /// <summary>
  /// Класс управления по умолчанию
  /// </summary>
  public class DefaultDeviceManagment : BaseDeviceManagment
  {
    /// <summary>
    /// Метод получения флагов проверки устройства (по умолчанию входы)
    /// </summary>
    /// <returns></returns>
    public override EventFlagsType GetEventFlagsType()
    {
      // The default check flags are the inputs.
      return EventFlagsType.Inputs;
    }
  }
}
