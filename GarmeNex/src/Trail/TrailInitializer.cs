/*
 * Sets up a new trail. After base setup the info must be an Info, or WrongInitialization is
 * thrown. Numbers 1–6 get type 0, with InputDoor on for 3–6, and 7–8 get type 2 with StateRequest
 * on.
 */
using GarmeNex.Managment;
using Core;
using Core.Managment;
using Localization;

namespace GarmeNex.Trail
{
	internal class TrailInitializer : InfoDataInitializer
	{
		public int LocalPartition { get; set; }

		public override void DataSetter(BaseCustomInfo info)
		{
			base.DataSetter(info);
			Info signalingInfo = info as Info;

			if (signalingInfo == null)
			{
				throw new WrongInitialization(LocString.KeyToString("@+TrailInitializerID637"), null);
			}

			// The partition is set before TrailType, so a 0 here becomes 1 for numbers 1 to 8.
			signalingInfo.LocalPartition = LocalPartition;

			switch (signalingInfo.Number)
			{
				default:
					break;
				case 1://Т1
				case 2://Т2
					signalingInfo.TrailType = 0;
					signalingInfo.InputDoor = false;
					break;
				case 3://Д1.Н2
				case 4://Д2.Н2
				case 5://Д3.Н2
				case 6://Д4.Н2
					signalingInfo.TrailType = 0;
					signalingInfo.InputDoor = true;
					break;
				case 7://Зон1
				case 8://Зон2
					signalingInfo.TrailType = 2;
					signalingInfo.StateRequest = true;
					break;
			}
		}
	}
}
