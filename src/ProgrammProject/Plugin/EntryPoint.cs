/*
 * Starts and stops the plugin inside the iiko Front host. The constructor sets up Serilog,
 * initializes the SailPlayPlugin context and ViewSession, then passes Plugin.Run the subscriptions
 * stack that Dispose later empties. A startup exception is written to the host log rather than
 * rethrown, so construction completes even when a step fails. Dispose works in reverse: stop the
 * plugin, dispose subscriptions newest-first, shut down ViewSession, then flush Serilog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry.Serilog;
using Serilog;
using Serilog.Events;
using Serilog.Sinks.Http;

namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// A stack, so entries are disposed in the reverse of the order they were pushed.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();
            try
            {
                InitializeComponents();
                ViewSession.Initialize();
                SailPlayPlugin.Plugin.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Инициализация всех компонентов плагина.
        /// </summary>
        private void InitializeComponents()
        {
            // The logger is configured first so Serilog calls made by the later startup steps
            // reach its sinks.
            InitializeLogger();
            SailPlayPlugin.PluginContext.Initialize();
        }
        
        /// <summary>
        /// Инициализация логгера.
        /// </summary>
        private static void InitializeLogger()
        {
            // Each event goes to three sinks: the HTTP log endpoint, Sentry, and the host log
            // through IikoSink.
            Serilog.Log.Logger = new Serilog.LoggerConfiguration()
               .Enrich.WithProperty("ProjectName", Consts.ProjectName)
               .Enrich.WithProperty("SourceName", Consts.SourceName)
               .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
               .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
               .WriteTo.Http(Consts.ElkUrl)
               .WriteTo.Sentry(o =>
               {
                   o.Dsn = Consts.SentryDsn;
                   o.SendDefaultPii = true;
                   o.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                   o.Environment = Consts.ReleaseType;
                   o.Release = Consts.ReleaseVersion;
                   o.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Warning;
                   // Sentry receives only Warning and above, both as events and as breadcrumbs.
                   o.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                   o.DefaultTags.Add("ProjectName", Consts.ProjectName);
                   o.DefaultTags.Add("SourceName", Consts.SourceName);
                   o.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                   o.DefaultTags.Add("ReleaseType", Consts.ReleaseType);
               })
               .WriteTo.IikoSink()
               .CreateLogger();
        }
        
        public void Dispose()
        {
            try
            {
                // InvalidComObjectException is dropped without logging; any other exception is
                // logged, and shutdown carries on either way.
                SailPlayPlugin.Plugin.Stop();
            }
            catch (InvalidComObjectException) { }
            catch (Exception e) { PluginContext.Log.Error(e.Message, e); }

            while (subscriptions.Any())
            {
                try
                {
                    // Each disposal has its own try block, so one failing subscription does not
                    // stop the rest from being disposed.
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException) { }
                catch (Exception e) { PluginContext.Log.Error(e.Message, e); }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e) { PluginContext.Log.Error(e.Message, e); }

            // Runs after every other shutdown step so their Serilog events are flushed; the final
            // message uses the host log directly.
            Serilog.Log.CloseAndFlush();

            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
