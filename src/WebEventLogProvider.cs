/*
 * Logs reports through ASP.NET health monitoring. Log wraps each ExceptionInfo in a
 * WebClientExceptionEvent and raises it, so the output goes wherever the health-monitoring rules
 * send it.
 */
namespace Ajax.Logging
{
using System;
using System.Collections.Specialized;

public class WebEventLogProvider : ExceptionLogProvider
{
    #region Methods

    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Globalization",
        "CA1303:DoNotPassLiteralsAsLocalizedParameters",
        Justification = "Assembly is not localized")]
    public override void Initialize(string name, NameValueCollection config)
    {
        if (config == null)
        {
            throw new ArgumentNullException("config");
        }

        // Default name and description are filled in before ProviderBase.Initialize, which rejects
        // an empty name.
        if (string.IsNullOrEmpty(name))
        {
            name = "WebEventLogProvider";
        }

        if (string.IsNullOrEmpty(config["description"]))
        {
            // Removed first because NameValueCollection.Add appends to an existing key, which
            // would produce a comma-joined value.
            config.Remove("description");
            config.Add("description", "WebEventLogProvider");
        }

        base.Initialize(name, config);
    }

    public override void Log(ExceptionInfo exception)
    {
        // One event is created and raised per report, with this provider as its source.
        new WebClientExceptionEvent(this, exception).Raise();
    }

    #endregion Methods
}
}
