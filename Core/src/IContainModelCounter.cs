/*
 * Exposes the IModelCounter held by the implementing object.
 */
using Core.Common.CommandLineTools;

namespace Core
{
	public interface IContainModelCounter
	{
		IModelCounter GetCounter();
	}
}
