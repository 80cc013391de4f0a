/*
 * Builds analysed program models for the timeline tests and lets tests act on them the way
 * `update` would. `Analyzed` partitions the loaded revisions, wraps the result in a dataset model,
 * and sorts its revisions into the list box. The `With`/`D`/`Node`/`Pointer` helpers read or
 * replace the dataset inside the immutable model. `Apply` dispatches a message by case, and `Then`
 * runs the returned commands, feeding every message they send back into `Apply` until none remain.
 * `ThreeRevisions` hand-builds a small timeline whose node ids equal their array positions.
 */
using Da;
using Da.Shared;
using Microsoft.FSharp.Core;
using UtilFs.Collections;
using Selection = Da.TimelineNodeSelection<Microsoft.FSharp.Core.FSharpValueOption<int>, bool, int, Controls.SuperListBoxSelectionOffsetMode>;

/// <summary>
/// rev1-3 analysed as Program analyses a loaded dataset (DatasetPartitioning, then the DatasetModel of DatasetInitialized,
/// without the network and Gantt states: they name WPF controls), its revisions in list order, and selections applied as
/// ApplySelection applies them (applyTimelineSelection; ApplySelection itself names the network's WPF control).
/// </summary>
public static class TimelineFixture
{
    /// <summary>
    /// The caller owns the returned TestApp and must dispose it; the tests do so with `using var _
    /// = app`.
    /// </summary>
    public static (TestApp, Program.Model) Analyzed()
    {
        var app = new TestApp();
        var model = Program.init(app.Context).Item1;
        var cache = new DelayCalculation.ScheduleInputsOutputsCache();
        // The cast to Complete makes the test fail with an InvalidCastException if partitioning
        // ends in any other Cancellable case.
        var partitioned = ((Types.Cancellable<DelayCalculation.PartitionedDataset>.Complete)new Program.DatasetPartitioning(app.Context, model, Revisions.Load(),
            Guid.NewGuid(), cache, new Progress<DelayCalculation.CalculationProgress>()).Invoke()).Item;
        // The same cache instance goes to partitioning and to the dataset model, so both share
        // computed schedule inputs and outputs.
        var dataset = Program.newDatasetModel(Guid.NewGuid(), "Tower", cache, partitioned, null, null);
        // Sorting happens before the model is returned, so list box row order already follows the
        // revision sort keys when a test starts selecting.
        TimelineModule.sortRevisions(model.timelineListBox, dataset.timeline.revisionSortKeys, partitioned.timeline);
        return (app, With(model, dataset));
    }

    /// <summary>
    /// `Model` is rebuilt positionally, so the argument order must follow its constructor; only the
    /// dataset changes, and it is always set to ValueSome.
    /// </summary>
    public static Program.Model With(Program.Model m, Annotations.DatasetModel d) =>
        new Program.Model(m.title, m.paneStates, m.ganttColumns, m.processingDisplay, FSharpValueOption<Annotations.DatasetModel>.NewValueSome(d),
            m.timelineListBox, m.reportTableOfContentsListBox, m.screen, m.isNetworkScreenEnabled, m.openProjectModel, m.isShuttingDown,
            m.cancellationSessionManager, m.calculationProgressVM);

    /// <summary>
    /// Valid only once a dataset is in the model, as after `Analyzed` or `With`.
    /// </summary>
    public static Annotations.DatasetModel D(this Program.Model m) => m.dataset.Item;

    /// <summary>
    /// Node ids are used directly as indices into the nodes array, which holds only while each node
    /// sits at the position of its id.
    /// </summary>
    public static TimelineNode Node(this Program.Model m, int id) => m.D().partitioned.timeline.nodes.rawArrayUnsafe[id];

    /// <summary>
    /// Valid only after a node has been selected; before that, `selectedNode` holds no pointer.
    /// </summary>
    public static TimelineNodePtr Pointer(this Program.Model m) => m.D().timeline.selectedNode.Item;

    /// <summary>
    /// A null instant becomes ValueNone, as for a row picked in the list. For example,
    /// `Selection(1000, 2, FromTop)` carries ValueSome 1000 for node 2.
    /// </summary>
    public static Selection Selection(int? instant, int nodeId, Controls.SuperListBoxSelectionOffsetMode mode = Controls.SuperListBoxSelectionOffsetMode.None) =>
        new(instant is int i ? FSharpValueOption<int>.NewValueSome(i) : FSharpValueOption<int>.ValueNone, false, nodeId, mode);

    /// <summary>
    /// `applyTimelineSelection` returns a new dataset model, which `With` puts back into a copy of
    /// the program model.
    /// </summary>
    public static Program.Model Select(this Program.Model m, Selection selection) =>
        With(m, Program.applyTimelineSelection(m, FSharpValueOption<Selection>.NewValueSome(selection), m.D(), null));

    /// <summary>
    /// Same as the selection overload, with offset mode None.
    /// </summary>
    public static Program.Model Select(this Program.Model m, int? instant, int nodeId) => m.Select(Selection(instant, nodeId));

    /// <summary>A message as update applies it (the closure of its case), then the messages its commands send.</summary>
    public static Program.Model Apply(this Program.Model m, Program.Msg msg) => msg switch
    {
        Program.Msg.SelectTimelineNode s => m.Select(s.Item.Item),
        Program.Msg.GoToReportSection g => Then(new Program.GoToSection(m, g.sectionId).Invoke(m.D())),
        Program.Msg.SetPartitionScheme p => Then(new Program.SetPartitionScheme(m, p.Item).Invoke(m.D())),
        Program.Msg.ChangeRevisionSortKey k => Then(new Program.ChangeRevisionSortKey(m, k.Item1, k.keyNumber, k.Item3).Invoke(m.D())),
        Program.Msg.ChangeRevisionSortKeyDirection k => Then(new Program.ChangeRevisionSortKeyDirection(m, k.Item1, k.keyNumber, k.Item3).Invoke(m.D())),
        Program.Msg.CompoundMsg c => c.Item.Aggregate(m, Apply),
        _ => msg.IsNoOp || msg.IsSelectScreen ? m : throw new InvalidOperationException(msg.ToString())
    };

    /// <summary>
    /// `step` is the model and command list an update case returns; each command takes the dispatch
    /// function it sends messages through.
    /// </summary>
    static Program.Model Then(Tuple<Program.Model, Microsoft.FSharp.Collections.FSharpList<FSharpFunc<FSharpFunc<Program.Msg, Unit>, Unit>>> step)
    {
        var sent = new List<Program.Msg>();
        // Commands run one after another here, and their messages are only collected, so all
        // commands finish before any sent message is applied, in send order.
        foreach (var cmd in step.Item2) cmd.Invoke(FuncConvert.FromAction<Program.Msg>(sent.Add));
        // Each sent message goes through `Apply`, which may call `Then` again, so chains of
        // commands are followed to the end.
        return sent.Aggregate(step.Item1, Apply);
    }

    /// <summary>
    /// A period whose revised event holds three constraint revisions (targets 30, 10, 20) with early starts 5, 3, 3 and
    /// total floats 1, 2, 0: the analysis of rev1-3 gives no group of more than one revision.
    /// </summary>
    public static Timeline ThreeRevisions()
    {
        // Builds a leaf revision under group node 2 with no children. Only the early-start and
        // total-float slots of the values array are set; every other key stays zero.
        TimelineNode Revision(int id, int target, int earlyStart, int totalFloat)
        {
            var values = new int[14];
            values[RevisionKey.EarlyStart.Tag] = earlyStart;
            values[RevisionKey.TotalFloat.Tag] = totalFloat;
            return new TimelineNode(id, TimelineNodeType.NewScheduleRevision(new ScheduleRevisionProps(new AnnotatedSyntheticEvent(SyntheticEventKind.ConstraintChangedKind, target, values), 0)),
                0, 10, 10, FSharpValueOption<int>.NewValueSome(2), new TimelineNode[0]);
        }
        // The group node has id 2 and parent 1, and its children are in id order 3, 4, 5, so a
        // sort starts from that order.
        var group = new TimelineNode(2, TimelineNodeType.NewScheduleRevisionGroup(new ScheduleRevisionGroupProps(SyntheticEventKind.ConstraintChangedKind, 0)), 0, 10, 10,
            FSharpValueOption<int>.NewValueSome(1), new[] { Revision(3, 30, 5, 1), Revision(4, 10, 3, 2), Revision(5, 20, 3, 0) });
        // The revised event has id 1 and is parented to root 0, holding the single group.
        var revised = new TimelineNode(1, TimelineNodeType.NewScheduleRevisedEvent(new ScheduleRevisedEventProps(0, new SimulationEventPartition(10, 10, 0))), 0, 10, 10,
            FSharpValueOption<int>.NewValueSome(0), new[] { group });
        // The root spans 0 to 10 and has no parent.
        var root = new TimelineNode(0, TimelineNodeType.PeriodRoot, 0, 0, 10, FSharpValueOption<int>.ValueNone, new[] { revised });
        // The node array is laid out root, revised, group, then 3, 4, 5, so each node's index
        // equals its id and `Node(id)` finds it. The period's event-node entry lists only the
        // revised event, and the scheme is TwoRow.
        return new Timeline(new TypedIndexArray<TimelineNode>(new[] { root, revised, group }.Concat(group.children).ToArray()), new TypedIndexArray<TimelineNode>(new[] { root }),
            new TypedIndexArray<TimelineEventNodes>(new[] { new TimelineEventNodes(new TypedIndexArray<TimelineNode>(new[] { revised }), new TimelineNode[0], new TimelineNode[0], new[] { revised }, new TimelineNode[0]) }),
            0, TimelinePartitionScheme.TwoRow);
    }
}
