/*
 * Tracks how many nodes of each type family can still be added below a root node, and carries a
 * small result object for command checks. A subclass registers TypedCounter entries in
 * AddCounters. Each entry pairs a list of types with a Counts whose CurrentCount starts at
 * MaxCount. Initialize clears the list, calls AddCounters, and then lowers each entry's
 * CurrentCount once for every matching node already in the tree. IncCount and DecCount adjust the
 * first matching entry afterwards. GetCanAddCount2 takes a different route: it recounts the live
 * tree against MaxCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core;
using Core.Logger;
using Core.tree;
using Core.Common;
using Localization;

namespace Engine
{
    /// <summary>
    /// A type matches an entry either by equality or subclassing (Types.ContainsType) or by
    /// implementing an interface in the entry's list.
    /// </summary>
    public abstract class BaseSystemCounter : IModelCounter
    {
        /// <summary>
        /// Entries are searched in list order, and most lookups stop at the first match, so their
        /// order decides which family a type falls into.
        /// </summary>
        protected readonly List<TypedCounter> counter;
        private readonly Logger log = ApplicationManager.Instance.GetLogger();
        private readonly DataController dc = ApplicationManager.Instance.GetDataController();

        /// <summary>
        /// The head node's info type, set once in the constructor and returned by GetInfoType.
        /// </summary>
        private Type infoType;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="infoType">тип нода для подсчета</param>
        protected BaseSystemCounter(Type infoType)
        {
            counter = new List<TypedCounter>();
            this.infoType = infoType;
        }

        /// <summary>
        /// Базовая инициализация для всех счетчиков
        /// </summary>
        /// <param name="counterOwner">корневой нод</param>
        public void Initialize(CustomTreeNode counterOwner)
        {
            // Order matters: entries must exist before RefreshCounters can subtract the existing
            // nodes from them.
            counter.Clear();
            AddCounters(counterOwner);
            RefreshCounters(counterOwner);
        }

        /// <summary>
        /// Обновление(инициализация)
        /// </summary>
        /// <param name="counterOwner">Корневой нод</param>
        protected void RefreshCounters(CustomTreeNode counterOwner)
        {
            if (counterOwner == null)
                return;

            // TreeInspector walks the tree under counterOwner, and each step exposes one node as
            // ins.Current.
            TreeInspector ins = new TreeInspector(counterOwner);
            while (ins.GetNext())
            {
                foreach (TypedCounter t in counter)
                {
                    // A node without Info is not counted anywhere.
                    if (ins.Current.Info == null)
                        break;

                    // An exact or subclass match lowers this entry's remaining count by one and
                    // stops checking further entries for this node.
                    if (t.T.ContainsType(ins.Current.Info.GetType()))
                    {
                        --t.Count.CurrentCount;
                        break;
                    }

                    // An interface match also lowers the count but does not break, so the same
                    // node can be subtracted from several later entries too.
                    if (t.T.ListTypes.Where(b => b.IsInterface)
                          .Any(b => b.IsAssignableFrom(ins.Current.Info.GetType())))
                    {
                        --t.Count.CurrentCount;
                    }
                }
            }
        }
        /// <summary>
        /// Возвращает счетчик для типа
        /// </summary>
        /// <param name="type">тип нода-контейнера</param>
        private TypedCounter FindCounter(Type type)
        {
            // Returns the first entry whose types contain the type by equality or subclassing.
            // Interface-only matches are not found here, so such types get a maximum of 0.
            if (type == null)
                return null;

            for (int i = 0; i < counter.Count; i++)
            {
                if (counter[i].T.ContainsType(type))
                    return counter[i];
            }
            return null;
        }
        /// <summary>
        /// Возвращает максимальный уровень
        /// </summary>
        /// <param name="type">тип нода-контейнера</param>
        public int GetMaxCount(Type type)
        {
            var counts = FindCounter(type);
            if (counts == null)
                return 0;

            return counts.Count.MaxCount;
        }
        /// <summary>
        /// Recursively counts every descendant of rootNode, but not rootNode itself, whose Info
        /// matches one of the types and is in logic. A node that is an ILogicGroupContainer is
        /// counted only when it is not in group logic. The inner loop runs over every type, so a
        /// node matching two listed types counts twice. For example, with types [A, IB] and a child
        /// of class A implementing IB, that child adds 2.
        /// </summary>
        public int GetCount(CustomTreeNode rootNode, List<Type> types)
        {
            if(rootNode == null)
                return 0;
            int count = 0;
            foreach (CustomTreeNode n in rootNode.Nodes)
            {
                foreach (Type t in types)
                {
                    // Interfaces are checked with IsAssignableFrom, because IsSubclassOf never
                    // matches an interface.
                    if (t.IsInterface)
                    {
                        if (t.IsAssignableFrom(n.Info.GetType()))
                        {
                            ILogicGroupContainer container = n.Info as ILogicGroupContainer;
                            if (container != null)
                            {
                                if (!container.IsInGroupLogic() && n.Info.InLogiс())
                                {
                                    count++;
                                }
                            }
                            else if (n.Info.InLogiс())
                            {
                                count++;
                            }
                        }
                    }
                    else if (n.Info.GetType() == t || n.Info.GetType().IsSubclassOf(t))
                    {
                        ILogicGroupContainer container = n.Info as ILogicGroupContainer;
                        if (container != null)
                        {
                            if (!container.IsInGroupLogic() && n.Info.InLogiс())
                            {
                                count++;
                            }
                        }
                        else if (n.Info.InLogiс())
                        {
                            count++;
                        }
                    }
                }
                // Descends into the child after checking it, so deeper levels are added to the
                // total.
                count += GetCount(n, types);
            }
            return count;
        }
        public int GetCount(CustomTreeNode rootNode, Type type)
        {
            // An unregistered type yields 0. Otherwise all types of the found entry are counted,
            // not only the requested one.
            var counts = FindCounter(type);
            if (counts == null)
                return 0;
            return GetCount(rootNode, counts.T.ListTypes);
        }
        /// <summary>
        /// Возвращает количество элементов,которое можно еще добавить
        /// </summary>
        /// <param name="type">тип базового нода</param>
        /// <param name="guid">GUID родительского нода</param>
        public virtual int GetCanAddCount(Type type, Guid guid)
        {
            if (type == null)
                return 0;

            // Returns the stored remaining count of the first entry matched directly or through an
            // interface. It returns 0 for a null or unknown type.
            foreach (TypedCounter counter in this.counter)
            {
                if (counter.T.ContainsType(type))
                    return counter.Count.CurrentCount;

                if (counter.T.ListTypes.Where(b => b.IsInterface).Any(b => b.IsAssignableFrom(type)))
                {
                    return counter.Count.CurrentCount;
                }
            }

            return 0;
        }

        /// <summary>
        /// Возвращает количество элементов, которые еще можно добавить
        /// </summary>
        public virtual int GetCanAddCount2(Type type, Guid guid)
        {
            // Recomputes from the live tree instead of the stored CurrentCount and clamps at zero.
            // For example, MaxCount 10 with 3 matching nodes under guid gives 7, and with 12
            // matching nodes it gives 0.
            return Math.Max(0, GetMaxCount(type) - GetCount(dc.GetNode(this, guid), type));
        }

        public virtual int GetCanAddCount2(Type type, Guid guid, ICollection<Guid> withoutItems)
        {
            // Here withoutItems does not change the result: the call goes straight to the
            // two-argument form, which overriding classes may replace.
            return GetCanAddCount2(type, guid);
        }

        /// <summary>
        /// Увеличивает счетчик наполненности
        /// </summary>
        /// <param name="type">тип базового нода</param>
        public virtual void IncCount(Type type)
        {
            // A null type is only logged. No counter changes.
            if (type == null)
            {
                log.Info(Strings.bg128);
                return;
            }

            // Only the first matching entry is incremented, whether matched by class or by
            // interface.
            foreach (TypedCounter counter in this.counter)
            {
                if (counter.T.ContainsType(type))
                {
                    ++counter.Count.CurrentCount;
                    return;
                }

                if (counter.T.ListTypes.Where(b => b.IsInterface).Any(b => b.IsAssignableFrom(type)))
                {
                    ++counter.Count.CurrentCount;
                    return;
                }
            }

            // Reached when no entry matches, and the type is passed to the log message.
            log.Info(Strings.bg138, type);
        }
        /// <summary>
        /// Уменьшает счетчик наполненности
        /// </summary>
        /// <param name="type">тип базового нода</param>
        public virtual void DecCount(Type type)
        {
            if (type == null)
            {
                log.Info(Strings.bg148);
                return;
            }

            // Mirrors IncCount: the first matching entry is decremented, and a null or unmatched
            // type is only logged.
            foreach (TypedCounter counter in this.counter)
            {
                if (counter.T.ContainsType(type))
                {
                    --counter.Count.CurrentCount;
                    return;
                }

                if (counter.T.ListTypes.Where(b => b.IsInterface).Any(b => b.IsAssignableFrom(type)))
                {
                    --counter.Count.CurrentCount;
                    return;
                }
            }
            log.Info(Strings.bg158, type);
        }
        /// <summary>
        /// Получает новый номер хоть что-нибудь
        /// </summary>
        /// <param name="type">тип базового нода</param>
        /// <param name="parentGuid">GUID родительского нода</param>
        public abstract int GetNewNumber(Type type, Guid parentGuid);
        /// <summary>
        /// Получить типы которые добавляются этим счетчиком и дочерними, которые с ним ассоциированны
        /// </summary>
        public virtual List<Type> GetAddedTypes()
        {
            // The base list is empty and new on each call, so callers cannot affect the counter
            // through it.
            return new List<Type>();
        }
        /// <summary>
        /// Тип InfoType для "головного" нода
        /// </summary>
        public Type GetInfoType()
        {
            return infoType;
        }

        /// <summary>
        /// Добавляет счетчики
        /// </summary>
        /// <param name="counterOwner">"головной" нод</param>
        protected abstract void AddCounters(CustomTreeNode counterOwner);

        /// <summary>
        /// Проверяет зарегистрирован ли такой тип в данном счетчике
        /// </summary>
        /// <param name="type"> проверяемый тип элемента</param>
        public bool ContainsType(Type type)
        {
            // Checks by equality or subclassing only. A type registered solely through an
            // interface in the list returns false.
            return counter.Any(count => count.T.ContainsType(type));
        }

        /// <summary>
        /// Тип счетчика
        /// </summary>
        protected internal class Types
        {
            /// <summary>
            /// Holds the list passed in, not a copy, so later changes to that list are seen here.
            /// </summary>
            readonly List<Type> types;

            public Types(List<Type> list)
            {
                types = list;
            }
            /// <summary>
            /// Есть ли такой тип в списке
            /// </summary>
            public bool ContainsType(Type type)
            {
                foreach (Type t in types)
                {
                    // Matches the type itself or any class derived from a listed type.
                    if (type.IsSubclassOf(t) || t == type)
                        return true;
                }
                return false;
            }
            public List<Type> ListTypes
            {
                get { return types; }
            }
        }
        /// <summary>
        /// Счетчик количества(для каждого семейства отдельный счетчик)
        /// </summary>
        protected internal class Counts
        {
            /// <summary>
            /// Starts equal to MaxCount and goes down as nodes are counted, so it holds the
            /// remaining capacity rather than the number present.
            /// </summary>
            private int currentCount;
            public int MaxCount;
            public Counts(int maxCount)
            {
                MaxCount = maxCount;
                CurrentCount = maxCount;
            }
            public int CurrentCount
            {
                get { return currentCount; }
                set { currentCount = value; }
            }
        }
        /// <summary>
        /// Типизированный счетчик
        /// </summary>
        protected class TypedCounter
        {
            /// <summary>
            /// Pairs one family of types with its shared Counts. Both are fixed at construction.
            /// </summary>
            private readonly Types types;
            private readonly Counts counts;
            public TypedCounter(Types types, Counts counts)
            {
                this.types = types;
                this.counts = counts;
            }
            public Types T
            {
                get { return types; }
            }
            public Counts Count
            {
                get { return counts; }
            }
        }
    }

    /// <summary>
    /// Результат проверки команды
    /// </summary>
    public class CommandCheckResult
    {
        /// <summary>
        /// A new result starts as successful with an empty Errors list, so a check reports failure
        /// only by setting IsOk to false.
        /// </summary>
        public CommandCheckResult()
        {
            IsOk = true;
        }
        /// <summary>
        /// Нод, где произошла ошибка
        /// </summary>
        public DeviceTreeNode Node { get; set; }
        /// <summary>
        /// Результат проверки
        /// </summary>
        public bool IsOk { get; set; }
        /// <summary>
        /// Адаптер который используется при проверке
        /// </summary>
        public IAdapter Adapter { get; set; }
        /// <summary>
        /// Сообщения об ошибках
        /// </summary>
        public List<string> Errors = new List<string>();
    }
}
