namespace Core.Commands
{
	/// <summary>
	/// Результат, при которой комманда не была обработана
	/// </summary>
	public class NoProcessResult : CommandResult
	{
		#region Public Methods

		/// <summary>
		/// Метод, возвращающий состояние результата
		/// </summary>
		/// <returns>Состояние результата</returns>
		public override CommandResultState GetState()
		{
			// This is the default result of every BaseCommand until a command assigns its own. It
			// carries no data, so GetData returns null.
			return CommandResultState.NoProcess;
		}

		/// <summary>
		/// Метод, возвращающий данные
		/// </summary>
		/// <returns>Данные</returns>
		public override byte[] GetData()
		{
			return null;
		}

		/// <summary>
		/// Метод, возвращающий содержит ли результат данные
		/// </summary>
		/// <returns> Состояние результата</returns>
		public override bool ContainsData()
		{
			return false;
		}

		#endregion
	}
}
