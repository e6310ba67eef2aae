/*
 * System-level device description. It binds the system to a local adapter and supplies the state
 * vector type, device state reader and reader runner used to monitor it. A new project gets one
 * segment that holds two communicator nodes. The adapter name is read from segment 1 and written
 * to both that segment and this object. In the property grid it is edited through a modal form and
 * shown through a converter that maps adapter keys to captions. A TelveniaSystemCounter created in
 * the constructor supplies element limits and numbering.
 */
namespace GarmeNex.system
{
	using System;
	using System.Windows.Forms.Design;
	using System.Xml.Serialization;
	using Core;
	using Core.Attributes;
	using Core.Common;
	using Engine;
	using Core.ConfigCreation;
	using Core.tree;
	using Localization;
	using System.ComponentModel;
	using Localization.Attributes;

	[Serializable]
	[XmlRoot(Namespace = "GarmeNex.system")]
	public class CustomInfo : Core.DeviceTypes.System, IContainModelCounter
	{
		/// <summary>
		/// Редактор интерфейсного адреса
		/// </summary>
		class InterfaceAddresEditor : System.Drawing.Design.UITypeEditor
		{
			/// <summary>
			/// Shows the local address form preloaded with the current adapter name. The chosen
			/// name replaces value only when the dialog returns OK and the name differs, and the
			/// result still passes through the base editor.
			/// </summary>
			public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
			{
				IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				var info = context.Instance as CustomInfo;
				if ((edSvc != null) && (info != null))
				{
					using (var outerLevelForm = new Engine.Controls.SystemAddresFormLocal(info.AdapterName))
					{
						if (edSvc.ShowDialog(outerLevelForm) == System.Windows.Forms.DialogResult.OK)
						{
							if (value == null || ((string)value != outerLevelForm.AdapterName))
							{
								value = outerLevelForm.AdapterName;

							}
						}
					}
				}
				return base.EditValue(context, provider, value);
			}

			public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
			{
				if (context != null)
				{
					return System.Drawing.Design.UITypeEditorEditStyle.Modal;
				}
				return base.GetEditStyle(context);
			}
		}
		/// <summary>
		/// Конвертор из адаптера в строку и обратно
		/// </summary>
		internal class AdapterNameConverterString : CustomTypeToStringConverter<string>
		{
			public override void FillModes()
			{
			}

			/// <summary>
			/// Rebuilds the caption table on every call: the empty key maps to a localized caption,
			/// and each local device key maps to itself.
			/// </summary>
			public override void FillModes(BaseCustomInfo info)
			{
				modes.Clear();
				modes.Add(String.Empty, LocString.KeyToString("@+segment_CustomInfoID627"));
				foreach (var item in ApplicationManager.Instance.GetDeviceList("local", Guid.Empty))
				{
					modes.Add(item.Key, item.Key);
				}
			}
			/// <summary>
			/// Конвертация
			/// </summary>
			/// <param name="context"></param>
			/// <param name="culture"></param>
			/// <param name="value"></param>
			/// <param name="destinationType"></param>
			/// <returns></returns>
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				// Only a string-to-string conversion looks up captions, and a value with no
				// matching key is shown unchanged. Any other request returns the empty-key
				// caption. Without a context the table keeps its previous contents, because the
				// parameterless FillModes does nothing.
				if ((value is string) && destinationType == typeof(string))
				{
					if (context != null)
						FillModes(context.Instance as BaseCustomInfo);
					foreach (var item in modes)
					{
						if (item.Key.Equals(value))
						{
							return item.Value;
						}
					}
					return value;
				}
				return LocString.KeyToString("@+segment_CustomInfoID627");
			}
		}




		protected IModelCounter counter;

		private CustomInfo() : base()
		{
			adapterType = Core.KnownAdapters.Lon;
			addresType = KnownAddresTypes.System;

			counter = new TelveniaSystemCounter(GetType());
		}


		/// <summary>
		/// Коммуникационное имя устройства
		/// </summary>
		[DynamicPropertyByViewmode("ViewMode", "1")]
		[CategoryLoc("@+BaseRelayID87")]
		[DisplayNameLoc("@+BaseCustomInfoID1040")]
		[PropertyOrder(130)]
		[global::System.ComponentModel.Browsable(true)]
		[TypeConverter(typeof(AdapterNameConverterString))]
		[DynamicPropertyFilter("LocalMode", "1")]
		public override string AdapterName
		{
			// Reads through to segment number 1 of this system, so the grid shows the segment's
			// adapter. The local field is used only when that segment is not found.
			get
			{
				var dc = ApplicationManager.Instance.GetDataController();
				var seg = dc.GetSegment(this, Number, 1) as CustomTreeNode;
				return seg == null ? adapterName : seg.Info.AdapterName;
			}
			set
			{
				// Outside NormalWork mode the assignment is dropped and DropProgrammed is not
				// reached.
				if (ConfigModeSingle.GetMode() != Mode.NormalWork)
					return;
				var dc = ApplicationManager.Instance.GetDataController();
				var seg = dc.GetSegment(this, Number, 1) as CustomTreeNode;
				var info = seg.Info as global::GarmeNex.segment.CustomInfo;
				var adapters = ApplicationManager.Instance.GetDeviceList("local", Guid.Empty);
				// A name found in the local device list sets name and type on both the system and
				// its segment; an unknown name clears them on both. DropProgrammed runs in either
				// case.
				if (adapters.ContainsKey(value))
				{
					adapterName = value;
					adapterType = adapters[value];
					if (info != null)
					{
						info.AdapterName = adapterName;
						info.AdapterType = adapters[value];
					}
				}
				else
				{
					adapterName = string.Empty;
					adapterType = string.Empty;
					if (info != null)
					{
						info.AdapterName = string.Empty;
						info.AdapterType = string.Empty;
					}
				}
				this.DropProgrammed();
			}
		}

		[Browsable(false)]
		public override int Number
		{
			get
			{
				return base.Number;
			}
			set
			{
				base.Number = value;
			}
		}

		public override Type GetDefaultStateVectorType()
		{
			return typeof(Managment.TelveniaStateVector);
		}

		public override Core.BaseDeviceStateReader GetDeviceStateReader(Core.IBaseHWEventManager manager, Core.IAdapter adapter, Guid segmentGuid)
		{
			// Creates the reader that TelveniaEventListenerStartup.InternalRun starts and stores.
			return new global::GarmeNex.StateReaders.TelveniaDeviceStateReader(manager, adapter, segmentGuid);
		}

		public override IReaderRuner GetReaderRuner()
		{
			return new StateReaders.TelveniaEventListenerStartup();
		}

		public override void CreateNewProject()
		{
			var dc = ApplicationManager.Instance.GetDataController();
			// The segment is added first because both communicator nodes, numbered 1 and 2, are
			// added under its guid.
			var segInfo = DevFactory.Instance.GetCustomInfoByType(typeof(global::GarmeNex.segment.CustomInfo)) as global::GarmeNex.segment.CustomInfo;
			segInfo.Number = 1;
			var prt = dc.AddNode(this, Owner.Guid, String.Empty, segInfo);
			var commInfo = DevFactory.Instance.GetCustomInfoByType(typeof(Info)) as Info;
			commInfo.Number = 1;
			dc.AddNode(this, prt.Guid, String.Empty, commInfo);
			var strelCommInfo = DevFactory.Instance.GetCustomInfoByType(typeof(Plugins.Monitoring.Strelets_monitoring.Info));
			strelCommInfo.Number = 2;
			dc.AddNode(this, prt.Guid, String.Empty, strelCommInfo);
		}

		protected override bool GetSegmentsSystemType()
		{
			return false;
		}

		public IModelCounter GetCounter()
		{
			return counter;
		}
	}
}
