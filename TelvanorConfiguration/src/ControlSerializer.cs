/*
 * Saves and restores the state of each ISavableControl beneath a form control by walking its child
 * tree depth-first. Each savable control gets an element named after its Name, and all these
 * elements sit side by side under one XML node rather than nested like the controls. Loading finds
 * each control's element by that name anywhere under the node and hands it to LoadConfiguration.
 * The starting control itself is neither saved nor loaded.
 */
#region

using System.Windows.Forms;
using System.Xml;

#endregion

namespace Telvanor.Configuration
{
    public class ControlSerializer
    {
        /// <summary>
        ///     Сохраняет рекурсивно состояние элементов управления (klasss = ControlSerializer)
        ///     с заданного не включая родительский контрол
        /// </summary>
        public static void SaveControl(Control control, XmlNode node, XmlDocument mainXmlDocument)
        {
            foreach (Control childControl in control.Controls)
            {
                if (childControl is ISavableControl)
                {
                    // The returned node is rebuilt field by field, copying its name, inner XML and
                    // each attribute, so the appended copy is created by mainXmlDocument.
                    var xmlControl = mainXmlDocument.CreateNode(XmlNodeType.Element, childControl.Name, string.Empty);
                    XmlNode xmlconfig = (childControl as ISavableControl).SaveConfiguration(mainXmlDocument);
                    if (xmlconfig != null)
                    {
                        var xmlControlChild = mainXmlDocument.CreateNode(XmlNodeType.Element, xmlconfig.Name,
                            string.Empty);
                        xmlControlChild.InnerXml = xmlconfig.InnerXml;
                        foreach (XmlAttribute xmlNode in xmlconfig.Attributes)
                        {
                            var newXmlattr = mainXmlDocument.CreateAttribute(xmlNode.Name);
                            newXmlattr.InnerXml = xmlNode.InnerXml;
                            xmlControlChild.Attributes.Append(newXmlattr);
                        }
                        xmlControl.AppendChild(xmlControlChild);
                    }
                    node.AppendChild(xmlControl);
                }
                // Recursion runs for every child, savable or not, so savable controls nested in
                // plain containers are still reached.
                SaveControl(childControl, node, mainXmlDocument);
            }
        }

        /// <summary>
        ///     Загружает рекурсивно состояние элементов управления (klasss = ControlSerializer)
        ///     с заданного не включая родительский контрол
        /// </summary>
        public static void LoadControl(Control control, XmlNode node)
        {
            foreach (Control childControl in control.Controls)
            {
                if (childControl is ISavableControl)
                {
                    var xmlParent = node as XmlElement;
                    if (xmlParent != null)
                    {
                        // GetElementsByTagName searches all descendants, so if two controls share
                        // a name, both load from the first matching element.
                        XmlNodeList xmlControlList = xmlParent.GetElementsByTagName(childControl.Name);
                        if (xmlControlList[0] != null)
                            (childControl as ISavableControl).LoadConfiguration(xmlControlList[0]);
                    }
                }
                LoadControl(childControl, node);
            }
        }
    }
}
