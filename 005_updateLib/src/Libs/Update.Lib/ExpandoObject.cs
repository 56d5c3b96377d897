/*
 * Keeps named values in one ordered dictionary and exposes them three ways: typed indexers by name
 * or by position, dynamic member and index access through the DynamicObject overrides, and
 * enumeration of name/value pairs. All paths read and write the same _properties store, so a value
 * set as obj.Name is also visible as obj["Name"] and at its position in that dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Diagnostics.CodeAnalysis;
using update.Lib.Collections;

namespace update.Lib
{
  /// <summary> Represents an object whose members (property names) can dynamically be added and removed at run time.
  /// </summary>
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "This class represent a JSON object. To emphasis this we suffix it with object and not with dictionary.")]
  public class ExpandoObject : DynamicObject, IEnumerable<KeyValuePair<string, object>>
  {
    private readonly OrderedDictionary<string, object> _properties = new OrderedDictionary<string, object>();

    #region IEnumerable<KeyValuePair<string,object>> Members

    IEnumerator IEnumerable.GetEnumerator()
    {
      return _properties.GetEnumerator();
    }

    public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
    {
      return _properties.GetEnumerator();
    }

    #endregion

    public object this[string key]
    {
      get { return _properties[key]; }
      set { _properties[key] = value; }
    }

    public object this[int index]
    {
      get { return _properties[index]; }
      set { _properties[index] = value; }
    }

    [SuppressMessage("Microsoft.Design", "CA1007:UseGenericsWhereAppropriate")]
    public bool TryGetValue(string key, out object value)
    {
      return _properties.TryGetValue(key, out value);
    }

    public bool Contains(string key)
    {
      return _properties.ContainsKey(key);
    }

    #region DynamicObject Members
    public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
    {
      var key = indexes[0];
      // An int key selects an entry by position; an out-of-range position becomes a false return
      // instead of letting the exception leave this method.
      if (key is int)
      {
        try
        {
          result = _properties[(int) key];
          return true;
        }
        catch(ArgumentOutOfRangeException)
        {
          result = null;
          return false;
        }
      }

      // Any key that is not an int is used as a property name, and a missing name gives false.
      return _properties.TryGetValue((string)key, out result);
    }

    public override bool TrySetIndex(SetIndexBinder binder, object[] indexes, object value)
    {
      var key = indexes[0];
      if (key is int)
      {
        try
        {
          _properties[(int) key] = value;
          return true;
        }
        catch(ArgumentOutOfRangeException)
        {
          return false;
        }
      }

      _properties[(string)key] = value;
      return true;
    }

    public override bool TryGetMember(GetMemberBinder binder, out object result)
    {
      var key = binder.Name;
      // Returning false for an unknown name leaves the dynamic binder to report the missing
      // member.
      if (!_properties.TryGetValue(key, out result)) return false;
      
      return true;
    }

    public override bool TrySetMember(SetMemberBinder binder, object value)
    {
      var key = binder.Name;
      // Member assignment never reports failure; it writes through the same store as the string
      // indexer.
      _properties[key] = value;
      return true;
    }
    #endregion
  }
}
