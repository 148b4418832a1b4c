/*
 * Checks what the plugin writes to the console, which stands for the host's log, by redirecting it
 * into a StringWriter for each test. One test creates and disposes EntryPoint and checks the start
 * and stop lines. The other sends Serilog events of several levels through IikoSink and checks how
 * each line is written.
 */
using System;
using System.IO;
using Plugin;
using Plugin.Extensions;
using Serilog;
using Xunit;

namespace Tests
{
    // Both tests read the console, the host's log, and one sets Serilog's static logger: one class keeps them apart.
    public class PluginTests
    {
        private readonly StringWriter _hostLog = new StringWriter();

        /// <summary>
        /// xUnit makes a new instance for each test, so each test starts with an empty writer.
        /// </summary>
        public PluginTests() => Console.SetOut(_hostLog);

        [Fact]
        public void StartAndStopWriteToTheHostLog()
        {
            var plugin = new EntryPoint();
            Assert.Contains("INFO SailPlay plugin started: iiko-sailplay dev 2.0.0.656220334", _hostLog.ToString());

            plugin.Dispose();
            Assert.DoesNotContain("ERROR", _hostLog.ToString());
            // EndsWith requires the stop message to be the last line written.
            Assert.EndsWith("INFO Plugin stopped." + Environment.NewLine, _hostLog.ToString());
        }

        [Fact]
        public void IikoSinkMapsSerilogLevelsOntoTheHostLog()
        {
            var logger = new LoggerConfiguration().WriteTo.IikoSink().CreateLogger();
            logger.Error(new InvalidOperationException("broken"), "Failed {Step}", 1);
            logger.Error("Failed");
            logger.Information("Info");
            logger.Warning("Warning");

            var lines = _hostLog.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // The template Failed {Step} with 1 renders as "Failed 1", and the exception text
            // follows after a space. An event without an exception adds nothing, and the lines
            // keep the order they were logged in.
            Assert.Equal(new[] { "ERROR Failed 1 System.InvalidOperationException: broken", "ERROR Failed", "INFO Info", "WARN Warning" }, lines);
        }
    }
}
