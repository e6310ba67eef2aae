/*
 * A two-way index of entities keyed by (id, parent id) pairs, so one id may sit under several
 * parents. `AddNode` and `Remove` update both dictionaries together, which keeps lookups by parent
 * and lookups by id in agreement. For example, `AddNode(a, p1, x)` then `AddNode(a, p2, y)` gives
 * `innerNodes {p1:{a:x}, p2:{a:y}}` and `invertNodes {a:{p1:x, p2:y}}`. `GetNodes(a)` then returns
 * x and y.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common;

namespace Telvanor.GUI.Common.TreeEnvironment
{
    public class BaseNodesList<T>
    {
        /// <summary>
        /// Parent id, then child id, then entity.
        /// </summary>
        private readonly Dictionary<Guid, Dictionary<Guid, T>> innerNodes = new Dictionary<Guid, Dictionary<Guid, T>>();
        /// <summary>
        /// Child id, then parent id, then entity; this mirrors `innerNodes`.
        /// </summary>
        private readonly Dictionary<Guid, Dictionary<Guid, T>> invertNodes = new Dictionary<Guid, Dictionary<Guid, T>>();

        public BaseNodesList()
        {
        }

        public void AddNode(Guid Id, Guid ParentId, T Entity)
        {
            Dictionary<Guid, T> t;

            if (innerNodes.ContainsKey(ParentId))
            {
                t = innerNodes[ParentId];
            }
            else
            {
                t = new Dictionary<Guid, T>();
                innerNodes.Add(ParentId, t);
            }

            // A repeated (Id, ParentId) pair keeps the first entity, and the new `Entity` is
            // ignored in both maps.
            if (!t.ContainsKey(Id))
            {
                t.Add(Id, Entity);
            }

            if (invertNodes.ContainsKey(Id))
            {
                t = invertNodes[Id];
            }
            else
            {
                t = new Dictionary<Guid, T>();
                invertNodes.Add(Id, t);
            }

            if (!t.ContainsKey(ParentId))
            {
                t.Add(ParentId, Entity);
            }
        }

        public bool ContainsNode(Guid id, Guid parentId)
        {
            if (innerNodes.ContainsKey(parentId))
            {
                return innerNodes[parentId].ContainsKey(id);
            }

            return false;
        }

        /// <summary>
        /// True while the id has at least one parent, because `Remove` deletes emptied entries.
        /// </summary>
        public bool ContainsNode(Guid id)
        {
            return  invertNodes.ContainsKey(id);
        }

        /// <summary>
        /// Throws `KeyNotFoundException` when either key is missing, so check `ContainsNode(id,
        /// parentId)` first.
        /// </summary>
        public T GetNode(Guid Id, Guid ParentId)
        {
            return innerNodes[ParentId][Id];
        }

        /// <summary>
        /// Returns the entity stored under each parent of `Id` as a new list; an unknown `Id`
        /// throws `KeyNotFoundException`.
        /// </summary>
        public System.Collections.Generic.ICollection<T> GetNodes(Guid Id)
        {
            var list = invertNodes[Id];

            return (from var in list
                   select var.Value).ToList();
        }

        /// <summary>
        /// Flattens `innerNodes` into (id, parent) addresses with their entities, in dictionary
        /// enumeration order.
        /// </summary>
        public System.Collections.Generic.ICollection<NodePair> GetPlanarNodes()
        {
            var list = new List<NodePair>();

            foreach (var dict in innerNodes)
            {
                foreach (var var in dict.Value)
                {
                    list.Add(new NodePair(new PairGuids(var.Key, dict.Key), var.Value));
                }
            }

            return list;
        }

        public void Remove(Guid Id, Guid ParentId)
        {
            // An unknown `ParentId` makes the call do nothing.
            if (innerNodes.ContainsKey(ParentId))
            {
                var list = innerNodes[ParentId];
                list.Remove(Id);
                // Emptied buckets are deleted, so after `Remove(a, p1)` in the example,
                // `invertNodes` is left as `{a:{p2:y}}` and `p1` disappears from `innerNodes`.
                if (list.Count == 0)
                {
                    innerNodes.Remove(ParentId);
                }

                var list2 = invertNodes[Id];
                list2.Remove(ParentId);
                if (list2.Count == 0)
                {
                    invertNodes.Remove(Id);
                }
            }
        }

        public void Clear()
        {
            innerNodes.Clear();
            invertNodes.Clear();
        }

        public struct NodePair
        {
            public readonly PairGuids Adress;
            public readonly T Entity;

            public NodePair(PairGuids Adress, T Entity)
            {
                this.Adress = Adress;
                this.Entity = Entity;
            }
        }
    }
}
