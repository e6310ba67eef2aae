/*
 * Wraps a generic Dictionary so XmlSerializer can write and read it, raising OnAdd, OnClear and
 * OnRemove when entries change through Add, Clear and Remove. WriteXml emits each pair as a
 * SerializableKeyValuePair element with Key and Value children. ReadXml reads that layout back
 * through Add, so loading raises OnAdd once per pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Core.Controls
{
  public partial class SerializableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IXmlSerializable
  {
    public SerializableDictionary()
    {
      hs = new Dictionary<TKey, TValue>();
    }

    #region IXmlSerializable Members
    /// <summary>
    /// Writes only the pair elements; the enclosing element comes from the caller.
    /// </summary>
    void IXmlSerializable.WriteXml(XmlWriter writer)
    {
      XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
      XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

      foreach (KeyValuePair<TKey, TValue> pair in this)
      {
        writer.WriteStartElement("SerializableKeyValuePair");

        writer.WriteStartElement("Key");
        keySerializer.Serialize(writer, pair.Key);
        writer.WriteEndElement();

        writer.WriteStartElement("Value");
        valueSerializer.Serialize(writer, pair.Value);
        writer.WriteEndElement();

        writer.WriteEndElement();
      }
    }

    void IXmlSerializable.ReadXml(XmlReader reader)
    {
      // An XmlException ends reading quietly, and pairs added before it stay in the dictionary.
      try
      {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        // Steps past the enclosing start element, then reads pairs until that element's end tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
          // Any other element stops reading at once, leaving it and the closing tag unread.
          if (!reader.IsStartElement("SerializableKeyValuePair"))
            return;
          reader.ReadStartElement("SerializableKeyValuePair");

          reader.ReadStartElement("Key");
          TKey key = (TKey) keySerializer.Deserialize(reader);
          reader.ReadEndElement();

          reader.ReadStartElement("Value");
          TValue value = (TValue) valueSerializer.Deserialize(reader);
          reader.ReadEndElement();

          // Add throws on a duplicate key, and that exception is not caught here.
          Add(key, value);
          reader.ReadEndElement();
          reader.MoveToContent();
        }
        reader.ReadEndElement();
      }
      catch (XmlException)
      {
      }
    }

    XmlSchema IXmlSerializable.GetSchema()
    {
      return null;
    }
    #endregion

    #region IEnumerable<KeyValuePair<TKey,TValue>> Members
    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
      return hs.GetEnumerator();
    }
    #endregion

    IEnumerator IEnumerable.GetEnumerator()
    {
      return (IEnumerator) hs.GetEnumerator();
    }

    #region ICollection<KeyValuePair<TKey,TValue>> Members
    public void Add(KeyValuePair<TKey, TValue> item)
    {
      hs.Add(item.Key, item.Value);

      if (OnAdd != null)
        OnAdd(this, new SerializableDictionaryEventArgs<TKey, TValue>(item.Key, item.Value));
    }

    public void Clear()
    {
      hs.Clear();

      if (OnClear != null)
        OnClear(this, null);
    }

    /// <summary>
    /// Matches on the key alone.
    /// </summary>
    public bool Contains(KeyValuePair<TKey, TValue> item)
    {
      return hs.ContainsKey(item.Key);
    }

    public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
    {
      ((ICollection<KeyValuePair<TKey, TValue>>) hs).CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// OnRemove runs before removal, even when the key is absent and false is returned.
    /// </summary>
    public bool Remove(KeyValuePair<TKey, TValue> item)
    {
      if (OnRemove != null)
        OnRemove(this, new SerializableDictionaryEventArgs<TKey, TValue>(item.Key, item.Value));

      return hs.Remove(item.Key);
    }

    public int Count
    {
      get { return hs.Count; }
    }

    public bool IsReadOnly
    {
      get { return false; }
    }
    #endregion

    #region IDictionary<TKey,TValue> Members
    public bool ContainsKey(TKey key)
    {
      return hs.ContainsKey(key);
    }

    public void Add(TKey key, TValue value)
    {
      hs.Add(key, value);

      if (OnAdd != null)
        OnAdd(this, new SerializableDictionaryEventArgs<TKey, TValue>(key, value));
    }

    public bool Remove(TKey key)
    {
      // Handlers receive null event arguments here.
      if (OnRemove != null)
        OnRemove(this, null);

      return hs.Remove(key);
    }

    public bool TryGetValue(TKey key, out TValue value)
    {
      return hs.TryGetValue(key, out value);
    }

    public TValue this[TKey key]
    {
      get { return hs[key]; }
      // The setter adds or replaces without raising OnAdd.
      set { hs[key] = value; }
    }
    #endregion

    /// <summary>
    /// Equal counts plus every src key being present here with an equal value, by the default
    /// comparer, means both hold the same pairs.
    /// </summary>
    bool EqualDicts(ICollection<KeyValuePair<TKey, TValue>> src)
    {
      if (hs.Count != src.Count)
        return false;

      foreach (KeyValuePair<TKey, TValue> kv in src)
        if (!hs.ContainsKey(kv.Key))
          return false;
        else
        {
          TValue lft = kv.Value;
          TValue rgt = hs[kv.Key];
          if (!EqualityComparer<TValue>.Default.Equals(lft, rgt))
            return false;
        }
      return true;
    }

    /// <summary>
    /// Example: holding {a:1,b:2} and given {a:1,b:3}, b differs, so Clear raises OnClear and both
    /// pairs are re-added with OnAdd. Given equal contents, nothing changes and no event fires.
    /// </summary>
    public void JoinWith(IDictionary<TKey, TValue> src)
    {
      if (!EqualDicts(src))
      {
        Clear();
        foreach (KeyValuePair<TKey, TValue> kv in src)
          Add(kv.Key, kv.Value);
      }
    }

    public ICollection<TKey> Keys { get { return hs.Keys; } }

    public ICollection<TValue> Values { get { return hs.Values; } }
  }
}
