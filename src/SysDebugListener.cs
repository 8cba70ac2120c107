/*
 * Gives the page two pieces of client script for a listener with no settings. ScriptReferences
 * names the embedded SysDebugListener.js resource that must be loaded, and CreateScript emits the
 * call that registers an instance of the client type with the same full name.
 */
namespace Ajax.Logging
{
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

[AspNetHostingPermissionAttribute(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal)]
[AspNetHostingPermissionAttribute(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
public class SysDebugListener : BaseListener
{
    #region Properties

    [Browsable(false)]
    public override string CreateScript
    {
        get
        {
            // For this class the call is
            // Ajax.Logging.ExceptionManager.getInstance().addListener(new
            // Ajax.Logging.SysDebugListener()); because GetType() is used, a subclass would
            // register its own name.
            return string.Format(
                CultureInfo.CurrentCulture,
                @"Ajax.Logging.ExceptionManager.getInstance().addListener(new {0}());",
                GetType().FullName);
        }
    }

    [Browsable(false)]
    public override System.Collections.Generic.IEnumerable<ScriptReference> ScriptReferences
    {
        get
        {
            ScriptReference[] references = new ScriptReference[1];
            // Needs Owner set first, because the URL comes from Owner.Page; GetType() selects the
            // assembly searched for the resource.
            references[0] =
                new ScriptReference(Owner.Page.ClientScript.GetWebResourceUrl(
                    GetType(),
                    "Ajax.Logging.Scripts.SysDebugListener.js"));

            return references;
        }
    }

    #endregion Properties
}
}
