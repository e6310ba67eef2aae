/*
 * Partition row with four small values in items 0 to 3 and two flags in items 5 and 6. Each setter
 * writes through to its item, and SetMap reloads all six cached fields.
 */
namespace GarmeNex.TableParams
{
	using Core.Programmers;

	internal class RowPartition_ver1 : DataMapRow
	{
		public byte OffDelay
		{
			get
			{
				return offDelay;
			}
			set
			{
				byte res = value;
				// Values above 15 are ignored and the previous value stays, so setting 20 changes
				// nothing while 15 is written.
				if ((res < 0) || (res > 15))
					return;
				offDelay = res;
				GetItem(0).SetValue(offDelay);
			}
		}
		public byte OnDelay
		{
			get
			{
				return onDelay;
			}
			set
			{
				byte res = value;
				if ((res < 0) || (res > 15))
					return;
				onDelay = res;
				GetItem(1).SetValue(onDelay);
			}
		}
		public byte AutoReset
		{
			get
			{
				return autoReset;
			}
			set
			{
				byte res = value;
				if ((res < 0) || (res > 15))
					return;
				autoReset = res;
				GetItem(2).SetValue(autoReset);
			}
		}
		public byte AutoOn
		{
			get
			{
				return autoOn;
			}
			set
			{
				byte res = value;
				if ((res < 0) || (res > 15))
					return;
				autoOn = res;
				GetItem(3).SetValue(autoOn);
			}
		}
		public bool AutomaticCheck
		{
			get
			{
				return automaticCheck;
			}
			set
			{
				automaticCheck = value;
				GetItem(5).SetValue(automaticCheck);
			}
		}
		public bool DoubleTrailFire
		{
			get
			{
				return doubleTrailFire;
			}
			set
			{
				doubleTrailFire = value;
				GetItem(6).SetValue(doubleTrailFire);
			}
		}

		public RowPartition_ver1(DataMap parent) : base(parent) { }

		public override void SetMap(byte[] arr)
		{
			// base.SetMap runs first so the items hold the new bytes before the casts read them
			// back into the fields.
			base.SetMap(arr);
			offDelay = (byte)GetItem(0);
			onDelay = (byte)GetItem(1);
			autoReset = (byte)GetItem(2);
			autoOn = (byte)GetItem(3);
			automaticCheck = (bool)GetItem(5);
			doubleTrailFire = (bool)GetItem(6);
		}

		private byte offDelay;
		private byte onDelay;
		private byte autoReset;
		private byte autoOn;

		private bool automaticCheck;
		private bool doubleTrailFire;
	}
}
