// Program's side of analyzing a dataset: running an analysis under a cancellation session, the DatasetModel an analysed
// dataset starts with (DatasetInitialized), and a reanalysis taking the place of the one before.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using UtilFs.Collections;
using Da.Shared;
using Cmd = Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>;

namespace Da
{
    public static partial class Program
    {
        /// <summary>The timeline partition an analysis starts with.</summary>
        internal static readonly TimelinePartitionScheme defaultPartitionScheme = TimelinePartitionScheme.TwoRow;

        /// <summary>
        /// Runs work under a new session of the manager (ended when it returns): Complete with its result, or Canceled when
        /// the session was cancelled and the work stopped on it.
        /// </summary>
        internal static Types.Cancellable<T> runCancellable<T>(CancellationSessionManager sessions, Func<CancellationToken, T> work)
        {
            using var session = sessions.StartSession();
            try
            {
                return Types.Cancellable<T>.NewComplete(work(session.Token));
            }
            catch (Exception ex) when (session.Token.IsCancellationRequested && (ex is OperationCanceledException || ex is AggregateException))
            {
                return Types.Cancellable<T>.Canceled;
            }
        }

        /// <summary>A reanalysis of an analysed dataset with other simulation parameters (its customized revisions simulated again).</summary>
        internal static Types.Cancellable<DelayCalculation.PartitionedDataset> reanalyze(Types.ApplicationContext appCtx, Model model, Annotations.DatasetModel dataset,
            Simulation.SimulationParameters simParams, IProgress<DelayCalculation.CalculationProgress> progress) =>
            runCancellable(model.cancellationSessionManager, token => DelayCalculation.simulateAndPartition(appCtx, token, dataset.cache, simParams,
                DelayCalculation.CacheMode.Enabled, dataset.partitioned.timeline.partitionScheme, progress, dataset.partitioned.simulatedDataset.customizedDataset));

        static readonly Color[] palette =
        {
            new Color(0x1F, 0x77, 0xB4), new Color(0xFF, 0x7F, 0x0E), new Color(0x2C, 0xA0, 0x2C), new Color(0xD6, 0x27, 0x28), new Color(0x94, 0x67, 0xBD),
            new Color(0x8C, 0x56, 0x4B), new Color(0xE3, 0x77, 0xC2), new Color(0x7F, 0x7F, 0x7F), new Color(0xBC, 0xBD, 0x22), new Color(0x17, 0xBE, 0xCF)
        };

        /// <summary>
        /// The views of a dataset's elements: an activity view per unified activity and one for the project finish (grey
        /// until a colour mode colours them), a calendar view per calendar version (coloured by calendar name), the
        /// constraint legend, a WBS node view per unified WBS node (collapsed, coloured in turn, under the first revision's
        /// root node) and a year colourer from the base date's year to two years past the last data date.
        /// </summary>
        internal static Annotations.ScheduleElementViews elementViews(DelayCalculation.LoadedDataset loaded)
        {
            var schedule = loaded.schedule;
            var codes = schedule.names.activityCodes.rawArrayUnsafe;
            var handles = codes.Select(code => new ElementHandle(Guid.NewGuid(), code)).ToArray();
            var finish = new ElementHandle(Guid.NewGuid(), "project finish");
            var views = handles.Select((handle, id) => (handle, new Types.GlobalActivityView(FSharpValueOption<int>.NewValueSome(id), Helpers.Colors.gray)))
                .Append((finish, new Types.GlobalActivityView(FSharpValueOption<int>.ValueNone, Helpers.Colors.gray))).ToDictionary(v => v.Item1, v => v.Item2);
            var calendarNames = schedule.calendarVersions.rawArrayUnsafe.Select(v => v.calendarName).Distinct().ToList();
            var calendars = schedule.calendarVersions.rawArrayUnsafe.Select(v => new Types.CalendarView(v, palette[calendarNames.IndexOf(v.calendarName) % palette.Length])).ToArray();
            var constraints = new[]
            {
                ("As soon as possible", Annotations.ActivityConstraintColors.asap), ("As late as possible", Annotations.ActivityConstraintColors.alap),
                ("Start on", Annotations.ActivityConstraintColors.startOn), ("Finish on", Annotations.ActivityConstraintColors.finishOn),
                ("Mandatory start", Annotations.ActivityConstraintColors.mandatoryStartOn), ("Mandatory finish", Annotations.ActivityConstraintColors.mandatoryFinishOn),
                ("Start on or after", Annotations.ActivityConstraintColors.startOnOrAfter), ("Finish on or after", Annotations.ActivityConstraintColors.finishOnOrAfter),
                ("Start on or before", Annotations.ActivityConstraintColors.startOnOrBefore), ("Finish on or before", Annotations.ActivityConstraintColors.finishOnOrBefore)
            }.Select(c => new Annotations.ActivityConstraintView(c.Item1, c.Item2)).ToArray();
            var (paths, wbsIds) = DelayCalculation.unifiedWbsNodes(loaded.snapshots);
            var codeOf = new string[paths.Count];
            var parentOf = Enumerable.Repeat(-1, paths.Count).ToArray();
            foreach (var snapshot in loaded.snapshots.rawArrayUnsafe)
                foreach (var node in snapshot.parsedSchedule.WbsNodes.rawArrayUnsafe)
                {
                    int id = wbsIds[snapshot.id][node.Id];
                    codeOf[id] = node.ShortCode;
                    if (node.ParentNodeId.IsSome) parentOf[id] = wbsIds[snapshot.id][node.ParentNodeId.Item];
                }
            var wbsViews = new WbsTrees.WbsNodeView[paths.Count];
            var childrenOf = Enumerable.Range(0, paths.Count).ToLookup(id => parentOf[id]);
            WbsTrees.WbsNodeView wbsView(int id, int depth) => wbsViews[id] = new WbsTrees.WbsNodeView(id, codeOf[id], false, new WbsTrees.WbsNodeViewModel(palette[id % palette.Length]), depth,
                ListModule.OfSeq(childrenOf[id].Select(child => wbsView(child, depth + 1)).ToArray()));
            var roots = childrenOf[-1].Select(id => wbsView(id, 0)).ToArray();
            int lastYear = Drarotro.Scheduling.Calendars.minToDateTime(schedule.baseDate, loaded.snapshots.rawArrayUnsafe[loaded.snapshots.rawArrayUnsafe.Length - 1].dataDate).Year + 2;
            var years = Enumerable.Range(schedule.baseDate.Year, lastYear - schedule.baseDate.Year + 1).Select((year, i) =>
                new Annotations.TimeRangeView(year.ToString(), new DateTime(year, 1, 1), new DateTime(year + 1, 1, 1), palette[i % palette.Length])).ToArray();
            return new Annotations.ScheduleElementViews(new Annotations.GlobalActivityViews(views, new TypedIndexArray<ElementHandle>(handles), finish),
                new TypedIndexArray<Types.CalendarView>(calendars), calendars.OrderBy(c => c.version.calendarName).ThenBy(c => c.version.versionId).ToArray(), constraints,
                new TypedIndexArray<WbsTrees.WbsNodeView>(wbsViews), roots.FirstOrDefault(), new Annotations.TimeColorer(years));
        }

        /// <summary>
        /// The DatasetModel an analysed dataset starts with: its simulation settings (the target's element, the near-critical
        /// maximum in hours), no timeline node selected yet (the instant on show the first data date, the target finish on
        /// show the first period's initial one), default sort keys, a report of the summary and one section per period,
        /// the network and Gantt states given (the Gantt's rows made when it has none), the element views, no find.
        /// </summary>
        internal static Annotations.DatasetModel newDatasetModel(Guid id, string name, DelayCalculation.ScheduleInputsOutputsCache cache, DelayCalculation.PartitionedDataset partitioned,
            Annotations.NetworkViewState network, Annotations.GanttViewState gantt)
        {
            var schedule = partitioned.loadedDataset.schedule;
            var simParams = partitioned.simulatedDataset.simParams;
            var views = elementViews(partitioned.loadedDataset);
            var targetElement = views.activityViews.GetActivityElementHandle(simParams.target is Drarotro.Scheduling.Engine.BackwardPassTarget.Activity activity
                ? FSharpValueOption<int>.NewValueSome(activity.Item) : FSharpValueOption<int>.ValueNone);
            var firstSim = partitioned.simulatedDataset.diffSims.rawArrayUnsafe[0];
            var timeline = new Annotations.TimelineState(FSharpValueOption<TimelineNodePtr>.ValueNone, Drarotro.Scheduling.Calendars.minToDateTime(schedule.baseDate, partitioned.loadedDataset.snapshots.rawArrayUnsafe[0].dataDate),
                Drarotro.Scheduling.Calendars.minToDateTime(schedule.baseDate, firstSim.initialTargetFinish), TimelineModule.defaultRevisionSortKeys, Annotations.TimelineNodeDetailsModule.noNodeSelected);
            var report = Report.create(partitioned, 0);
            return new Annotations.DatasetModel(id, name, new Annotations.SimulationSettings(simParams.target, targetElement, false, simParams.nearCriticalMax / 60.0), schedule, partitioned,
                timeline, cache, report, network, withGanttRows(gantt, views, partitioned), views, new Annotations.ActivityFindState(false, false, FSharpValueOption<Annotations.ActivityToFind>.ValueNone));
        }

        /// <summary>The network state an analysed dataset starts with: no colours, activity ids, near-critical hidden at the simulation's maximum. Names the WPF control.</summary>
        internal static Annotations.NetworkViewState newNetworkViewState(DelayCalculation.PartitionedDataset partitioned) =>
            new Annotations.NetworkViewState(false, ColorsMode.NoColors, LabelsMode.ActivityIds, false, partitioned.simulatedDataset.simParams.nearCriticalMax, partitioned.simulatedDataset.simParams.nearCriticalMax,
                new Annotations.AnnotationState(false, false, new[] { AnnotationPage.empty }, 0, new Dictionary<int, int>()), new Controls.NetworkControl(), new(), new());

        /// <summary>The network state with another near-critical maximum, the threshold kept within it. Names the WPF control.</summary>
        internal static Annotations.NetworkViewState withNearCriticalMax(Annotations.NetworkViewState network, int max) =>
            new Annotations.NetworkViewState(network.isLegendPaneExpanded, network.colorsMode, network.labelsMode, network.showNearCritical, Math.Min(network.nearCriticalThreshold, max), max, network.annotations, network.control, network.chainIdLabels, network.chainIdAndNameLabels);

        /// <summary>
        /// DatasetInitialized: the DatasetModel of the analysed dataset (new network and Gantt controls, the Gantt's time
        /// cursor bounded by the timeline's span), the progress display off, the network screen enabled when a revision's
        /// network is drawn, and the first node of the first period (its data-date instant) selected.
        /// </summary>
        internal static Tuple<Model, Cmd> applyProcessedDataset(Msg msg, Model model, Unit unitVar)
        {
            var initialized = (Msg.DatasetInitialized)msg;
            var partitioned = initialized.item5;
            var roots = partitioned.timeline.periodRoots.rawArrayUnsafe;
            var dataset = newDatasetModel(initialized.item2, initialized.item3, initialized.item4, partitioned, newNetworkViewState(partitioned), new Annotations.GanttViewState(
                new Controls.GanttControl { CurrentInstantBounds = new Controls.InstantBounds(roots[0].startInstant, roots[roots.Length - 1].finishInstant) }, null, false, false));
            TimelineModule.sortRevisions(model.timelineListBox, dataset.timeline.revisionSortKeys, partitioned.timeline);
            var first = partitioned.timeline.timelineEventNodesByPeriod.rawArrayUnsafe[0].allNodes.rawArrayUnsafe[0];
            return new Tuple<Model, Cmd>(new Model(model.title, model.paneStates, model.ganttColumns, ProcessingDisplay.NoProcessing, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(dataset),
                model.timelineListBox, model.reportTableOfContentsListBox, model.screen, partitioned.simulatedDataset.customizedDataset.structureAnalyzed.structures.Any(IsNetworksStructure.Instance.Invoke), model.openProjectModel,
                model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
                Elmish.Cmd.OfFunc.result(Msg.NewSelectTimelineNode(FSharpValueOption<TimelineNodeSelection<FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode>>.NewValueSome(
                    NodePtrToSelectionAtTop.Instance.Invoke(new TimelineNodePtr(partitioned.timeline, first.id, first.startInstant))))));
        }

        /// <summary>
        /// A reanalysis in place of the analysis before: the dataset's partitioned dataset replaced, its settings taking the
        /// simulation's target and maximum, the network's near-critical maximum the simulation's (the threshold kept within
        /// it), the progress display off, and the node matching the one selected before (getCorrespondingNodeInNewTimeline)
        /// selected again; the report's figures are the new analysis's, on the same section.
        /// </summary>
        internal static Tuple<Model, Cmd> applyReanalysis(Model model, Annotations.DatasetModel dataset, DelayCalculation.PartitionedDataset partitioned)
        {
            var simParams = partitioned.simulatedDataset.simParams;
            TimelineModule.sortRevisions(model.timelineListBox, dataset.timeline.revisionSortKeys, partitioned.timeline);
            var selected = getCorrespondingNodeInNewTimeline(dataset, partitioned);
            var settings = new Annotations.SimulationSettings(simParams.target, dataset.simulationSettings.targetElement, false, simParams.nearCriticalMax / 60.0);
            var network = dataset.network == null ? null : withNearCriticalMax(dataset.network, simParams.nearCriticalMax);
            var timeline = new Annotations.TimelineState(selected, dataset.timeline.renderedInstant, dataset.timeline.renderedTargetFinish, dataset.timeline.revisionSortKeys, dataset.timeline.selectedNodeDetails);
            var updated = new Annotations.DatasetModel(dataset.id, dataset.name, settings, dataset.schedule, partitioned, timeline, dataset.cache, Report.create(partitioned, dataset.report.currentSectionIndex), network, dataset.gantt, dataset.elementViews, dataset.find);
            return new Tuple<Model, Cmd>(new Model(model.title, model.paneStates, model.ganttColumns, ProcessingDisplay.NoProcessing, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(updated),
                model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown,
                model.cancellationSessionManager, model.calculationProgressVM),
                selected.IsSome ? Elmish.Cmd.OfFunc.result(Msg.NewSelectTimelineNode(FSharpValueOption<TimelineNodeSelection<FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode>>.NewValueSome(NodePtrToSelectionAtTop.Instance.Invoke(selected.Item))))
                    : Cmd.Empty);
        }
    }
}
