/*
 * Keeps a page's listeners in order and keeps each listener's owner in step with its membership.
 * Add, Insert and indexer assignment set the owner given to the internal constructor; Remove and
 * replacement through the indexer set it back to null. The typed members wrap CollectionBase's
 * InnerList, and the generic enumerator lets callers iterate BaseListener without casting.
 */
namespace Ajax.Logging
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Web;

[AspNetHostingPermissionAttribute(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal)]
[AspNetHostingPermissionAttribute(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
public class ListenerCollection : CollectionBase, IEnumerable<BaseListener>
{
        #region Constructors (1) 

        internal ListenerCollection(ExceptionManager owner) : base()
        {
            _owner = owner;
        }

        #endregion Constructors 

        #region Fields (1) 

    private ExceptionManager _owner;
        #endregion Fields 

        #region Properties (1) 

    public BaseListener this[int index]
    {
        get { return (BaseListener)InnerList[index]; }
        // The outgoing listener is detached before the new one is attached, so assigning a
        // listener over itself still leaves it owned.
        set
        {
            ((BaseListener)InnerList[index]).SetOwner(null);
            value.SetOwner(_owner);
            InnerList[index] = value;
        }
    }

        #endregion Properties 

        #region Methods (7) 

        // Public Methods (7) 

    [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", Justification = "Assembly is not localized")]
    public int Add(BaseListener value)
    {
        if (value == null)
        {
            throw new ArgumentException("Listener cannot be null.");
        }

        value.SetOwner(_owner);
        // Returns the new item's zero-based position; duplicates are not rejected, so the same
        // listener can appear twice.
        return InnerList.Add(value);
    }

    public bool Contains(BaseListener value)
    {
        return InnerList.Contains(value);
    }

    public int IndexOf(BaseListener value)
    {
        return InnerList.IndexOf(value);
    }

    [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", Justification = "Assembly is not localized")]
    public void Insert(int index, BaseListener value)
    {
        if (value == null)
        {
            throw new ArgumentException("Listener cannot be null.");
        }

        value.SetOwner(_owner);
        InnerList.Insert(index, value);
    }

    [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", Justification = "Assembly is not localized")]
    public void Remove(BaseListener value)
    {
        if (value == null)
        {
            throw new ArgumentException("Listener cannot be null.");
        }

        // The owner is cleared even if the listener is not in the list, because InnerList.Remove
        // does nothing for a missing item.
        value.SetOwner(null);
        InnerList.Remove(value);
    }

    /// <summary>
    /// Goes through ICollection.CopyTo on the inner list, so the array needs room from index
    /// onward.
    /// </summary>
    public void CopyTo(BaseListener[] array, int index)
    {
        ((ICollection)this).CopyTo(array, index);
    }

    /// <summary>
    /// The new keyword hides CollectionBase's non-generic GetEnumerator; iteration through the
    /// non-generic IEnumerable interface still uses the base enumerator.
    /// </summary>
    public new IEnumerator<BaseListener> GetEnumerator()
    {
        foreach(BaseListener item in InnerList)
        {
            yield return item;
        }
    }

        #endregion Methods 

}
}
