namespace Core.tree
{
    /// <summary>
    /// Ключи типов информаций, которые сегмент создаёт своими узлами.
    /// Совпадают с ключами регистрации в DevFactory (IPlugin.RegInfos).
    /// </summary>
    public static class SegmentForm
    {
        /// <summary>
        /// These values are compared by exact string equality in SegmentTreeNode.AddNode. A changed
        /// value no longer matches an info built under the old key. All three controller keys map
        /// to SegmentControlTreeNode.
        /// </summary>
        public const string SegmentControlKey = "Контроллер сегмента";
        public const string SegmentControlTKey = "Контроллер сегмента Т";
        public const string SegmentControlTelKey = "Контроллер сегмента Тел";
        public const string RropKey = "РРОП";
        public const string LonPartitionKey = "Раздел";
        public const string LonPartitionGroupKey = "Группа разделов";
        public const string ExtPartGroupKey = "Группа разделов пожаротушения";
        public const string RelayGroupKey = "Группа реле";
        public const string AlertZoneKey = "Зона оповещения";
        public const string FireZone = "Зона пожаротушения";
        public const string HWUserKey = "Пользователь";
        public const string HWUserGroupKey = "Группа пользователей";
        public const string BSHES8HWUserGroupKey = "Группа пользователей БШС-8";
    }
}
