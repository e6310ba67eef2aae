/*
 * Output items map the current event and condition to a new condition, leaving ManagmentItemEvent
 * unchanged.
 */
using Core.Managment;

namespace Engine.Managment {
	public abstract class BaseOutputManagment : BaseManagment {
		protected override ManagmentItemCondition GetManagmentItemConditionByItemEvent() {
			return ManagmentUtils.ChangeConditionByEvent(ManagmentItemEvent, ManagmentItemCondition);
		}
	}
}
