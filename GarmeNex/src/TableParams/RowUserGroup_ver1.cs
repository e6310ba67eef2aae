/*
 * User-group row with five permission flags in items 0 to 4, then a relay list, single and double
 * action codes and a partition list in items 6 to 9. Setters write through to the row, and SetMap
 * refreshes every cached field from the parsed bytes.
 */
namespace GarmeNex.TableParams
{
	using Core.Programmers;

	public class RowUserGroup_ver1 : DataMapRow
	{

		public bool GuardOn
		{
			get
			{
				return guardOn;
			}

			set
			{
				guardOn = value;
				GetItem(0).SetValue(guardOn);
			}
		}
		public bool GuardOff
		{
			get
			{
				return guardOff;
			}
			set
			{
				guardOff = value;
				GetItem(1).SetValue(guardOff);
			}
		}
		public bool ResetAlarm
		{
			get
			{
				return resetAlarm;
			}
			set
			{
				resetAlarm = value;
				GetItem(2).SetValue(resetAlarm);
			}
		}
		public bool GuardReOn
		{
			get
			{
				return guardReOn;
			}
			set
			{
				guardReOn = value;
				GetItem(3).SetValue(guardReOn);
			}
		}
		public bool AccessZone
		{
			get
			{
				return accessZone;
			}
			set
			{
				accessZone = value;
				GetItem(4).SetValue(accessZone);
			}
		}
		public byte RelayList
		{
			get
			{
				return relayList;
			}
			set
			{
				relayList = value;
				GetItem(6).SetValue(relayList);
			}
		}
		public byte SimpleAction
		{
			get
			{
				return simpleAction;
			}
			set
			{
				simpleAction = value;
				// Action codes 0 to 3 are kept and anything larger becomes 255, so 2 stays 2 while
				// 5 is stored as 255. SetMap reads stored bytes back without this mapping.
				if (simpleAction > 3)
					simpleAction = 255;
				GetItem(7).SetValue(simpleAction);
			}
		}
		public byte DoubleAction
		{
			get
			{
				return doubleAction;
			}
			set
			{
				doubleAction = value;
				if (doubleAction > 3)
					doubleAction = 255;
				GetItem(8).SetValue(doubleAction);
			}
		}
		public byte PartitionList
		{
			get
			{
				return partitionList;
			}
			set
			{
				partitionList = value;
				GetItem(9).SetValue(partitionList);
			}
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="parent"></param>
		public RowUserGroup_ver1(DataMap parent) : base(parent)
		{
			// Item 5 has no property and is preset to 3 for every new row.
			GetItem(5).SetValue(3);
		}

		/// <summary>
		/// Загрузка строки
		/// </summary>
		/// <param name="arr"></param>
		public override void SetMap(byte[] arr)
		{
			// The cached fields are read after base.SetMap so they reflect the loaded bytes; item
			// 5 has no cached field.
			base.SetMap(arr);
			guardOn = (bool)GetItem(0);
			guardOff = (bool)GetItem(1);
			resetAlarm = (bool)GetItem(2);
			guardReOn = (bool)GetItem(3);
			accessZone = (bool)GetItem(4);
			relayList = (byte)GetItem(6);
			simpleAction = (byte)GetItem(7);
			doubleAction = (byte)GetItem(8);
			partitionList = (byte)GetItem(9);
		}


		private bool guardOn;
		private bool guardOff;
		private bool resetAlarm;
		private bool guardReOn;
		private bool accessZone;
		private byte relayList;
		private byte simpleAction;
		private byte doubleAction;
		private byte partitionList;
	}
}
