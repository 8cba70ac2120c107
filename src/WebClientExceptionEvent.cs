/*
 * Turns one ExceptionInfo into an ASP.NET health-monitoring event. The constructor passes the
 * report's message and code to WebBaseEvent. FormatCustomEventDetails writes the report's fields,
 * scripts and cookie names into the event text. WebEventLogProvider creates and raises one such
 * event per logged report.
 */
namespace Ajax.Logging
{
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Web.Management;

public class WebClientExceptionEvent : WebBaseEvent
{
    #region Fields

    private ExceptionInfo _exception;

    #endregion Fields

    #region Constructors (1)

    /// <summary>
    /// The report's Message becomes the event message and its Code the event code; exception is
    /// dereferenced in the base call, so null fails before the body runs.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
    public WebClientExceptionEvent(
        object source,
        ExceptionInfo exception)
        : base(
            exception.Message,
            source,
            exception.Code)
    {
        _exception = exception;
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Lines are written in a fixed order; empty Type, Description, StackTrace and Referrer print
    /// "n/a", while the other fields print as they are.
    /// </summary>
    public override void FormatCustomEventDetails(WebEventFormatter formatter)
    {
        formatter.AppendLine(
            string.Format(
                CultureInfo.CurrentCulture,
                "UserName: {0}",
                _exception.UserName));
        formatter.AppendLine(
            string.Format(
                CultureInfo.CurrentCulture,
                "Authenticated: {0}",
                _exception.IsAuthenticated.ToString(CultureInfo.CurrentCulture)));
        formatter.AppendLine(
            string.Format(
                CultureInfo.CurrentCulture,
                "UserAgent: {0}",
                _exception.UserAgent));
        formatter.AppendLine(
            string.Format(
                CultureInfo.CurrentCulture,
                "IPAddress: {0}",
                _exception.IPAddress));
        formatter.AppendLine(
            string.Format(
                CultureInfo.CurrentCulture,
                "Dns: {0}",
                _exception.Dns));
        formatter.AppendLine(
            string.Format(
                CultureInfo.CurrentCulture,
                "Type: {0}",
                GetNotAvailableIfEmpty(_exception.Type)));
        formatter.AppendLine(
            string.Format(
                CultureInfo.CurrentCulture,
                "Description: {0}",
                GetNotAvailableIfEmpty(_exception.Description)));
        formatter.AppendLine(
            string.Format(
                CultureInfo.CurrentCulture,
                "StackTrace: {0}",
                GetNotAvailableIfEmpty(_exception.StackTrace)));
        formatter.AppendLine(
            string.Format(
                CultureInfo.CurrentCulture,
                "LineNumber: {0}",
                _exception.LineNumber.ToString(CultureInfo.CurrentCulture)));
        formatter.AppendLine(
            string.Format(
                CultureInfo.CurrentCulture,
                "Url: {0}",
                _exception.Url));
        formatter.AppendLine(
            string.Format(
                CultureInfo.CurrentCulture,
                "Referrer: {0}",
                GetNotAvailableIfEmpty(_exception.Referrer)));

        // Scripts and Cookies never return null, so only the count is checked; an empty list
        // writes no heading.
        if (_exception.Scripts.Count > 0)
        {
            formatter.AppendLine("Scripts:");
            // Indentation is raised for the entries and restored after them, so later lines return
            // to the outer level.
            formatter.IndentationLevel++;
            foreach(string script in _exception.Scripts)
            {
                formatter.AppendLine(script);
            }
            formatter.IndentationLevel--;
        }

        if (_exception.Cookies.Count > 0)
        {
            formatter.AppendLine("Cookies:");
            formatter.IndentationLevel++;
            foreach (System.Collections.Generic.KeyValuePair<string, string> cookie in _exception.Cookies)
            {
                // Only cookie names are written, and each value is replaced with (hidden); for
                // example, a cookie named theme prints as "theme : (hidden)".
                formatter.AppendLine(
                    string.Format(
                        CultureInfo.CurrentCulture,
                        "{0} : {1}",
                        cookie.Key,
                        "(hidden)"));
            }
            formatter.IndentationLevel--;
        }

        // The base formatter runs after the custom lines.
        base.FormatCustomEventDetails(formatter);
    }

    private static string GetNotAvailableIfEmpty(string value)
    {
        // Null and empty both map to n/a; whitespace-only text is printed as is.
        if (string.IsNullOrEmpty(value))
        {
            return "n/a";
        }
        else
        {
            return value;
        }
    }

    #endregion Methods
}
}
