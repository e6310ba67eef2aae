namespace Core.tree
{
    using Core.tree.Utils;

    /// <summary>
    /// Класс для поддержки узла зоны оповещения.
    /// </summary>
    public class AlertZoneTreeNode : OutputGroupTreeNode
    {
        #region Properties

        /// <summary>
        /// Получает информацию о зоне оповещения.
        /// </summary>
        public AlertZone AlertZoneInfo => (AlertZone)Info;
        #endregion

        #region Public Methods and Operators

        public override void AcceptVisitor<T>(T context, IVisitor<T> visitor)
        {
            // Passing this picks the visitor overload for AlertZoneTreeNode rather than the base
            // node type.
            visitor.Visit(context, this);
        }

        /// <summary>
        /// Меняет имя узла.
        /// </summary>
        /// <param name="name">
        /// Новое имя.
        /// </param>
        /// <param name="load">
        /// Признак того, что происходит процедура загрузки проекта.
        /// </param>
        public override void RenameNode(string name, bool load)
        {
            CustomName = name;
            // While a project is loading, CustomAddres keeps its loaded value. Otherwise it is
            // rebuilt from Info.Number.
            if (!load)
            {
                int addres = Info.Number;
                CustomAddres = addres.ToString();
            }

            // A null or empty name drops the bracketed part, giving "key - addr" instead of "key -
            // addr [name]".
            if (string.IsNullOrEmpty(name))
            {
                Text = string.Format("{0} - {1}", CustomKey, CustomAddres);
            }
            else
            {
                Text = string.Format("{0} - {1} [{2}]", CustomKey, CustomAddres, name);
            }
        }
        #endregion
    }
}
