// Stand-in for the maker's application/licensing framework (Framework.AppManager, Framework.Log) and its
// product list (KeyLibrary.Products): only what 001_Da/src calls. The licence check always refuses and
// never contacts the licence URL.
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Serilog;

namespace KeyLibrary
{
    public enum Products { SDA }
}

namespace Framework
{
    public sealed class AppManager
    {
        readonly string name;
        readonly string logFile;

        /// <summary>The folder named by DA_APP_DIRECTORY when set, else LocalApplicationData/name.</summary>
        public string AppDirectory { get; }

        public AppManager(KeyLibrary.Products product, string version, string name, string licenceUrl)
        {
            this.name = name;
            var dir = Environment.GetEnvironmentVariable("DA_APP_DIRECTORY");
            AppDirectory = string.IsNullOrEmpty(dir)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), name)
                : dir;
            logFile = Path.Combine(AppDirectory, "logs", "log-.txt");
            OpenLog();
        }

        void OpenLog() =>
            Serilog.Log.Logger = new LoggerConfiguration().WriteTo.File(logFile, rollingInterval: RollingInterval.Day).CreateLogger();

        /// <summary>Licence-server stand-in: always false (refused), whatever the arguments.</summary>
        public bool CheckLicense(Window owner, bool manage, bool startup) => false;

        public void ShowTelemetryPrompt(Window owner) =>
            MessageBox.Show(owner, "This build sends no telemetry.", name);

        /// <summary>Writes out everything logged so far, then reopens the log.</summary>
        public void FlushLogs()
        {
            Serilog.Log.CloseAndFlush();
            OpenLog();
        }

        /// <summary>Flushes and closes the log; completes at the latest after the given time.</summary>
        public Task Close(int milliseconds) =>
            Task.WhenAny(Serilog.Log.CloseAndFlushAsync().AsTask(), Task.Delay(milliseconds));
    }

    public static class Log
    {
        public static void Error<T>(Exception ex, string messageTemplate, T value) =>
            Serilog.Log.Error(ex, messageTemplate, value);
    }
}
