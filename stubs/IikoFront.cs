// Stand-in for iikoFront, the host POS, and its plugin API Resto.Front.Api: only what the plugin calls.
// The console is the host's log. There is no licence server here: its stand-in refuses every module.
using System;
using System.Linq;
using System.Reflection;
using Resto.Front.Api.Attributes;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable { }

    public static class PluginContext
    {
        public static readonly HostLog Log = new HostLog();
    }

    public class HostLog
    {
        public void Info(string message) => Console.WriteLine("INFO " + message);
        public void Warn(string message) => Console.WriteLine("WARN " + message);
        public void Error(string message) => Console.WriteLine("ERROR " + message);
        public void Error(string message, Exception exception) => Console.WriteLine("ERROR " + message + " " + exception);
    }

    public static class LicenseServer
    {
        public static bool IsLicensed(int moduleId) => false;
    }

    public static class Host
    {
        public static void Main(string[] args)
        {
            foreach (var type in Assembly.LoadFrom(args[0]).GetTypes().Where(t => t.IsClass && typeof(IFrontPlugin).IsAssignableFrom(t)))
            {
                var moduleId = type.GetCustomAttribute<PluginLicenseModuleIdAttribute>().ModuleId;
                if (!LicenseServer.IsLicensed(moduleId))
                {
                    PluginContext.Log.Error($"Module {moduleId} has no licence: {type.FullName} is not started.");
                    continue;
                }
                using ((IFrontPlugin)Activator.CreateInstance(type))
                    Console.ReadLine();
            }
        }
    }
}

namespace Resto.Front.Api.Attributes
{
    public class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId) => ModuleId = moduleId;

        public int ModuleId { get; }
    }
}
