using System;
using System.Xml;
using System.Text;
using System.Windows.Forms;
using Core.Visualizer;
using Core.tree.Utils;
using Core.Common;
using Core.tree.TreeBuilders;
using Core.ConfigCreation;
using Localization;

namespace Core.tree
{
	/// <summary>
	///  Базовый класс для узлов в дереве устройств.
	/// </summary>
	public class CustomTreeNode : TreeNode, IComparable, ISorting
	{
		/// <summary>
		///  Идентификатор родительского узла.
		/// </summary>
		protected Guid parentGuid;

		/// <summary>
		/// Состояние узла.
		/// </summary>
		private TreeNodeState state = TreeNodeState.New;

		/// <summary>
		///  Пользовательское имя узла.
		/// </summary>
		protected string customName;

		/// <summary>
		///  Визуализатор данного узла.
		/// </summary>
		private BaseVisualiser m_visualiser;

		/// <summary>
		///  Нужно ли синхронизировать данный узел.
		/// </summary>
		private bool NTSync;

		/// <summary>
		/// Сырые данные, загруженные из конфигурации.
		/// </summary>
		protected string loadedData = string.Empty;

		/// <summary>
		///  Идентификатор данного узла - уникален в пределах одного приложения.
		/// </summary>
		private Guid guid;

		/// <summary>
		///  Идентификатор системы данного устройства - для линейных устройств.
		/// </summary>
		private Guid systemGuid;

		/// <summary>
		///  Идентификатор сегмента данного устройства - для сегментных систем.
		/// </summary>
		private Guid segmentGuid;

		/// <summary>
		///  Родительский CustomTreeNode данного узла - для линейных устройств.
		/// </summary>
		private CustomTreeNode m_parentNode;

		/// <summary>
		///  Родительский SystemTreeNode данного узла - для линейных устройств.
		/// </summary>
		private SystemTreeNode m_system;

		/// <summary>
		///  Родительский SegmentTreeNode данного узла - для сегментных устройств.
		/// </summary>
		private SegmentTreeNode m_segment;

		/// <summary>
		///  Идентификатор данных узла в базе - используется при сохранении и загрузке
		///  узла в список узлов текущего класса.
		/// </summary>
		private int infoID;

		/// <summary>
		///  Уникальный номер информации об устройстве в базе - управляется из 
		///  свойста Info.
		/// </summary>
		private int databaseID;

		/// <summary>
		/// Тип данных узла - содержит стринг, который может быть привязан к конкретному
		/// классу (базовому или наследнику).
		/// </summary>
		private string infoType;

		/// <summary>
		///  Адрес - может быть настоящим адресом или просто порядковым номером устройства.
		/// </summary>
		private string customAddres;

		/// <summary>
		/// Вес предмета.
		/// </summary>
		protected  int itemWeight = -1;

		/// <summary>
		/// Тип предмета.
		/// </summary>
		protected  int typeWeight = -1;

		/// <summary>
		/// Типизированные данные, содержащие в себе специфическую информацию по
		/// каждому классу, унаследованному от текущего.
		/// </summary>
		private BaseCustomInfo m_info;

		/// <summary>
		///  Пустой конструктор требуется для корректной работы клонирования.
		/// </summary>
		public CustomTreeNode()
		{
			// Every node gets a fresh Guid here, including the empty instances the factory makes
			// for cloning; Clone and ShortClone then overwrite it with the source's Guid.
			Guid = Guid.NewGuid();
		}

		/// <summary>
		/// Метод выполняет разбор загруженных данных. Вызывается из свойства Info.
		/// </summary>
		protected virtual BaseCustomInfo LazyPrepareData()
		{
			// свойства, которые задаёт разбор, видят режим загрузки
			using (ConfigModeSingle.GetHolder())
				m_info = InfoCreator.CreateByData(loadedData);
			// A null result means the raw data could not be parsed. The method throws rather than
			// returning null, so a pending loadedData is kept and the next Info read tries again.
			if (m_info != null)
			{
				// The owner is set first. The parent's info is linked only if it was already
				// built: ParentNode.m_info is read directly, so the parent's own lazy parse is not
				// triggered.
				m_info.SetOwner(this);
				if (ParentNode != null && ParentNode.m_info != null)
				{
					m_info.Parent = ParentNode.m_info;
				}
				// Replaces the -1 "not computed" markers with values taken from the freshly parsed
				// info.
				typeWeight = m_info.TypeWeight();
				itemWeight = m_info.ItemWeight();
			}
			else
			{
				throw new Exception(String.Format("Не удалось создать информацию {0}", loadedData));
			}
			return m_info;
		}

		/// <summary>
		/// Разбор дерева.
		/// </summary>
		public virtual void AcceptVisitor<T>(T context, IVisitor<T> visitor) { }
		
		/// <summary>
		///  Реализация виртуальной функции клонирования.
		/// </summary>
		/// <returns>Клон текущего объекта.</returns>
		public override object Clone()
		{
			// This reads m_info directly, so the info must already be parsed or assigned. A node
			// that still holds only loadedData fails here, unlike ShortClone, which goes through
			// Info.
			CustomTreeNode node = DevFactory.Instance.GetNodeInstanceForInfo(m_info.GetType());
			if (node == null)
			{
				throw new Exception(new StringBuilder()
					.AppendFormat(LocString.KeyToString("KEY_NODE_IS_NULL"), CustomKey).ToString());
			}
			if (Text != null)
			{
				node.Text = (string)Text.Clone();
			}
			if (CustomName != null)
			{
				node.CustomName = (string)CustomName.Clone();
			}
			if (ParentNode != null)
			{
				node.parentGuid = ParentNode.Guid;
			}
			if (System != null)
			{
				node.SystemGuid = System.Guid;
			}
			// The copy keeps the source identity, so lookups by Guid cannot tell the two apart.
			node.Guid = Guid;
			// The same info object is shared, not copied. The Info setter calls SetOwner on it, so
			// its owner becomes the clone.
			node.Info = Info;
			// Reading Visualiser on the source creates it if needed, so both nodes end up sharing
			// one visualiser instance.
			node.Visualiser = Visualiser;

			// Установка иконок
			node.ImageIndex = ImageIndex;
			node.SelectedImageIndex = SelectedImageIndex;
			node.SelectedImageKey = SelectedImageKey;

			return node;
		}

		/// <summary>
		///  Реализация виртуальной функции клонирования.
		/// </summary>
		/// <returns>Клон текущего объекта.</returns>
		public object ShortClone()
		{
			// Going through Info parses pending loadedData first. Only names, parent/system ids
			// and the Guid are copied; Info and the visualiser stay as the factory left them.
			CustomTreeNode node = DevFactory.Instance.GetNodeInstanceForInfo(Info.GetType());
			if (node == null)
			{
				throw new Exception(new StringBuilder()
					.AppendFormat(LocString.KeyToString("KEY_NODE_IS_NULL"), CustomKey).ToString());
			}
			if (Text != null)
			{
				node.Text = (string)Text.Clone();
			}
			if (CustomName != null)
			{
				node.CustomName = (string)CustomName.Clone();
			}
			if (ParentNode != null)
			{
				node.parentGuid = ParentNode.Guid;
			}
			if (System != null)
			{
				node.SystemGuid = System.Guid;
			}
			node.Guid = Guid;

			return node;
		}

		/// <summary>
		///  Свойство для получения уникального идентификатора текущего объекта.
		/// </summary>
		public Guid Guid
		{
			get { return guid; }
			set { guid = value; }
		}

		/// <summary>
		///  Свойство устанавливает или возвращает идентификатор родительского узла.
		/// </summary>
		public Guid ParentGuid
		{
			get { return parentGuid; }
			set { parentGuid = value; }
		}

		/// <summary>
		///  Свойство для установки или получения уникального идентификатора системы владельца.
		/// </summary>
		public Guid SystemGuid
		{
			get { return systemGuid; }
			set { systemGuid = value; }
		}

		/// <summary>
		///  Свойство для установки или получения уникального Guid родительского сегмента.
		/// </summary>
		public Guid SegmentGuid
		{
			get { return segmentGuid; }
			set { segmentGuid = value; }
		}

		/// <summary>
		///  Свойство для получения или задания родительского узла.
		/// </summary>
		public CustomTreeNode ParentNode
		{
			get { return m_parentNode; }
			set { m_parentNode = value; }
		}

		/// <summary>
		///  Свойство для чтения или задания родительской системы.
		/// </summary>
		public SystemTreeNode System
		{
			get { return m_system; }
			set { m_system = value; }
		}

		/// <summary>
		///  Свойство для чтения или задания родительского сегмента.
		/// </summary>
		public SegmentTreeNode Segment
		{
			get { return m_segment; }
			set { m_segment = value; }
		}

		/// <summary>
		/// Refreshes both cached weights from Info, which must be non-null.
		/// </summary>
		public void ReInitWeights()
		{
			itemWeight = Info.ItemWeight();
			typeWeight = Info.TypeWeight();
		}

		/// <summary>
		/// Получение веса объекта.
		/// </summary>
		public int ItemWeight
		{
			// The getter always recomputes from Info. A value stored through the setter, for
			// example from the xml item_weight attribute, stays only in the field and is never
			// returned here.
			get
			{
				itemWeight = Info.ItemWeight();
				return Info.ItemWeight();
			}
			set
			{
				itemWeight = value;
			}
		}

		/// <summary>
		/// Получение типа объекта.
		/// </summary>
		public int TypeWeight
		{
			get
			{
				// -1 marks "not computed yet". The getter still returns Info's value, not the
				// cached field.
				if (typeWeight == -1)
				{
					typeWeight = Info.TypeWeight();
				} 
				return Info.TypeWeight();
			}
			set
			{
				typeWeight = value;
			}
		}

        /// <summary>
        /// Method forms of the weight properties; they recompute from Info in the same way.
        /// </summary>
        public int GetItemWeight()
        {
            return ItemWeight;
        }

        public int GetTypeWeight()
        {
            return TypeWeight;
        }

        /// <summary>
		///  Свойство для чтения или задания уникального идентификатора информации.
		/// </summary>
		public int InfoID
		{
			get { return infoID; }
			set { infoID = value; }
		}

		/// <summary>
		/// Свойство для получения или задания сырых данных.
		/// </summary>
		public string LoadedData
		{
			get { return loadedData; }
			set { loadedData = value; }
		}

		/// <summary>
		///  Свойство для чтения или установки уникального идентификатора узла в базе данных
		/// </summary>
		public int DatabaseID
		{
			get { return databaseID; }
			set { databaseID = value; }
		}

		/// <summary>
		///  Свойство для получения пользовательского имени узла.
		///  Если Info не инициализирована - возвращаем null
		/// </summary>
		public string CustomName
		{
			get
			{
				// Reading Info may trigger the lazy parse of loadedData.
				if(Info == null) 
					return null;
				return Info.Name;
			}
			set
			{
				// A name set before Info exists is dropped without error.
				if (Info != null)
				{
					Info.Name = value;
				}
			}
		}

		/// <summary>
		///  Свойство для получения ключа текущего устройства.И его типа данных. Если данные по устройству 
		///  загружены из xml, то узел читает тип данных как строку. При запросе текущего типа проверяет 
		///  загружена ли уже информация Info. Если нет - приводит данные к типу Info и 
		///  просит у неё строковый тип. Для ускорения дальнейшего обращения для отображения - записывает 
		///  тип Info в базовый stirng InfoType.
		/// </summary>
		public string CustomKey
		{
			get
			{
				// The CLR type name of Info is cached as InfoType on first read. While Info is
				// null the field stays empty, so the lookup repeats on every call.
				if (string.IsNullOrEmpty(InfoType))
				{
					InfoType = (Info != null) ? Info.GetType().ToString() : String.Empty;
				}
				if (Info != null)
				{
					return Info.TypeName;
				}
				else
				{
					// Without Info, the stored type string is mapped to a device key. An unknown
					// type falls back to an empty key before the description lookup.
					string key = DevFactory.Instance.GetKeyByCustomInfoType(InfoType) ?? String.Empty;
					return DevFactory.Instance.GetDevicesCollection().GetDeviceDescription(key).Name;
				}
			}
		}

		/// <summary>
		///  Свойство для чтения или задания пользовательского типа информации.
		///  Для создания виртуального конструктора АЛС "восстановление по имени"
		///  нельзя использовать тип Info (для устройств с линейной адресацией) или SegType (для устройств
		///  с сегментной адресацией) - т.к. они еще не будут заполнены. Для вычисления типа устройства
		///  используем сохранённый пользовательский тип.
		/// </summary>
		public string InfoType
		{
			get { return infoType; }
			set { infoType = value; }
		}

		/// <summary>
		///  Свойство для чтения или установки текущего адреса информации - для отображения в панели свойств
		/// </summary>
		public string CustomAddres
		{
			get { return customAddres; }
			set { customAddres = value; }
		}

		/// <summary>
		///  Свойство для получения или задания информации об устройстве.
		///  Инициализация info происходит лениво, т.к. мы не знаем тип
		///  данных из xml до разбора содержимого тега device. Ожидается, что обращение к 
		///  свойству Info произойдет не раньше работы с узлом.
		///  Получение имени - унифицирваанная операция для себя и детей.
		/// </summary>
		public BaseCustomInfo Info
		{
			get
			{
                // The data is parsed at most once per load. On success loadedData is cleared and
                // later reads return the cached info. With no data and no info, the result is
                // null.
                if (!string.IsNullOrEmpty(loadedData) && m_info == null)
                {
                    m_info = LazyPrepareData();
                    loadedData = null;
                }
				return m_info;
			}
			set
			{
				// Assigning a non-null info before the first read leaves any pending loadedData
				// unused. Assigning null lets the next read parse it again if it is still pending.
				m_info = value;
				if (m_info != null)
				{
					m_info.SetOwner(this);
				}
			}
		}

		/// <summary>
		///  Свойство для чтения или задания текущего визуализатора. В случае
		///  ляза (т.е. ленивой инициализации при первой попытке получить доступ
		///  к полю) - создаем визуализатор.
		/// </summary>
		public BaseVisualiser Visualiser
		{
			get
			{
				// This reads m_info directly, so the info must already exist. The Form visualiser
				// for that info type is created once and then cached.
				if (m_visualiser == null)
				{
					m_visualiser =
						DevFactory.Instance.GetVisualiser(VisualiserTypeEnum.Form, m_info.GetType());
				}
				return m_visualiser;
			}
			set
			{
				m_visualiser = value;
			}
		}

		/// <summary>
		///  Виртуальная функция для добавления дочернего узла.
		/// </summary>
		/// <param name="name">Имя добавленного объекта.</param>
		/// <param name="key">Ключ добавленного объекта (указатель).</param>
		/// <returns>Возвращает добавленный узел.</returns>
		public virtual CustomTreeNode AddNode(string name, string key)
		{
			return null;
		}

        public virtual CustomTreeNode AddNode(string name, BaseCustomInfo newInfo)
        {
            return null;
        }
		/// <summary>
		///  Виртуальная функция для добавления группы дочерних узлов.
		/// </summary>
		/// <param name="name">Имя добавленного объекта.</param>
		/// <param name="key">Ключ добавленного объекта (указатель).</param>
		/// <returns>Возвращает добавленный узел.</returns>
		public virtual TreeNodeCollection AddNodes(string name, string key, int count)
		{
			// This throwaway holder only collects the new children. The returned collection
			// belongs to it, not to this node.
			CustomTreeNode node = new CustomTreeNode();

			// A count of zero or less gives an empty collection. Null results from AddNode are
			// skipped, so the result may hold fewer than count nodes.
			for (int i = 1; i <= count; i++)
			{
				CustomTreeNode childNode = AddNode(name, key);
				if (childNode != null)
				{
					// Если системы нет - узел, возможно, ранее не добавлялся в дерево. 
					// Если так - нечего и обрабатывать.
					if (System != null)
					{
						var builder = System.TreeHelper.GetTreeBuilder();
						NodePreparingVisitor.Run(this, childNode, LoadingTypes.CreateNewNode, builder);
					}
					node.Nodes.Add(childNode);
				}
			}
			return node.Nodes;
		}

		/// <summary>
		///  Виртуальный метод переименования узла дерева устройств.
		/// </summary>
		/// <param name="name">Новое имя устройства</param>
		/// <param name="load">Флаг того, что происходит загрузка дерева</param>
		public virtual void RenameNode(string name, bool load)
		{
			// During load the address read from xml is kept. Otherwise it is derived from
			// Info.Number, for example Number 5 gives "5".
			Int32 addr = 0;
			CustomName = name;

			if (!load)
			{
                addr = Info.Number;

				CustomAddres = (addr).ToString();
			}
            // Label has the form "Key:name" with no space after the colon, unlike the subclasses.
            Text = String.Format("{0}:{1}", CustomKey, name);
		}

		/// <summary>
		/// Функция возвращает адрес картинки узла в коллекции картинок дерева устройств.
		/// </summary>
		public string NodeImageKey
		{
			get
			{
				// The icon set is read from configuration on every access.
				if (GetIconsType() == IconsType.GOST)
				{
					return Visualiser.GetGostKey();
				}

				return Visualiser.Key;
			}
		}

		/// <summary>
		/// Функция возвращает адрес картинки выбранного узла в коллекции картинок дерева устройств.
		/// </summary>
		public string SelectedNodeImageKey
		{
			get
			{
				if (GetIconsType() == IconsType.GOST)
				{
					return Visualiser.GetGostKey();
				}

				return Visualiser.Key;
			}
		}


		/// <summary>
		///  Виртуальная функция сохранения данных узла в xml.
		/// </summary>
		/// <param name="document">XML-документ, в который происходит запись.</param>
		/// <param name="id">Парантовый идентификатор.</param>
		/// <returns>Созданный xml-узел.</returns>
		public virtual XmlNode Save(XmlDocument document, Guid id)
		{
			// Info must be non-null here because TableID is read from it. The "adress" spelling
			// and the other attribute names must match what Load reads.
			XmlNode customNode = document.CreateNode(XmlNodeType.Element, "device", String.Empty);
			XmlNode adress = document.CreateNode(XmlNodeType.Attribute, "adress", String.Empty);
			adress.Value = CustomAddres;
			customNode.Attributes.SetNamedItem(adress);

			XmlNode guidId = document.CreateNode(XmlNodeType.Attribute, "guid", String.Empty);
			// The guid attribute is taken from the id argument, not from this node's own Guid.
			guidId.Value = id.ToString();
			customNode.Attributes.SetNamedItem(guidId);

			XmlNode stateNode = document.CreateNode(XmlNodeType.Attribute, "programmed", String.Empty);
			stateNode.Value = State.ToString();
			customNode.Attributes.SetNamedItem(stateNode);

			// tableId is written only when positive; Load reads it back into InfoID.
			if (Info.TableID > 0)
			{
				XmlNode infoIdNode = document.CreateNode(XmlNodeType.Attribute, "tableId", String.Empty);
				infoIdNode.Value = Info.TableID.ToString();
				customNode.Attributes.SetNamedItem(infoIdNode);
			}

			XmlNode imageNode = document.CreateNode(XmlNodeType.Attribute, "image", String.Empty);
			imageNode.Value = NodeImageKey;
			customNode.Attributes.SetNamedItem(imageNode);

			if (!string.IsNullOrEmpty(CustomName))
			{
				XmlNode nameNode = document.CreateNode(XmlNodeType.Attribute, "name", String.Empty);
				nameNode.Value = CustomName;
				customNode.Attributes.SetNamedItem(nameNode);
			}
			XmlNode itemW = document.CreateNode(XmlNodeType.Attribute, "item_weight", String.Empty);
			// Both weights go through getters that recompute from Info, so the saved values
			// reflect the current info.
			itemW.Value = ItemWeight.ToString();
			customNode.Attributes.SetNamedItem(itemW);

			XmlNode typeW = document.CreateNode(XmlNodeType.Attribute, "type_weight", String.Empty);
			typeW.Value = TypeWeight.ToString();
			customNode.Attributes.SetNamedItem(typeW);

			return customNode;
		}

		/// <summary>
		///  Виртуальная функция загрузки данных узла из xml
		/// </summary>
		/// <param name="node">Xml-узел, с которым работаем</param>
		public virtual void Load(XmlNode node)
        {
			// Every attribute is optional. A missing one leaves the current value unchanged.
			if (node.Attributes["adress"] != null)
			{
				CustomAddres = node.Attributes["adress"].Value;
			}
		    if (node.Attributes["image"] != null)
		    {
		        SelectedImageKey = node.Attributes["image"].Value;
		    }
            if (node.Attributes["image"] != null)
            {
                ImageKey = node.Attributes["image"].Value;
            }
            if (node.Attributes["tableId"] != null)
            {
                InfoID = Convert.ToInt32(node.Attributes["tableId"].Value);
            }
			if (node.Attributes["programmed"] != null)
			{
				// Enum.Parse throws on a state name it does not know.
				State = (TreeNodeState)Enum.Parse(typeof(TreeNodeState), node.Attributes["programmed"].Value);
			}
			else
			{
				// Without a programmed attribute InfoID becomes -1, even if tableId was read
				// above.
				InfoID = -1;
			}

			if (node.Attributes["guid"] != null)
			{
				// A malformed guid string throws here.
				Guid = new Guid(node.Attributes["guid"].Value);
			}

			if (node.Attributes["name"] != null)
			{
				// The name is applied through Info, which parses pending loadedData. With no info
				// the name is dropped.
				CustomName = node.Attributes["name"].Value;
			}
			if (node.Attributes["item_weight"] != null)
			{
				// The setters only fill the cached fields; the getters still answer from Info.
				ItemWeight = Convert.ToInt32(node.Attributes["item_weight"].Value);
			}
			if (node.Attributes["type_weight"] != null)
			{
				TypeWeight = Convert.ToInt32(node.Attributes["type_weight"].Value);
			}
			// load=true keeps the xml address. The name comes back from Info, so a node without
			// info is labelled with a null name.
			RenameNode(CustomName, true);
        }

		/// <summary>
		///  Виртуальная функция для проверки того, является ли устройство программируемым -
		///  по умолчанию - узел не программируемый.
		/// </summary>
		/// <returns>True - устройство может быть программировано, False - нет.</returns>
		public virtual bool IsProgrammable() { return false; }

		/// <summary>
		///  Свойство для получения текущего состояния узла дерева.
		/// </summary>
		public virtual TreeNodeState State 
		{
			get { return state; }
			set { state = value; }
		}

		/// <summary>
		/// Получение расширенного текста предмета.
		/// </summary>
		public virtual string GetAdditionText()
		{
			return Info.GetAdditionText();
		} 

		/// <summary>
		///  Виртуальный метод, который говорит, что устройство сброшено.
		/// </summary>
		public virtual bool DropProgrammed()
		{
			// Outside NormalWork mode the state is left untouched and false is returned.
			if (ConfigModeSingle.GetMode() != Mode.NormalWork)
			{
				return false;
			}
            State &= ~TreeNodeState.WasProgrammed;
			BaseConfigurationChecker.GetInstance().Touch();
			return true;
		}

		/// <summary>
		///  Виртуальный метод, который говорит, что устройство успешно запрограммировано.
		/// </summary>
		public virtual void Programmed()
		{
			// The checker is touched only on the transition into the programmed state, so repeated
			// calls do not notify it.
			if ((State & TreeNodeState.WasProgrammed) != TreeNodeState.WasProgrammed)
			{
				BaseConfigurationChecker.GetInstance().Touch();
			}
            State |= TreeNodeState.WasProgrammed;
            // The field is written directly, so an overridden State setter is not involved in
            // clearing New.
            state &= ~TreeNodeState.New;
		}

		/// <summary>
		///  Виртуальный метод, который говорит, что всю систему необходимо перезаписать.
		/// </summary>
		public virtual void DropProgrammedForWholeSystem()
		{
			// A system node is its own root; any other node uses its owning system. With no
			// system, nothing happens.
			SystemTreeNode system = this is SystemTreeNode ? this as SystemTreeNode : System;
			if (system != null)
			{
				TreeInspector inspector = new TreeInspector(system);
				while (inspector.GetNext())
				{
					CustomTreeNode node = inspector.Current;
					if (node != null)
						node.DropProgrammed();
				}
			}
		}

		public virtual void DropProgrammedForWholeSegment()
		{
			// Same walk as for a system, rooted at the segment node itself or at the owning
			// segment.
			SegmentTreeNode segment = this is SegmentTreeNode ? this as SegmentTreeNode : Segment;
			if (segment != null)
			{
				TreeInspector inspector = new TreeInspector(segment);
				while (inspector.GetNext())
				{
					CustomTreeNode node = inspector.Current;
					if (node != null)
						node.DropProgrammed();
				}
			}
		}

		/// <summary>
		/// Установить состояние нового устройства.
		/// </summary>
		public virtual void SetStateNew()
		{
			// This runs in any mode, unlike DropProgrammed, and always touches the checker.
			state |= TreeNodeState.New;
			state &= ~TreeNodeState.WasProgrammed;
			BaseConfigurationChecker.GetInstance().Touch();
		}

		/// <summary>
		/// Переопределение метода сравнения &lt;.
		/// </summary>
		/// <param name="obj">Объект для сравнения</param>
		/// <returns>Результат сравнения.</returns>
        public int CompareTo(object obj)
		{
			// Any other object counts as equal. Nodes are ordered by Info.Number read from m_info,
			// so both infos must exist; for example 3 against 7 gives -1.
			CustomTreeNode otherNode = obj as CustomTreeNode;
			if (otherNode == null)
			{
				return 0;
			}

            if (m_info.Number > otherNode.m_info.Number)
			{
				return 1;
			}
			if (m_info.Number == otherNode.m_info.Number)
			{
				return 0;
			}
			return -1;
		}

		/// <summary>
		///  Установка или получение переменной синхронизации.
		/// </summary>
		public bool NeedToSync
		{
			get { return NTSync; }
			set { NTSync = value; }
		}

		/// <summary>
		///  Поиск счётчика номеров для заданного типа вверх по дереву.
		/// </summary>
		/// <param name="type">Тип информации</param>
		/// <param name="node">Узел, с которого начинается поиск</param>
		/// <returns>Найденный счётчик номеров.</returns>
		private IModelCounter FindModelCounter(Type type, CustomTreeNode node)
		{
			// The search starts at the given node and walks up the ParentNode chain. The first
			// info whose counter covers the type wins; reaching the root without one throws.
			IContainModelCounter container = node.Info as IContainModelCounter;
			if (container != null && container.GetCounter().ContainsType(type))
			{
				return container.GetCounter();
			}
			if (node.ParentNode == null)
			{
				throw new Exception("Не найден счётчик номеров");
			}
			return FindModelCounter(type, node.ParentNode);
		}

		/// <summary>
		///  Получение нового номера для узла заданного типа.
		/// </summary>
		/// <param name="type">Тип информации</param>
		/// <param name="parentNode">Родительский узел</param>
		/// <returns>Новый номер.</returns>
		public int GetNewNumber(Type type, CustomTreeNode parentNode)
		{
			IModelCounter counter = FindModelCounter(type, parentNode);
			if (counter == null)
			{
				throw new Exception("Не найден счётчик номеров");
			}
			// The counter is asked for a number tied to the parent's Guid.
			return counter.GetNewNumber(type, parentNode.Guid);
		}

		/// <summary>
		///  Получение типа иконок из конфигурации.
		/// </summary>
		private IconsType GetIconsType()
		{
			string value = ConfigurationHolder.Configuration.GetParameter("IconsType");
			byte iconsType;
			// A missing or non-numeric parameter falls back to 0. Any byte value is cast without a
			// range check, for example "1" gives (IconsType)1.
			if (!byte.TryParse(value, out iconsType))
			{
				iconsType = 0;
			}
			return (IconsType)iconsType;
		}
	}
}
