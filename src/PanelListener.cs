/*
 * Registers a client listener tied to a Panel on the page. Panel holds the panel's server ID.
 * CreateScript resolves that ID through the owner's naming container to the rendered client ID and
 * embeds it in the registration call, and ScriptReferences points at the embedded client script.
 * Both getters use Owner, so SetOwner must have run first.
 */
namespace Ajax.Logging
{
using System;
using System.ComponentModel;
using System.Globalization;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

[DefaultProperty("Panel")]
[AspNetHostingPermissionAttribute(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal)]
[AspNetHostingPermissionAttribute(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
public class PanelListener : BaseListener
{
    #region Fields

    private string _panelId = string.Empty;

    #endregion Fields

    #region Properties

    [Category("Behavior")]
    [DefaultValue("")]
    [IDReferenceProperty(typeof(Panel))]
    public string Panel
    {
        // Holds a server control ID, not a Panel object; IDReferenceProperty lets the designer
        // offer Panel IDs.
        get { return _panelId; }
        set { _panelId = value; }
    }

    [Browsable(false)]
    public override string CreateScript
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Globalization",
            "CA1303:DoNotPassLiteralsAsLocalizedParameters",
            Justification = "Assembly is not localized")]
        get
        {
            // A null or empty ID fails here with its own message instead of as a failed lookup.
            if (string.IsNullOrEmpty(Panel))
            {
                throw new InvalidOperationException("Panel must be specified.");
            }

            // Only the owner's naming container is searched, so the panel must sit in the same
            // container; a control of another type also yields null.
            Panel panel =
                Owner.NamingContainer.FindControl(this.Panel) as Panel;

            if (panel == null)
            {
                throw new InvalidOperationException("Unable to find the specified panel.");
            }

            // For a panel whose ClientID is ctl00_Log the result is
            // Ajax.Logging.ExceptionManager.getInstance().addListener(new
            // Ajax.Logging.PanelListener('<br/>', 'ctl00_Log'));
            return string.Format(
                CultureInfo.CurrentCulture,
                @"Ajax.Logging.ExceptionManager.getInstance().addListener(new {0}('<br/>', '{1}'));",
                this.GetType().FullName,
                panel.ClientID);
        }
    }

    [Browsable(false)]
    public override System.Collections.Generic.IEnumerable<ScriptReference> ScriptReferences
    {
        get
        {
            ScriptReference[] references = new ScriptReference[1];
            // The resource is looked up in this type's assembly, with the URL taken from the
            // owner's page.
            references[0] =
                new ScriptReference(Owner.Page.ClientScript.GetWebResourceUrl(
                    this.GetType(),
                    "Ajax.Logging.Scripts.PanelListener.js"));

            return references;
        }
    }

    #endregion Properties
}
}
