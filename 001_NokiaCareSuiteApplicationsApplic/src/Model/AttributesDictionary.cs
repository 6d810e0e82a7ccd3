namespace Nokia.CareSuite.Applications.ApplicationLauncher.Model
{
  using System;
  using System.Collections.Generic;
  using System.Reflection;

  /// <summary>
  /// Represents a dictionary of attribute entries keyed by their attribute key.
  /// </summary>
  public abstract class AttributesDictionary
  {
    private readonly Dictionary<object, object> dictionary;
    private readonly Object defaultAttribute;

    /// <summary>
    /// Initializes a new instance of the AttributesDictionary class.
    /// </summary>
    protected AttributesDictionary()
    {
      this.dictionary = new Dictionary<object, object>();
      this.defaultAttribute = null;
      // GetType returns the derived type, so entries come from the subclass's public members.
      Type type = this.GetType();
      foreach (MemberInfo member in type.GetMembers())
      {
        foreach (IAttributeEntry attribute in member.GetCustomAttributes(typeof(IAttributeEntry), false))
        {
          // Add throws on a duplicate or null key, so each key may appear only once across all
          // members.
          this.dictionary.Add(attribute.Key, attribute);

          // Keys must be convertible to int, such as enum values. The entry whose key converts to
          // 0 becomes the fallback for FindByKey.
          if (Convert.ToInt32(attribute.Key) == 0)
          {
            this.defaultAttribute = attribute;
          }
        }
      }
    }

    /// <summary>
    /// Returns an attribute specified by a key.
    /// </summary>
    /// <param name="key">The key of an attribute to search.</param>
    /// <returns>A structure that represents the found attribute.</returns>
    protected Object FindByKey(Object key)
    {
      if (key != null && this.dictionary.ContainsKey(key))
      {
        return this.dictionary[key];
      }
      else
      {
        // A null or unknown key returns the key-0 entry, or null if no such entry exists.
        return this.defaultAttribute;
      }
    }

    /// <summary>
    /// Returns all attributes contained in the dictionary.
    /// </summary>
    /// <returns>Collection of all attributes.</returns>
    protected ICollection<object> GetAllEntries()
    {
      return new List<object>(this.dictionary.Values);
    }

    /// <summary>
    /// Returns all attributes sorted in an ascending order.
    /// </summary>
    /// <returns> sorted collection.</returns>
    protected ICollection<object> GetAllEntriesSorted()
    {
      var list = new List<object>(this.dictionary.Values);
      // Without a comparer, the entries must implement IComparable. Otherwise Sort throws
      // InvalidOperationException.
      list.Sort();
      return list;
    }

    /// <summary>
    /// Returns all entries sorted by the comparer function.
    /// </summary>
    /// <param name="comparer">A comparer function.</param>
    /// <returns> sorted collection.</returns>
    protected ICollection<object> GetAllEntriesSorted(IComparer<object> comparer)
    {
      var list = new List<object>(this.dictionary.Values);
      list.Sort(comparer);
      return list;
    }

    /// <summary>
    /// Returns all entries sorted by the comparer function.
    /// </summary>
    /// <param name="index">The zero-based starting index of the range to sort.</param>
    /// <param name="count">The length of the range to sort.</param>
    /// <param name="comparer">A comparer function.</param>
    /// <returns> sorted collection.</returns>
    protected ICollection<object> GetAllEntriesSorted(int index, int count, IComparer<object> comparer)
    {
      var list = new List<object>(this.dictionary.Values);
      // Only the given range is sorted and the rest keeps dictionary order. A range beyond the
      // entry count throws.
      list.Sort(index, count, comparer);
      return list;
    }
  }
}
