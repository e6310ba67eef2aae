/*
 * Lists hardware server choices: -1 first with a localized label, then each server's ID paired
 * with its name from the data controller.
 */
using Core.Converters;
using Engine;
using Localization;

namespace GarmeNex.segment
{
    internal sealed class HWServerConverter : BaseIntToStringConverter
    {
        public override void FillModes()
        {
            var hwds = ApplicationManager.Instance.GetDataController().GetHWServersData();
            modes.Add(-1, LocString.KeyToString("@+DataModelFormID63"));
            foreach (var hwServerData in hwds)
            {
                modes.Add(hwServerData.ID, hwServerData.Name);
            }
        }
    }
}
