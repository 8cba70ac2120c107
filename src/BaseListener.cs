/*
 * Defines what every listener must supply: a registration script and the script files it depends
 * on. It also holds a back-reference to the owning ExceptionManager, which subclasses reach
 * through Owner.
 */
namespace Ajax.Logging
{
using System.Security.Permissions;
using System.Web.UI;

public abstract class BaseListener
{
    #region Fields

    private ExceptionManager _owner;

    #endregion Fields

    #region Properties

    public abstract string CreateScript
    {
        get;
    }

    public abstract System.Collections.Generic.IEnumerable<ScriptReference> ScriptReferences
    {
        get;
    }

    protected ExceptionManager Owner
    {
        get { return _owner; }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// ListenerCollection calls this on add, insert, replace and remove; passing null detaches the
    /// listener.
    /// </summary>
    public void SetOwner(ExceptionManager owner)
    {
        _owner = owner;
    }

    #endregion Methods
}
}
