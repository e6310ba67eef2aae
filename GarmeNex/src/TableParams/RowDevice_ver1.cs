/*
 * Device-list row that keeps a type in item 0 and a subtype in item 1; setters and SetMap keep the
 * cached fields in step with the items.
 */
namespace GarmeNex.TableParams
{
	using Core.Programmers;

	internal class RowDevice_ver1 : DataMapRow
	{

		public byte Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
				GetItem(0).SetValue(type);
			}
		}
		public byte SubType
		{
			get
			{
				return subType;
			}
			set
			{
				subType = value;
				GetItem(1).SetValue(subType);
			}
		}
		public bool IsCorrect
		{
			get
			{
				byte mask = 255;
				// Packs the subtype above the type's low 5 bits. Type 27 with subtype 1 gives 59,
				// which is correct; type 31 with subtype 7 gives 255, which is not.
				int type = Type | SubType << 5;
				return (type != mask);
			}
		}

		public RowDevice_ver1(DataMap parent) : base(parent)
		{
			mask = 255;
		}
		public override void SetMap(byte[] arr)
		{
			base.SetMap(arr);
			type = (byte)GetItem(0);
			subType = (byte)GetItem(1);
		}


		private byte type;
		private byte subType;
		private bool isCorrect;
	}
}
