using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Core.Commands
{
	/// <summary>
	/// Коллекция зарегистрированных команд: по типу информации, типу команды и режиму отображения.
	/// </summary>
	public class CommandCollectionProxy
	{
		private readonly List<CommandDescription> descriptions = new List<CommandDescription>();
		private readonly Dictionary<Guid, Type> commandTypes = new Dictionary<Guid, Type>();
		private readonly Dictionary<string, Type> infoTypes = new Dictionary<string, Type>();

		public CollectionHolder CommandDescriptions
		{
			// Returns a snapshot, so later Add or Clear calls do not change a holder already
			// handed out.
			get { return new CollectionHolder(descriptions.ToArray()); }
		}

		public void Add<T, I>(Guid guid, string name, CommandType type, int viewMode, int order, string enablerMethod, string checkerMethod, Keys shortcutKeys)
			where T : BaseCustomInfo
			where I : BaseCommand
		{
			// Commands registered through the generic overload always run ClientSide.
			Add(guid, typeof(T), typeof(I), name, type, viewMode, order, enablerMethod, checkerMethod, shortcutKeys, RunType.ClientSide);
		}

		public void Add(Guid guid, Type infoType, Type commandType, string name, CommandType type, int viewMode, int order, string enablerMethod, string checkerMethod, Keys shortcutKeys, RunType runType)
		{
			// Registering the same Guid again replaces its command type but appends a second
			// description; Find returns the first one added.
			commandTypes[guid] = commandType;
			// Info types are keyed by assembly-qualified name so GetCommandsList can turn a
			// description's InfoType string back into a Type.
			infoTypes[infoType.AssemblyQualifiedName] = infoType;
			descriptions.Add(new CommandDescription
			{
				Id = guid,
				InfoType = infoType.AssemblyQualifiedName,
				CommandType = commandType.AssemblyQualifiedName,
				Name = name,
				Type = type,
				ViewMode = viewMode,
				Order = order,
				EnablerMethod = enablerMethod,
				CheckerMethod = checkerMethod,
				ShortcutKeys = shortcutKeys,
				RunType = runType
			});
		}

		public void Clear()
		{
			descriptions.Clear();
			commandTypes.Clear();
			infoTypes.Clear();
		}

		public string GetCommandName(Guid guid)
		{
			CommandDescription description = Find(guid);
			return description == null ? null : description.Name;
		}

		public Type GetCommandType(Guid guid)
		{
			Type type;
			return commandTypes.TryGetValue(guid, out type) ? type : null;
		}

		public Keys GetCommandShortcutKeys(Guid guid)
		{
			CommandDescription description = Find(guid);
			return description == null ? Keys.None : description.ShortcutKeys;
		}

		public bool GetCommandEnabled(Guid guid, BaseCustomInfo info, int view)
		{
			CommandDescription description = Find(guid);
			// An unregistered command counts as enabled, while GetCommandCheckState treats it as
			// unchecked.
			return description == null || Ask(info, description.EnablerMethod, true);
		}

		public bool GetCommandCheckState(Guid guid, BaseCustomInfo info, int view)
		{
			CommandDescription description = Find(guid);
			return description != null && Ask(info, description.CheckerMethod, false);
		}

		/// <summary>
		/// Команды заданного типа для информации (и её базовых типов) в режиме отображения, по порядку.
		/// </summary>
		public List<Guid> GetCommandsList(Type infoType, CommandType commandType, int viewMode)
		{
			// IsAssignableFrom lets commands registered for a base info type apply to derived
			// types; Distinct drops Ids registered twice and keeps the first in Order.
			return descriptions
				.Where(d => d.Type == commandType && d.ViewMode == viewMode && infoTypes[d.InfoType].IsAssignableFrom(infoType))
				.OrderBy(d => d.Order)
				.Select(d => d.Id)
				.Distinct()
				.ToList();
		}

		private CommandDescription Find(Guid guid)
		{
			return descriptions.FirstOrDefault(d => d.Id == guid);
		}

		/// <summary>
		/// Значение логического свойства или метода информации с именем member; без имени - значение по умолчанию.
		/// </summary>
		private static bool Ask(BaseCustomInfo info, string member, bool byDefault)
		{
			// A property is tried before a parameterless method; the member must return bool or
			// the cast throws, and a missing member gives byDefault.
			if (string.IsNullOrEmpty(member) || info == null)
				return byDefault;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			PropertyInfo property = info.GetType().GetProperty(member, flags);
			if (property != null)
				return (bool)property.GetValue(info, null);
			MethodInfo method = info.GetType().GetMethod(member, flags, null, Type.EmptyTypes, null);
			return method != null ? (bool)method.Invoke(info, null) : byDefault;
		}
	}
}
