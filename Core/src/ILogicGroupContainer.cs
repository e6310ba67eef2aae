/*
 * Group logic membership, a group container number, and whether an address is occupied.
 */
namespace Core
{
	public interface ILogicGroupContainer
	{
		bool IsInGroupLogic();
		int GetGroupContainerNumber();

        bool occupiesAddress();
	}
}
