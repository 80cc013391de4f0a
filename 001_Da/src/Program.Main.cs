/*
 * Sets up the desktop window and runs it as an Elmish model–update loop. run creates the data
 * folder tree and databases, builds one application context, and hands init, update and the
 * binding list to the WPF loop, which then drives the window. bindings maps model fields to named
 * view properties and turns view commands into messages, so every change goes through update.
 * ProcessingDisplay chooses which modal overlay the bindings expose, and CalculationProgressVM
 * holds progress values that the view watches through change events. primaveraTest recalculates
 * schedule dates and breaks into the debugger wherever they differ from the stored dates.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using Da.Shared;
using Elmish.WPF;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Cmd = Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>;

namespace Da;

public static partial class Program
{
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class ProcessingDisplay
    {
        /// <summary>
        /// Single shared instances for the two cases that carry no data, so the static properties
        /// always return the same object and the case can be told apart by a type check alone.
        /// </summary>
        internal static readonly ProcessingDisplay noProcessing = new _NoProcessing();
        internal static readonly ProcessingDisplay calculationProgress = new _CalculationProgress();

        /// <summary>
        /// The internal constructor keeps outside code from adding cases, so the type checks in the
        /// Is properties and in Tag cover every case.
        /// </summary>
        internal ProcessingDisplay()
        {
        }

        public static ProcessingDisplay NoProcessing { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get => noProcessing; }

        public bool IsNoProcessing => this is _NoProcessing;

        /// <summary>
        /// Only SimpleMessage carries data, its text, so this is the only case built fresh on each
        /// call.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static ProcessingDisplay NewSimpleMessage(string item) => new SimpleMessage(item);

        public bool IsSimpleMessage => this is SimpleMessage;

        public static ProcessingDisplay CalculationProgress { [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get => calculationProgress; }

        public bool IsCalculationProgress => this is _CalculationProgress;

        /// <summary>
        /// CalculationProgress gives 2, SimpleMessage gives 1, and any other case, which here is
        /// NoProcessing, gives 0. For example, NewSimpleMessage("Saving") has Tag 1 and
        /// NoProcessing has Tag 0.
        /// </summary>
        public int Tag
        {
            get
            {
                if (this is _CalculationProgress)
                    return 2;
                if (this is SimpleMessage)
                    return 1;
                return 0;
            }
        }
    }

    public partial class CalculationProgressVM : INotifyPropertyChanged
    {
        internal int numLogicalCores;
        internal string cpuDescription;
        /// <summary>
        /// Raised by the property setters to tell PropertyChanged subscribers, such as the view,
        /// which property changed.
        /// </summary>
        internal FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> propertyChangedEvent;
        internal int stageNum;
        internal int numStages;
        internal string stageName;
        internal int percentComplete;

        /// <summary>
        /// Starts at stage 0 of 0 with no name; the core count and processor name are read once.
        /// </summary>
        public CalculationProgressVM()
        {
            numLogicalCores = Environment.ProcessorCount;
            cpuDescription = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
            propertyChangedEvent = new FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>();
            stageName = "";
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add => propertyChangedEvent.Publish.AddHandler(value);
            remove => propertyChangedEvent.Publish.RemoveHandler(value);
        }

        public int NumLogicalCores => numLogicalCores;

        public string CpuDescription => cpuDescription;

        public int StageNum
        {
            get => stageNum;
            set { if (value != stageNum) { stageNum = value; propertyChangedEvent.Trigger(this, new PropertyChangedEventArgs("StageNum")); } }
        }

        public int NumStages
        {
            get => numStages;
            set { if (value != numStages) { numStages = value; propertyChangedEvent.Trigger(this, new PropertyChangedEventArgs("NumStages")); } }
        }

        public int PercentComplete
        {
            get => percentComplete;
            set { if (value != percentComplete) { percentComplete = value; propertyChangedEvent.Trigger(this, new PropertyChangedEventArgs("PercentComplete")); } }
        }

        public string StageName
        {
            get => stageName;
            set
            {
                // The name is compared before it is stored, so setting an unchanged stage name
                // raises no event, and repeated progress reports for the same stage do not refresh
                // the view.
                if (!string.Equals(value, stageName))
                {
                    stageName = value;
                    propertyChangedEvent.Trigger(this, new PropertyChangedEventArgs("StageName"));
                }
            }
        }

        /// <summary>
        /// Copies one progress report into the view model through the property setters rather than
        /// the fields, so whatever change events those setters raise reach the view for each value.
        /// </summary>
        public void UpdateProperties(DelayCalculation.CalculationProgress calculationProgress)
        {
            StageNum = calculationProgress.StageNum;
            NumStages = calculationProgress.NumStages;
            StageName = calculationProgress.StageName;
            PercentComplete = calculationProgress.PercentComplete;
        }
    }

    /// <summary>
    /// Reads every project from a schedule export and rebuilds each schedule with the calculation
    /// engine. It then compares each calculated start and finish date with the date stored in the
    /// export. Every failure or mismatch calls Debugger.Break, and nothing is returned.
    /// </summary>
    public static void primaveraTest(string xerPath)
    {
        var projectInfos = Drarotro.XerParser.ParseProjectInfos(xerPath);

        // If the project list cannot be read, no project is checked at all.
        if (projectInfos.IsError)
        {
            Debugger.Break();
            return;
        }

        // Handles one project. A parse or create failure ends only this project, and the loop at
        // the bottom goes on to the next one.
        void checkProject(Drarotro.ProjectInfo projectInfo)
        {
            var parseScheduleOptions = new Drarotro.XerParser.Options(true, true, Drarotro.XerParser.CalendarMode.FullCalendarData);
            var parseResult = Drarotro.XerParser.ParseSchedule(CancellationToken.None, parseScheduleOptions, projectInfo);

            if (parseResult.IsError)
            {
                Debugger.Break();
                return;
            }

            var parsed = parseResult.ResultValue;
            var createResult = Drarotro.Scheduling.CalculationScheduleModule.Create(parsed.Schedule);

            if (createResult.IsError)
            {
                Debugger.Break();
                return;
            }

            var calculationSchedule = createResult.ResultValue;
            var calculatedScheduleDates = calculationSchedule.Calculate();

            // Activities, stored fields and calculated dates are read at the same index i, so all
            // three arrays must share one order and be at least as long as
            // ActivityCalculatedFields.
            for (int i = 0; i < parsed.Schedule.ActivityCalculatedFields.rawArrayUnsafe.Length; i++)
            {
                var activity = parsed.Schedule.Activities.rawArrayUnsafe[i];
                // Project start and finish markers are skipped, so only ordinary activities are
                // compared.
                if (activity.ActivityType == Drarotro.ActivityType.ProjectStart || activity.ActivityType == Drarotro.ActivityType.ProjectFinish)
                    continue;

                var activityCalculatedFields = parsed.Schedule.ActivityCalculatedFields.rawArrayUnsafe[i];
                var startDate = calculatedScheduleDates.StartDates.rawArrayUnsafe[i];
                var finishDate = calculatedScheduleDates.FinishDates.rawArrayUnsafe[i];

                // A missing stored date is taken as DateTime.MinValue, so an activity with no
                // stored start still breaks here unless its calculated start is also MinValue.
                if (startDate != UtilFs.ValueOption.getOrElse(DateTime.MinValue, activityCalculatedFields.Start))
                    Debugger.Break();
                if (finishDate != UtilFs.ValueOption.getOrElse(DateTime.MinValue, activityCalculatedFields.Finish))
                    Debugger.Break();
            }
        }

        foreach (var projectInfo in projectInfos.ResultValue)
            checkProject(projectInfo);
    }

    /// <summary>
    /// WPF windows need a single-threaded apartment, which this attribute gives the entry thread.
    /// </summary>
    [STAThread]
    public static int main(string[] argv)
    {
        global::Da.Cs.Program.State = 0;

        // The date check reports only through Debugger.Break, so it runs only under a debugger, and
        // then to the end before the notice is printed.
        if (Debugger.IsAttached)
            primaveraTest(@"C:\Users\Demo\Downloads\U001_SCH_Progress Schedule_RevB.xer");

        Console.WriteLine("The entry point for SDA is now the Da.App project.\nRight click on that project in solution explorer and select Set as Startup Project.");
        // Waits for one character of console input so the message stays on screen before the
        // method returns.
        Console.Read();

        return 0;
    }

    /// <summary>
    /// Prepares local storage, then starts the message loop on the given window. startElmishLoop
    /// takes over that window, so it must be the last step.
    /// </summary>
    public static void run(Window window)
    {
        // SDA Plugin configuration
        var appManager = new Framework.AppManager(KeyLibrary.Products.SDA, "0.20.3", "Belrovel Delay Analyzer", "https://belrovel.example/support/get_license.php");
        // All local state lives under this folder: the sda and cache database files, plus
        // cache-bin with its ps and sim subfolders. Each folder is created only if it is missing,
        // so later starts keep their existing content.
        var dataDirectory = Path.Combine(appManager.AppDirectory, "data");

        if (!Directory.Exists(dataDirectory))
            Directory.CreateDirectory(dataDirectory);

        var databaseFile = Path.Combine(dataDirectory, "sda");
        var cacheDatabaseFile = Path.Combine(dataDirectory, "cache");

        var cacheBinDirectory = Path.Combine(dataDirectory, "cache-bin");
        var savedPsDirectory = Path.Combine(cacheBinDirectory, "ps");
        var savedSimDirectory = Path.Combine(cacheBinDirectory, "sim");

        if (!Directory.Exists(cacheBinDirectory))
            Directory.CreateDirectory(cacheBinDirectory);

        if (!Directory.Exists(savedPsDirectory))
            Directory.CreateDirectory(savedPsDirectory);

        if (!Directory.Exists(savedSimDirectory))
            Directory.CreateDirectory(savedSimDirectory);

        // Both connection strings and the two saved folders travel together, and the same object
        // goes to the context and to the migration step, so every database access uses one set of
        // paths.
        var databaseMetadata = new Types.DatabaseMetadata(
            Database.getConnectionStrings<string, string>(databaseFile, cacheDatabaseFile),
            savedPsDirectory,
            savedSimDirectory);

        // Set the real application context.
        var context = new Types.ApplicationContext(appManager, window, dataDirectory, databaseMetadata);

        // Run the database migrations to ensure the local SQLite database is using the latest migration.
        // This still puts up the window, even if there was an error.
        var databaseCreationResult = Database.createOrUpdateDatabases(databaseMetadata);

        var elmConfig = new ElmConfig(false, false, false, 1);

        // init and update close over the same context, so every message handler sees the same app
        // manager, window, data folder and database paths.
        var program = Elmish.ProgramModule.withErrorHandler(
            LogElmishError.Instance,
            Elmish.WPF.Program.mkProgramWpf(
                FuncConvert.FromFunc<Unit, Tuple<Model, Cmd>>(_ => init(context)),
                FuncConvert.FromFunc<Msg, Model, Tuple<Model, Cmd>>((msg, model) => update(context, msg, model)),
                FuncConvert.FromFunc<Unit, FSharpList<Binding<Model, Msg>>>(bindings)));

        Elmish.WPF.Program.startElmishLoop(elmConfig, window, program);
    }

    /// <summary>
    /// T is never used. Each string passed to Invoke is the property name the view binds to, so
    /// renaming one needs the same change in the view.
    /// </summary>
    public static FSharpList<Binding<Model, Msg>> bindings<T>(T unused)
    {
        // Pane states are two-way. The view reads them from paneStates, and each edit comes
        // back as UpdatePanes (or UpdateGanttColumns), so the model stays the only owner of these values.
        var timelinePaneState = Binding.twoWay(
            GetTimelinePane.Instance,
            SetTimelinePane.Instance,
            null).Invoke("TimelinePaneState");
        var timelineDetailsPaneState = Binding.twoWay(
            GetTimelineDetailsPane.Instance,
            SetTimelineDetailsPane.Instance,
            null).Invoke("TimelineDetailsPaneState");
        var ganttPaneState = Binding.twoWay(
            GetGanttPane.Instance,
            SetGanttPane.Instance,
            null).Invoke("GanttPaneState");
        var ganttDetailsPaneState = Binding.twoWay(
            GetGanttDetailsPane.Instance,
            SetGanttDetailsPane.Instance,
            null).Invoke("GanttDetailsPaneState");
        var ganttColumns = Binding.twoWay(
            GetGanttColumns.Instance,
            SetGanttColumns.Instance,
            null).Invoke("GanttColumns");

        return ListModule.OfArray(new[]
        {
            timelinePaneState,
            timelineDetailsPaneState,
            ganttPaneState,
            ganttDetailsPaneState,
            ganttColumns,
            Binding.cmd(FuncConvert.FromFunc<Model, Msg>(m => Msg.CheckLicense), null).Invoke("WindowLoadedCommand"),
            Binding.oneWay(GetWindowTitle.Instance).Invoke("WindowTitle"),
            Binding.twoWay(
                GetSelectedScreen.Instance,
                SetSelectedScreen.Instance,
                null).Invoke("Screen"),
            Binding.oneWay(GetIsNetworkScreenEnabled.Instance).Invoke("IsNetworkScreenEnabled"),

            Binding.oneWay(GetDatasetLabel.Instance).Invoke("OpenDatasetName"),
            Binding.subModelWin(
                GetOpenProjectWindowState.Instance,
                WrapDatasetManagementMsg.Instance,
                DatasetManagementBindings.Instance,
                CreateOpenProjectWindow.Instance,
                FSharpOption<Msg>.Some(Msg.NewDatasetManagement(DatasetManagement.Msg.CancelDialog)),
                FSharpOption<bool>.Some(true)).Invoke("OpenProjectWindow"),

            Binding.cmdIf(
                FuncConvert.FromFunc<Model, Msg>(m => Msg.OpenDataset),
                IsIdleWithoutOpenProject.Instance,
                null).Invoke("OpenCommand"),

            Binding.oneWay(GetTimelineController.Instance).Invoke("TimelineController"),
            Binding.oneWay(GetReportTableOfContentsController.Instance).Invoke("ReportTableOfContentsController"),

            Binding.oneWay(HasDataset.Instance).Invoke("IsDatasetLoaded"),

            Binding.subModelOpt(
                GetDataset.Instance,
                DatasetBindings.Instance,
                null).Invoke("Dataset"),

            // The modal message box.
            Binding.oneWay(IsProcessing.Instance).Invoke("IsModalMessageVisible"),
            Binding.oneWayOpt(GetSimpleMessage.Instance).Invoke("ModalSimpleMessage"),
            Binding.oneWayOpt(GetCalculationProgress.Instance).Invoke("ModalCalculationProgressVM"),

            Binding.cmd(CancelCalculation.Instance, null).Invoke("CancelProcessingCommand"),

            Binding.cmdIf(
                FuncConvert.FromFunc<Model, Msg>(m => Msg.ManageLicense),
                FuncConvert.FromFunc<Model, bool>(m => m.dataset.IsNone),
                null).Invoke("ManageLicenseCommand"),

            Binding.cmdIf(ChangeReportingSettingMsg.Instance, CanChangeReportingSetting.Instance, null).Invoke("ChangeReportingSettingCommand"),

            Binding.cmd(FlushLogsMsg.Instance, null).Invoke("FlushLogsCommand"),

            // Exit the application when we're done: Exit closes the logs, then ShutDown ends it.
            Binding.cmd(ExitUnlessClosing.Instance, null).Invoke("ExitCommand"),
        });
    }
}
