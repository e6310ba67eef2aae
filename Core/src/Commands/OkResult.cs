/*
 * Success result without payload: state Ok, no data, unlike ContainsDataResult which also reports
 * Ok but carries bytes.
 */
namespace Core.Commands
{
	/// <summary>
	/// Результат выполнения комманды
	/// </summary>
	public class OkResult : CommandResult
	{
		#region Public Methods

		public override CommandResultState GetState()
		{
			return CommandResultState.Ok;
		}

		public override byte[] GetData()
		{
			return null;
		}

		public override bool ContainsData()
		{
			return false;
		}

		#endregion
	}
}
