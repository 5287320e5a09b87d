/*
 * Starts and stops the plugin inside the iiko front host. The constructor builds the Serilog
 * logger, initializes the SailPlay context and ViewSession, then calls Main.Run with the
 * subscription stack. A failure in any step is logged and the remaining steps are skipped, but
 * construction still succeeds. Dispose undoes this in turn: Main.Stop, each subscription in
 * reverse order, ViewSession shutdown and a final Serilog flush, with errors going to the host log
 * instead of Serilog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Plugin.SailPlay;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry;
using Sentry.Serilog;
using Serilog;
using Serilog.Events;
using PluginContext = Resto.Front.Api.PluginContext;

namespace Plugin
{
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Filled by Main.Run and emptied by Dispose; it is a stack so resources are released in
        /// reverse order of registration.
        /// </summary>
        private readonly Stack<IDisposable> _subscriptions;

        public EntryPoint()
        {
            _subscriptions = new Stack<IDisposable>();

            try
            {
                // The logger comes first so that errors from later steps, and from the catch
                // below, reach Sentry and the host log.
                InitializeComponents();

                ViewSession.Initialize();

                Main.Run(_subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);

                Log.Information("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    Consts.ProjectName,
                    Consts.ReleaseVersion,
                    Consts.ReleaseType);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            // This is the SailPlay context, not the Resto.Front.Api PluginContext aliased above.
            SailPlay.PluginContext.Initialize(Consts.ReleaseType);
        }

        private static void InitializeLogger() =>
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo
                .Sentry(item =>
                {
                    item.Dsn = Consts.SentryDsn;
                    item.SendDefaultPii = true;
                    item.StackTraceMode = StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 200;
                    item.Environment = Consts.ReleaseType;
                    item.Release = Consts.ReleaseVersion;
                    item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    // Information and above is kept only as breadcrumbs; Warning and above is sent
                    // to Sentry as an event that carries them.
                    item.MinimumEventLevel = LogEventLevel.Warning;
                    AddIikoTags(item);
                })
                .WriteTo
                .IikoSink()
                .CreateLogger();

        /// <summary>
        /// Runs once while the logger is built, so the tags describe the host at startup.
        /// Null-conditional access stores a null tag when the host returns no terminal, group or
        /// restaurant.
        /// </summary>
        private static void AddIikoTags(SentrySerilogOptions item)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal?.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal?.Name);

            var terminalGroup = PluginContext.Operations.GetHostTerminalsGroup();
            item.DefaultTags.Add("TerminalsGroupId", terminalGroup?.Id.ToString());
            item.DefaultTags.Add("TerminalsGroupName", terminalGroup?.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant?.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant?.DepartmentCode);
            item.DefaultTags.Add("CompanyName", restaurant?.CompanyName);
            item.DefaultTags.Add("DepartmentId", restaurant?.DepartmentId.ToString());
        }

        public void Dispose()
        {
            try
            {
                Main.Stop();
            }
            catch (InvalidComObjectException)
            {
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Pop happens before Dispose, so an item that throws is still removed and the loop
            // always ends; one failure does not stop the rest.
            while (_subscriptions.Any())
                try
                {
                    _subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Flushes pending Serilog and Sentry output last; the closing line goes to the host
            // log directly because Serilog is shut down.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
