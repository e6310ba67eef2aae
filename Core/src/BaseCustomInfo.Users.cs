using System.ComponentModel;
using System.Xml.Serialization;

namespace Core
{
    /// <summary>
    ///     Члены базового объекта, которые нужны пользователям и группам пользователей (режим отображения)
    /// </summary>
    public partial class BaseCustomInfo
    {
        /// <summary>Режим отображения (вкладка, Core.Commands.ViewMode), в котором объект выбран.</summary>
        protected int viewMode;

        /// <summary>
        ///     Режим отображения (вкладка, Core.Commands.ViewMode), в котором объект выбран:
        ///     задаётся при выборе узла (DataController.SelectNode); объекты могут по нему менять LocalMode.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual int ViewMode
        {
            get { return viewMode; }
            // Only stores the value. LocalMode is not changed here; overrides may react to it.
            set { viewMode = value; }
        }
    }
}
