/*
 * Each class here is an F# function object that takes the current dataset and returns an Elmish
 * update result: a new Program.Model plus a Cmd, the list of callbacks that receive the dispatch
 * function. Records are immutable, so an update rebuilds the DatasetModel and Program.Model
 * constructors with one or two fields replaced and every other field copied across. Values such as
 * the model, ids or behaviours are captured through constructors and read later in Invoke. Some
 * steps also act on UI objects directly: the timeline list box, the Gantt control and a message
 * box. A few small helpers serve as projections and predicates for timeline nodes and Gantt rows.
 */
using System;
using System.Windows;

namespace Da {
  public static partial class Program {
    internal sealed partial class SubmitNearCriticalEditing : Microsoft.FSharp.Core.FSharpFunc<Annotations.DatasetModel, System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>> {
      /// <summary>
      /// Submits the edited near-critical window. The hours value is rounded up to whole minutes,
      /// and editing is switched off in the simulation settings. A reanalysis starts only when the
      /// window actually changed.
      /// </summary>
      public override System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> Invoke(Annotations.DatasetModel dataset) {
        // Rounds up to whole minutes, so 1.01 h gives 60.6, which becomes 61.
        int minutes = (int)Math.Ceiling(dataset.simulationSettings.nearCriticalHours * 60.0);

        // Negative input is clamped to zero, so -0.5 h gives -30 min, which becomes 0. Zero is
        // kept as 0.
        int durationMinutes = 0 < minutes ? minutes : 0;

        System.Guid datasetId = dataset.id;
        string datasetName = dataset.name;
        Annotations.SimulationSettings simulationSettings = dataset.simulationSettings;
        // The third SimulationSettings argument is the editing flag, set to false here to end
        // editing. The stored hours are rebuilt from the rounded minutes, so 61 min is stored as
        // 61/60 ≈ 1.0167 h rather than the 1.01 h that was typed.
        Annotations.DatasetModel updatedDataset = new Annotations.DatasetModel(datasetId, datasetName, new Annotations.SimulationSettings(simulationSettings.target, simulationSettings.targetElement, false,
          durationMinutes / 60.0), dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, dataset.network, dataset.gantt, dataset.elementViews, dataset.find);

        // The comparison uses the nearCriticalMax that the current simulated dataset was computed
        // with, so an edit that rounds to the same minute count only updates the settings and
        // starts no calculation.
        if (durationMinutes == dataset.partitioned.simulatedDataset.simParams.nearCriticalMax) {
          return new System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(
            new Program.Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, Microsoft.FSharp.Core.FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updatedDataset), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown,
            model.cancellationSessionManager, model.calculationProgressVM), Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
        } else {
          // When the value changed, processingDisplay switches to CalculationProgress and an async
          // reanalysis is started. Its result comes back as NearCriticalReanalyzedMsg and any
          // exception as NearCriticalReanalysisErrorMsg. The null argument is the F# unit value
          // passed as the task's input.
          return new System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(
            new Program.Model(model.title, model.paneStates, model.ganttColumns, Program.ProcessingDisplay.CalculationProgress, Microsoft.FSharp.Core.FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updatedDataset), model.timelineListBox, model.reportTableOfContentsListBox, model.screen,
            model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Elmish.Cmd.OfAsync.either<
            Microsoft.FSharp.Core.Unit, Types.Cancellable<DelayCalculation.PartitionedDataset>, Program.Msg>(
              new Program.StartNearCriticalReanalysis(appCtx, model, dataset, durationMinutes), null,
              Program.NearCriticalReanalyzedMsg.Instance, Program.NearCriticalReanalysisErrorMsg.Instance));
        }
      }
    }

    /// <summary>
    /// Resets the near-critical window to 0 hours and keeps the editing flag as it is. It then
    /// queues Msg.SubmitNearCriticalEdit, so the reset goes through the normal submit step on the
    /// next update.
    /// </summary>
    [Serializable()]
    internal sealed class ClearNearCritical : Microsoft.FSharp.Core.FSharpFunc<Annotations.DatasetModel, System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>> {
      /// <summary>
      /// The model captured when the message was handled. Every field except the dataset is copied
      /// from it unchanged.
      /// </summary>
      public Program.Model model;
      [System.Diagnostics.DebuggerNonUserCode()]
      internal ClearNearCritical(Program.Model model) {
        this.model = model;
      }
      public override System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> Invoke(Annotations.DatasetModel dataset) {
        string title = model.title;
        Program.PaneStates paneStates = model.paneStates;
        Da.Shared.GanttColumn[] ganttColumns = model.ganttColumns;
        Program.ProcessingDisplay processingDisplay = model.processingDisplay;
        System.Guid datasetId = dataset.id;
        string datasetName = dataset.name;
        Annotations.SimulationSettings simulationSettings = dataset.simulationSettings;
        // Only the hours argument changes, to 0.0. The target, the target element and the editing
        // flag are carried over from the existing settings.
        Annotations.DatasetModel updatedDataset = new Annotations.DatasetModel(datasetId, datasetName, new Annotations.SimulationSettings(simulationSettings.target, simulationSettings.targetElement, simulationSettings.isEditingNearCritical,
          0.0), dataset.schedule, dataset.partitioned, dataset.timeline, dataset.cache, dataset.report, dataset.network, dataset.gantt, dataset.elementViews, dataset.find);

        // Unlike most steps here, this one returns a command: Cmd.OfFunc.result dispatches
        // SubmitNearCriticalEdit straight away, so a second update follows this one.
        return new System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(
          new Program.Model(title, paneStates, ganttColumns, processingDisplay, Microsoft.FSharp.Core.FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updatedDataset), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
          Elmish.Cmd.OfFunc.result<Program.Msg>(Program.Msg.SubmitNearCriticalEdit));
      }
    }

    /// <summary>
    /// Projection from a DiffSimulation to its maxActivityFloat value. It is stateless, so the
    /// single shared Instance can be used wherever the function is needed.
    /// </summary>
    [Serializable()]
    internal sealed class MaxActivityFloat : Microsoft.FSharp.Core.FSharpFunc<Simulation.DiffSimulation, System.Int32> {
      [System.Diagnostics.DebuggerNonUserCode()]
      internal MaxActivityFloat() {
      }
      public override System.Int32 Invoke(Simulation.DiffSimulation sim) {
        return sim.maxActivityFloat;
      }
      internal static readonly Program.MaxActivityFloat Instance = new Program.MaxActivityFloat();
    }

    /// <summary>
    /// Turns a timeline node pointer into a list selection for that node. The node's instant is
    /// always given, and the offset mode is Top so the row lines up with the top of the list.
    /// </summary>
    [Serializable()]
    internal sealed class NodePtrToSelectionAtTop : Microsoft.FSharp.Core.FSharpFunc<TimelineNodePtr, TimelineNodeSelection<Microsoft.FSharp.Core.FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode>> {
      [System.Diagnostics.DebuggerNonUserCode()]
      internal NodePtrToSelectionAtTop() {
      }
      /// <summary>
      /// The instant is wrapped as ValueSome, and the node id is passed through unchanged. The
      /// false flag is a constant and does not depend on the pointer.
      /// </summary>
      public override TimelineNodeSelection<Microsoft.FSharp.Core.FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode> Invoke(TimelineNodePtr nodePtr) {
        return new TimelineNodeSelection<Microsoft.FSharp.Core.FSharpValueOption<int>, bool, int,
          Controls.SuperListBoxSelectionOffsetMode>(Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome(nodePtr.instant), false, nodePtr.nodeId, Controls.SuperListBoxSelectionOffsetMode.Top);
      }
      internal static readonly Program.NodePtrToSelectionAtTop Instance = new Program.NodePtrToSelectionAtTop();
    }

    /// <summary>
    /// Applies a finished reanalysis, started after the target changed, to the current dataset. The
    /// work is done by applyReanalysis with the captured model and the new partitioned result.
    /// </summary>
    [Serializable()]
    internal sealed class ReanalysisCompletedAfterTargetChanged : Microsoft.FSharp.Core.FSharpFunc<Annotations.DatasetModel, System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>> {
      public Types.ApplicationContext appCtx;
      public Program.Model model;
      /// <summary>
      /// The partitioned result that the background reanalysis produced. It replaces the dataset's
      /// current one through applyReanalysis.
      /// </summary>
      public DelayCalculation.PartitionedDataset partitioned;
      [System.Diagnostics.DebuggerNonUserCode()]
      internal ReanalysisCompletedAfterTargetChanged(Types.ApplicationContext appCtx, Program.Model model, DelayCalculation.PartitionedDataset partitioned) {
        this.appCtx = appCtx;
        this.model = model;
        this.partitioned = partitioned;
      }
      /// <summary>
      /// appCtx is captured but not read here; only model and partitioned reach applyReanalysis.
      /// </summary>
      public override System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> Invoke(Annotations.DatasetModel dataset) {
        return Program.applyReanalysis(model, dataset, partitioned);
      }
    }

    /// <summary>
    /// Same body as ReanalysisCompletedAfterTargetChanged. The separate type lets the caller tell a
    /// near-critical edit apart from a target change, while the update itself goes through
    /// applyReanalysis in the same way.
    /// </summary>
    [Serializable()]
    internal sealed class ReanalysisCompletedAfterNearCriticalEdit : Microsoft.FSharp.Core.FSharpFunc<Annotations.DatasetModel, System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>> {
      public Types.ApplicationContext appCtx;
      public Program.Model model;
      public DelayCalculation.PartitionedDataset partitioned;
      [System.Diagnostics.DebuggerNonUserCode()]
      internal ReanalysisCompletedAfterNearCriticalEdit(Types.ApplicationContext appCtx, Program.Model model, DelayCalculation.PartitionedDataset partitioned) {
        this.appCtx = appCtx;
        this.model = model;
        this.partitioned = partitioned;
      }
      public override System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> Invoke(Annotations.DatasetModel dataset) {
        return Program.applyReanalysis(model, dataset, partitioned);
      }
    }

    /// <summary>
    /// Selects a node in the network view, but only while a timeline node is selected. Without one,
    /// the model comes back unchanged and no command is issued.
    /// </summary>
    [Serializable()]
    internal sealed class SelectNetworkNode : Microsoft.FSharp.Core.FSharpFunc<Annotations.DatasetModel, System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>> {
      public Program.Model model;
      /// <summary>
      /// Id of the network node to select. It is passed straight to selectNetworkNodeAt.
      /// </summary>
      public System.Int32 nodeId;
      [System.Diagnostics.DebuggerNonUserCode()]
      internal SelectNetworkNode(Program.Model model, System.Int32 nodeId) {
        this.model = model;
        this.nodeId = nodeId;
      }
      public override System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>,
        Microsoft.FSharp.Core.Unit>>> Invoke(Annotations.DatasetModel dataset) {
        Microsoft.FSharp.Core.FSharpValueOption<TimelineNodePtr> selectedNode = dataset.timeline.selectedNode;

        // With no selected timeline node there is no instant to select the network node at, so
        // this is a no-op.
        if (!selectedNode.IsSome) {
          return new System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>,
            Microsoft.FSharp.Core.Unit>>>(model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
        }

        // The option is passed on still wrapped and is known to be ValueSome at this point. The
        // trailing null is the F# unit argument.
        return Program.selectNetworkNodeAt(
          model, nodeId, dataset, selectedNode, null);
      }
    }

    /// <summary>
    /// Maps a timeline node to its annotation page index by looking up the node id in the network
    /// annotation state's pageIndexByNode dictionary. The result is a value option, so a node with
    /// no page can be told apart from page 0.
    /// </summary>
    [Serializable()]
    internal sealed class AnnotationPageIndexOfNode : Microsoft.FSharp.Core.FSharpFunc<TimelineNodePtr, Microsoft.FSharp.Core.FSharpValueOption<int>> {
      public Annotations.DatasetModel dataset;
      [System.Diagnostics.DebuggerNonUserCode()]
      internal AnnotationPageIndexOfNode(Annotations.DatasetModel dataset) {
        this.dataset = dataset;
      }
      /// <summary>
      /// The lookup key is nodePtr.nodeId; the instant in the pointer plays no part.
      /// </summary>
      public override Microsoft.FSharp.Core.FSharpValueOption<int> Invoke(TimelineNodePtr nodePtr) {
        return UtilFs.General.tryGetDictionaryValue<int, int>(dataset.network.annotations.pageIndexByNode, nodePtr.nodeId);
      }
    }

    /// <summary>
    /// Replaces the annotation pages in the network view state and points the current page at the
    /// page of the selected timeline node. Nothing else in the dataset changes, and no command is
    /// issued.
    /// </summary>
    [Serializable()]
    internal sealed class SetAnnotationPages : Microsoft.FSharp.Core.FSharpFunc<Annotations.DatasetModel, System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>> {
      public Program.Model model;
      /// <summary>
      /// The new pages, stored as they are in the rebuilt AnnotationState.
      /// </summary>
      public Da.Shared.AnnotationPage[] annotationPages;
      [System.Diagnostics.DebuggerNonUserCode()]
      internal SetAnnotationPages(Program.Model model, Da.Shared.AnnotationPage[] annotationPages) {
        this.model = model;
        this.annotationPages = annotationPages;
      }
      public override System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> Invoke(Annotations.DatasetModel dataset) {
        // ValueOption.Bind runs the lookup only when a node is selected, and getOrElse turns both
        // "no selection" and "node not in the map" into page 0. For example, a selected node whose
        // id maps to 3 gives 3, and no selection gives 0.
        int currentPageIndex = UtilFs.ValueOption.getOrElse<int>(0, Microsoft.FSharp.Core.ValueOption.Bind<TimelineNodePtr, int>(
          new Program.AnnotationPageIndexOfNode(dataset), dataset.timeline.selectedNode));

        Annotations.AnnotationState annotationState = dataset.network.annotations;
        // showAnnotations, unusedFlag and pageIndexByNode are kept from the old state. The page
        // index is therefore found through the existing node-to-page map, not one built from the
        // new pages.
        Annotations.AnnotationState updatedAnnotationState = new Annotations.AnnotationState(annotationState.showAnnotations, annotationState.unusedFlag, annotationPages, currentPageIndex, annotationState.pageIndexByNode);
        System.Guid datasetId = dataset.id;
        string datasetName = dataset.name;
        Annotations.SimulationSettings simulationSettings = dataset.simulationSettings;
        Types.UnifiedSchedule<Drarotro.Scheduling.Calendars.ProcessedCalendar> schedule = dataset.schedule;
        DelayCalculation.PartitionedDataset partitioned = dataset.partitioned;
        Annotations.TimelineState timelineState = dataset.timeline;
        DelayCalculation.ScheduleInputsOutputsCache scheduleCache = dataset.cache;
        Report.ReportData reportData = dataset.report;
        Annotations.NetworkViewState netViewState = dataset.network;
        // Only the annotations argument of NetworkViewState is new. The legend, colour, label and
        // near-critical settings, the control and the chain labels are copied over.
        Annotations.DatasetModel updatedDataset = new Annotations.DatasetModel(datasetId, datasetName, simulationSettings, schedule, partitioned, timelineState, scheduleCache, reportData,
          new Annotations.NetworkViewState(netViewState.isLegendPaneExpanded, netViewState.colorsMode, netViewState.labelsMode, netViewState.showNearCritical, netViewState.nearCriticalThreshold, netViewState.nearCriticalMax, updatedAnnotationState, netViewState.control, netViewState.chainIdLabels, netViewState.chainIdAndNameLabels), dataset.gantt, dataset.elementViews, dataset.find);

        // The model is rebuilt with the new dataset wrapped as ValueSome. All other model fields
        // are copied, and the command list is empty.
        return new System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(
          new Program.Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, Microsoft.FSharp.Core.FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updatedDataset), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled,
          model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
      }
    }

    /// <summary>
    /// Steps to the previous annotation through SelectPreviousAnnotation. It does nothing when no
    /// timeline node is selected or when there are no annotation pages.
    /// </summary>
    [Serializable()]
    internal sealed class PrevAnnotationPage : Microsoft.FSharp.Core.FSharpFunc<Annotations.DatasetModel, System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>> {
      public Program.Model model;
      [System.Diagnostics.DebuggerNonUserCode()]
      internal PrevAnnotationPage(Program.Model model) {
        this.model = model;
      }
      public override System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> Invoke(Annotations.DatasetModel dataset) {
        Microsoft.FSharp.Core.FSharpValueOption<TimelineNodePtr> selectedNode = dataset.timeline.selectedNode;
        // The empty-pages check runs before the call, so SelectPreviousAnnotation is only reached
        // with at least one page and a selected node.
        if (!selectedNode.IsSome || dataset.network.annotations.pages.Length == 0) {
          return new System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(
            model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
        }

        // The trailing null is the F# unit argument.
        return Program.SelectPreviousAnnotation(model, dataset, selectedNode, null);
      }
    }

    /// <summary>
    /// Mirror of PrevAnnotationPage. It uses the same guard and calls SelectNextAnnotation instead.
    /// </summary>
    [Serializable()]
    internal sealed class NextAnnotationPage : Microsoft.FSharp.Core.FSharpFunc<Annotations.DatasetModel, System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>> {
      public Program.Model model;
      [System.Diagnostics.DebuggerNonUserCode()]
      internal NextAnnotationPage(Program.Model model) {
        this.model = model;
      }
      public override System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> Invoke(Annotations.DatasetModel dataset) {
        Microsoft.FSharp.Core.FSharpValueOption<TimelineNodePtr> selectedNode = dataset.timeline.selectedNode;

        // Returns the model untouched when there is no selected node or when the pages array has
        // length zero.
        if (!selectedNode.IsSome || dataset.network.annotations.pages.Length == 0) {
          return new System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(
            model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
        }

        // Reached only with a selected node and at least one page. The trailing null is the F#
        // unit argument.
        return Program.SelectNextAnnotation(model, dataset, selectedNode, null);
      }
    }

    /// <summary>
    /// Switches to the Network screen and asks for the given activity to be found there. If the
    /// network screen is disabled for this schedule, it shows a message box and leaves the model as
    /// it is.
    /// </summary>
    [Serializable()]
    internal sealed class GoToNetworkActivity : Microsoft.FSharp.Core.FSharpFunc<Annotations.DatasetModel, System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>> {
      public Program.Model model;
      /// <summary>
      /// The activity to go to, as a value option. It is handed to GetActivityElementHandle in
      /// whatever form it arrives, including ValueNone.
      /// </summary>
      public Microsoft.FSharp.Core.FSharpValueOption<int> actId;
      [System.Diagnostics.DebuggerNonUserCode()]
      internal GoToNetworkActivity(Program.Model model, Microsoft.FSharp.Core.FSharpValueOption<int> actId) {
        this.model = model;
        this.actId = actId;
      }
      public override System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>,
        Microsoft.FSharp.Core.Unit>>> Invoke(Annotations.DatasetModel dataset) {
        // isNetworkScreenEnabled decides between the two outcomes. Only the enabled branch changes
        // the screen or issues a command.
        if (model.isNetworkScreenEnabled) {
          // The handle is resolved from the activity views of the current dataset and then wrapped
          // in ValueSome for the SetActivityToFind message. The true flag is always sent from this
          // branch.
          Da.Shared.ElementHandle elmHandle = dataset.elementViews.activityViews.GetActivityElementHandle(actId);

          return new System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(
            new Program.Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, Da.Shared.Screen.Network, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager,
            model.calculationProgressVM), Elmish.Cmd.OfFunc.result<Program.Msg>(Program.Msg.NewSetActivityToFind(Microsoft.FSharp.Core.FSharpValueOption<Da.Shared.ElementHandle>.NewValueSome(elmHandle), true)));
        }

        // MessageBox.Show is modal and blocks this update until the user closes the box. After
        // that, the unchanged model and an empty command list are returned.
        MessageBox.Show("The Network screen is currently unavailable for schedules of this size.");

        return new System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(
          model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
      }
    }

    /// <summary>
    /// Predicate that matches the Gantt row for a given activity within one specific WBS node. An
    /// activity that appears under several WBS nodes is therefore matched only once.
    /// </summary>
    [Serializable()]
    internal sealed class FocusBarRowInWbsNode : Microsoft.FSharp.Core.FSharpFunc<Annotations.ActivityOrWbsNode, bool> {
      public System.Int32 actId;
      public System.Int32 currentWbsNode;
      [System.Diagnostics.DebuggerNonUserCode()]
      internal FocusBarRowInWbsNode(System.Int32 actId, System.Int32 currentWbsNode) {
        this.actId = actId;
        this.currentWbsNode = currentWbsNode;
      }
      public override bool Invoke(Annotations.ActivityOrWbsNode wbsNodeOrAct) {
        // int.MinValue in activityId marks an entry without an activity. Such entries never match,
        // even if actId is int.MinValue itself. For a matching activity, the WBS node id must
        // equal currentWbsNode as well.
        if (wbsNodeOrAct.activityId != int.MinValue && wbsNodeOrAct.activityId == actId) {
          return wbsNodeOrAct.wbsNodeId == currentWbsNode;
        } else {
          return false;
        }
      }
    }

    /// <summary>
    /// Predicate that matches any row carrying the given activity id, whatever its WBS node.
    /// </summary>
    [Serializable()]
    internal sealed class FocusBarRowOfActivity : Microsoft.FSharp.Core.FSharpFunc<Annotations.ActivityOrWbsNode, bool> {
      public System.Int32 actId;
      [System.Diagnostics.DebuggerNonUserCode()]
      internal FocusBarRowOfActivity(System.Int32 actId) {
        this.actId = actId;
      }
      public override bool Invoke(Annotations.ActivityOrWbsNode wbsNodeOrAct) {
        // Entries whose activityId is int.MinValue are rejected first, so they can never equal
        // actId.
        if (wbsNodeOrAct.activityId != int.MinValue) {
          return wbsNodeOrAct.activityId == actId;
        } else {
          return false;
        }
      }
    }

    /// <summary>
    /// Deferred action that focuses the Gantt control on a bar. It captures the dataset, an
    /// optional bar id and the focus behaviour, and acts only when Invoke is called.
    /// </summary>
    [Serializable()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class FocusOnActivityBar {
      public Annotations.DatasetModel dataset;
      /// <summary>
      /// An optional bar id; when it is ValueNone, Invoke does nothing.
      /// </summary>
      public Microsoft.FSharp.Core.FSharpValueOption<int> barId;
      public Da.Shared.BarFocusBehavior behavior;
      public FocusOnActivityBar(Annotations.DatasetModel dataset, Microsoft.FSharp.Core.FSharpValueOption<int> barId, Da.Shared.BarFocusBehavior behavior) {
        this.dataset = dataset;
        this.barId = barId;
        this.behavior = behavior;
      }
      /// <summary>
      /// The side effect happens on the Gantt control held in the captured dataset. That is the
      /// dataset at capture time, even if the model has since been replaced.
      /// </summary>
      internal void Invoke() {
        if (this.barId.IsSome) {
          System.Int32 id = this.barId.Value;

          this.dataset.gantt.control.FocusOnBar(id, this.behavior);
        }
      }
    }

    /// <summary>
    /// Switches to the Gantt screen and asks for the given activity to be found. While a timeline
    /// node is selected, it may also focus or zoom the Gantt on the activity's bar.
    /// </summary>
    [Serializable()]
    internal sealed class GoToGanttActivity : Microsoft.FSharp.Core.FSharpFunc<Annotations.DatasetModel, System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>> {
      public Program.Model model;
      public Da.Shared.ActivityFocusBehavior focusBehavior;
      public Microsoft.FSharp.Core.FSharpValueOption<int> actId;
      [System.Diagnostics.DebuggerNonUserCode()]
      internal GoToGanttActivity(Program.Model model, Da.Shared.ActivityFocusBehavior focusBehavior, Microsoft.FSharp.Core.FSharpValueOption<int> actId) {
        this.model = model;
        this.focusBehavior = focusBehavior;
        this.actId = actId;
      }
      public override System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>,
        Microsoft.FSharp.Core.Unit>>> Invoke(Annotations.DatasetModel dataset) {
        // Sent with SetActivityToFind. It depends on the selection and on the focus behaviour, as
        // set below.
        bool shouldRefreshMarker;
        Microsoft.FSharp.Core.FSharpValueOption<TimelineNodePtr> selectedNode = dataset.timeline.selectedNode;
        TimelineNodePtr nodePtr;

        // A selected node is needed because focusActivityBarAt is given the node pointer; with no
        // selection, the bar is not focused and the flag is false.
        if (!selectedNode.IsNone) {
          nodePtr = selectedNode.Value;
          // FocusOnBar and ZoomToBar both defer to focusActivityBarAt, whose return value becomes
          // the flag. Every other behaviour sets the flag to true without focusing a bar.
          switch (focusBehavior.Tag) {
            case Da.Shared.ActivityFocusBehavior.Tags.FocusOnBar:
            case Da.Shared.ActivityFocusBehavior.Tags.ZoomToBar:
              shouldRefreshMarker = Program.focusActivityBarAt(focusBehavior, actId, dataset, nodePtr, null);
              break;
            default:
              shouldRefreshMarker = true;
              break;
          }
        } else {
          shouldRefreshMarker = false;
        }

        // The handle is looked up after any bar focusing. The same ValueOption actId is used here,
        // whether it is ValueSome or ValueNone.
        Da.Shared.ElementHandle elmHandle = dataset.elementViews.activityViews.GetActivityElementHandle(actId);

        // The model keeps its existing dataset field, because only the screen changes to Gantt.
        // The find request goes out as a command, so it is handled in the next update.
        return new System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>,
          Microsoft.FSharp.Core.Unit>>>(
            new Program.Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, Da.Shared.Screen.Gantt, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
            Elmish.Cmd.OfFunc.result<Program.Msg>(
              Program.Msg.NewSetActivityToFind(Microsoft.FSharp.Core.FSharpValueOption<Da.Shared.ElementHandle>.NewValueSome(elmHandle), shouldRefreshMarker)));
      }
    }

    /// <summary>
    /// Changes one revision sort key for a kind of timeline event. It stores the new keys in the
    /// timeline state and re-sorts the timeline list box straight away.
    /// </summary>
    [Serializable()]
    internal sealed class ChangeRevisionSortKey : Microsoft.FSharp.Core.FSharpFunc<Annotations.DatasetModel, System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>> {
      public Program.Model model;
      /// <summary>
      /// Which kind of timeline event is being sorted. It selects both the key set to update and
      /// the list rows to re-sort.
      /// </summary>
      public SyntheticEventKind kind;
      public System.Int32 keyNum;
      public Da.Shared.RevisionKey key;
      [System.Diagnostics.DebuggerNonUserCode()]
      internal ChangeRevisionSortKey(Program.Model model, SyntheticEventKind kind, System.Int32 keyNum, Da.Shared.RevisionKey key) {
        this.model = model;
        this.kind = kind;
        this.keyNum = keyNum;
        this.key = key;
      }
      public override System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>,
        Microsoft.FSharp.Core.Unit>>> Invoke(Annotations.DatasetModel dataset) {
        // updateRevisionKey returns a new RevisionSortKeys value with key stored at position
        // keyNum for this kind. The dataset's existing keys are passed in and are not changed.
        TimelineModule.RevisionSortKeys revisionSortKeys = TimelineModule.updateRevisionKey(this.kind, this.keyNum, this.key, dataset.timeline.revisionSortKeys);
        System.Guid datasetId = dataset.id;
        string datasetName = dataset.name;
        Annotations.SimulationSettings simulationSettings = dataset.simulationSettings;
        Types.UnifiedSchedule<Drarotro.Scheduling.Calendars.ProcessedCalendar> schedule = dataset.schedule;
        DelayCalculation.PartitionedDataset partitioned = dataset.partitioned;
        Annotations.TimelineState timelineState = dataset.timeline;
        // Only the fourth TimelineState argument, the sort keys, is new. The selection, the
        // rendered instant, the target finish and the node details are copied.
        Annotations.DatasetModel updatedDataset = new Annotations.DatasetModel(datasetId, datasetName, simulationSettings, schedule, partitioned, new Annotations.TimelineState(timelineState.selectedNode, timelineState.renderedInstant, timelineState.renderedTargetFinish,
          revisionSortKeys, timelineState.selectedNodeDetails), dataset.cache, dataset.report, dataset.network, dataset.gantt, dataset.elementViews, dataset.find);

        // Sorts the list box in place before the new model is returned. It uses the new keys and
        // the partitioned timeline of the dataset passed in, so the display and the stored keys
        // agree.
        TimelineModule.sortRevisionKind(model.timelineListBox, kind, revisionSortKeys, dataset.partitioned.timeline);
        return new System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(
          new Program.Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, Microsoft.FSharp.Core.FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updatedDataset), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled,
          model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
      }
    }

    [Serializable()]
    internal sealed partial class ChangeRevisionSortKeyDirection : Microsoft.FSharp.Core.FSharpFunc<Annotations.DatasetModel, System.Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>> {
      /// <summary>
      /// The model captured when the message was handled. It is copied into the update result.
      /// </summary>
      public Program.Model model;
      public SyntheticEventKind kind;
      public System.Int32 keyNum;
      /// <summary>
      /// The new direction for the sort key at position keyNum of this event kind. It is the
      /// direction-only counterpart of the key captured by ChangeRevisionSortKey.
      /// </summary>
      public Da.Shared.RevisionKeyDirection keyDir;
      [System.Diagnostics.DebuggerNonUserCode()]
      internal ChangeRevisionSortKeyDirection(Program.Model model, SyntheticEventKind kind, System.Int32 keyNum, Da.Shared.RevisionKeyDirection keyDir) {
        this.model = model;
        this.kind = kind;
        this.keyNum = keyNum;
        this.keyDir = keyDir;
      }
    }
  }
}
