/*
 * Holds a network address made of a domain byte, a segment byte and a node byte, plus optional
 * NID, PID and key byte arrays, exposed as properties for property-grid display and data-contract
 * serialization. Save writes the three bytes and each array as XML, wraps the XML string with
 * BinaryFormatter and returns Base64; Load reverses that chain into the same instance. IsEqual
 * matches addresses by their three bytes and key contents. ToIAddres makes a plain copy. The key
 * is always copied when it is set, while NID and PID are copied only through SetNID and SetPID.
 */
using System;
using System.Collections;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Core
{

	/// <summary>
	/// Имя адреса
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
    [DataContract]
    public class IAddres
	{

		/// <summary>
		/// ID домена
		/// </summary>
		protected byte [] domenID = new byte[6];

		/// <summary>
		/// Number of meaningful bytes at the start of domenID; it starts at 1, and Load sets it
		/// back to 1 after filling only domenID[0].
		/// </summary>
		protected int domenLenght = 1;

		/// <summary>
		/// Доменный адрес
		/// </summary>
		protected string domenAddres;

		/// <summary>
		/// Короткий адрес домена
		/// </summary>
		protected byte shortDomenAddres;

	    /// <summary>
	    /// Сегментный адрес
	    /// </summary>
	    protected byte segmentAddres;

	    /// <summary>
	    /// Номер узла
	    /// </summary>
	    protected byte nodeAddres;

	    /// <summary>
	    /// Имя адаптера отправитель
	    /// </summary>
	    protected string adapterName = "Bitrix.Modules.Privefen.AdapterName";

	    /// <summary>
		/// NID
		/// </summary>
		protected byte [] nid = null;

		/// <summary>
		/// PID
		/// </summary>
		protected byte [] pid = null;

		/// <summary>
		/// Ключ
		/// </summary>
        private byte[] key;

        /// <summary>
		/// Тип адреса
		/// </summary>
        protected string addresType = "Bitrix.Modules.Privefen.IAddres";

        /// <summary>
		/// Конструктор
		/// </summary>
		public IAddres()
		{
		}

        /// <summary>
        /// ID домена
        /// </summary>
        [Category("Адрес")]
        [DisplayName("Домен")]
        [Browsable(false)]
        [DataMember]
        [ReadOnly(true)]
        public byte[] DomenID
        {
            get
            {
                return domenID;
            }

            set
            {
                domenID = value;
            }
        }

        /// <summary>
        /// Короткий адрес домена
        /// </summary>
        [DataMember]
        [Category("Адрес")]
        [DisplayName("Номер домена")]
        [ReadOnly(true)]
        public byte ShortDomenAddres
        {
            get
            {
                return shortDomenAddres;
            }

            set
            {
                shortDomenAddres = value;
            }
        }

        /// <summary>
        /// Разрядность домена
        /// </summary>
		[DataMember]
        [Category("Адрес")]
        [DisplayName("Разрядность домена")]
		[Browsable(false)]
		public int DomenLenght
		{
			get {return domenLenght;}

			set {domenLenght = value;}
		}

	    /// <summary>
		/// Сегментный адрес
		/// </summary>
        [DataMember]
        [Category("Адрес")]
        [DisplayName("Номер сегмента")]
		[ReadOnly(true)]
		public byte SegmentAddres
		{
			get
			{
				return segmentAddres;
			}

	        set
			{
				segmentAddres = value;
			}
		}

		/// <summary>
		/// Номер узла
		/// </summary>
        [DataMember]
		[Category("Адрес")]
        [DisplayName("Номер узла")]
        [ReadOnly(true)]
		public byte NodeAddres
		{
			get
			{
				return nodeAddres;
			}

	        set
			{
				nodeAddres = value;
			}
		}


        /// <summary>
		/// Nid идентификатор
		/// </summary>
		[DataMember]
        [Category("Адрес")]
		[DisplayName("Neiron ID")]
		public byte [] Nid
		{
			get
			{
				return nid;
			}

			set 
			{
				nid = value;
			}
		}

		/// <summary>
		/// Pid идентификатор
		/// </summary>
        [DataMember]
		[Category("Адрес")]
		[DisplayName("Programm ID")]
		public byte [] Pid
		{
			get
			{
				return pid;
			}

			set 
			{
				pid = value;
			}
		}

	    [Category("Адрес")]
	    [DisplayName("Безопасность")]
	    public string KeyStr
	    {
	        // A display label only: one text when no key is held, the other when any key array,
	        // even an empty one, is set; ToString appends it.
	        get { return key == null ? "Без шифрования" : "C шифрованием"; }
	    }
        /// <summary>
        /// Шифр-ключ в нейроне.
        /// </summary>
        [DataMember]
        [Category("Адрес")]
        [DisplayName("Ключ")]
        public byte[] Key
        {
            get
            {
                return key;
            }
            set
            {
                // A null value is ignored and the previous key stays, unlike SetCryptoKey, which
                // clears it; a non-null value is copied, so later edits to the caller's array do
                // not reach this address.
                if (value == null)
                    return;

                key = new byte[value.Length];
                Array.Copy(value, key, value.Length);
            }
        }

		/// <summary>
		/// Преобразование объекта в строку
		/// </summary>
		/// <returns>Строка</returns>
		public override String ToString()
		{
            // For domain 1, segment 2, node 3 and no key this gives "1-2-3 (Без шифрования)".
            return shortDomenAddres + "-" + segmentAddres + "-" + nodeAddres + " (" + KeyStr + ")";
		}

        /// <summary>
        /// Only the node byte changes; in an unchecked context the cast keeps the low 8 bits, so
        /// 300 becomes 44.
        /// </summary>
        public void SetNumber(int number)
        {
            nodeAddres = (byte) number;
        }

		public int GetNumber()
		{
			return (int) nodeAddres;
		}

		public int GetSubnet()
		{
			return (int) segmentAddres;
		}

		/// <summary>
		/// Null clears the NID; otherwise the bytes are copied, unlike the Nid property setter,
		/// which keeps the caller's array.
		/// </summary>
		public void SetNID(byte [] buff)
		{
			if (buff == null)
			{
				nid = null;
				return;
			}

			nid = new byte[buff.Length];
			for (int i=0; i<buff.Length; i++)
				nid[i] = buff[i];
		}

		/// <summary>
		/// Returns the stored array itself, so in-place edits by the caller change this address.
		/// </summary>
		public byte [] GetNID()
		{
			return nid;
		}

		public void SetPID(byte [] buff)
		{
			if (buff == null)
			{
				pid = null;
				return;
			}

			pid = new byte[buff.Length];
			for (int i=0; i<buff.Length; i++)
				pid[i] = buff[i];
		}

		public byte [] GetPID()
		{
			return pid;
		}

        public string AdapterName()
        {
            return adapterName;
        }

        public string AddresType()
        {
            return addresType;
        }

        /// <summary>
        /// Builds the XML into a StringBuilder, then serializes that string with BinaryFormatter
        /// and Base64-encodes it; Load expects exactly this layering. Neither DomenID nor
        /// DomenLenght is written. For domain 1, segment 2, node 3 and NID {10, 20} the XML is
        /// &lt;IAddres ID="1" SegmentAddres="2" NodeAddres="3"&gt;&lt;NID Byte0="10" Byte1="20"
        /// /&gt;&lt;/IAddres&gt;.
        /// </summary>
        public string Save()
        {
            StringBuilder builder = new StringBuilder();

            TextWriter w = new StringWriter(builder);
            XmlTextWriter writer = new XmlTextWriter(w);
            writer.WriteStartElement("IAddres");
            writer.WriteAttributeString("ID", string.Format("{0}", ShortDomenAddres));
            writer.WriteAttributeString("SegmentAddres", string.Format("{0}", SegmentAddres));
            writer.WriteAttributeString("NodeAddres", string.Format("{0}", NodeAddres));

            if (nid != null)
            {
                writer.WriteStartElement("NID");
                for (int i = 0; i < nid.Length; i++)
                {
                    writer.WriteAttributeString("Byte" + i, string.Format("{0}", nid[i]));
                }
                writer.WriteEndElement();
            }

            if (pid != null)
            {
                writer.WriteStartElement("PID");
                for (int i = 0; i < pid.Length; i++)
                {
                    writer.WriteAttributeString("Byte" + i, string.Format("{0}", pid[i]));
                }
                writer.WriteEndElement();
            }

            if (key != null)
            {
                writer.WriteStartElement("Key");
                for (int i = 0; i < key.Length; i++)
                {
                    writer.WriteAttributeString("Byte" + i, string.Format("{0}", key[i]));
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            // Both writers are closed before the builder is read, so every end tag is flushed into
            // the string.
            writer.Close();
            w.Close();

            BinaryFormatter bformatter = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bformatter.Serialize(ms, builder.ToString());

            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// Overwrites this instance in place. It returns early and changes nothing when the
        /// deserialized object is not a string or the XML lacks exactly one IAddres element. Bad
        /// Base64 or a byte attribute that is not a number from 0 to 255 throws.
        /// </summary>
        public void Load(string data)
        {
            string dataLoaded;

            BinaryFormatter bformatter = new BinaryFormatter();
            // The binder throws for every type name it is asked to resolve, so a payload that
            // needs a type lookup fails inside Deserialize.
            bformatter.Binder = new StringOnlyBinder();
            MemoryStream ms = new MemoryStream();
            byte[] tmpBuff = Convert.FromBase64String(data);
            ms.Write(tmpBuff, 0, tmpBuff.Length);
            ms.Position = 0;

            dataLoaded = bformatter.Deserialize(ms) as string;
            if (dataLoaded == null)
                return;

            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, external resources referenced by the XML are not resolved.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(dataLoaded);
            XmlNodeList list;

            list = xmlDocument.GetElementsByTagName("IAddres");
            if (list.Count != 1) return;

            XmlNode node;
            node = list.Item(0);

            if (node.Attributes["ID"] != null)
            {
                shortDomenAddres = Convert.ToByte(node.Attributes["ID"].Value);
            }
            // This runs even without an ID attribute, in which case domenID[0] takes the short
            // domain byte the instance already held.
            domenID[0] = ShortDomenAddres;
            DomenLenght = 1;

            if (node.Attributes["SegmentAddres"] != null)
            {
                segmentAddres = Convert.ToByte(node.Attributes["SegmentAddres"].Value);
            }

            if (node.Attributes["NodeAddres"] != null)
            {
                NodeAddres = Convert.ToByte(node.Attributes["NodeAddres"].Value);
            }

            // NID is always rebuilt as 6 bytes. Byte0 to Byte5 are read, missing attributes stay
            // 0, and saved bytes after Byte5 are dropped. Without an NID element, the previous NID
            // is kept.
            XmlNode nidNode = node["NID"];
            if (nidNode != null)
            {
                nid = new byte[6];
                for (int i = 0; i < nid.Length; i++)
                {
                    if (nidNode.Attributes["Byte" + i] != null)
                    {
                        nid[i] = Convert.ToByte(nidNode.Attributes["Byte" + i].Value);
                    }
                }
            }

            // PID is rebuilt the same way, with a fixed length of 8 bytes.
            XmlNode pidNode = node["PID"];
            if (pidNode != null)
            {
                pid = new byte[8];
                for (int i = 0; i < pid.Length; i++)
                {
                    if (pidNode.Attributes["Byte" + i] != null)
                    {
                        pid[i] = Convert.ToByte(pidNode.Attributes["Byte" + i].Value);
                    }
                }
            }

            // Unlike NID and PID, the key is cleared first, so an address saved without a Key
            // element loads as unencrypted; a Key element gives an 8-byte key.
            key = null;
            XmlNode keyNode = node["Key"];
            if (keyNode != null)
            {
                key = new byte[8];
                for (int i = 0; i < key.Length; i++)
                {
                    if (keyNode.Attributes["Byte" + i] != null)
                    {
                        key[i] = Convert.ToByte(keyNode.Attributes["Byte" + i].Value);
                    }
                }
            }
        }

        public virtual string Type()
        {
            return string.Empty;
        }

		/// <summary>
        /// Проверка эквивалентности адреса наоснове крипто-идентификатора
        /// </summary>
        public bool IsEqual(IAddres addres)
        {
            if (addres == null)
                return false;

            // All three address bytes must match before the keys are compared. Two addresses
            // without keys are equal, because Equal treats two nulls as the same reference; a
            // keyed and an unkeyed address never match.
            if (addres.NodeAddres == NodeAddres && addres.SegmentAddres == SegmentAddres &&
                addres.ShortDomenAddres == ShortDomenAddres)
                return Equal(addres.GetCryptoKey(), GetCryptoKey());

            return false;
        }

        public bool IsCryptoEnable()
        {
            return key != null;
        }

        public byte []  GetCryptoKey()
        {
            return key;
        }

        public void SetCryptoKey(byte[] key)
        {
            if (key == null)
            {
                this.key = null;
                return;
            }

            this.key = new byte[key.Length];
            Array.Copy(key, this.key, key.Length);
        }

        /// <summary>
        /// Copies through the public setters: the Key setter duplicates the key, but the DomenID,
        /// Nid and Pid arrays are shared with this instance. The result is a plain IAddres, and its
        /// adapter name and address type come from field initializers.
        /// </summary>
        public IAddres ToIAddres()
        {
            IAddres obj = new IAddres();
            obj.DomenID = DomenID;
            obj.DomenLenght = DomenLenght;
            obj.ShortDomenAddres = ShortDomenAddres;
            obj.SegmentAddres = SegmentAddres;
            obj.NodeAddres = NodeAddres;
            obj.Key = GetCryptoKey();
            obj.Nid = nid;
            obj.Pid = pid;
            
            return obj;
        }

        /// <summary>
        /// Compares two arrays element by element, using object.Equals on boxed values. The same
        /// reference, including two nulls, counts as equal; one null or different lengths does not.
        /// {1,2} and {1,2} give true, while {1,2} and {1,3} stop at index 1 with false.
        /// </summary>
        public static bool Equal(Array a1, Array a2)
        {
            if (ReferenceEquals(a1, a2))
                return true;

            if (a1 == null || a2 == null)
                return false;

            if (a1.Length != a2.Length)
                return false;

            IList list1 = a1;
            IList list2 = a2;
            for (int i = 0; i < a1.Length; i++)
            {
                if (!Equals(list1[i], list2[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Both overloads are empty virtual methods, so on a plain IAddres they leave the address
        /// unchanged.
        /// </summary>
        public virtual void SetValue(int addres, IAddres parentAddres)
        {
        }

	    public virtual void SetValue(IAddres addres, byte[] nid)
	    {
	    }

        private sealed class StringOnlyBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                throw new SerializationException("Unexpected type: " + typeName);
            }
        }
    }

}
