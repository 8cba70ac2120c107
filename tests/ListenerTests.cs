/*
 * Unit tests for listener and manager behaviour that runs without a live request. They cover the
 * manager's pre-render check for a script manager, how the listener collection sets and clears
 * each listener's owner, and the checks that WebServiceListener and PanelListener make before
 * producing script. Nested subclasses expose protected members so the tests can reach them. Each
 * test builds its own manager and listeners, so no state is shared between tests.
 */
namespace Ajax.Logging.Tests
{
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Xunit;

public class ListenerTests
{
    /// <summary>
    /// Derives from AlertListener only to read the protected Owner property, which the listener
    /// collection sets and clears.
    /// </summary>
    private class OwnerProbe : AlertListener
    {
        public ExceptionManager Manager
        {
            get { return Owner; }
        }
    }

    /// <summary>
    /// Exposes the protected OnPreRender so the test can run the pre-render check directly, without
    /// driving the page lifecycle.
    /// </summary>
    private class PageManager : ExceptionManager
    {
        public void RaisePreRender()
        {
            OnPreRender(EventArgs.Empty);
        }
    }

    [Fact]
    public void ExceptionManagerNeedsAScriptManager()
    {
        Page page = new Page();
        PageManager manager = new PageManager();
        page.Controls.Add(manager);

        // The page holds no ScriptManager control, so the pre-render check throws with this exact
        // message.
        Assert.Equal("ScriptManager required on the page.", Assert.Throws<InvalidOperationException>(() => manager.RaisePreRender()).Message);
    }

    [Fact]
    public void ListenerCollectionSetsAndClearsTheOwner()
    {
        ExceptionManager manager = new ExceptionManager();
        OwnerProbe added = new OwnerProbe();
        OwnerProbe inserted = new OwnerProbe();
        OwnerProbe replacement = new OwnerProbe();

        manager.Listeners.Add(added);
        manager.Listeners.Insert(0, inserted);
        Assert.Same(manager, added.Manager);
        Assert.Same(manager, inserted.Manager);
        Assert.Same(inserted, manager.Listeners[0]);

        // Setting index 0 gives the new listener the owner and takes it away from the listener it
        // displaced.
        manager.Listeners[0] = replacement;
        Assert.Same(manager, replacement.Manager);
        Assert.Null(inserted.Manager);

        manager.Listeners.Remove(added);
        Assert.Null(added.Manager);
        // Only the replacement remains, because "inserted" was displaced by the indexer set and
        // "added" was removed.
        Assert.Equal(new BaseListener[] { replacement }, manager.Listeners);

        // Add, Insert and Remove all reject null with ArgumentException.
        Assert.Throws<ArgumentException>(() => manager.Listeners.Add(null));
        Assert.Throws<ArgumentException>(() => manager.Listeners.Insert(0, null));
        Assert.Throws<ArgumentException>(() => manager.Listeners.Remove(null));
    }

    [Fact]
    public void WebServiceListenerRefusesShortIntervalsAndMissingSettings()
    {
        WebServiceListener listener = new WebServiceListener();

        // 3000 is the lowest interval accepted; 2999 is refused.
        Assert.Throws<ArgumentException>(() => listener.LogInterval = 2999);
        listener.LogInterval = 3000;
        Assert.Equal(3000, listener.LogInterval);

        listener.ServiceMethod = "Log";
        // CreateScript is a property whose getter checks the settings first; with a method but no
        // path it throws this message.
        Assert.Equal("ServicePath must be specified.", Assert.Throws<InvalidOperationException>(() => listener.CreateScript).Message);

        listener.ServicePath = "~/ExceptionLogService.asmx";
        listener.ServiceMethod = string.Empty;
        Assert.Equal("ServiceMethod must be specified.", Assert.Throws<InvalidOperationException>(() => listener.CreateScript).Message);
    }

    [Fact]
    public void PanelListenerNeedsAPanelInTheNamingContainer()
    {
        Page page = new Page();
        ExceptionManager manager = new ExceptionManager();
        page.Controls.Add(manager);
        PanelListener listener = new PanelListener();
        manager.Listeners.Add(listener);

        // With no Panel id set, the getter throws before any lookup is made.
        Assert.Equal("Panel must be specified.", Assert.Throws<InvalidOperationException>(() => listener.CreateScript).Message);

        listener.Panel = "Log";
        // No control with the id "Log" exists under the page, so the lookup of the named panel
        // fails.
        Assert.Equal("Unable to find the specified panel.", Assert.Throws<InvalidOperationException>(() => listener.CreateScript).Message);
    }
}
}
