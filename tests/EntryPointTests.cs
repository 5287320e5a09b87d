/*
 * Tests the plug-in's entry point against a fake host that records each log call as a level,
 * message and exception tuple, and can be told to return null objects or to throw. Every test
 * builds the plug-in through Load, which wires the fake into PluginContext and adds a Sentry event
 * processor that records events and drops them. Parallel runs are switched off because
 * PluginContext, Serilog's static Log and the Sentry SDK are shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EntryPointTests
{
    /// <summary>
    /// Must appear verbatim, quotes included, as an Info line once the plug-in is constructed, even
    /// when the host returns null objects.
    /// </summary>
    private const string StartLine = "Start project:\"iiko-sailplay\", version:\"0.32.2\", env:\"official\"";
    /// <summary>
    /// Static so the fake terminal's id and the TerminalId tag checked on the Sentry event are the
    /// same Guid.
    /// </summary>
    private static readonly Guid TerminalId = Guid.NewGuid();
    private readonly Host _host = new Host();
    private readonly List<SentryEvent> _events = new List<SentryEvent>();

    // What the SDK still sends of its own (client reports) goes to a closed port on this machine,
    // not to the DSN's host.
    static EntryPointTests() => Environment.SetEnvironmentVariable("HTTPS_PROXY", "http://127.0.0.1:9");

    /// <summary>
    /// PluginContext is set before construction because constructing EntryPoint is what writes the
    /// start line; the processor is added afterwards, so it sees events captured from then on.
    /// </summary>
    private EntryPoint Load()
    {
        PluginContext.Operations = _host;
        PluginContext.Log = _host;
        var plugin = new EntryPoint();
        // Events are recorded and dropped inside the SDK, so none leaves for the network.
        SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(e =>
        {
            _events.Add(e);
            return null;
        }));
        return plugin;
    }

    [Fact]
    public void LoadWritesStartLine()
    {
        using (Load())
            Assert.Contains(("Info", StartLine, (Exception)null), _host.Lines);
    }

    [Fact]
    public void UnloadStopsIntegrationFirstAndEndsWithPluginStopped()
    {
        var plugin = Load();
        // Counts the lines written during loading, so index loaded is the first line Dispose
        // writes: the integration stop must come before anything else.
        var loaded = _host.Lines.Count;
        plugin.Dispose();
        Assert.Equal("SailPlay integration stopped", _host.Lines[loaded].Message);
        Assert.Equal(("Info", "Plugin stopped.", (Exception)null), _host.Lines.Last());
    }

    [Fact]
    public void TerminalLogGetsEachLevel()
    {
        var error = new InvalidOperationException("boom");
        using (Load())
        {
            var loaded = _host.Lines.Count;
            Log.Error(error, "with exception");
            Log.Error("without exception");
            Log.Information("information");
            Log.Warning("warning");
            Log.Fatal("fatal");
            // Fatal reaches the host as Warn, and the exception only travels through the
            // two-argument Error.
            Assert.Equal(new[]
            {
                ("Error", "with exception", error),
                ("Error", "without exception", null),
                ("Info", "information", null),
                ("Warn", "warning", null),
                ("Warn", "fatal", (Exception)null)
            }, _host.Lines.Skip(loaded));
        }
    }

    [Fact]
    public void SentryGetsWarningsAsTaggedEventsAndInformationAsBreadcrumbs()
    {
        using (Load())
        {
            Log.Information("information");
            Log.Warning("warning");
        }

        // Only the warning becomes an event; the information line shows up as a breadcrumb on it.
        var sent = Assert.Single(_events);
        Assert.Equal("warning", sent.Message.Message);
        Assert.Equal(SentryLevel.Warning, sent.Level);
        Assert.Equal(TerminalId.ToString(), sent.Tags["TerminalId"]);
        Assert.Equal("Hall", sent.Tags["TerminalsGroupName"]);
        Assert.Equal("Company", sent.Tags["CompanyName"]);
        Assert.Contains(sent.Breadcrumbs, b => b.Message == "information");
    }

    [Fact]
    public void FailingStartIsSwallowed()
    {
        // Only GetHostTerminal throws; loading and unloading must still finish with the stopped
        // line.
        _host.Throws = true;
        Load().Dispose();
        Assert.Equal(("Info", "Plugin stopped.", (Exception)null), _host.Lines.Last());
    }

    [Fact]
    public void HostWithoutObjectsStillLoads()
    {
        _host.Empty = true;
        using (Load())
            Assert.Contains(("Info", StartLine, (Exception)null), _host.Lines);
    }

    private sealed class Host : IOperationService, ILog
    {
        /// <summary>
        /// Every ILog call appends here in order, so tests can index by a count taken after
        /// loading.
        /// </summary>
        public readonly List<(string Level, string Message, Exception Exception)> Lines =
            new List<(string, string, Exception)>();

        public bool Empty;
        public bool Throws;

        public Terminal GetHostTerminal() => Throws ? throw new InvalidOperationException("no host")
            : Empty ? null : new Terminal { Id = TerminalId, Name = "Terminal 1" };

        public TerminalsGroup GetHostTerminalsGroup() =>
            Empty ? null : new TerminalsGroup { Id = Guid.NewGuid(), Name = "Hall" };

        public Restaurant GetHostRestaurant() => Empty ? null : new Restaurant { CompanyName = "Company" };

        public void Info(string message) => Lines.Add(("Info", message, null));
        public void Warn(string message) => Lines.Add(("Warn", message, null));
        public void Error(string message) => Lines.Add(("Error", message, null));
        public void Error(string message, Exception exception) => Lines.Add(("Error", message, exception));
    }
}
