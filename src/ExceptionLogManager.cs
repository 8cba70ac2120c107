/*
 * Routes each report to the configured default ExceptionLogProvider. On first use, LoadProviders
 * reads the ajaxExceptionLogSetting section, builds every listed provider and picks the one named
 * by defaultProvider. The results live in static fields shared by all callers and instances, so
 * once loading succeeds the configuration is not read again in that application domain.
 */
namespace Ajax.Logging
{
using System.Configuration;
using System.Configuration.Provider;
using System.Diagnostics.CodeAnalysis;
using System.Web.Configuration;

public class ExceptionLogManager
{
    #region Fields

    private static ExceptionLogProvider _provider;
    private static ExceptionLogProviderCollection _providers;
    private static object _lock = new object();

    #endregion Fields

    #region Properties

    public ExceptionLogProvider Provider
    {
        get
        {
            LoadProviders();
            return _provider;
        }
    }

    public ExceptionLogProviderCollection Providers
    {
        get
        {
            LoadProviders();
            return _providers;
        }
    }

    #endregion Properties

    #region Methods

    public static void Log(ExceptionInfo exception)
    {
        LoadProviders();
        // Log is static and needs no instance; the Provider and Providers properties load and
        // return the same static state.
        _provider.Log(exception);
    }

    [SuppressMessage(
        "Microsoft.Globalization",
        "CA1303:DoNotPassLiteralsAsLocalizedParameters",
        Justification = "Assembly is not localized")]
    private static void LoadProviders()
    {
        // Checked outside the lock to skip locking once loaded, and again inside so only one
        // thread builds the providers.
        if (_provider == null)
        {
            lock (_lock)
            {
                if (_provider == null)
                {
                    ExceptionLogProviderSettings providerSettings =
                        (ExceptionLogProviderSettings)ConfigurationManager.GetSection(ExceptionLogProviderSettings.SectionName);

                    _providers = new ExceptionLogProviderCollection();
                    ProvidersHelper.InstantiateProviders(
                        providerSettings.Providers,
                        _providers,
                        typeof(ExceptionLogProvider));

                    // An unknown name gives null here rather than throwing, and the check below
                    // turns that into a ProviderException; because _provider stays null, the next
                    // call rebuilds everything.
                    _provider = _providers[providerSettings.DefaultProvider];

                    if (_provider == null)
                    {
                        throw new ProviderException("Unable to load default ExceptionLogProvider");
                    }
                }
            }
        }
    }

    #endregion Methods
}
}
