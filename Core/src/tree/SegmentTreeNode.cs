/*
 * Represents a segment in the device configuration tree. It builds typed child nodes for
 * segment-level entities and keeps a table that maps numeric table IDs to node GUIDs. AddNode has
 * two forms: one wraps an existing info object and keeps its positive TableID, the other creates a
 * fresh info through InfoCreator and numbers it with GetNewNumber. Both forms pick the node class
 * from the info key and fall back to DevFactory for other keys. They then copy the parent, system
 * and segment links before the child's RenameNode builds its label. SetGuidFromID fills the ID
 * table, GetGuidFromID and IsContainsGuidFromID read it, and DeleteGuidFromID and
 * ClearIDDictionary empty it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using Core;
using Core.DeviceTypes;
using Core.tree;
using Core.tree.Utils;

namespace Core.tree
{
    /// <summary>
    /// Дерево настройки устройств сегмента.
    /// </summary>
    public class SegmentTreeNode : DeviceTreeNode
    {

        /// <summary>
        /// Maps a table ID to the GUID of the node registered for it. Keys are unique, so
        /// SetGuidFromID ignores a second registration of the same ID.
        /// </summary>
        private readonly Dictionary<int, Guid> m_IdGuidTable = new Dictionary<int, Guid>();
        public SegmentTreeNode()
            : base()
        {
        }
        public override void AcceptVisitor<T>(T context, IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }
        /// <summary>
        /// Функция получения глобального имени по его ID.
        /// </summary>
        /// <param name="id">ID в системе.</param>
        public Guid GetGuidFromID(int id)
        {
            // An unknown ID returns Guid.Empty instead of throwing, so callers must test for
            // Guid.Empty or call IsContainsGuidFromID first.
            if (m_IdGuidTable.ContainsKey(id))
            {
                return m_IdGuidTable[id];
            }
            else
            {
                return Guid.Empty;
            }
            
        }
        /// <summary>
        /// Функция проверки, существует ли GUID с данным ID.
        /// </summary>
        /// <param name="id">ID в системе.</param>
        public bool IsContainsGuidFromID(int id)
        {
            return m_IdGuidTable.ContainsKey(id);
        }
        /// <summary>
        /// Функция удаления GUID из таблицы.
        /// </summary>
        /// <param name="node">Удаляемый элемент дерева</param>
        public void DeleteGuidFromID(CustomTreeNode node)
        {
            // A multi-address component holds several addresses. Every address number from slot 0
            // up to GetMaxCount is removed from the table, and the component's TableID is left
            // untouched.
            if (node.Info as IMultipleAddress != null)
            {
                IMultipleAddress Component = node.Info as IMultipleAddress;
                for (int i = 0; i < Component.GetMaxCount(); i++)
                {
                    // Slots without an address return null and are skipped.
                    if (Component.GetAddres(i) != null)
                    {
                        int Id = Component.GetAddres(i).GetNumber();
                        if (m_IdGuidTable.ContainsKey(Id))
                        {
                            m_IdGuidTable.Remove(Id);
                        }
                    }
                }
            }
            else
            {
                // A single-address info is removed by its TableID first. If that ID is not
                // registered, the entry is looked up by the node's GUID instead.
                if (m_IdGuidTable.ContainsKey(node.Info.TableID))
                {
                    m_IdGuidTable.Remove(node.Info.TableID);
                }
                else if (m_IdGuidTable.ContainsValue(node.Guid))
                {
                    // ContainsValue was checked just above, so First always finds a match. Only
                    // the first key holding that GUID is removed.
                    int key = m_IdGuidTable.Where(value => value.Value == node.Guid).Select(value => value.Key).First();
                    m_IdGuidTable.Remove(key);
                }
                // TableID becomes -1 whether or not an entry was found. A later AddNode with this
                // info then copies no old ID, because it copies only positive TableIDs.
                node.Info.TableID = -1;
            }
        }
        /// <summary>
        /// Функция добавления ID в таблицу.
        /// </summary>
        /// <param name="id">ID в системе.</param>
        /// <param name="node">Элемент дерева.</param>
        public void SetGuidFromID(int id, CustomTreeNode node)
        {
            // Only a free ID is taken. If the ID is already in the table, neither the node's
            // InfoID nor the table changes, so the first node registered for an ID keeps it.
            if (!m_IdGuidTable.ContainsKey(id))
            {
                node.InfoID = id;
                m_IdGuidTable.Add(id, node.Guid);
            }
        }
        /// <summary>
        /// Функция очистки таблицы Id-Guid
        /// </summary>
        public void ClearIDDictionary()
        {
            m_IdGuidTable.Clear();
        }
        /// <summary>
        /// Функция получения списка Guid из таблицы id-guid
        /// </summary>
        public IEnumerable<Guid> GetGuidsFromIDDictionary()
        {
            // ToList copies the values, so the returned read-only collection is a snapshot that
            // does not reflect later table changes.
            var guidList = m_IdGuidTable.Select(b => b.Value).ToList<Guid>();

            return new ReadOnlyCollection<Guid>(guidList);
        }
        public int GetCountGuidsInIdTable()
        {
            return m_IdGuidTable.Count;
        }

        public bool Load()
        {

            return true;

        }
        /// <summary>
        /// Функция добавления узла в дерево.
        /// </summary>
        /// <param name="name">Глобальное имя элемента.</param>
        /// <param name="newInfo">Добавляемый элемент.</param>
        public override CustomTreeNode AddNode(string name, BaseCustomInfo newInfo)
        {
            CustomTreeNode node;

            BaseCustomInfo baseInfo = newInfo;

            // The three segment-controller keys share one node class. The key tests run in order
            // and the first match wins.
            if (newInfo.Key == SegmentForm.SegmentControlKey 
                || newInfo.Key == SegmentForm.SegmentControlTKey
                || newInfo.Key == SegmentForm.SegmentControlTelKey)
            {
                node = new SegmentControlTreeNode();
            }
            else if (newInfo.Key == SegmentForm.RropKey)
            {
                node = new RropTreeNode();
            }
            else if (newInfo.Key == SegmentForm.LonPartitionKey)
            {
                node = new LonPartitionTreeNode();
            }
            else if (newInfo.Key == SegmentForm.LonPartitionGroupKey)
            {
                node = new LonPartitionGroupTreeNode();
            }
            else if (newInfo.Key == SegmentForm.ExtPartGroupKey)
            {
                node = new ExtinguisherPartitionGroupTreeNode();
            }
            else if (newInfo.Key == SegmentForm.RelayGroupKey)
            {
                node = new RelayGroupTreeNode();
            }
            else if (newInfo.Key == SegmentForm.AlertZoneKey)
            {
                node = new AlertZoneTreeNode();
            }
            else if (newInfo.Key == SegmentForm.FireZone)
            {
                // For fire zones, when the info implements IAlert, its relay group is set to the
                // info's own Number.
                node = new ExtinguisherZoneTreeNode();
                IAlert alert = newInfo as IAlert;
                if(alert != null)
                {
                    alert.SetRelayGroup(newInfo.Number);
                }

            }
            else if (newInfo.Key == SegmentForm.HWUserKey)
            {
                node = new HWUserTreeNode();
            }
            else if (newInfo.Key == SegmentForm.HWUserGroupKey)
            {
                node = new HWUserGroupTreeNode();
            }
            else if (newInfo.Key == SegmentForm.BSHES8HWUserGroupKey)
            {
                node = new Bshes8HWUserGroupTreeNode();
            }
            else
            {
                // Any other key is resolved by DevFactory from the info's runtime type.
                node = DevFactory.Instance.GetNodeInstanceForInfo(newInfo.GetType());
            }

            // Links the info to this segment's info. When this node has no info, the info's parent
            // is left as it was.
            if (this.Info != null)
                baseInfo.Parent = this.Info;
            // A positive TableID is reused as the node's InfoID. Zero or -1 leaves InfoID
            // unchanged.
            if (baseInfo.TableID > 0)
            {
                node.InfoID = baseInfo.TableID;
            }

            node.CustomName = name;

            node.Info = baseInfo;

            node.TypeWeight = baseInfo.TypeWeight();
            node.ItemWeight = baseInfo.ItemWeight();

            node.ParentNode = this;

            node.ParentGuid = Guid;


            // System and segment links are copied only when this node has them.
            if (System != null)
            {
                node.System = System;
                node.SystemGuid = SystemGuid;
            }

            if (Segment != null)
            {
                node.Segment = Segment;
                node.SegmentGuid = SegmentGuid;
            }

            // The child's own RenameNode runs with load set to false. In the overrides shown here,
            // that rebuilds CustomAddres from Info.Number before the label is set.
            node.RenameNode(name, false);
            return node;
        }
        /// <summary>
        /// Функция добавления узла в дерево.
        /// </summary>
        /// <param name="name">Глобальное имя элемента.</param>
        /// <param name="key">Ключ добавляемого элемента.</param>
        public override CustomTreeNode AddNode(string name, string key)
        {
            CustomTreeNode node;

            BaseCustomInfo newInfo;

            // Each branch creates the node first and then hands it to InfoCreator together with
            // the key.
            if (key == SegmentForm.SegmentControlKey)
            {
                node = new SegmentControlTreeNode();
                newInfo = InfoCreator.CreateByType(key, node);
                // Segment controllers always take number 1 instead of a number from GetNewNumber.
                newInfo.Number = 1;

                if (newInfo.Number == -1 || newInfo.Number != 1)
                {
                    return null;
                }
            }
            else if (key == SegmentForm.SegmentControlTKey
                || key == SegmentForm.SegmentControlTelKey)
            {
                node = new SegmentControlTreeNode();
                newInfo = InfoCreator.CreateByType(key, node);
                newInfo.Number = 1;
                // For these two controller keys, the new info's TableID is copied to the node at
                // once, unlike the plain controller key above.
                node.InfoID = newInfo.TableID;

                if (newInfo.Number == -1 || newInfo.Number != 1)
                {
                    return null;
                }
            }
            else if (key == SegmentForm.RropKey)
            {
                node = new RropTreeNode();
                newInfo = InfoCreator.CreateByType(key, node);
                newInfo.Number = GetNewNumber(newInfo.GetType(), this);
            }
            else if (key == SegmentForm.LonPartitionKey)
            {
                node = new LonPartitionTreeNode();
                newInfo = InfoCreator.CreateByType(key, node);
                // GetNewNumber is given the ILonPartiton interface here, not the info's concrete
                // type as in the other branches.
                newInfo.Number = GetNewNumber(typeof(ILonPartiton), this);
            }
            else if (key == SegmentForm.LonPartitionGroupKey)
            {
                node = new LonPartitionGroupTreeNode();
                newInfo = InfoCreator.CreateByType(key, node);
                // A LON partition group's global number starts equal to its local number. An
                // extinguisher partition group, below, starts with global number 0.
                newInfo.Number = GetNewNumber(newInfo.GetType(), this);
                ((CustomPartitionGroup)newInfo).GlobalNumber = newInfo.Number;
            }
            else if (key == SegmentForm.ExtPartGroupKey)
            {
                node = new ExtinguisherPartitionGroupTreeNode();
                newInfo = InfoCreator.CreateByType(key, node);
                newInfo.Number = GetNewNumber(newInfo.GetType(), this);
                ((CustomPartitionGroup)newInfo).GlobalNumber = 0;
            }
            else if (key == SegmentForm.RelayGroupKey)
            {
                node = new RelayGroupTreeNode();
                newInfo = InfoCreator.CreateByType(key, node);
                // A relay group's IAlert relay group is set to its own new number; for example,
                // group number 3 gets relay group 3.
                newInfo.Number = GetNewNumber(newInfo.GetType(), this);
                IAlert alert = newInfo as IAlert;
                if (alert != null)
                {
                    alert.SetRelayGroup(newInfo.Number);
                }
            }
            else if (key == SegmentForm.AlertZoneKey)
            {
                node = new AlertZoneTreeNode();
                newInfo = InfoCreator.CreateByType(key, node);
                newInfo.Number = GetNewNumber(newInfo.GetType(), this);
            }
            else if (key == SegmentForm.FireZone)
            {
                node = new ExtinguisherZoneTreeNode();
                newInfo = InfoCreator.CreateByType(key, node);
                newInfo.Number = GetNewNumber(newInfo.GetType(), this);
            }
            else if (key == SegmentForm.HWUserGroupKey)
            {
                node = new HWUserGroupTreeNode();
                newInfo = InfoCreator.CreateByType(key, node);
                newInfo.Number = GetNewNumber(newInfo.GetType(), this);
            }
            else if(key == SegmentForm.BSHES8HWUserGroupKey)
            {
                node = new Bshes8HWUserGroupTreeNode();
                newInfo = InfoCreator.CreateByType(key, node);
                newInfo.Number = GetNewNumber(newInfo.GetType(), this);
            }
            else
            {
                // Other keys are mapped to an info type and then to a node class through
                // DevFactory.
                node = DevFactory.Instance.GetNodeInstanceForInfo(DevFactory.Instance.GetCustomInfoTypeByKey(key));
                newInfo = InfoCreator.CreateByType(key, node);
                newInfo.Number = GetNewNumber(newInfo.GetType(), this);

                // Only this fallback branch treats -1 from GetNewNumber as failure and returns
                // null. The named branches keep whatever number is returned.
                if (newInfo.Number == -1)
                {
                    return null;
                }
            }

            if (this.Info != null)
                newInfo.Parent = this.Info;

            node.CustomName = name;

            node.Info = newInfo;

            node.TypeWeight = newInfo.TypeWeight();
            node.ItemWeight = newInfo.ItemWeight();

            node.ParentNode = this;

            node.ParentGuid = Guid;

            if (System != null)
            {
                node.System = System;
                node.SystemGuid = SystemGuid;
            }

            if (Segment != null)
            {
                node.Segment = Segment;
                node.SegmentGuid = SegmentGuid;
            }

            node.RenameNode(name, false);
            return node;
        }
        /// <summary>
        /// Функция обновления содержимого метки узла (Глобального имени).
        /// </summary>
        /// <param name="name">Глобальное наименование узла.</param>
        ///  <param name="load">Загрузка из файла</param>
        public override void RenameNode(string name, bool load)
        {
            // When load is true, the stored CustomAddres is kept; otherwise it is rebuilt from
            // Info.Number. For example, key X, number 2 and name Main give "X[2] - Main", and an
            // empty name gives "X[2]".
            CustomName = name;
            if (!load)
                CustomAddres = Info.Number.ToString();
            Text = !string.IsNullOrEmpty(name) ?
                string.Format("{0}[{1}] - {2}", CustomKey, CustomAddres, name) :
                string.Format("{0}[{1}]", CustomKey, CustomAddres);

        }
        /// <summary>
        /// Функция получения контроллера сегмента системы.
        /// </summary>
        public SegmentControlTreeNode GetSegmentController()
        {
            // Returns the first direct child that is a segment controller, or null when there is
            // none. Deeper levels are not searched.
            foreach (TreeNode node in Nodes)
            {
                SegmentControlTreeNode scNode = node as SegmentControlTreeNode;
                if (scNode != null)
                {
                    return scNode;
                }
            }
            return null;
        }
    }

}
