using Core.Managment;
using Core.ObjectStates;
using Core.StationDeployment;

namespace Engine.Managment {
	public abstract class BaseDeviceOutputManagment : BaseDeviceManagment {
		protected override ManagmentItemCondition GetManagmentItemConditionByItemEvent() {
			return ManagmentUtils.ChangeConditionByEvent(ManagmentItemEvent, ManagmentItemCondition, ManagmentItemCondition.None);
		}
	}
}
