/*
 * Same computation as the device input base: the event and condition are mapped with
 * ManagmentItemCondition.Disable as the third argument.
 */
using Core.Managment;

namespace Engine.Managment {
	public abstract class BaseDeviceOutputManagment : BaseDeviceManagment {
		protected override ManagmentItemCondition GetManagmentItemConditionByItemEvent() {
			return ManagmentUtils.ChangeConditionByEvent(ManagmentItemEvent, ManagmentItemCondition, ManagmentItemCondition.Disable);
		}
	}
}
