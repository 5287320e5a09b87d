/*
 * Logs through Serilog's static logger when the integration starts and stops; Run uses none of its
 * arguments.
 */
using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.SailPlay
{
    public static class Main
    {
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType,
            string releaseVersion) =>
            Log.Information("SailPlay integration started");

        public static void Stop() => Log.Information("SailPlay integration stopped");
    }
}
