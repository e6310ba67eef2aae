/*
 * Holds the settings of one trail of a device as a serializable tree object edited in a property
 * grid, and keeps the device's partition nodes in step with it. Nearly every setter calls
 * DropProgrammed. The partition setter also re-points the old and new partition nodes, refreshes
 * the selection and can offer to delete a partition left empty. AllowPartitions backs the
 * allow/deny configurator opened through editor, and any add, remove or clear on it drops the
 * programmed state and reselects the object. The trail type drives the local partition rule, the
 * control type and address commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.Drawing.Design;
using System.Xml.Serialization;

using Core;
using Core.tree;
using Localization;
using Engine;
using Engine.Utils.TextGenerators;
using Core.Controls;
using Core.Programmers;
using Core.ConfigCreation;
using Localization.Attributes;
using Core.Converters;
using Core.Attributes;
using Core.Managment;
using Core.Common;
using Core.DeviceTypes;
using GarmeNex.Managment;

namespace GarmeNex.Trail
{
	[Serializable]
	[XmlRoot(Namespace = "GarmeNex.Trail")]
	public class Info : DeviceCustomInfo, IInput, IAllowDenyInfo, IGarbage, IStateVectorAddress
	{

		/// <summary>Название типа в дереве</summary>
		public static string TypeDescription()
		{
			return Localization.LocString.KeyToString("@+Trail_InfoID142");
		}
		#region данные

		/// <summary>
		/// Trail type code. The TrailType setter ties localPartition to it, and GetControlType and
		/// AddressCommandEnabler branch on it.
		/// </summary>
		protected byte trailType;
		protected bool stateRequest;
		protected bool controlMode;
		protected byte topTemperatureLevel;
		protected byte bottomTemperatureLevel;
		protected bool inputDoor;
		protected byte action;
		/// <summary>
		/// Guids of partition nodes linked to this trail. The constructor and RestoreData hook it,
		/// so every add, remove or clear runs AllowPartitionsChanged.
		/// </summary>
		public NotifyList<IndicatedItem> AllowPartitions = new NotifyList<IndicatedItem>();

		#endregion данные

		#region описания

		private string description0 = LocString.KeyToString("@+Trail_InfoID39");
		private string description1 = LocString.KeyToString("@+Trail_InfoID28");
		private string description2 = LocString.KeyToString("@+Trail_InfoID42");
		private string description3 = LocString.KeyToString("@+Trail_InfoID41");
		private string description4 = LocString.KeyToString("@+Trail_InfoID40");
		/// <summary>
		/// These are constants so that TrailType's attribute can use them, since attribute
		/// arguments must be compile-time constants.
		/// </summary>
		private const string description5 = "@+onespace";
		private const string description6 = "@+onespace";
		private const string description7 = "@+onespace";
		private const string description8 = "@+onespace";
		private string description9 = LocString.KeyToString("@+Trail_InfoID11");

		#endregion описания

		#region конструкторы
		protected Info()
		{
			// Fixed type and subtype codes of this object; a new trail starts in local partition
			// 1.
			type = 22;
			subType = 2;
			localPartition = 1;
			AllowPartitions.OnAdd = AllowPartitionsChanged;
			AllowPartitions.OnClear = AllowPartitionsChanged;
			AllowPartitions.OnRemove = AllowPartitionsChanged;
            // Gives the object its management helper, which reports the state vector type.
            managment = new TrailManagment(this);
		}

        /// <summary>
        /// Восстановление данных
        /// </summary>
		public override void RestoreData()
		{
			// The base restore runs first, then the same three list hooks as in the constructor
			// are attached again.
			base.RestoreData();
			AllowPartitions.OnAdd = AllowPartitionsChanged;
			AllowPartitions.OnClear = AllowPartitionsChanged;
			AllowPartitions.OnRemove = AllowPartitionsChanged;
		}
		private void AllowPartitionsChanged(object sender, NotifyListEventArgs<IndicatedItem> e)
		{
			// Any change of the linked partitions makes the programmed configuration stale and
			// redraws the selection.
			this.DropProgrammed();
			ApplicationManager.Instance.GetDataController().Reselect(this);
		}
		#endregion

		#region свойства

		/// <summary>
		/// Номер
		/// </summary>
        [CategoryLoc("@+BaseRelayID87")]
		[ReadOnly(true)]
		[DisplayNameLoc("@+BaseRelayID677")]
		[PropertyOrder(120)]
		public override int Number
		{
			get
			{
				return number;
			}
			set
			{
				number = value;
			}
		}
        /// <summary>
		/// Тип шлейфа
		/// </summary>
		[CategoryLoc("@+Trail_InfoID117")]
		[PropertyOrder(200)]
        [DisplayNameLoc("@+BaseRelayID1119")]
		[TypeConverter(typeof(SwitchTypeConverter))]
		[DynamicPropertyDescriptionLoc(new string[]
		{
            "0",
            "1",
            "2",
            "3",
            "4",
			"5", "6", "7", "8",  "9", "10"
		},
		new string[]{
            "@+Trail_InfoID39",	//0
			"@+Trail_InfoID28",	//1
			"@+Trail_InfoID42",	//2
			"@+Trail_InfoID41",	//3
			"@+Trail_InfoID40",	//4
			description5,	//5
			description6,	//6
			description7,	//7
			description8,	 //8
			"@+Trail_InfoID11",	//9
            "@+Контроль наряда описание", //10
		})]
		public byte TrailType
		{
			get
			{
				return trailType;
			}
			set
			{
				// Types 15 and 9 force localPartition to 0, and any other type lifts a 0 back to 1
				// but keeps a nonzero value. For example, setting 9 then 2 gives 0 then 1, while
				// setting 2 with partition 4 keeps 4. The trail is marked not programmed in every
				// case.
				trailType = value;
				if (trailType == 15)//цепь 24В не обрабатывается
				{
					localPartition = 0;
				}
				else if (trailType == 9)//цепь контроля
				{
					localPartition = 0;
				}
				else if (localPartition == 0)
				{
					localPartition = 1;
				}
				this.DropProgrammed();
			}
		}

		[Browsable(true)]
		[DynamicPropertyFilter("TrailType", "0,1,2,3,4,5,6,7,10")]
		[PropertyOrder(210)]
		[ReadOnly(false)]
        [CategoryLoc("@+Trail_InfoID117")]
		[DisplayNameLoc("@+Trail_InfoID689")]
		[TypeConverter(typeof(SwitchPartitionNumberConverter))]
		public override int LocalPartition
		{
			get
			{
				return localPartition;
			}
			set
			{
                // oldPart is the partition before the change; the code below uses it to find the
                // node the trail leaves.
                int oldPart = localPartition;
                int newPart = PartitionNumber;
				localPartition = value;
				// Without an owner placed in the tree only the field changes; nothing is dropped
				// or refreshed.
				if ((this.Owner != null) && (this.Owner.Parent != null) )
				{
					this.DropProgrammed();
					if (ConfigModeSingle.GetMode() == Mode.Config)
					{
						List<Guid> problems = new List<Guid>();
						DataController dataController  = ApplicationManager.Instance.GetDataController();
                        // Selection updates are held while nodes are invalidated or deleted, and
                        // released when the using block ends.
                        using(DataController.SelectionStopHolder stopHolder = dataController.GetStopSelectionsHolder(this))
                        {


						// Old and new partitions are sibling partition nodes under the device,
						// matched by their Number; FirstOrDefault yields null when none matches.
						var partitionNodesOld =
							from part in Owner.ParentNode.Nodes.OfType<Bshes8PartitionTreeNode>() where part.Info.Number == oldPart select part;
						Bshes8PartitionTreeNode partitionOld = partitionNodesOld.FirstOrDefault();

						var partitionNodesNew =
							 from part in Owner.ParentNode.Nodes.OfType<Bshes8PartitionTreeNode>() where part.Info.Number == localPartition select part;
                        Bshes8PartitionTreeNode partitionNew = partitionNodesNew.FirstOrDefault();

                        // Each local partition node is mapped to the segment's partition node
                        // carrying its LonPartition number; a missing local node gives null.
                        PositionatingTreeNode partitionOldLonNode = partitionOld != null ? dataController.GetPartitionByPartitionNumber(Owner.SegmentGuid, partitionOld.PartitionInfo.LonPartition) : null;
                        PositionatingTreeNode partitionNewLonNode = partitionNew != null ? dataController.GetPartitionByPartitionNumber(Owner.SegmentGuid, partitionNew.PartitionInfo.LonPartition) : null;

						// Gathers every node whose contents changed, so only those are invalidated
						// before the trail is reselected.
						if (partitionNewLonNode != null) problems.Add(partitionNewLonNode.Guid);
						if (partitionOldLonNode != null) problems.Add(partitionOldLonNode.Guid);

						if (partitionNew != null) problems.Add(partitionNew.Guid);
						if (partitionOld != null) problems.Add(partitionOld.Guid);

						if (problems.Count > 0 && ConfigModeSingle.GetMode() == Mode.Config)
						{
							dataController.InvalidateNode(this, problems);
							dataController.ReSelectNode(this, this.Owner.Guid, viewMode);
						}

						// This check runs after localPartition already holds the new value. If the
						// old partition has no related elements below it, the user is asked
						// whether to delete its segment partition node, and Yes deletes it.
						if (partitionOldLonNode != null && partitionOld != null && partitionOld.Info.GetRelatedElementsDown().Count() == 0)
						{
							string address = string.Format("{0} {1}", partitionOld.ParentNode.CustomAddres, partitionOld.ParentNode.CustomKey);
							string mes = string.Format(LocString.KeyToString("@+удаление пустого раздел"), partitionOld.PartitionInfo.Number, address, partitionOldLonNode.Info.Number);
							DialogResult result = Core.MessageBox.Show(
								mes,
								LocString.KeyToString("@+Удаление раздела"),
								MessageBoxButtons.YesNo,
								MessageBoxIcon.Question);
							if (result == DialogResult.Yes)
							{
								dataController.DeleteNode(this, partitionOldLonNode.Guid);
							}
						}
                        }
						// After the holder is released, the parent device's lists are cleaned when
						// its info implements IAllowDenyInfo; that info is then used as IGarbage.
						IAllowDenyInfo info = this.Owner.ParentNode.Info as IAllowDenyInfo;
						if(info != null) ((IGarbage)info).Clean();
					}
				}
			}
		}

        public override int PartitionNumber
        {
            get
            {
                // In config mode with a parent device, the getter first copies the LonPartition of
                // the sibling partition matching localPartition into the base value. With no
                // match, or outside config mode, the stored value is returned as is.
                if (ConfigModeSingle.GetMode() == Mode.Config && Owner != null && Owner.ParentNode != null)
                {
                    var partitionNodesNew =
                         from part in Owner.ParentNode.Nodes.OfType<Bshes8PartitionTreeNode>() where part.Info.Number == localPartition select part;
                    Bshes8PartitionTreeNode partitionNew = partitionNodesNew.FirstOrDefault();

                    if(partitionNew != null)
                        base.PartitionNumber = partitionNew.PartitionInfo.LonPartition;
                }   
                return base.PartitionNumber;
            }
            set
            {
                base.PartitionNumber = value;
            }
        }

		[ReadOnly(false)]
		[DynamicPropertyFilter("TrailType", "9")]
		[PropertyOrder(210)]
		[TypeConverter(typeof(ActionTypeConverter))]
		[CategoryLoc("@+Trail_InfoID117")]
		[DisplayNameLoc("@+Trail_InfoID394")]
		public byte Action
		{
			get
			{
				return action;
			}
			set
			{
				action = value;
				// Unlike the type-specific setters below, this one drops the programmed state only
				// when the trail is placed in the tree.
				if ((this.Owner != null) && (this.Owner.Parent != null))
				{
					this.DropProgrammed();
				}
			}
		}

		/// <summary>
		/// Зональ
		/// </summary>
		[DynamicPropertyFilter("TrailType", "2")]
		[PropertyOrder(300)]
		[CategoryLoc("@+Trail_InfoID137")]
        [DisplayNameLoc("@+Trail_InfoID848")]
		[TypeConverter(typeof(BooleanNoYesTypeConverter))]
		public bool StateRequest
		{
			get
			{
				return stateRequest;
			}
			set
			{
				// StateRequest, both temperature levels, ControlMode and InputDoor all store the
				// value and drop the programmed state, with no tree check.
				stateRequest = value;
				this.DropProgrammed();
			}
		}

		/// <summary>
		/// Верхний порог
		/// </summary>
		[DisplayNameLoc("@+Trail_InfoID305")]
		[PropertyOrder(320)]
		[DynamicPropertyFilter("TrailType", "5")]
		[CategoryLoc("@+Trail_InfoID137")]
		[TypeConverter(typeof(SwitchTemperatureLimitConverter))]
		public byte TopTemperatureLevel
		{
			get
			{
				return topTemperatureLevel;
			}
			set
			{
				topTemperatureLevel = value;
				this.DropProgrammed();
			}
		}

		/// <summary>
		/// Нижний порог
		/// </summary>
		[DisplayNameLoc("@+Trail_InfoID673")]
		[TypeConverter(typeof(SwitchTemperatureLimitConverter))]
		[DynamicPropertyFilter("TrailType", "5")]
		[CategoryLoc("@+Trail_InfoID137")]
		[PropertyOrder(330)]
		public byte BottomTemperatureLevel
		{
			get
			{
				return bottomTemperatureLevel;
			}
			set
			{
				bottomTemperatureLevel = value;
				this.DropProgrammed();
			}
		}

		/// <summary>
		/// Режим контроля
		/// </summary>
		[DisplayNameLoc("@+Trail_InfoID980")]
		[PropertyOrder(340)]
		[DynamicPropertyFilter("TrailType", "4,5")]
		[TypeConverter(typeof(ControlModeTypeConverter))]
		[CategoryLoc("@+Trail_InfoID137")]
		public bool ControlMode
		{
			get
			{
				return controlMode;
			}
			set
			{
				controlMode = value;
				this.DropProgrammed();
			}
		}

		/// <summary>
		/// Контроль люка
		/// </summary>
		[DisplayNameLoc("@+Trail_InfoID338")]
		[TypeConverter(typeof(BooleanYesNoTypeConverter))]
		[DynamicPropertyFilter("TrailType", "0")]
		[CategoryLoc("@+Trail_InfoID137")]
		[PropertyOrder(340)]
		public bool InputDoor
		{
			get
			{
				return inputDoor;
			}
			set
			{
				inputDoor = value;
				this.DropProgrammed();
			}
		}

		/// <summary>
		/// Разделы
		/// </summary>
		[Editor(typeof(editor), typeof(UITypeEditor))]
		[PropertyOrder(340)]
		[DynamicPropertyFilter("TrailType", "9")]
		[CategoryLoc("@+Trail_InfoID142")]
		[DisplayNameLoc("@+UserGroup_InfoID924")]
		[DescriptionLoc("@+IntegralUserGroupID1161")]
		public string Razdels
		{
			get
			{
				// The text is rebuilt from AllowPartitions on every read and the setter ignores
				// values; editing goes through editor.
				return SetRazdelsText();
			}
			set
			{
			}
		}

		private string SetRazdelsText()
		{
			// Each linked guid is resolved to a node and guids with no node are skipped; with no
			// data controller the text is built from an empty list.
			DataController data = ApplicationManager.Instance.GetDataController();

			List<CustomTreeNode> list = new List<CustomTreeNode>();
			if (data != null)
			{
				foreach (IndicatedItem item in AllowPartitions)
				{
					CustomTreeNode node = data.GetNode(this, item.Guid);
					if (node != null)
					{
						list.Add(node);
					}
				}
			}
			return TextEditor.SetAllowDenyLinksText(list);
		}

		[Browsable(false), XmlIgnore]
		public bool AddressCommandEnabler
		{
			get
			{
				// Address commands need a parent device and are off for trail types 9 and 10.
				if (this.Owner == null || this.Owner.ParentNode == null)
					return false;

				if (trailType == 9 || trailType == 10) //Цепь контроля | 10- контроль наряда
					return false;

				return true;

			}
		}

		#endregion свойства
		#region Добавленные методы
		public void AllowClear()
		{
			// Clearing fires the OnClear hook, so the trail is dropped and reselected.
			AllowPartitions.Clear();
		}
		public void DenyClear() { }
		public bool IsDenyShow() { return false; }
		public NotifyList<IndicatedItem> GetAllowList()
		{
			return AllowPartitions;
		}
		public NotifyList<IndicatedItem> GetDenyList()
		{
			// The deny side is not used here: each call returns a new empty list, and SetDenyList
			// and DenyClear do nothing.
			return new NotifyList<IndicatedItem>();
		}
		public List<CustomTreeNode> GetAllList()
		{
			// Candidates for the allow list are all partition nodes under the parent device, so
			// Owner.ParentNode must be set.
			List<CustomTreeNode> nodes = new List<CustomTreeNode>();
			foreach (CustomTreeNode node in this.Owner.ParentNode.Nodes)
			{
				if (node is Bshes8PartitionTreeNode) nodes.Add(node);
			}
			return nodes;
		}
		public void SetAllowList(NotifyList<IndicatedItem> allowList)
		{
			// Replaces the contents: Clear fires OnClear, then the given items are added.
			AllowPartitions.Clear();
			AllowPartitions.AddRange(allowList);
		}
		public void SetDenyList(NotifyList<IndicatedItem> denyList) { }

		public IEnumerable<Guid> GetBlockedItems()
		{
			return new List<Guid>();
		}

		public bool ShowDeviceInConfigurator()
		{
			return false;
		}

		public string GetCaption()
		{
			return string.Format("{0}: {1} - {2}",
				TextDecorator.Run(this.Owner),
				LocString.KeyToString("@+UserGroup_InfoID924"),
				LocString.KeyToString("@+IntegralUserGroupID1161"));
		}

		public string GetAllowText()
		{
			return LocString.KeyToString("@+ExtinguishersConfigurationControl2.DesignerID25");
		}

		public string GetDenyText()
		{
			return "";
		}

		public string GetAllListText()
		{
			return LocString.KeyToString("@+AttensionGroupConfigurationForm.DesignerID28");
		}

		public bool Enabled()
		{
			return true;
		}

		public bool IsAutoAddAllowListEnabled()
		{
			return false;
		}

		public void Clean()
		{
			DataController controller = ApplicationManager.Instance.GetDataController();
			// Items whose node no longer exists are gathered first and removed in a second pass,
			// so the list is not changed during its own enumeration; each Remove fires OnRemove.
			List<IndicatedItem> itemsForDel = new List<IndicatedItem>();
			foreach (IndicatedItem item in AllowPartitions)
			{
				if (controller.GetNode(this, item.Guid) == null)
				{
					itemsForDel.Add(item);
				}
			}
			foreach (IndicatedItem item in itemsForDel)
			{
				AllowPartitions.Remove(item);
			}

		}

		public ControlType GetControlType()
		{
			// Types 0 and 1 give Drimm, 2 and 3 give MK, 4 gives AK and 9 gives CoAKD; any other
			// value, such as 5, 10 or 15, falls to AD.
			switch (TrailType)
			{
				case 0:
				case 1:
					return ControlType.Drimm;
				case 2:
				case 3:
					return ControlType.MK;
				case 4:
					return ControlType.AK;
				case 9:
					return ControlType.CoAKD;
				default:
					return ControlType.AD;
			}
		}

		public bool HaveSpecificAddress()
		{
			return true;
		}

        public IAddres GetStateVectorAddress()
		{
			// The state vector is read at the parent device's address, so the parent must be a
			// DeviceTreeNode.
			return (this.Owner.ParentNode as DeviceTreeNode).GetDeviceInfo().Addres;
		}

        /// <summary>
        /// Offset 3 and ID 0 are the same for every trail.
        /// </summary>
        public int GetStateVectorOffset()
		{
			return 3;
		}

        public int GetStateVectorID()
		{
			return 0;
		}

		public DataMapType GetDataMapType()
		{
			return DataMapType.Bshes9;
		}
		/// <summary>
		/// Проверка одинаковости конфигурации информации
		/// </summary>
		public override bool IsTheSame(BaseCustomInfo info)
		{
            // Two infos match when both are Info with the same number; other settings are not
            // compared.
            return info is Info && this.number == ((Info)info).number;
		}
		/// <summary>
		/// Копирование конфигурации объекта
		/// </summary>
		public override void Copy(BaseCustomInfo info)
		{
            // Only the table ID is taken from the source.
            this.tableID = info.TableID;
		}

        public override bool InLogiс()
        {
            // Counts as in logic when the partition number is above zero; reading PartitionNumber
            // may first refresh it from the partition nodes.
            return PartitionNumber > 0;
        }
		#endregion
	}

	#region TypeConvertor
	/// <summary>
	/// Offers eight trail types, 0 to 4, 9, 10 and 15, each with a localized name.
	/// </summary>
	class SwitchTypeConverter : BaseByteToStringConverter
	{
		public override void FillModes()
		{
			modes.Add(0, LocString.KeyToString("@+BI-32_InfoID800"));
			modes.Add(1, LocString.KeyToString("@+RIGID1145"));
			modes.Add(2, LocString.KeyToString("@+Пожарный дымовой(НР)"));
			modes.Add(3, LocString.KeyToString("@+Пожарный дымовой(НЗ)"));
			modes.Add(4, LocString.KeyToString("@+BI-32_InfoID1118"));
			modes.Add(9, LocString.KeyToString("@+MBuilderID1153"));
            modes.Add(10, LocString.KeyToString("@+Цепь контроля наряда"));
			modes.Add(15, LocString.KeyToString("@+Не обрабатывается"));
		}
	}
	/// <summary>
	/// Sixteen threshold choices, 0 to 15, shared by both temperature levels.
	/// </summary>
	class SwitchTemperatureLimitConverter : BaseByteToStringConverter
	{
		public override void FillModes()
		{
			modes.Add(0, LocString.KeyToString("@+Trail_InfoID95"));
			modes.Add(1, LocString.KeyToString("@+Trail_InfoID94"));
			modes.Add(2, LocString.KeyToString("@+Trail_InfoID211"));
			modes.Add(3, LocString.KeyToString("@+Trail_InfoID208"));
			modes.Add(4, LocString.KeyToString("@+Trail_InfoID203"));
			modes.Add(5, LocString.KeyToString("@+Trail_InfoID197"));
			modes.Add(6, LocString.KeyToString("@+Trail_InfoID189"));
			modes.Add(7, LocString.KeyToString("@+Trail_InfoID173"));
			modes.Add(8, LocString.KeyToString("@+Trail_InfoID157"));
			modes.Add(9, LocString.KeyToString("@+Trail_InfoID127"));
			modes.Add(10, LocString.KeyToString("@+Trail_InfoID92"));
			modes.Add(11, LocString.KeyToString("@+Trail_InfoID81"));
			modes.Add(12, LocString.KeyToString("@+Trail_InfoID93"));
			modes.Add(13, LocString.KeyToString("@+Trail_InfoID128"));
			modes.Add(14, LocString.KeyToString("@+Trail_InfoID158"));
			modes.Add(15, LocString.KeyToString("@+Trail_InfoID174"));
		}
	}
	/// <summary>
	/// Local partition choices 1 to 6, each shown as its own digit.
	/// </summary>
	class SwitchPartitionNumberConverter : BaseIntToStringConverter
	{
		public override void FillModes()
		{
			modes.Add(1, "1");
			modes.Add(2, "2");
			modes.Add(3, "3");
			modes.Add(4, "4");
			modes.Add(5, "5");
			modes.Add(6, "6");
		}
	}


	/// <summary>
	/// Shows ControlMode false and true as two localized texts.
	/// </summary>
	class ControlModeTypeConverter : BooleanConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{
			if (!(bool)value)
			{
				return LocString.KeyToString("@+Trail_InfoID1017");
			}
			else
			{
				return LocString.KeyToString("@+SwitchAlarmSubTypeConverterID570");
			}
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Only the exact text for true parses back to true; any other string, null included,
			// gives false.
			return ((string)value == LocString.KeyToString("@+SwitchAlarmSubTypeConverterID570"));
		}
	}

	/// <summary>
	/// Two action choices, 0 and 1.
	/// </summary>
	class ActionTypeConverter : BaseByteToStringConverter
	{
		public override void FillModes()
		{
			modes.Add(0, LocString.KeyToString("@+Trail_InfoID311"));
			modes.Add(1, LocString.KeyToString("@+IntegralUserGroupID1019"));
		}
	}
	#endregion
}
