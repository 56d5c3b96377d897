/*
 * Narrows the non-generic weak reference to type T: each constructor passes straight to the base
 * class, and Target casts the base target to T.
 */
using System;
using System.Runtime.Serialization;

namespace update.Lib
{
  /// <summary> Typesafe wrapper around <see cref="WeakReference"/>.
  /// </summary>
  /// <typeparam name="T"></typeparam>
  [Serializable]
  public class WeakReference<T> : WeakReference where T : class
  {
    #region ctors

    public WeakReference(T target) : base(target) { }

    public WeakReference(T target, bool trackResurrection) : base(target, trackResurrection) { }

    protected WeakReference(SerializationInfo info, StreamingContext context) : base(info, context) { }

    #endregion

    #region public members

    public new T Target
    {
      // A collected target yields null, because casting null to a class type succeeds.
      get { return (T) base.Target; }
      set { base.Target = value; }
    }

    #endregion
  }
}
