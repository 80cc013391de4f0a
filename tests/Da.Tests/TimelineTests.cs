/*
 * Runs timeline jobs on a freshly analysed fixture model in each test: selection, setting the
 * current instant, stepping between rows, going to revisions or report sections, switching
 * partition schemes, and sorting revisions through bindings. Messages the program would send are
 * captured and fed back through `TimelineFixture.Apply`, so model changes follow `update`'s path.
 * Node collapse flags are set directly on shared nodes, and later list navigation and selection in
 * the same test depend on them. The `Get` and `Set` binders let tests read and write sort-key
 * bindings on the Elmish.WPF view model by member name.
 */
using System.Dynamic;
using Da;
using Da.Shared;
using Microsoft.FSharp.Core;
using Mode = Controls.SuperListBoxSelectionOffsetMode;
using static TimelineFixture;

/// <summary>
/// Timeline, sorting and report jobs on rev1-3 analysed (two rows): period 0 is node 0 (480-3360) with 1 its data-date
/// instant, progress 2 [480,1920], 3 a jump at 1920, progress 4 [1920,2160], 5 a jump at 2160, progress 6 [2160,3360];
/// period 1 is node 7 (3360-4800) with 8 its instant, progress 9, and at 4800 the revised events 10, 13, 16 of rev3's
/// structure, constraint and duration batches, each holding a group (11, 14, 17) of one revision (12, 15, 18).
/// </summary>
public class TimelineTests
{
    /// <summary>
    /// Fails the test unless the message is a selection, and returns it typed for reading its
    /// selection.
    /// </summary>
    static Program.Msg.SelectTimelineNode AsSelection(Program.Msg msg) => Assert.IsType<Program.Msg.SelectTimelineNode>(msg);

    [Fact]
    public void SelectingANodePointsAtItsInstantSelectsItsRowAndShowsItsDetails()
    {
        var (app, model) = Analyzed();
        // The discard keeps the TestApp alive until the end of the test and then disposes it.
        using var _ = app;
        var listBox = model.timelineListBox;
        Program.Msg sent = null;
        // Captures into `sent` any selection message the list box raises, standing in for
        // dispatch.
        new Program.SubscribeTimelineSelection(listBox).Invoke(FuncConvert.FromAction<Program.Msg>(m => sent = m));

        // Instant 1000 lies inside progress node 2 [480,1920], so the pointer keeps it unchanged.
        model = model.Select(Selection(1000, 2, Mode.FromTop));
        Assert.Equal((2, 1000), (model.Pointer().nodeId, model.Pointer().instant));
        // The rendered instant is the schedule's base date plus the pointer's instant in minutes.
        Assert.Equal(model.D().schedule.baseDate.AddMinutes(1000), model.D().timeline.renderedInstant);
        Assert.Equal((2, Mode.FromTop), (listBox.SelectedId, listBox.OffsetMode));
        Assert.True(model.D().timeline.selectedNodeDetails.SelectedState.IsHasEventNode);
        Assert.Null(sent); // the program's own selection is not sent back

        // A row chosen in the list comes without an instant: the instant on show is kept, within the node.
        listBox.Select(4, Mode.None, Controls.SuperListBoxInteractionSource.DataEntry);
        // Node 4 covers [1920,2160], which does not contain 1000, so the kept instant is brought
        // to 1920, the node's start.
        model = model.Apply(sent);
        Assert.Equal((4, 1920), (model.Pointer().nodeId, model.Pointer().instant));
        // Node 0 is the period node, which has no event, so its details show no event node.
        Assert.True(model.Select(null, 0).D().timeline.selectedNodeDetails.SelectedState.IsNoEventNode);

        // The constraint revision under its folded revised event: the list shows the revised event's row.
        model.Node(13).isCollapsed = true;
        // Node 15 is hidden under the collapsed node 13, so the pointer names 15 at 4800 while the
        // list selects 13's row.
        model = model.Select(null, 15);
        Assert.Equal((15, 4800, 13), (model.Pointer().nodeId, model.Pointer().instant, listBox.SelectedId.Value));
        // The details are those of the pointed-at revision, not of the row the list shows.
        Assert.Equal("ConstraintChangedKind 3", ((Annotations.TimelineNodeDetailsModule.NodeDetails)model.D().timeline.selectedNodeDetails).Kind);
    }

    [Fact]
    public void SetCurrentInstantSelectsTheNodeAtTheInstantOrStaysWithinTheSelectedNode()
    {
        var (app, model) = Analyzed();
        using var _ = app;
        // Returns the selection that `setCurrentInstantMsg` would send, failing if it sends any
        // other message.
        TimelineNodeSelection<FSharpValueOption<int>, bool, int, Mode> At(int instant, bool restricted) =>
            AsSelection(Program.setCurrentInstantMsg(new SetCurrentInstantParameter(instant, restricted), model.D(), null)).Item.Item;
        // Unrestricted, instant 3000 falls in progress node 6 [2160,3360] and is sent with
        // explicit-selection mode.
        Assert.Equal((3000, 6, Mode.UseExplicitSelection), (At(3000, false).Item1.Item, At(3000, false).Item3, At(3000, false).Item4));
        Assert.Equal(1, At(480, false).Item3); // the first data date: its instant
        Assert.Equal(16, At(4800, false).Item3); // the last revised event there

        // Instant 2000 falls in node 4 [1920,2160], which becomes the selected node.
        model = model.Apply(Program.setCurrentInstantMsg(new SetCurrentInstantParameter(2000, false), model.D(), null));
        Assert.Equal((4, 2000), (model.Pointer().nodeId, model.Pointer().instant));
        // Restricted to node 4, instant 3000 is clamped to 2160, the node's finish, and the node
        // does not change.
        Assert.Equal((2160, 4), (At(3000, true).Item1.Item, At(3000, true).Item3));
        // A restricted move to the instant already selected changes nothing, so no selection is
        // sent.
        Assert.True(Program.setCurrentInstantMsg(new SetCurrentInstantParameter(2000, true), model.D(), null).IsNoOp);
    }

    [Fact]
    public void StepBackAndForwardWalkTheListRowsAndStopAtTheEnds()
    {
        var (app, model) = Analyzed();
        using var _ = app;
        // Null stands for None, when there is nothing to step to; otherwise the result is the two
        // node ids.
        int[] Prev(Program.Model m) => Program.getTwoPrevNodes(m.timelineListBox, m.D()) is { IsSome: true } r ? r.Item.Select(n => n.id).ToArray() : null;
        int[] Next(Program.Model m) => Program.getTwoNextNodes(m.timelineListBox, m.D()) is { IsSome: true } r ? r.Item.Select(n => n.id).ToArray() : null;
        Assert.Null(Next(model)); // nothing selected

        model = model.Select(2000, 4);
        // Back from node 4 gives the previous row and the current one; forward gives the current
        // row and the next.
        Assert.Equal(new[] { 3, 4 }, Prev(model));
        Assert.Equal(new[] { 4, 5 }, Next(model));
        // Node 6 ends period 0, so the step forward crosses into period 1's node 7.
        Assert.Equal(new[] { 6, 7 }, Next(model.Select(null, 6))); // into the next period
        model = model.Select(null, 13);
        Assert.Equal(new[] { 13, 14 }, Next(model));
        model.Node(13).isCollapsed = true;
        // With node 13 collapsed, its children 14 and 15 are not rows, so the next row is 16.
        Assert.Equal(new[] { 13, 16 }, Next(model));
        // Node 0 is the first row and has nothing before it, and node 18 is the last row with
        // nothing after it.
        Assert.Null(Prev(model.Select(null, 0)));
        Assert.Null(Next(model.Select(null, 18)));
        Assert.Equal(new[] { 17, 18 }, Prev(model.Select(null, 18)));
    }

    [Fact]
    public void GoingToAPeriodsRevisionsOrToAReportSection()
    {
        var (app, model) = Analyzed();
        using var _ = app;
        // The compound message begins by switching to the Gantt screen, which `Apply` leaves as
        // the model.
        var go = Assert.IsType<Program.Msg.CompoundMsg>(Program.goToRevisionsTimelineNodeMsg(2, model, null));
        Assert.Equal(Screen.Gantt, Assert.IsType<Program.Msg.SelectScreen>(go.Item.First()).Item);
        // The rest of the compound selects revised event 10, the first of rev3's batches at 4800,
        // and keeps the list inside the time window.
        model = model.Apply(go);
        Assert.Equal((10, 4800, 10, Mode.EnforceTimeWindowLimits), (model.Pointer().nodeId, model.Pointer().instant, model.timelineListBox.SelectedId, model.timelineListBox.OffsetMode));
        Assert.True(Program.goToRevisionsTimelineNodeMsg(1, model, null).IsNoOp); // period 0 has no revisions
        Assert.True(Program.goToRevisionsTimelineNodeMsg(0, model, null).IsNoOp); // nor the summary

        // Report section 2 is period 1, and the table of contents selects the same index.
        model = model.Apply(Program.Msg.NewGoToReportSection(2));
        Assert.Equal(Report.LoadedReportSection.NewPeriod(1), model.D().report.sections.rawArrayUnsafe[model.D().report.currentSectionIndex]);
        Assert.Equal(2, model.reportTableOfContentsListBox.SelectedId);
        Assert.Same(model.D().report, model.Apply(Program.Msg.NewGoToReportSection(3)).D().report); // no such section
    }

    [Fact]
    public void ChangingThePartitionSchemeKeepsTheSelection()
    {
        var (app, model) = Analyzed();
        using var _ = app;
        // The scheme list index shown for the fixture is TwoRow's position in `partitionSchemes`.
        Assert.Equal(Array.IndexOf(Program.partitionSchemes, TimelinePartitionScheme.TwoRow), Program.SelectedPartitionSchemeIndex.Instance.Invoke(Tuple.Create(model, model.D())));
        // Setting the scheme already in use returns the same model instance without
        // repartitioning.
        Assert.Same(model, model.Apply(Program.Msg.NewSetPartitionScheme(TimelinePartitionScheme.TwoRow)));

        // In one row, node 2 spans the whole first period [480,3360], so the selected instant 2000
        // stays inside it.
        var oneRow = model.Select(2000, 4).Apply(Program.Msg.NewSetPartitionScheme(TimelinePartitionScheme.OneRow));
        Assert.Equal(TimelinePartitionScheme.OneRow, oneRow.D().partitioned.timeline.partitionScheme);
        // The pointer is rebuilt on the new timeline rather than kept on the old one.
        Assert.Same(oneRow.D().partitioned.timeline, oneRow.Pointer().timeline);
        Assert.Equal((2, 480, 3360, 2000), (oneRow.Pointer().nodeId, oneRow.Pointer().Node.startInstant, oneRow.Pointer().Node.finishInstant, oneRow.Pointer().instant));
        Assert.Equal(2, oneRow.timelineListBox.SelectedId);

        // Revision 15 is found again after repartitioning by its kind and target.
        var revision = model.Select(null, 15).Apply(Program.Msg.NewSetPartitionScheme(TimelinePartitionScheme.ThreeRow)).Pointer().Node.nodeType;
        Assert.Equal((SyntheticEventKind.ConstraintChangedKind, 3), (((TimelineNodeType.ScheduleRevision)revision).Item.revision.kind, ((TimelineNodeType.ScheduleRevision)revision).Item.revision.target));
    }

    /// <summary>
    /// A binder only carries a member name into `TryGetMember`; its fallback throws
    /// `MissingMemberException` rather than returning a value.
    /// </summary>
    internal sealed class Get(string name) : GetMemberBinder(name, false)
    {
        public override DynamicMetaObject FallbackGetMember(DynamicMetaObject target, DynamicMetaObject error) => throw new MissingMemberException(Name);
    }

    sealed class Set(string name) : SetMemberBinder(name, false)
    {
        public override DynamicMetaObject FallbackSetMember(DynamicMetaObject target, DynamicMetaObject value, DynamicMetaObject error) => throw new MissingMemberException(Name);
    }

    [Fact]
    public void EachSortLevelRoundTripsThroughItsBindingsAndReordersTheRevisions()
    {
        var (app, model) = Analyzed();
        using var _ = app;
        var d = model.D();
        // Three constraint revisions in one group (rev1-3 has no group of more than one revision, nor sort values).
        var p = d.partitioned;
        // Only the partitioned timeline is replaced, with the three-revision one, so node 2
        // becomes the group holding revisions 3, 4 and 5.
        model = With(model, new Annotations.DatasetModel(d.id, d.name, d.simulationSettings, d.schedule, new DelayCalculation.PartitionedDataset(p.simulatedDataset, p.projectInfoSynthetic, p.scheduleOptions, p.periodizedDataset, p.loadedDataset, ThreeRevisions()),
            d.timeline, d.cache, d.report, d.network, d.gantt, d.elementViews, d.find));
        int shownAgain = 0;
        // Counts list box refreshes to check that each write re-sorts the shown rows once.
        model.timelineListBox.RowsChanged += () => shownAgain++;
        Program.Msg sent = null;
        // The view model binds the sort keys over the model pair, and its dispatch only records
        // the last message in `sent`.
        var keys = Elmish.WPF.ViewModel.Of(Tuple.Create(Tuple.Create(model, model.D()), model.D().timeline.revisionSortKeys),
            Program.revisionSortKeyBindings<Program.Model, Annotations.DatasetModel>(), m => sent = (Program.Msg)m);
        // The success flag of `TryGetMember` is ignored, so an unknown name reads as null and
        // fails at the cast.
        object Read(string name) { keys.TryGetMember(new Get(name), out var v); return v; }
        void Write(string name, object v)
        {
            // Each write is applied as a message, and the view model is then updated, so the next
            // read sees the new state.
            keys.TrySetMember(new Set(name), v);
            model = model.Apply(sent);
            keys.Update(Tuple.Create(Tuple.Create(model, model.D()), model.D().timeline.revisionSortKeys));
        }
        int[] Revisions() => model.Node(2).children.Select(n => n.id).ToArray();

        // Each revision kind is paired with the number of sort levels it has bindings for.
        var levels = new[] { ("NetworkRevised", 3), ("CalendarDefinitionRevised", 1), ("CalendarAssignmentRevised", 2), ("ActivityTypeRevised", 2),
            ("ConstraintRevised", 2), ("ActualStartRevised", 2), ("ActualFinishRevised", 2), ("ForecastDurationChanged", 3),
            ("SuspedResumeRevised", 2), ("WbsAssignmentRevised", 2), ("ActivityNameChanged", 2), ("LagChanged", 3) };
        foreach (var (name, count) in levels)
        {
            for (int n = 1; n <= count; n++)
            {
                // The next key index wraps around: on a kind with three keys, index 2 goes to 0.
                int next = ((int)Read($"{name}{n}Index") + 1) % ((string[])Read(name + "Keys")).Length;
                Write($"{name}{n}Index", next);
                Assert.Equal(next, Read($"{name}{n}Index"));
                Write($"{name}{n}IsAscending", false);
                Assert.False((bool)Read($"{name}{n}IsAscending"));
            }
        }
        // The levels add up to 3+1+2+2+2+2+2+3+2+2+2+3 = 26. Each level gets two writes, and every
        // write refreshes the rows once, giving 52.
        Assert.Equal(2 * 26, shownAgain);

        // Constraint revisions by early start ascending (4 and 5 tie: level 2, now total float descending), then by total float descending.
        Write("ConstraintRevised1Index", Array.IndexOf(Program.activityBeforeAfterFloatKeys, RevisionKey.EarlyStart));
        Write("ConstraintRevised1IsAscending", true);
        Assert.Equal(new[] { 4, 5, 3 }, Revisions());
        // By total float descending, the order is revision 4 (2), then 3 (1), then 5 (0).
        Write("ConstraintRevised1Index", Array.IndexOf(Program.activityBeforeAfterFloatKeys, RevisionKey.TotalFloat));
        Write("ConstraintRevised1IsAscending", false);
        Assert.Equal(new[] { 4, 3, 5 }, Revisions());
    }
}
