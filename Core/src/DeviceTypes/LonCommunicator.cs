using System;

namespace Core.DeviceTypes
{
    /// <summary>
    /// Прибор сети, который передает события и состояние своих зон контроллеру сегмента
    /// </summary>
    [Serializable]
    public abstract class LonCommunicator : LonDevice
    {
        /// <summary>Заголовок подменю "Добавить" для таких приборов.</summary>
        public static string GetSubMenuText()
        {
            // The menu header text is looked up by key in the localization table, so that key must
            // exist there.
            return Localization.LocString.KeyToString("ADD_MENU_COMMUNICATORS");
        }
    }
}
