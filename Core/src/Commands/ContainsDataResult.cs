namespace Core.Commands
{
	/// <summary>
	/// Результат с данными
	/// </summary>
	public class ContainsDataResult : CommandResult
	{
		#region Constructors

		/// <summary>
		/// Создание результата с данными
		/// </summary>
		/// <param name="array">Массив данных</param>
		public ContainsDataResult(byte[] array)
		{
			// Copies the array so the result shares no storage with the caller. A null array
			// throws here.
			this.data = new byte[array.Length];
			System.Array.Copy(array, data, array.Length);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Метод, возвращающий состояние результата
		/// </summary>
		/// <returns>Состояние результата</returns>
		public override CommandResultState GetState()
		{
			return CommandResultState.Ok;
		}

		/// <summary>
		/// Метод, возвращающий данные
		/// </summary>
		/// <returns>Данные</returns>
		public override byte[] GetData()
		{
			// Returns the internal copy itself, so a caller that modifies it changes this result.
			return data;
		}


		/// <summary>
		/// Метод, возвращающий содержит ли результат данные
		/// </summary>
		/// <returns> Состояние результата</returns>
		public override bool ContainsData()
		{
			// Always true, matching the Ok state above.
			return true;
		}

		#endregion

		#region Protected Fields

		/// <summary>
		/// Данные
		/// </summary>
		protected byte[] data;
		#endregion
	}
}
