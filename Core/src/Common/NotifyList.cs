using System;
using System.Collections;
using System.Collections.Generic;

namespace Core.Common
{
    /// <summary>Список со вызовом событий</summary>
    /// <typeparam name="T">типы объектов</typeparam>
    public class NotifyList<T> : IList<T>
    {
        /// <summary>Событие на добавление</summary>
        public EventHandler<NotifyListEventArgs<T>> OnAdd;

        /// <summary>Событие на очищение</summary>
        public EventHandler<NotifyListEventArgs<T>> OnClear;

        /// <summary>Событие на удаление</summary>
        public EventHandler<NotifyListEventArgs<T>> OnRemove;

        /// <summary>Список</summary>
        private readonly List<T> innerList = new List<T>();

        /// <summary>Извлекает значение, указывающее на перечислителя, перебирающего элементы списка</summary>
        /// <returns>Перечислитель</returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates the inner list directly, so changing the list during a foreach throws
            // InvalidOperationException.
            return this.innerList.GetEnumerator();
        }

        /// <summary>Извлекает значение, указывающее на перечислителя, перебирающего элементы списка</summary>
        /// <returns>Перечислитель</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>Добавляет в конец списка элемент</summary>
        /// <param name="item">Элемент списка</param>
        public void Add(T item)
        {
            // A duplicate, by default equality, is dropped silently and raises no OnAdd. The check
            // is linear, so each add costs O(n).
            if (this.innerList.Contains(item))
            {
                return;
            }

            // OnAdd fires after the item is stored, so handlers already see it in the list.
            this.innerList.Add(item);
            if (this.OnAdd != null)
            {
                this.OnAdd.Invoke(this, new NotifyListEventArgs<T>(item));
            }
        }

        /// <summary>Добавляет лист в конец списка</summary>
        /// <param name="list">Лист</param>
        public void AddRange(IEnumerable<T> list)
        {
            // Each new element goes through Add, so OnAdd fires once per element. Repeats within
            // the input are dropped too, and a null input throws.
            foreach (T element in list)
            {
                if (innerList.Contains(element))
                {
                    continue;
                }

                Add(element);
            }
        }

        /// <summary>Очищает список</summary>
        public void Clear()
        {
            // OnClear fires after the list is emptied, with null event args, and no OnRemove is
            // raised for the items.
            this.innerList.Clear();
            if (this.OnClear != null)
            {
                this.OnClear.Invoke(this, null);
            }
        }

        /// <summary>Содержит ли список указанный элемент</summary>
        /// <param name="item">Элемент списка</param>
        /// <returns>Истина, если элемент содержится в списке</returns>
        public bool Contains(T item)
        {
            return this.innerList.Contains(item);
        }

        /// <summary>Копирует список начиная с заданного индекса</summary>
        /// <param name="array">Массив</param>
        /// <param name="arrayIndex">Индекс</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            this.innerList.CopyTo(array, arrayIndex);
        }

        /// <summary>Удаляет указанный элемент из списка</summary>
        /// <param name="item">Элемент, который должен быть удален</param>
        /// <returns>Истина, если элемент удален, иначе Ложь</returns>
        public bool Remove(T item)
        {
            // An absent item returns false without raising OnRemove.
            if (!this.innerList.Contains(item))
            {
                return false;
            }

            // OnRemove fires before removal, so handlers still find the item in the list. If a
            // handler throws, the item stays.
            if (this.OnRemove != null)
            {
                this.OnRemove.Invoke(this, new NotifyListEventArgs<T>(item));
            }

            return this.innerList.Remove(item);
        }

        /// <summary>Количество элементов в списке</summary>
        public int Count
        {
            get
            {
                return this.innerList.Count;
            }
        }

        /// <summary>Только для чтения или нет</summary>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>Определяет индекс элемента списка</summary>
        /// <param name="item">Элемент</param>
        /// <returns>Индекс элемента, слуси -1, если элемент не найден</returns>
        public int IndexOf(T item)
        {
            return this.innerList.IndexOf(item);
        }

        /// <summary>Вставляет элемент по заданному индексу</summary>
        /// <param name="index">индекс</param>
        /// <param name="item">Элемент</param>
        public void Insert(int index, T item)
        {
            // A duplicate is dropped before the index is used, so even an out-of-range index just
            // returns and raises no OnAdd.
            if (this.innerList.Contains(item))
            {
                return;
            }

            this.innerList.Insert(index, item);
            if (this.OnAdd != null)
            {
                this.OnAdd.Invoke(this, new NotifyListEventArgs<T>(item));
            }
        }

        /// <summary>Удаляет элемент по указанному индексу</summary>
        /// <param name="index">Индекс</param>
        public void RemoveAt(int index)
        {
            // The item is read first, so an invalid index throws ArgumentOutOfRangeException
            // before any event fires.
            T item = this.innerList[index];
            if (this.OnRemove != null)
            {
                this.OnRemove.Invoke(this, new NotifyListEventArgs<T>(item));
            }

            this.innerList.RemoveAt(index);
        }

        /// <summary>Индексатор</summary>
        /// <param name="index">Индекс элемента</param>
        /// <returns>Элемент по указанному индексу</returns>
        public T this[int index]
        {
            get
            {
                return this.innerList[index];
            }

            set
            {
                // Replacing by index raises no event and skips the duplicate check.
                this.innerList[index] = value;
            }
        }

        /// <summary>Сравнивается на равенство с объектом</summary>
        /// <param name="obj">Сравниваемы объект</param>
        /// <returns>Истина, если объекты равны</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The type must match exactly, so an instance of a derived type never equals a
            // NotifyList<T> here.
            if (obj.GetType() != typeof(NotifyList<T>))
            {
                return false;
            }

            return this.Equals((NotifyList<T>)obj);
        }

        /// <summary>Сравнивается на равенство с объектом</summary>
        /// <param name="obj">Сравниваемы объект</param>
        /// <returns>Истина, если объекты равны</returns>
        public bool Equals(NotifyList<T> obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.Count != this.Count)
            {
                return false;
            }

            // Lists are equal when they have the same length and pairwise equal items in the same
            // order. Event handlers are not compared.
            for (int i = 0; i < this.Count; i++)
            {
                if (!this[i].Equals(obj[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>Возвращает хеш код объекта</summary>
        /// <returns>Хеш код объекта</returns>
        public override int GetHashCode()
        {
            return this.innerList != null ? this.innerList.GetHashCode() : 0;
        }
    }

    /// <summary>Аргументы при событии</summary>
    /// <typeparam name="T">Тип объекта</typeparam>
    public class NotifyListEventArgs<T> : EventArgs
    {
        /// <summary>Элемент для добавления</summary>
        private readonly T element;

        /// <summary>Конструктор устанавливает элемент</summary>
        public NotifyListEventArgs(T element)
        {
            this.element = element;
        }

        /// <summary>Элемент</summary>
        public T Element
        {
            get
            {
                return this.element;
            }
        }
    }
}
