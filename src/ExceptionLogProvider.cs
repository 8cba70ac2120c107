/*
 * Base for configured log back ends; ExceptionLogManager hands each ExceptionInfo to a subclass's
 * Log.
 */
namespace Ajax.Logging
{
using System.Configuration.Provider;
using System.Security.Permissions;
using System.Web;

public abstract class ExceptionLogProvider : ProviderBase
{
    #region Methods

    public abstract void Log(ExceptionInfo exception);

    #endregion Methods
}
}
