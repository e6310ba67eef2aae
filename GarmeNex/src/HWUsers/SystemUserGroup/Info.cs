namespace GarmeNex.HWUsers.SystemUserGroup
{
    using System;
    using System.Xml.Serialization;
    using Core;

    /// <summary>
    /// Группа системных пользователей: пользователи, под которыми входят в программы
    /// (корневой пользователь конфигурации - номер 2047); группа стоит под системой, в приборы не пишется.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "BSheS_8.HWUsers.SystemUserGroup")]
    public class Info : HWUserGroup
    {

        /// <summary>Название типа в дереве</summary>
        public static string TypeDescription()
        {
            return Localization.LocString.KeyToString("@+Группа системных пользователей");
        }
        protected Info()
        {
            // Unlike UserGroup.Info, whose ConfigEnable always returns false, this group type
            // keeps configuration enabled.
            configEnable = true;
        }
    }
}
