/*
 * Maps the ajaxExceptionLogSetting configuration section: a list of named provider entries and the
 * name of the default one, which ExceptionLogManager looks up.
 */
namespace Ajax.Logging
{
using System.Configuration;

public class ExceptionLogProviderSettings : ConfigurationSection
{
    #region Fields

    internal const string SectionName = "ajaxExceptionLogSetting";

    #endregion Fields

    #region Properties

    [ConfigurationProperty("providers")]
    public ProviderSettingsCollection Providers
    {
        get { return (ProviderSettingsCollection)base["providers"]; }
    }

    /// <summary>
    /// Defaults to WebEvent when omitted, so a provider entry with that name must exist; the
    /// validator rejects an empty string.
    /// </summary>
    [ConfigurationProperty("defaultProvider", DefaultValue = "WebEvent")]
    [StringValidator(MinLength = 1)]
    public string DefaultProvider
    {
        get { return (string)base["defaultProvider"]; }
        set { base["defaultProvider"] = value; }
    }

    #endregion Properties
}
}
