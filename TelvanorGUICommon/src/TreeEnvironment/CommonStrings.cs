namespace Telvanor.GUI.Common.TreeEnvironment
{
    /// <summary>
    /// Ключи локализации, общие для форм с деревом
    /// </summary>
    public static class CommonStrings
    {
        /// <summary>Заголовок колонки описания узла</summary>
        public const string DescriptionLocKey = "CommonGUIlibrary.Resources1.Description";

        /// <summary>Заголовок сообщения о невозможности добавить элемент</summary>
        public const string AddElementLocKey = "CommonGUIlibrary.Resources1.AddElement";
    }
}
