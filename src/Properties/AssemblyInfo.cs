using System.Web.UI;

// The client scripts that ExceptionManager and the listeners reference through GetWebResourceUrl.
[assembly: WebResource("Ajax.Logging.Scripts.ExceptionManager.js", "text/javascript")]
[assembly: WebResource("Ajax.Logging.Scripts.AlertListener.js", "text/javascript")]
[assembly: WebResource("Ajax.Logging.Scripts.SysDebugListener.js", "text/javascript")]
[assembly: WebResource("Ajax.Logging.Scripts.PanelListener.js", "text/javascript")]
[assembly: WebResource("Ajax.Logging.Scripts.WebServiceListener.js", "text/javascript")]
