using System;
using System.Collections.Generic;
using System.Collections;
using Core.Commands.Params;
using Core.Common;

namespace Core.Commands
{
	/// <summary>
	/// Базовый класс для всех комманд в Infastructure
	/// </summary>
	public abstract class BaseCommand
	{
		#region fields

		private readonly string key;
		private Guid guid;

		#endregion

		#region constructors

		/// <summary>
		/// Конструктор класса
		/// </summary>
		protected BaseCommand()
		{

		}

		/// <summary>
		/// Конструктор класса
		/// </summary>
		/// <param name="key">ключ комманды для связки с файлом иконки в ImageList-e</param>
		protected BaseCommand(string key)
		{
			this.key = key;
		}
		#endregion

		#region public methods

		/// <summary>
		/// Метод, обрабатывающий данную комманду
		/// </summary>
		/// <param name="nodeGuid">guid выделенного элемента</param>
		/// <param name="parameters">параметры комманды</param>
		public void ProcessCommand(Guid nodeGuid, BaseParams parameters)
		{
			// A single node is wrapped in a one-element list, so every overload ends in the
			// list-based ProcessCommand.
			List<PairGuids> nodesGuid = new List<PairGuids>()
												{
													new PairGuids(nodeGuid)
												};

			ProcessCommand(nodesGuid, parameters);
		}

		public void ProcessCommand(Guid nodeGuid, Guid parentGuid, BaseParams parameters)
		{
			// Same as above, but the pair also carries the parent guid.
			List<PairGuids> nodesGuid = new List<PairGuids>()
												{
													new PairGuids(nodeGuid, parentGuid)
												};
			ProcessCommand(nodesGuid, parameters);
		}

		/// <summary>
		/// Subclasses do the actual work here. Until one assigns result, GetResult reports
		/// NoProcessResult.
		/// </summary>
		public abstract void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters);

		/// <summary>
		/// Результат работы комманды
		/// </summary>
		protected CommandResult result = new NoProcessResult();

		public virtual CommandResult GetResult()
		{
			return result;
		}

		/// <summary>
		/// Метод, возвращающий следующую комманду для обработки
		/// </summary>
		/// <returns>Следующая комманда или null, если цепочка обработки завершилась</returns>
		public virtual BaseCommand GetNextCommand()
		{
			// The default of null means this command ends the chain.
			return null;
		}

		/// <summary>
		/// Метод, возвращающий где запускается комманда - на клиенте или сервере
		/// </summary>
		/// <returns>Место выполнения комманды</returns>
		public virtual RunType GetRunType()
		{
			// Commands run on the client unless a subclass overrides this.
			return RunType.ClientSide;
		}
		#endregion

		#region public properties

		/// <summary>
		/// Метод, возвращающий ключ комманды для ImageList
		/// </summary>
		/// <returns>Ключ комманды</returns>
		public abstract string GetIconKey();

		/// <summary>
		/// Метод, возвращающий ключ комманды для связки с Presentor
		/// </summary>
		public string Key
		{
			get
			{
				// Null when the parameterless constructor was used.
				return key;
			}
		}

		public virtual bool NeedInvalidate()
		{
			// By default, every command asks for invalidation after it runs.
			return true;
		}
		#endregion

		/// <summary>
		/// Метод, возвращающий параметры для комманды
		/// </summary>
		/// <returns>Целиком созданные параметры для комманды</returns>
		public abstract BaseParams GetParametrs();

		public virtual bool IsNeedStartStop()
		{
			// By default, no start/stop is needed.
			return false;
		}

		public virtual bool IsVisible(ICollection<PairNodes> nodes)
		{
			// By default, the command is visible for any selection, including an empty one.
			return true;
		}

		/// <summary>
		/// Stays Guid.Empty until set, because neither constructor assigns it.
		/// </summary>
		public Guid Guid
		{
			get { return guid; }
			set { guid = value; }
		}
	}
}
