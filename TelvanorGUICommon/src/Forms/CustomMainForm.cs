using System.Xml;
using Telvanor.Configuration;
using Core;

namespace Telvanor.GUI.Common.Forms
{
    /// <summary>
    /// Main forms must implement saving and loading their own XML configuration, plus the refresh
    /// operations declared below.
    /// </summary>
    public abstract class CustomMainForm : Form, ISavableControl
    {
        #region ISavableControl Members

        public abstract XmlNode SaveConfiguration(XmlDocument mainXmlDocument);

        /// <summary>
        /// Expected to read back the node shape that SaveConfiguration produces.
        /// </summary>
        public abstract void LoadConfiguration(XmlNode xmlConfiguration);

        #endregion

        public abstract void RefreshButtonsImages();

        /// <summary>
        /// Changes the layout of the state menu items.
        /// </summary>
        public abstract void RefreshStateMenuLayouts();

        /// <summary>
        /// Changes the grip style of the form.
        /// </summary>
        public abstract void RefreshGripStyle();

        /// <summary>
        /// Refreshes action's status(user action or driver's action)
        /// </summary>
        public abstract void RefreshActionsStatus();

        public abstract void SaveMainForm();
    }
}
