/*
 * Enter-door flag plus a partition number from the same implementer.
 */
namespace Core
{
	public interface IEnterDoor
	{
        bool IsEnterDoor();
        int GetPartitionNumber();
	}
}
