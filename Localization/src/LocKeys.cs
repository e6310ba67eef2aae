namespace Localization
{
    /// <summary>
    /// Ключи строк локализации, на которые код ссылается по имени.
    /// </summary>
    public static class LocKeys
    {
        public static class Main
        {
            /// <summary>
            /// Each value equals its own path, so KeyToString shows that path when the key is
            /// missing from the localization.
            /// </summary>
            public const string MESSAGE_READ_SYNC_DATA = "LocKeys.Main.MESSAGE_READ_SYNC_DATA";
        }

        public static class Dialogs
        {
            public const string PASSWORD_FORM_SYSTEM_LABEL = "LocKeys.Dialogs.PASSWORD_FORM_SYSTEM_LABEL";
            public const string PASSWORD_FORM_CANCEL_BUTTON_TEXT = "LocKeys.Dialogs.PASSWORD_FORM_CANCEL_BUTTON_TEXT";
            public const string WRITE_EEPROM_DIALOG_WRITE_BUTTON_TEXT = "LocKeys.Dialogs.WRITE_EEPROM_DIALOG_WRITE_BUTTON_TEXT";
            public const string WRITE_EEPROM_DIALOG_WRITE_BUTTON_LABEL = "LocKeys.Dialogs.WRITE_EEPROM_DIALOG_WRITE_BUTTON_LABEL";
            public const string WRITE_EEPROM_DIALOG_ADDRESS_LABEL = "LocKeys.Dialogs.WRITE_EEPROM_DIALOG_ADDRESS_LABEL";
        }
    }
}
