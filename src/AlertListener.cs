/*
 * Gives the page two pieces of client script for a listener with no settings. ScriptReferences
 * names the embedded AlertListener.js resource that must be loaded, and CreateScript emits the
 * call that registers an instance of the client type with the same full name.
 */
namespace Ajax.Logging
{
using System.ComponentModel;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

[AspNetHostingPermissionAttribute(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal)]
[AspNetHostingPermissionAttribute(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
public class AlertListener : BaseListener
{
    #region Properties

    [Browsable(false)]
    public override string CreateScript
    {
        get
        {
            // For this class the result is
            // Ajax.Logging.ExceptionManager.getInstance().addListener(new
            // Ajax.Logging.AlertListener()); because GetType() is used, a subclass would register
            // its own full name instead.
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
            // Owner must already be set through SetOwner, because the URL comes from the owner's
            // page; GetType() also picks the assembly that holds the resource.
            references[0] =
                new ScriptReference(Owner.Page.ClientScript.GetWebResourceUrl(
                    GetType(),
                    "Ajax.Logging.Scripts.AlertListener.js"));

            return references;
        }
    }

    #endregion Properties
}
}
