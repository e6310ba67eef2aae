/*
 * Process-wide singleton that maps each EventType to one handler delegate and to one configurator
 * control type. ReiseEvent calls the handler registered for a type and ignores types with none.
 * ReiseConfigurator builds a new control of the registered type, passes it with the given object
 * to the form set through RegisterConfiguratorForm, then shows that form.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Core.Controls
{
	public class LowEventManager
	{
		readonly Dictionary<EventType, CallFunction> dictionary = new Dictionary<EventType, CallFunction>();

		readonly Dictionary<EventType, Type> configuratorTypes = new Dictionary<EventType, Type>();

		private LowEventManager()
		{
		}

		private static readonly LowEventManager instanace = new LowEventManager();

		IConfiguratorForm configuratorForm;
		public static LowEventManager Instance
		{
			get
			{
				return instanace;
			}
		}

		public void ReiseEvent(EventType type, object[] parameters)
		{
			if (dictionary.ContainsKey(type))
			{
				dictionary[type](parameters);
			}
		}

		/// <summary>
		/// The first registration for a type wins; later ones are refused with false and do not
		/// replace it.
		/// </summary>
		public bool RegisterEvent(EventType type, CallFunction function)
		{
			if (!dictionary.ContainsKey(type))
				{
				dictionary.Add(type, function);
				return true;
			}
			return false;
		}

		public bool RegisterConfigurator(EventType type, Type controlType)
		{
			if (!configuratorTypes.ContainsKey(type))
				{
				configuratorTypes.Add(type, controlType);
				return true;
			}
			return false;
		}

		public bool RegisterConfiguratorForm(IConfiguratorForm value)
		{
			configuratorForm = value;
			return false;
		}

		public void ReiseConfigurator(EventType type, object instance)
		{
			// Does nothing until RegisterConfiguratorForm has supplied a form, so that call must
			// come first.
			if (configuratorForm == null)
				return;

			if (configuratorTypes.ContainsKey(type))
				{
				Type controlType = configuratorTypes[type];
				// The registered type needs a public parameterless constructor and must implement
				// IConfiguratorControl; otherwise GetConstructor returns null or the cast fails,
				// and an exception is thrown.
				IConfiguratorControl icon = (IConfiguratorControl)controlType.GetConstructor(
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.CreateInstance,
					null, new Type[] { }, null).Invoke(new object[] { });

				configuratorForm.InsertControl(icon, instance);

				configuratorForm.ShowForm();
			}
		}
	}
}
