/*
 * Input items clear the Lock and UnLock flags on the stored ManagmentItemEvent itself before
 * mapping the event and condition to a new condition.
 */
using Core.Managment;

namespace Engine.Managment {
	public abstract class BaseInputManagment : BaseManagment {
		protected override ManagmentItemCondition GetManagmentItemConditionByItemEvent() {
			ManagmentItemEvent &= ~ManagmentItemEvent.Lock;
			ManagmentItemEvent &= ~ManagmentItemEvent.UnLock;
			return ManagmentUtils.ChangeConditionByEvent(ManagmentItemEvent, ManagmentItemCondition);
		}
	}
}
