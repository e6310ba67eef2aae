/*
 * Identifies an item by a Guid, an int id or both, and matches items on whichever of the two is
 * set. It writes and reads itself as an IndicatedItem element with Guid and Id children, each
 * handled by its own XmlSerializer.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Core
{
    [Serializable]
    public class IndicatedItem : IXmlSerializable
    {
        protected int id;

        protected Guid guid = Guid.Empty;

        protected IndicatedItem()
        {
        }

        public IndicatedItem(Guid guid)
        {
            this.guid = guid;
        }

        public IndicatedItem(int id)
        {
            this.id = id;
        }

        public IndicatedItem(Guid guid, int id)
        {
            this.guid = guid;
            this.id = id;
        }

        public Guid Guid
        {
            get
            {
                return guid;
            }
            set
            {
                guid = value;
            }
        }
        /// <summary>
        /// Read-only; only the constructors and ReadXml set the id.
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The runtime type must be exactly IndicatedItem, so through this overload an instance
            // of a derived class never equals anything.
            if (obj.GetType() != typeof(IndicatedItem)) return false;
            return Equals((IndicatedItem)obj);
        }

        public void ReadXml(XmlReader r)
        {
            XmlSerializer guidSerializer = new XmlSerializer(typeof(Guid));
            XmlSerializer intSerializer = new XmlSerializer(typeof(int));

            // Steps past the outer element's start tag before reading IndicatedItem, and the last
            // ReadEndElement consumes that outer element's end tag, leaving the reader after the
            // whole item.
            r.Read();
            r.ReadStartElement("IndicatedItem");

            r.ReadStartElement("Guid");
            guid = (Guid)guidSerializer.Deserialize(r);
            r.ReadEndElement();
            r.ReadStartElement("Id");
            id = (int)intSerializer.Deserialize(r);
            r.ReadEndElement();

            r.ReadEndElement();
            r.MoveToContent();

            r.ReadEndElement();
        }

        public void WriteXml(XmlWriter w)
        {
            XmlSerializer guidSerializer = new XmlSerializer(typeof(Guid));
            XmlSerializer intSerializer = new XmlSerializer(typeof(int));
                
            w.WriteStartElement("IndicatedItem");

            w.WriteStartElement("Guid");
            guidSerializer.Serialize(w, guid);
            w.WriteEndElement();
            w.WriteStartElement("Id");
            intSerializer.Serialize(w, id);
            w.WriteEndElement();

            w.WriteEndElement();
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public bool Equals(IndicatedItem obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An empty guid means only ids are compared, and a zero id means only guids are
            // compared; otherwise either match is enough, so (G, 5) equals (H, 5) because the ids
            // agree.
            if (guid == Guid.Empty)
                return obj.id == id;
            if (id == 0)
                return obj.guid.Equals(guid);

            return obj.guid.Equals(guid) || obj.id == id;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((guid.GetHashCode() * 397) ^ id);
            }
        }
    }

}
