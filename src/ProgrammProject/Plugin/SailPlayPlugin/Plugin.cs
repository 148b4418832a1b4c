/*
 * Writes the plugin's start message, with project name, release type and version, and its stop
 * message to PluginContext.Log, which is null until PluginContext.Initialize runs.
 */
using System;
using System.Collections.Generic;

namespace SailPlayPlugin
{
    public static class Plugin
    {
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            // The :l format makes Serilog render these strings without quotes.
            PluginContext.Log.Information("SailPlay plugin started: {ProjectName:l} {ReleaseType:l} {ReleaseVersion:l}", projectName, releaseType, releaseVersion);
        }

        public static void Stop() => PluginContext.Log.Information("SailPlay plugin stopping.");
    }
}
