// init: the window's first Model (pane states and Gantt columns read back from the global settings) and its command, the timeline list box's selection subscription.
using System;
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Cmd = Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>;

namespace Da;

public static partial class Program
{
    /// <summary>The window's title while no dataset is open.</summary>
    public const string appTitle = "Belrovel Delay Analyzer";

    /// <summary>A pane with no stored state: expanded, at its default size.</summary>
    public static ScreenPaneState defaultPaneState { get; } = new ScreenPaneState(true, 300.0);

    /// <summary>
    /// The stored setting under key, or defaultValue when there is none, it is empty, or it does
    /// not parse.
    /// </summary>
    static T readGlobalSetting<T>(Types.ApplicationContext appCtx, string key, FSharpFunc<string, FSharpValueOption<T>> deserialize, T defaultValue) =>
        ValueOption.DefaultValue(defaultValue,
            ValueOption.Bind(deserialize, ValueOption.Filter(IsNotNullOrEmpty.Instance, Database.tryReadGlobalSetting(appCtx.getConnection, key))));

    /// <summary>
    /// The start: no processing, no dataset, no open-project dialog, not shutting down; pane states
    /// and Gantt columns as the pane bindings last stored them. The command
    /// subscribes the timeline list box's data-entry selections (SelectTimelineNode).
    /// </summary>
    public static Tuple<Model, Cmd> init(Types.ApplicationContext appCtx)
    {
        var paneStates = new PaneStates(
            readGlobalSetting(appCtx, "gantt pane state", DeserializeScreenPaneStateA.Instance, defaultPaneState),
            readGlobalSetting(appCtx, "gantt details pane state", DeserializeScreenPaneStateB.Instance, defaultPaneState),
            readGlobalSetting(appCtx, "timeline pane state", DeserializeScreenPaneStateC.Instance, defaultPaneState),
            readGlobalSetting(appCtx, "timeline details pane state", DeserializeScreenPaneStateD.Instance, defaultPaneState));
        var ganttColumns = readGlobalSetting(appCtx, "gantt columns", DeserializeGanttColumns.Instance, new GanttColumn[0]);
        var timelineListBox = new Controls.SuperListBoxController();
        var model = new Model(
            appTitle,
            paneStates,
            ganttColumns,
            ProcessingDisplay.NoProcessing,
            FSharpValueOption<Annotations.DatasetModel>.ValueNone,
            timelineListBox,
            new Controls.SuperListBoxController(),
            Screen.AnnotateReport,
            true,
            FSharpValueOption<DatasetManagement.OpenProjectModel>.ValueNone,
            false,
            new CancellationSessionManager(),
            new CalculationProgressVM());
        return Tuple.Create(model, ListModule.Singleton<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>(new SubscribeTimelineSelection(timelineListBox)));
    }
}
