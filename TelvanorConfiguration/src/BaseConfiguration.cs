using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Core;
using Core.Common;
using Core.Logger;

namespace Telvanor.Configuration
{
	/// <summary>
	/// Базовый класс для классов, реализующих конфигурацию.
	/// </summary>
	public abstract class BaseConfiguration : IConfiguration
	{
		/// <summary>
		/// Инициализация параметров конфигурации значениями по умолчанию.
		/// </summary>
		protected abstract void SetDefaultParametrs();

		/// <summary>
		/// Регистратор.
		/// </summary>
		protected readonly Logger logger = LoggerSingleton.Instance.Logger;

		/// <summary>
		/// Параметры конфигурации.
		/// </summary>
		protected readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		/// <summary>
		/// Пользовательские параметры конфигурации.
		/// </summary>
		protected readonly Dictionary<string, object> userParameters = new Dictionary<string, object>();

		/// <summary>
		/// Получить текущую конфигурацию.
		/// </summary>
		/// <returns>Текущая конфгурация.</returns>
		protected abstract XmlDocument PrepareConfiguration();

		/// <summary>
		/// Разобрать конфигурацию и вернуть ее значения.
		/// </summary>
		/// <param name="xmlConfiguration">Текущая конфигурация.</param>
		protected abstract void ParseConfiguration(XmlDocument xmlConfiguration);

		/// <summary>
		/// Получить имя конфигурации по умолчанию.
		/// </summary>
		/// <returns>Имя конфигурации по умолчанию.</returns>
		public abstract string GetDefaultFileName();

		/// <summary>
		/// Корневой узел
		/// </summary>
		public XmlDocument MainDocument
		{
			// Nothing in this class assigns mainDocument. Loading and saving use currentDocument.
			get { return mainDocument; }
		}

		/// <summary>
		/// Корневой узел
		/// </summary>
		protected XmlDocument mainDocument;

		/// <summary>
		/// Последний загруженный или подготовленный документ конфигурации.
		/// </summary>
		private XmlDocument currentDocument;

		/// <summary>
		/// Names set since the last save, without duplicates. SaveToFile reports them once and then
		/// clears them.
		/// </summary>
		private readonly List<string> changedParameters = new List<string>();

		/// <summary>
		/// Получить параметр конфигурации по имени.
		/// </summary>
		/// <param name="name">Имя параметра.</param>
		/// <returns>Значение параметра или null.</returns>
		public string GetParameter(string name)
		{
			// A user parameter hides a parameter of the same name.
			if (userParameters.ContainsKey(name))
				return userParameters[name].ToString();

			return parameters.ContainsKey(name) ? parameters[name].ToString() : null;
		}

		/// <summary>
		/// Получить параметр требуемого типа.
		/// </summary>
		/// <param name="name">Имя получаемого параметра.</param>
		/// <param name="defaultValue">Значение параметра по умолчанию.</param>
		public bool GetBoolParameter(string name, bool defaultValue)
		{
			if (userParameters.ContainsKey(name))
			{
				// TryParse sets the value to false when parsing fails, so an unparsable value
				// gives false, not defaultValue.
				bool.TryParse(userParameters[name].ToString(), out defaultValue);

				return defaultValue;
			}

			if (parameters.ContainsKey(name))
			{
				bool.TryParse(parameters[name].ToString(), out defaultValue);

				return defaultValue;
			}

			return defaultValue;
		}

		/// <summary>
		/// Задать параметр конфигурации по имени.
		/// </summary>
		/// <param name="name">Имя параметра.</param>
		/// <param name="value">Значение параметра.</param>
		public void SetParameter(string name, object value)
		{
			if (parameters.ContainsKey(name))
			{
				// == on object compares references, so a new boxed value or a string equal to the
				// old one still counts as a change.
				if (parameters[name] == value)
				{
					return;
				}

				parameters[name] = value;
				if (!changedParameters.Contains(name))
					changedParameters.Add(name);
			}
			else
			{
				parameters.Add(name, value);
				if (!changedParameters.Contains(name))
					changedParameters.Add(name);
			}
		}

		/// <summary>
		/// Задать пользовательский параметр конфигурации по имени.
		/// </summary>
		/// <param name="name">Имя параметра.</param>
		/// <param name="value">Значение параметра.</param>
		public void SetUserParameter(string name, object value)
		{
			if (userParameters.ContainsKey(name))
			{
				if (userParameters[name] == value)
				{
					return;
				}

				userParameters[name] = value;
				if (!changedParameters.Contains(name))
					changedParameters.Add(name);
			}
			else
			{
				userParameters.Add(name, value);
				if (!changedParameters.Contains(name))
					changedParameters.Add(name);
			}
		}

		/// <summary>
		/// Получить текущую конфигурацию.
		/// </summary>
		/// <returns>Текущая конфгурация.</returns>
		public Dictionary<string, object> GetParameters()
		{
			// Returns the live dictionary. Writes to it skip change tracking, and user parameters
			// are not in it.
			return parameters;
		}

		/// <summary>
		/// Сконвертировать документ конфигурации в строку.
		/// </summary>
		/// <param name="document">КОнфигурация.</param>
		/// <returns>Документ, закодированный в строку.</returns>
		protected static string ConvertConfiguration(XmlNode document)
		{
			string result;
			using (MemoryStream ms = new MemoryStream())
			using (StreamWriter sw = new StreamWriter(ms))
			{
				// StreamWriter writes UTF-8 by default, and WriteLine adds a line break after the
				// XML.
				sw.WriteLine(document.InnerXml);
				sw.Flush();
				result = Convert.ToBase64String(ms.ToArray());
			}
			return result;
		}

		/// <summary>
		/// Преобразовать строку в узел конфигурации.
		/// </summary>
		/// <param name="converted">Закодированный в строковый вид документ конфигурации.</param>
		/// <returns>Узел конфигурации.</returns>
		protected static XmlNode DecodeForm(string converted)
		{
			// With no resolver, external entities and DTDs are not fetched while loading.
			XmlDocument document = new XmlDocument { XmlResolver = null };

			byte[] raw;
			using (MemoryStream ms = new MemoryStream())
			{
				// Bad Base64 or bad XML throws to the caller.
				raw = Convert.FromBase64String(converted);
				ms.Write(raw, 0, raw.Length);
				ms.Position = 0;

				document.Load(ms);
			}

			return document;
		}

		/// <summary>
		/// Сохранить конфигурацию в файл.
		/// </summary>
		/// <param name="fileName">Имя файла, в который будет сохранена конфигурация.</param>
		public void SaveToFile(string fileName)
		{
			try
			{
				DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(fileName));
				if (!dir.Exists)
				{
					dir.Create();
				}

				try
				{
					// If preparing fails, the previously loaded or prepared document is written
					// and pending changes are dropped without an event. With no such document, the
					// save ends in the outer catch.
					currentDocument = PrepareConfiguration();
				}
				catch (Exception e)
				{
					logger.Error(Resources.FailedToPrepareConfiguration, e);
					changedParameters.Clear();
				}

				XmlWriterSettings settings = new XmlWriterSettings {Indent = true, NewLineOnAttributes = true};
				Directory.CreateDirectory(Path.GetDirectoryName(fileName));
				XmlWriter writer = XmlWriter.Create(fileName, settings);
				currentDocument.WriteTo(writer);
				writer.Close();

				if (changedParameters.Any() && ParametersChanged != null)
				{
					// Handlers run after the file is written and before the list is cleared.
					ParametersChanged(this, new ParametersChangeEventArgs(changedParameters, -1));
				}

				changedParameters.Clear();
			}
			catch (Exception e)
			{
				logger.Error(Resources.FailedToWriteConfigurationToFile, e);
			}
		}

		/// <summary>
		/// Сохранить конфигурацию в файл.
		/// </summary>
		public void SaveToFile()
		{
			SaveToFile(GetDefaultFileName());
		}

		/// <summary>
		/// Загрузить конфигурацию из файла.
		/// </summary>
		/// <param name="fileName">Имя файла, из которого будет загружена конфигурация.</param>
		public bool LoadFromFile(string fileName)
		{
			// A missing file returns false and leaves the parameters as they were.
			if (!File.Exists(fileName)) return false;
			using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			{
				try
				{
					// A file that fails to parse leaves the parameters and the current document
					// untouched.
					XmlDocument document = new XmlDocument { XmlResolver = null };
					document.Load(fs);
					currentDocument = document;
				}
				catch (Exception)
				{
					logger.Error("Не удалось открыть файл конфигурации {0}", fileName);
					return false;
				}

				// Order matters: clear, then defaults, then the file. File values win, names
				// absent from the file keep their defaults, and user parameters set earlier are
				// dropped.
				parameters.Clear();
				userParameters.Clear();

				SetDefaultParametrs();
				// Exceptions from ParseConfiguration are not caught here.
				ParseConfiguration(currentDocument);
			}

			return true;
		}

		/// <summary>
		/// Загрузить конфигурацию из файла.
		/// </summary>
		public virtual void LoadFromFile()
		{
			// The result saying whether the file was found and read is discarded.
			LoadFromFile(GetDefaultFileName());
		}

		/// <summary>
		/// Событие, оповещающее подписчиков об изменении параметров конфигурации.
		/// </summary>
		public event EventHandler<ParametersChangeEventArgs> ParametersChanged;
	}
}
