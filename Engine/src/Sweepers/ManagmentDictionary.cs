using System;
using System.Collections.Generic;
using Core.Managment;

namespace Engine.Sweepers
{
    /// <summary>
    /// Типизированная реализация словаря для поиска элемента управления по различным критериям
    /// </summary>
    public class ManagmentDictionary
    {
        /// <summary>
        /// Segment GUID maps to that segment's items, keyed and sorted by number.
        /// </summary>
        protected readonly Dictionary<Guid, SortedDictionary<Int32, BaseManagment>> dictionary = new Dictionary<Guid, SortedDictionary<Int32, BaseManagment>>();

        /// <summary>
        /// Объект для исключительного обращения к словарю, использовать при перечислении
        /// </summary>
        [Obsolete]
        public readonly object SyncronizeObject = new object();

        /// <summary>
        /// Добавляет новый элемент в словарь
        /// </summary>
        /// <param name="segmentGuid">информация о сегменте на уровне приложения</param>
        /// <param name="managment">Элемент управления для добавления</param>
        public void AddManagmentItem(Guid segmentGuid, Int32 number, BaseManagment managment)
        {
            if (!dictionary.ContainsKey(segmentGuid))
                dictionary.Add(segmentGuid, new SortedDictionary<int, BaseManagment>());
            // A duplicate number within a segment is silently ignored, so the first item added
            // under that number is kept.
            if (!dictionary[segmentGuid].ContainsKey(number))
                dictionary[segmentGuid].Add(number, managment);
        }

        /// <summary>
        /// Возвращает элемент по GUID-у сегмента и номеру элемента
        /// </summary>
        /// <param name="segmentGuid">GUID сегмента</param>
        /// <returns>Элемент управления. null - если элемент не найден</returns>
        public BaseManagment GetManagment(Guid segmentGuid, Int32 number)
        {
            if (!dictionary.ContainsKey(segmentGuid))
                return null;
            if (!dictionary[segmentGuid].ContainsKey(number))
                return null;
            return dictionary[segmentGuid][number];
        }

        /// <summary>
        /// Перечисляемый список элементов управления
        /// </summary>
        public IEnumerable<BaseManagment> Items
        {
            get
            {
                // Returns a new list rather than the live values, so callers may enumerate while
                // items are added. Within each segment the items come in ascending number order.
                List<BaseManagment> res = new List<BaseManagment>();
                foreach (KeyValuePair<Guid, SortedDictionary<int, BaseManagment>> item in dictionary)
                {
                    res.AddRange(item.Value.Values);
                }
                return res;
            }
        }

        /// <summary>
        /// Returns an empty list, never null, for an unknown segment.
        /// </summary>
        public IEnumerable<BaseManagment> GetSegmentItems(Guid segmentGuid)
        {
            List<BaseManagment> res = new List<BaseManagment>();
            if (!dictionary.ContainsKey(segmentGuid))
                return res;
            res.AddRange(dictionary[segmentGuid].Values);
            return res;
        }

        /// <summary>
        /// Очищает коллекцию от всех объектов
        /// </summary>
        public void Clear()
        {
            // Items is a copied list, so Unsubscribe cannot disturb this enumeration. If any
            // Unsubscribe throws, the dictionary is not cleared.
            foreach (BaseManagment managment in Items)
            {
                managment.Unsubscribe();
            }
            dictionary.Clear();
        }
    }

}
