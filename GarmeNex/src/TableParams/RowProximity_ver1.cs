/*
 * Proximity row whose SetMap refreshes the inherited key from item 0 and the count from item 1.
 */
namespace GarmeNex.TableParams
{
	using Core.Programmers;

	public class RowProximity_ver1 : BaseMapProximity
	{
		public RowProximity_ver1(DataMap parent) : base(parent) { }
		public override void SetMap(byte[] arr)
		{
			base.SetMap(arr);
			key = (byte[])GetItem(0);
			count = (byte)GetItem(1);
		}
	}
}
