/*
 * Device input items compute their condition with ManagmentUtils.ChangeConditionByEvent, passing
 * ManagmentItemCondition.Disable as the third argument.
 */
using Core.Managment;

namespace Engine.Managment {
	public abstract class BaseDeviceInputManagment : BaseDeviceManagment {
		protected override ManagmentItemCondition GetManagmentItemConditionByItemEvent() {
			return ManagmentUtils.ChangeConditionByEvent(ManagmentItemEvent, ManagmentItemCondition, ManagmentItemCondition.Disable);
		}
	}
}
