/*
 * Tests for the server-side logging path. They cover the provider collection's type checks, the
 * manager's response to a default provider name that matches no configured provider,
 * WebEventLogProvider's default name and description, and ExceptionLogService stamping request
 * details on each record before passing it to the default provider. RecordingLogProvider is the
 * provider the test config names as default, and the service test reads what reached it from its
 * static Logged list. That test fakes a request with ClientRequest and sets HttpContext.Current,
 * clearing it again at the end.
 */
namespace Ajax.Logging.Tests
{
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration.Provider;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Web.Hosting;
using Xunit;

/// <summary>
/// The provider that the test assembly's config names as default: it keeps what it is given.
/// </summary>
public class RecordingLogProvider : ExceptionLogProvider
{
    /// <summary>
    /// Static, so the instance the manager builds from config and the test read one shared list.
    /// Nothing here clears it, so the service test's check that it starts empty holds only while no
    /// other test logs through the default provider.
    /// </summary>
    public static readonly List<ExceptionInfo> Logged = new List<ExceptionInfo>();

    public override void Log(ExceptionInfo exception)
    {
        Logged.Add(exception);
    }
}

public class LogTests
{
    /// <summary>
    /// A request from a known client, as the host would hand it to the service.
    /// </summary>
    private class ClientRequest : SimpleWorkerRequest
    {
        /// <summary>
        /// The page name and an empty query string stand for the request; response output goes to a
        /// StringWriter that nothing reads.
        /// </summary>
        public ClientRequest() : base("ExceptionLogService.asmx", string.Empty, new StringWriter())
        {
        }

        public override string GetRemoteAddress()
        {
            return "127.0.0.2";
        }

        public override string GetRemoteName()
        {
            return "client.test";
        }

        public override string GetKnownRequestHeader(int index)
        {
            // HeaderUserAgent and HeaderCookie are the worker request's indexes for those headers,
            // and every other known header is reported as absent. The cookie header holds two
            // pairs, which gives the count of 2 checked below.
            return index == HeaderUserAgent ? "TestAgent/1.0" : index == HeaderCookie ? "session=abc; theme=dark" : null;
        }
    }

    [Fact]
    public void ProviderCollectionTakesOnlyExceptionLogProviders()
    {
        ExceptionLogProviderCollection providers = new ExceptionLogProviderCollection();

        // A provider of another base type is refused with ArgumentException and null with
        // ArgumentNullException, and neither attempt adds anything.
        Assert.Throws<ArgumentException>(() => providers.Add(new System.Configuration.LocalFileSettingsProvider()));
        Assert.Throws<ArgumentNullException>(() => providers.Add(null));
        Assert.Empty(providers);
    }

    [Fact]
    public void ManagerRefusesAMissingDefaultProvider()
    {
        string config = Path.GetTempFileName();
        // Copies the test config, changing the default provider name to one that no provider entry
        // carries.
        File.WriteAllText(config, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Replace("defaultProvider=\"Recording\"", "defaultProvider=\"Missing\""));
        // The config file is fixed per AppDomain, so a new domain is created that points at the
        // altered copy.
        AppDomain domain = AppDomain.CreateDomain("MissingProvider", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });

        try
        {
            // Logging in that domain finds no provider under the default name and throws
            // ProviderException.
            Assert.Throws<ProviderException>(() => domain.DoCallBack(() => ExceptionLogManager.Log(new ExceptionInfo())));
        }
        finally
        {
            // Cleanup runs even when the assertion fails, so the domain and the temporary file do
            // not outlive the test.
            AppDomain.Unload(domain);
            File.Delete(config);
        }
    }

    [Fact]
    public void WebEventLogProviderFillsABlankNameAndDescription()
    {
        WebEventLogProvider provider = new WebEventLogProvider();

        // A null config collection is refused with ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => provider.Initialize("WebEvent", null));

        // An empty name and an empty description are both replaced by the type name.
        provider.Initialize(string.Empty, new NameValueCollection { { "description", string.Empty } });
        Assert.Equal("WebEventLogProvider", provider.Name);
        Assert.Equal("WebEventLogProvider", provider.Description);
    }

    [Fact]
    public void ServiceStampsEachRecordAndLogsItThroughTheDefaultProvider()
    {
        // Loaded before a request exists, so the section is read from this assembly's config.
        Assert.IsType<RecordingLogProvider>(new ExceptionLogManager().Provider);
        HttpContext context = new HttpContext(new ClientRequest());
        // Parsed before the context is current, as its config lookup needs a hosted application.
        Assert.Equal(2, context.Request.Cookies.Count);
        HttpContext.Current = context;
        HttpContext.Current.User = new GenericPrincipal(new GenericIdentity("alice", "Forms"), new string[0]);
        ExceptionLogService service = new ExceptionLogService();
        ExceptionInfo first = new ExceptionInfo { Code = 105000, Message = "first" };
        ExceptionInfo second = new ExceptionInfo { Code = 105001, Message = "second" };

        try
        {
            // Both null and an empty array return false and reach no provider.
            Assert.False(service.Log(null));
            Assert.False(service.Log(new ExceptionInfo[0]));
            Assert.Empty(RecordingLogProvider.Logged);

            // Taken in UTC so that the stamped time can be bounded from below.
            DateTime before = DateTime.UtcNow;
            Assert.True(service.Log(new ExceptionInfo[] { first, second }));

            Assert.Equal(new ExceptionInfo[] { first, second }, RecordingLogProvider.Logged);
            foreach (ExceptionInfo logged in RecordingLogProvider.Logged)
            {
                Assert.Equal("alice", logged.UserName);
                Assert.True(logged.IsAuthenticated);
                Assert.Equal("127.0.0.2", logged.IPAddress);
                Assert.Equal("client.test", logged.Dns);
                Assert.Equal("TestAgent/1.0", logged.UserAgent);
                // Every record in one call carries the same ServerTime, so the second record's
                // stamp equals the first's.
                Assert.Equal(first.ServerTime, logged.ServerTime);
                // Each cookie name maps to its value.
                Assert.Equal(new Dictionary<string, string> { { "session", "abc" }, { "theme", "dark" } }, logged.Cookies);
            }

            Assert.Equal(DateTimeKind.Utc, first.ServerTime.Kind);
            // The stamp falls between the times read before and after the call.
            Assert.InRange(first.ServerTime, before, DateTime.UtcNow);
        }
        finally
        {
            HttpContext.Current = null;
        }
    }
}
}
