/*
 * Holds an adapter address and type string, plus an optional crypto key. Save and Load round-trip
 * only the type and address, as attributes on an Adapter XML element encoded as Base64 of its
 * UTF-8 text. The key is not saved.
 */
namespace Core
{
    using System;
    using System.Text;
    using System.Xml;

    [Serializable]
    public class SystemAddres : IAddres
    {
        #region Fields

        private string addres;

        private string type;

        private byte[] key;

        /// <summary>
        /// Set only by SetCryptoKey. It is true exactly when a key array is held.
        /// </summary>
        private bool isCryptoEnable;

        #endregion

        #region Constructors

        public SystemAddres()
        {
            addres = "unknown";
            type = "Unknow";
        }

        #endregion

        #region Public Properties

        public string Addres { get => addres; set => addres = value; }

        #endregion

        #region Public Methods and Operators

        public void SetType(string inputType)
        {
            type = inputType;
        }

        public override string Type()
        {
            return type;
        }

        public bool IsCryptoEnable()
        {
            return isCryptoEnable;
        }

        public byte[] GetCryptoKey()
        {
            // Returns the stored array itself, so changes made through it reach this object.
            return key;
        }

        public void SetCryptoKey(byte[] key)
        {
            // A non-null key is copied, so later edits to the caller's array have no effect here.
            // Null clears the key and turns crypto off.
            if (key == null)
            {
                this.key = null;
                isCryptoEnable = false;
            }
            else
            {
                this.key = new byte[key.Length];
                Array.Copy(key, this.key, key.Length);
                isCryptoEnable = true;
            }
        }

        public string Save()
        {
            var xmlTemp = new XmlDocument();
            // Produces <Adapter Type="..." Adapter="..."/>, where the address goes into an
            // attribute that is also called Adapter.
            var rootNode = xmlTemp.CreateNode(XmlNodeType.Element, "Adapter", string.Empty);

            XmlNode tnode = xmlTemp.CreateNode(XmlNodeType.Attribute, "Type", string.Empty);
            tnode.Value = type;
            rootNode.Attributes.SetNamedItem(tnode);

            XmlNode tnode1 = xmlTemp.CreateNode(XmlNodeType.Attribute, "Adapter", string.Empty);
            tnode1.Value = addres;
            rootNode.Attributes.SetNamedItem(tnode1);
            xmlTemp.AppendChild(rootNode);

            return Convert.ToBase64String(Encoding.UTF8.GetBytes(xmlTemp.OuterXml));
        }

        public void Load(string data)
        {
            // Invalid Base64 throws FormatException and invalid XML throws XmlException, both
            // before any field changes.
            var bdata = Convert.FromBase64String(data);
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(Encoding.UTF8.GetString(bdata));

            var tnodes = doc.SelectNodes("Adapter");
            if (tnodes != null)
            {
                // Values are read only when there is exactly one root Adapter element. A missing
                // attribute leaves the current value, so the constructor defaults "unknown" and
                // "Unknow" can survive a load.
                if (tnodes.Count == 1)
                {
                    if (tnodes[0].Attributes["Type"] != null)
                    {
                        type = tnodes[0].Attributes["Type"].Value;
                    }

                    if (tnodes[0].Attributes["Adapter"] != null)
                    {
                        addres = tnodes[0].Attributes["Adapter"].Value;
                    }
                }
            }
        }
        #endregion
    }
}
