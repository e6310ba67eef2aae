using System;
using System.Collections.Generic;

namespace Core.Controls
{
  /// <summary>
  /// Поля словаря: хранилище и события изменения (обработчики не сериализуются,
  /// владелец подписывается заново после загрузки).
  /// </summary>
  [Serializable]
  public partial class SerializableDictionary<TKey, TValue>
  {
    /// <summary>Хранилище пар ключ-значение</summary>
    private Dictionary<TKey, TValue> hs;

    /// <summary>Событие на добавление</summary>
    [NonSerialized]
    public EventHandler<SerializableDictionaryEventArgs<TKey, TValue>> OnAdd;

    /// <summary>Событие на очищение</summary>
    [NonSerialized]
    public EventHandler<SerializableDictionaryEventArgs<TKey, TValue>> OnClear;

    /// <summary>Событие на удаление</summary>
    [NonSerialized]
    public EventHandler<SerializableDictionaryEventArgs<TKey, TValue>> OnRemove;
  }
}
