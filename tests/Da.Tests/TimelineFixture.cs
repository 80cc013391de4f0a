using Da;
using Da.Shared;
using Microsoft.FSharp.Core;
using UtilFs.Collections;
using Ctx = System.Tuple<Da.Program.Model, Annotations.DatasetModel>;

/// <summary>
/// A dataset with a hand-built timeline of two periods, as an analysis would leave it (no simulations):
/// period 0 (minutes 0-1000): 0 root, 1 data-date instant, 2 progress [0,cut], 3 engine event at cut,
/// 4 progress [cut,1000], 5 revised event at 1000 (batch 0) holding 6, the constraint revisions group,
/// with 7, 8, 9 (targets 30, 10, 20); period 1 (1000-2000): 10 root, 11 progress, 12 revised event.
/// </summary>
public static class TimelineFixture
{
    public static readonly DateTime BaseDate = new DateTime(2024, 1, 1);

    static FSharpValueOption<int> Parent(int id) => id < 0 ? FSharpValueOption<int>.ValueNone : FSharpValueOption<int>.NewValueSome(id);

    static TimelineNode N(int id, TimelineNodeType t, int period, int s, int f, int parent, params TimelineNode[] children) =>
        new TimelineNode(id, t, period, s, f, Parent(parent), children);

    static TimelineNodeType Revision(int target, int earlyStart, int totalFloat)
    {
        var values = new int[14];
        values[RevisionKey.EarlyStart.Tag] = earlyStart;
        values[RevisionKey.TotalFloat.Tag] = totalFloat;
        return TimelineNodeType.NewScheduleRevision(new ScheduleRevisionProps(new AnnotatedSyntheticEvent(SyntheticEventKind.ConstraintChangedKind, target, values), 0));
    }

    static TimelineNodeType Progress(int s, int f, int idx) => TimelineNodeType.NewProgressInterval(new ProgressIntervalProps(new SimulationEventPartition(s, f, idx)));

    static TimelineNodeType Revised(int at, int idx) => TimelineNodeType.NewScheduleRevisedEvent(new ScheduleRevisedEventProps(0, new SimulationEventPartition(at, at, idx)));

    public static Timeline Timeline(int cut = 400, TimelinePartitionScheme scheme = null)
    {
        var group = N(6, TimelineNodeType.NewScheduleRevisionGroup(new ScheduleRevisionGroupProps(SyntheticEventKind.ConstraintChangedKind, 0)), 0, 1000, 1000, 5,
            N(7, Revision(30, 5, 1), 0, 1000, 1000, 6), N(8, Revision(10, 3, 2), 0, 1000, 1000, 6), N(9, Revision(20, 3, 0), 0, 1000, 1000, 6));
        TimelineNode[] p0 =
        {
            N(1, TimelineNodeType.NewTimelineInstant(new TimelineInstantProps(0)), 0, 0, 0, 0),
            N(2, Progress(0, cut, 0), 0, 0, cut, 0),
            N(3, TimelineNodeType.NewEngineEvent(new EngineEventProps(new SimulationEventPartition(cut, cut, 1))), 0, cut, cut, 0),
            N(4, Progress(cut, 1000, 2), 0, cut, 1000, 0),
            N(5, Revised(1000, 3), 0, 1000, 1000, 0, group),
        };
        TimelineNode[] p1 = { N(11, Progress(1000, 2000, 0), 1, 1000, 2000, 10), N(12, Revised(2000, 1), 1, 2000, 2000, 10) };
        var roots = new[] { N(0, TimelineNodeType.PeriodRoot, 0, 0, 1000, -1, p0), N(10, TimelineNodeType.PeriodRoot, 1, 1000, 2000, -1, p1) };
        var nodes = new[] { roots[0], p0[0], p0[1], p0[2], p0[3], p0[4], group }.Concat(group.children).Concat(new[] { roots[1] }).Concat(p1).ToArray();
        TimelineEventNodes Events(TimelineNode[] ns) => new TimelineEventNodes(new TypedIndexArray<TimelineNode>(ns),
            ns.Where(n => n.arg.IsTimelineInstant).ToArray(), ns.Where(n => n.arg.IsProgressInterval).ToArray(),
            ns.Where(n => n.arg.IsScheduleRevisedEvent).ToArray(), ns.Where(n => n.arg.IsEngineEvent).ToArray());
        return new Timeline(new TypedIndexArray<TimelineNode>(nodes), new TypedIndexArray<TimelineNode>(roots),
            new TypedIndexArray<TimelineEventNodes>(new[] { Events(p0), Events(p1) }), 0, scheme ?? TimelinePartitionScheme.TwoRow);
    }

    public static DelayCalculation.PartitionedDataset Partitioned(Timeline timeline)
    {
        Types.ScheduleSnapshot Snapshot(int id, int dataDate) => new Types.ScheduleSnapshot(id, dataDate, null, null, null, null, null, null, null, null, null);
        var snapshots = new[] { Snapshot(0, 0), Snapshot(1, 1000), Snapshot(2, 2000) };
        var loaded = new DelayCalculation.LoadedDataset(TimeSpan.Zero, null, new TypedIndexArray<Types.ScheduleSnapshot>(snapshots), null);
        var periods = new DelayCalculation.PeriodizedDataset(loaded, new TypedIndexArray<DelayCalculation.Period>(new[]
            { new DelayCalculation.Period(snapshots[0], snapshots[1]), new DelayCalculation.Period(snapshots[1], snapshots[2]) }));
        return new DelayCalculation.PartitionedDataset(null, null, null, periods, loaded, timeline);
    }

    /// <summary>The network and Gantt view states are left out: their constructors name the WPF controls.</summary>
    public static Annotations.DatasetModel Dataset(Timeline timeline = null)
    {
        var timelineState = new Annotations.TimelineState(FSharpValueOption<TimelineNodePtr>.ValueNone, DateTime.MinValue, DateTime.MinValue,
            TimelineModule.defaultRevisionSortKeys, Annotations.TimelineNodeDetailsModule.dcd);
        return new Annotations.DatasetModel(Guid.NewGuid(), "two periods", null,
            new Types.UnifiedSchedule<Drarotro.Scheduling.Calendars.ProcessedCalendar>(BaseDate, null, null),
            Partitioned(timeline ?? Timeline()), timelineState, null, Report.create(2), null, null, null, null);
    }

    public static Program.Model Model(Annotations.DatasetModel dataset) =>
        new Program.Model("Da", null, new GanttColumn[0], Program.ProcessingDisplay.NoProcessing, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(dataset),
            new Controls.SuperListBoxController(), new Controls.SuperListBoxController(), Screen.Network, true,
            FSharpValueOption<DatasetManagement.OpenProjectModel>.ValueNone, false, null, null);

    public static rw<FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode> Selection(int? instant, int nodeId,
        Controls.SuperListBoxSelectionOffsetMode mode = Controls.SuperListBoxSelectionOffsetMode.None, bool limit = false) =>
        new(instant is int i ? FSharpValueOption<int>.NewValueSome(i) : FSharpValueOption<int>.ValueNone, limit, nodeId, mode);

    /// <summary>SelectTimelineNode as ApplySelection applies a selection (asv; ApplySelection itself names the network view's WPF control).</summary>
    public static Program.Model Select(Program.Model model, rw<FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode> selection)
    {
        var d = Program.asv(model, FSharpValueOption<rw<FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode>>.NewValueSome(selection), model.dataset.Item, null);
        return new Program.Model(model.title, model.paneStates, model.ganttColumns, model.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(d),
            model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown,
            model.cancellationSessionManager, model.calculationProgressVM);
    }

    public static Program.Model Select(Program.Model model, int? instant, int nodeId) => Select(model, Selection(instant, nodeId));

    public static TimelineNodePtr Pointer(Program.Model model) => model.dataset.Item.bun.btq.Item;

    public static Ctx Context(Program.Model model) => Tuple.Create(model, model.dataset.Item);
}
