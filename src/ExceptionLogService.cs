/*
 * Exposes a script-callable web method that takes a batch of client error reports. It stamps each
 * report with details of the current request and user, then forwards the reports one by one to
 * ExceptionLogManager.
 */
namespace Ajax.Logging
{
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.Services;
using System.Web.Services.Protocols;

[WebService(Namespace = "http://tempuri.org/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
[ScriptService]
public class ExceptionLogService : WebService
{
    #region Methods

    [WebMethod]
    public bool Log(ExceptionInfo[] exceptions)
    {
        // A null or empty batch returns false without logging; true means the loop reached the end
        // after handing every report on.
        if (exceptions != null&& exceptions.Length > 0)
        {
            string userName = Context.User.Identity.Name;
            bool isAuthenticated = Context.User.Identity.IsAuthenticated;
            HttpRequest request = Context.Request;
            string ipAddress = request.UserHostAddress;
            string dns = request.UserHostName;
            string userAgent = request.UserAgent;
            // Read once before the loop, so every report in the batch shares one UTC timestamp and
            // one set of request details.
            DateTime serverTime = DateTime.UtcNow;

            Dictionary<string, string> cookies = new Dictionary<string,string>();
            // Enumerating HttpCookieCollection yields cookie names; each name is looked up to copy
            // the cookie's value into a plain dictionary.
            foreach (string cookieName in request.Cookies)
            {
                HttpCookie cookie = request.Cookies[cookieName];
                cookies[cookie.Name] = cookie.Value;
            }

            foreach (ExceptionInfo exception in exceptions)
            {
                exception.IsAuthenticated = isAuthenticated;
                exception.UserName = userName;
                exception.IPAddress = ipAddress;
                exception.Dns = dns;
                exception.UserAgent = userAgent;
                exception.ServerTime = serverTime;
                // The same dictionary instance is assigned to every report, so changing one
                // report's cookies changes them all.
                exception.Cookies = cookies;

                ExceptionLogManager.Log(exception);
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    #endregion Methods
}
}
