/*
 * Keeps one process-wide configuration in an XML file under the user's application data folder;
 * the file name comes from the running executable's name. Per-module sections are cached in memory
 * by Guid through Save and Load. On save, PrepareConfiguration builds a Root document: the current
 * user's modules and user settings go under Global, and the other users' sections are re-read from
 * disk and copied back so they are kept. The shared parameters go under StaticParameters.
 * ParseConfiguration does the reverse, and changing CurrentUser clears the cache, reloads the file
 * and raises ChangeUser.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Core;
using Core.Common;
using Localization;
using Resources = Core.Resources;

namespace Telvanor.Configuration

{
	/// <summary>
	/// Класс, реализующий конфигурацию.
	/// </summary>
	public class Configuration : BaseConfiguration
	{
		/// <summary>
		/// Module configuration sections keyed by module Guid; PrepareConfiguration writes them out
		/// and ParseConfiguration fills them through Save.
		/// </summary>
		private readonly Dictionary<Guid, XmlNode> storage;

		private IApplicationUser user;

		#region Constructors
		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		private Configuration()
		{
			// The user and the storage must exist before LoadFromFile, because parsing reads
			// CurrentUser for the section name and calls Save. The defaults are applied here so
			// they remain if the file is missing; LoadFromFile(string) returns before clearing
			// anything in that case.
			user = new ApplicationUser(0, Resources.Everyone, new byte[0], UserRights.ReadOnly | UserRights.WriteOnly | UserRights.System);

			storage = new Dictionary<Guid, XmlNode>();

			mainDocument = new XmlDocument();

			SetDefaultParametrs();

			LoadFromFile();
		}
		#endregion

		#region Singleton
		/// <summary>
		/// Закэшированный экземпляр конфигурации.
		/// </summary>
		private static Configuration instance;

		/// <summary>
		/// Проперти для получения единственного экземпляра конфигурации.
		/// </summary>
		public static Configuration Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new Configuration();
				}

				// Runs on every access, not only when the instance is first created.
				ConfigurationHolder.SetConfiguration(instance);

				return instance;
			}
		}
		#endregion

		/// <summary>
		/// Получить текущую конфигурацию.
		/// </summary>
		/// <returns>Текущая конфгурация.</returns>
		protected override XmlDocument PrepareConfiguration()
		{
			XmlDocument doc = new XmlDocument();
			XmlNode root = doc.CreateNode(XmlNodeType.Element, "Root", string.Empty);
			XmlNode global = doc.CreateNode(XmlNodeType.Element, "Global", string.Empty);

			// The user name becomes an element name, so it is encoded with XmlConvert.EncodeName.
			// When it is empty, the id is used instead: for id 5, "UserId 5" is encoded as
			// "UserId_x0020_5". ParseConfiguration uses the same rule to find the section again.
			string username = CurrentUser.GetUserName();
			username = XmlConvert.EncodeName(username);
			if (string.IsNullOrEmpty(username))
				username = XmlConvert.EncodeName(string.Format("UserId {0}", CurrentUser.GetUserID()));

			XmlNode userNode = doc.CreateNode(XmlNodeType.Element, username, string.Empty);
			XmlNode modules = doc.CreateNode(XmlNodeType.Element, "Modules", string.Empty);

			foreach (KeyValuePair<Guid, XmlNode> pair in storage)
			{
				XmlNode module = doc.CreateNode(XmlNodeType.Element, "Module", string.Empty);

				XmlNode moduleGuid = doc.CreateNode(XmlNodeType.Attribute, "GUID", string.Empty);
				moduleGuid.Value = pair.Key.ToString();
				module.Attributes.SetNamedItem(moduleGuid);

				XmlNode moduleConfiguration = doc.CreateNode(XmlNodeType.Element, "Configuration", string.Empty);
				// A whole XmlDocument cannot be nested as an element here, so it is stored as
				// Base64 text in the Encoding attribute with Type="Base64". Any other node is
				// copied as an element with the same name and its InnerXml; the node's own
				// attributes are not copied.
				if (pair.Value is XmlDocument)
				{
					XmlNode attr = doc.CreateNode(XmlNodeType.Attribute, "Type", string.Empty);
					attr.Value = "Base64";
					moduleConfiguration.Attributes.SetNamedItem(attr);

					XmlNode enc = doc.CreateNode(XmlNodeType.Attribute, "Encoding", string.Empty);
					enc.Value = ConvertConfiguration(pair.Value);
					moduleConfiguration.Attributes.SetNamedItem(enc);
				}
				else
				{
					XmlNode node = doc.CreateNode(XmlNodeType.Attribute, "Type", string.Empty);
					node.Value = "XmlNode";
					moduleConfiguration.Attributes.SetNamedItem(node);

					try
					{
						XmlNode configuration = pair.Value;
						XmlNode conf = doc.CreateNode(XmlNodeType.Element, configuration.Name, string.Empty);
						conf.InnerXml = configuration.InnerXml;
						moduleConfiguration.AppendChild(conf);
					}
					catch (Exception)
					{
						// An invalid element name or InnerXml leaves this module's Configuration
						// element empty, and the save continues.
						logger.Error("Некорректый тип секции конфигурации для модуля {0}", pair.Key);
					}
				}

				module.AppendChild(moduleConfiguration);

				modules.AppendChild(module);
			}

			userNode.AppendChild(modules);

			XmlNode userSettings = doc.CreateNode(XmlNodeType.Element, "UserSettings", string.Empty);
			foreach (KeyValuePair<string, object> userParameter in userParameters)
			{
				XmlNode userSetting = doc.CreateNode(XmlNodeType.Element, userParameter.Key, string.Empty);
				userSetting.InnerText = userParameter.Value.ToString();
				userSettings.AppendChild(userSetting);
			}

			userNode.AppendChild(userSettings);

			global.AppendChild(userNode);

			// Other users' sections are read from the file as it is now on disk and appended after
			// the current user's node. Without this step, saving would drop every other user's
			// section.
			IEnumerable<XmlNode> nodes = LoadUserConfigurations(GetDefaultFileName(), username);

			foreach (XmlNode xmlNode in nodes)
			{
				try
				{
					XmlNode userBaseSettings = doc.CreateNode(XmlNodeType.Element, xmlNode.Name, string.Empty);
					userBaseSettings.InnerXml = xmlNode.InnerXml;
					global.AppendChild(userBaseSettings);
				}
				catch (Exception)
				{
				}
			}

			root.AppendChild(global);

			XmlNode staticParameters = doc.CreateNode(XmlNodeType.Element, "StaticParameters", string.Empty);

			// Refreshed before the static parameters are written, so each save records the build
			// of the running entry assembly.
			SetParameter("BuildNumber", AssemblyHelper.GetEntryAssemblyBuild());

			foreach (KeyValuePair<string, object> parameter in parameters)
			{
				XmlNode staticSetting = doc.CreateNode(XmlNodeType.Element, parameter.Key, string.Empty);
				staticSetting.InnerText = parameter.Value.ToString();
				staticParameters.AppendChild(staticSetting);
			}

			root.AppendChild(staticParameters);

			doc.AppendChild(root);

			return doc;
		}

		/// <summary>
		/// Returns the children of the first Global element whose name differs from the encoded
		/// current user name. A missing file, unreadable XML or a missing Global element gives an
		/// empty list.
		/// </summary>
		private IEnumerable<XmlNode> LoadUserConfigurations(string fileName, string username)
		{
			List<XmlNode> result = new List<XmlNode>();
			if (!File.Exists(fileName)) return result;
			using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			{
				XmlDocument document;
				try
				{
					document = new XmlDocument { XmlResolver = null };
					document.Load(fs);
				}
				catch (Exception)
				{
					logger.Error("Не удалось открыть файл конфигурации {0}", fileName);
					return result;
				}

				XmlNode allNodes = (document.GetElementsByTagName("Global"))[0];
				if (null == allNodes) return result;
				foreach (XmlNode node in allNodes)
				{
					if (node.Name != username)
					{
						result.Add(node);
					}
				}

				fs.Close();
			}

			return result;
		}

		/// <summary>
		/// Выполнить разбор документа конфигурации.
		/// </summary>
		/// <param name="xmlConfiguration">Текущая конфигурация.</param>
		protected override void ParseConfiguration(XmlDocument xmlConfiguration)
		{
			if (null == xmlConfiguration) return;

			XmlNode rootNode = xmlConfiguration.GetElementsByTagName("Global")[0];

			if (null != rootNode)
			{
				string username = CurrentUser.GetUserName();
				username = XmlConvert.EncodeName(username);
				if (string.IsNullOrEmpty(username))
					username = XmlConvert.EncodeName(string.Format("UserId {0}", CurrentUser.GetUserID()));

				// The search covers the whole document and takes the first element with this name.
				XmlNode userNode = (xmlConfiguration.GetElementsByTagName(username))[0];

				if (null != userNode)
				{
					XmlNode modules = userNode["Modules"];
					if (null != modules)
					{
						XmlNodeList modulesNodes = modules.ChildNodes;

						foreach (XmlNode node in modulesNodes)
						{
							XmlNode test = node["Configuration"];

							if (null != test && null != test.Attributes["Type"].Value)
							{
								// Base64 sections are decoded back into an XmlDocument with
								// DecodeForm. A decode failure is logged and only that module is
								// skipped.
								if (test.Attributes["Type"].Value == "Base64")
								{
									string value = test.Attributes["Encoding"].Value;
									if (null != node.Attributes["GUID"].Value)
									{
										try
										{
											Save(new Guid(node.Attributes["GUID"].Value), DecodeForm(value));
										}
										catch (Exception)
										{
											logger.Error("Для модуля {0} не удалось декодировать конфигурацию",
													node.Attributes["GUID"].Value);
										}
									}
								}
								else if (test.ChildNodes.Count > 0 && null != test.ChildNodes[0])
								{
									// For Type other than Base64, the first child stored is the
									// element that PrepareConfiguration copied, so Load returns
									// that element.
									Save(new Guid(node.Attributes["GUID"].Value), test.ChildNodes[0]);
								}
							}
						}
					}

					XmlNode settings = userNode["UserSettings"];
					if (null != settings)
					{
						foreach (XmlNode setting in settings.ChildNodes)
						{
							// Values read back are strings and replace the typed defaults;
							// GetParameter returns ToString in both cases, so "True" reads the
							// same either way.
							SetUserParameter(setting.Name, setting.InnerText);
						}
					}
				}
			}

			XmlNode staticSettings = xmlConfiguration.GetElementsByTagName("StaticParameters")[0];

			if (null != staticSettings)
			{
				foreach (XmlNode staticSetting in staticSettings.ChildNodes)
				{
					SetParameter(staticSetting.Name, staticSetting.InnerText);
				}
			}
		}

		/// <summary>
		/// Загрузить конфигурацию из файла.
		/// </summary>
		public override void LoadFromFile()
		{
			// The base call clears the parameters, reapplies the defaults and parses the file.
			// Afterwards InstallerRoot is set again to the setup folder under the application
			// directory, so any value stored in the file is overwritten.
			LoadFromFile(GetDefaultFileName());
			SetParameter("InstallerRoot", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setup"));
		}

		/// <summary>
		/// Загрузить конфигурацию из кэша по GUID.
		/// </summary>
		/// <param name="guid">GUID, по которому будет загружаться узел.</param>
		/// <returns>Узел конфигурации.</returns>
		public XmlNode Load(Guid guid)
		{
			// TryGetValue leaves value null when the Guid has no cached section.
			XmlNode value;
			storage.TryGetValue(guid, out value);

			return value;
		}

		/// <summary>
		/// Сохранить конфигурацию в кэше по GUID.
		/// </summary>
		/// <param name="guid">GUID, по которому будет сохраняться узел.</param>
		/// <param name="doc">Узел конфигурации.</param>
		public void Save(Guid guid, XmlNode doc)
		{
			if (storage.ContainsKey(guid))
			{
				storage[guid] = doc;
			}
			else
			{
				storage.Add(guid, doc);
			}
		}

		/// <summary>
		/// The extension is stripped twice, so "ARM.vshost.exe" gives "ARM". Each recognized
		/// executable type gets its own "&lt;name&gt;.xml"; any other executable uses
		/// "Configuration.xml".
		/// </summary>
		private string GetDefaultConfigFileName()
		{
			string application = Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(Application.ExecutablePath));
			switch (ConfigurationFileType)
			{
				case ConfigFileType.Configurator:
				case ConfigFileType.ARM:
				case ConfigFileType.SWServer:
				case ConfigFileType.HWServer:
				case ConfigFileType.Mshs:
					return application + ".xml";
				default:
					return "Configuration.xml";
			}
		}

		/// <summary>
		/// Получить имя программной группы, которая соответствует текущей конфигурации.
		/// </summary>
		/// <returns>Имя группы.</returns>
		public static string GetProgramGroup()
		{
			// Together with GetDefaultConfigFileName, this forms the file name built by
			// GetDefaultFileName.
			switch (ConfigurationFileType)
			{
				case ConfigFileType.Configurator:
				case ConfigFileType.ARM:
				case ConfigFileType.SWServer:
				case ConfigFileType.HWServer:
					return "Telvanor-Spectrum";
				case ConfigFileType.Mshs:
					return "Telvanor-OMSH";
				default:
					return "DefaultProgram";
			}
		}

		/// <summary>
		/// Текущий тип конфигурации.
		/// </summary>
		public static ConfigFileType ConfigurationFileType
		{
			// The type is recomputed from the executable path on every read; it is not cached.
			get { return GetConfigurationFileType(); }
		}

		private static ConfigFileType GetConfigurationFileType()
		{
			// The path is lowercased and "configuration" is removed from it, so
			// "ARMConfiguration.exe" becomes "arm" and maps to ARM. An executable named just
			// "Configuration.exe" leaves an empty string and throws ApplicationException.
			string processName = Path.GetFileNameWithoutExtension(Application.ExecutablePath.ToLower());
			if (string.IsNullOrEmpty(processName))
				throw new ApplicationException();

			processName = processName.Replace("configuration", string.Empty);
			if (string.IsNullOrEmpty(processName))
				throw new ApplicationException();

			if (processName.Equals("configurator"))
				return ConfigFileType.Configurator;
			if (processName.Equals("arm"))
				return ConfigFileType.ARM;
			if (processName.Equals("hwserver"))
				return ConfigFileType.HWServer;
			if (processName.Equals("swserver"))
				return ConfigFileType.SWServer;
			if (processName.Equals("mshs"))
				return ConfigFileType.Mshs;

			return ConfigFileType.Default;
		}

		/// <summary>
		/// Получить имя файла конфигурации по умолчанию.
		/// </summary>
		/// <returns>Имя файла конфигурации по умолчанию.</returns>
		public override string GetDefaultFileName()
		{
			string pathFormat = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			// Example: an unrecognized executable gives "DefaultProgram" plus "Configuration.xml",
			// that is "DefaultProgramConfiguration.xml", in a fixed subfolder of the user's
			// application data folder.
			return Path.Combine(pathFormat, "MELREMEX", GetProgramGroup() + GetDefaultConfigFileName());
		}

		/// <summary>
		/// Инициализация параметров конфигурации значениями по умолчанию.
		/// </summary>
		protected override void SetDefaultParametrs()
		{
			SetParameter("ShowMDI", true);
			SetParameter("ShowButtons", true);
			SetParameter("TitlesDirectory", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "titles"));
			SetParameter("ModulesDirectory", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "modules"));
			SetParameter("InstallerRoot", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setup"));
			SetParameter("SaveStrategy", true);
			SetParameter("ReportUnhandledExceptions", true);
			try
			{
				// If the build lookup throws NullReferenceException, BuildNumber stays unset and
				// the remaining defaults are still applied.
				SetParameter("BuildNumber", AssemblyHelper.GetEntryAssemblyBuild());
			}
			catch (NullReferenceException)
			{
			}
			SetParameter("BroadcastPort", 2);
			SetParameter("BroadcastFrequency", 24);
			SetParameter("ReportToFile", true);
			SetParameter("ReportToDb", false);
			SetParameter("ReportFileName", false);
			SetParameter("ReportDir", @"report\\");
			SetParameter("ServerAddress", true);
			SetParameter("ServerPort", 1);
			SetParameter("ServerData", string.Empty);
			SetUserParameter("ShowWelcomeScreen", false);
			SetUserParameter("ShowHints", false);
			SetUserParameter("NotShowTips", false);
			SetUserParameter("ShowPlayInBackground", true);
			SetUserParameter("MainWindow", false);
			SetUserParameter("HorizontalMenu", false);
			SetUserParameter("LogOffTimeout", 60);
			SetUserParameter("ProcUserInactivity", true);
			SetUserParameter("ShowWarnings", false);
			SetUserParameter("ShowErrors", false);
			// ShowWelcomeScreen was already set above; SetUserParameter overwrites it, so the
			// default that takes effect is true.
			SetUserParameter("ShowWelcomeScreen", true);
			SetUserParameter("ShowLogin", true);

			bool result = false;
			var langDirectory = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "languages"));
			// The language file is looked up first by the full culture name (for example
			// "ru-RU.xml"), then by the two-letter language name ("ru.xml"), and finally as
			// "default.xml" if that file exists. If none is found, LastLanguage is not set.
			FileInfo[] langFiles = langDirectory.GetFiles(Thread.CurrentThread.CurrentCulture.Name + ".xml");
			if (langFiles.Length > 0)
			{
				SetUserParameter("LastLanguage", langFiles[0].FullName);
				result = true;
			}
			else
			{
				langFiles = langDirectory.GetFiles(CultureInfo.CurrentCulture.TwoLetterISOLanguageName + ".xml");
				if (langFiles.Length > 0)
				{
					SetUserParameter("LastLanguage", langFiles[0].FullName);
					result = true;
				}
			}

			if (!result)
			{
				string fileName = Path.Combine(langDirectory.FullName, "default.xml");
				if (File.Exists(fileName))
				{
					SetUserParameter("LastLanguage", fileName);
				}
			}
		}

		/// <summary>
		/// Событие, оповещающее подписчиков об изменении пользователя конфигурации.
		/// </summary>
		public event EventHandler ChangeUser;

		/// <summary>
		/// Текущий пользователь конфигурации.
		/// </summary>
		public IApplicationUser CurrentUser
		{
			get { return user; }
			set
			{
				// Setting the user it already holds does nothing, so the reload and the event
				// happen only on a real change.
				if (user.Equals(value)) return;
				user = value;
				// The cache is cleared so the previous user's module sections cannot be saved
				// under the new user's name; the reload then fills it from the new user's section.
				storage.Clear();

				Instance.LoadFromFile();
				// The locale name is the LastLanguage file name without its extension:
				// "…\languages\ru-RU.xml" gives "ru-RU".
				LocalizeStringFactory.Instance.SetCurrentLocale(Path.GetFileNameWithoutExtension(Instance.GetParameter("LastLanguage")));

				if (null != ChangeUser)
				{
					ChangeUser(this, new EventArgs());
				}
			}
		}
	}
}
