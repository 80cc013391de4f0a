using System.Dynamic;
using Da;
using Da.Shared;
using Microsoft.FSharp.Core;
using Mode = Controls.SuperListBoxSelectionOffsetMode;
using static TimelineFixture;

public class TimelineTests
{
    static Program.Msg.SelectTimelineNode AsSelection(Program.Msg msg) => Assert.IsType<Program.Msg.SelectTimelineNode>(msg);

    [Fact]
    public void SelectingANodePointsAtItsInstantSelectsItsRowAndShowsItsDetails()
    {
        var model = Model(Dataset());
        var listBox = model.timelineListBox;
        Program.Msg sent = null;
        new Program.SubscribeTimelineSelection(listBox).Invoke(FuncConvert.FromAction<Program.Msg>(m => sent = m));

        model = Select(model, 200, 2);
        Assert.Equal((2, 200), (Pointer(model).arq, Pointer(model).arr));
        Assert.Equal(BaseDate.AddMinutes(200), model.dataset.Item.bun.btr);
        Assert.Equal(2, listBox.SelectedId);
        Assert.True(model.dataset.Item.bun.btu.SelectedState.IsHasEventNode);
        Assert.Null(sent); // the program's own selection is not sent back

        // A row chosen in the list comes as a selection without an instant: the instant on show is kept, within the node.
        listBox.Select(4, Mode.None, Controls.SuperListBoxInteractionSource.DataEntry);
        model = Select(model, AsSelection(sent).Item.Item);
        Assert.Equal((4, 400), (Pointer(model).arq, Pointer(model).arr));

        // A revision under a folded revised event: the list shows the revised event's row.
        model.dataset.Item.bum.cad.nodes.rawArrayUnsafe[5].isCollapsed = true;
        model = Select(model, null, 8);
        Assert.Equal((8, 1000, 5), (Pointer(model).arq, Pointer(model).arr, listBox.SelectedId.Value));
        Assert.Equal("ConstraintChangedKind 10", ((Annotations.TimelineNodeDetailsModule.NodeDetails)model.dataset.Item.bun.btu).Kind);
    }

    [Fact]
    public void SetCurrentInstantSelectsTheNodeAtTheInstantOrStaysWithinTheSelectedNode()
    {
        var model = Model(Dataset());
        var at700 = AsSelection(Program.atr(new SetCurrentInstantParameter(700, false), model.dataset.Item, null)).Item.Item;
        Assert.Equal((700, 4, Mode.UseExplicitSelection), (at700.Item1.Item, at700.Item3, at700.Item4));
        Assert.Equal(1, AsSelection(Program.atr(new SetCurrentInstantParameter(0, false), model.dataset.Item, null)).Item.Item.Item3);
        Assert.Equal(5, AsSelection(Program.atr(new SetCurrentInstantParameter(1000, false), model.dataset.Item, null)).Item.Item.Item3);

        model = Select(model, 100, 2);
        var clamped = AsSelection(Program.atr(new SetCurrentInstantParameter(700, true), model.dataset.Item, null)).Item.Item;
        Assert.Equal((400, 2), (clamped.Item1.Item, clamped.Item3));
        Assert.True(Program.atr(new SetCurrentInstantParameter(100, true), model.dataset.Item, null).IsNoOp);
    }

    [Fact]
    public void StepBackAndForwardWalkTheListRowsAndStopAtTheEnds()
    {
        var model = Model(Dataset());
        int[] Ids(FSharpValueOption<TimelineNode[]> rows) => rows.IsSome ? rows.Item.Select(n => n.arf).ToArray() : null;
        Assert.True(Program.getTwoNextNodes(model.timelineListBox, model.dataset.Item).IsNone); // nothing selected

        model = Select(model, 500, 4);
        Assert.Equal(new[] { 3, 4 }, Ids(Program.getTwoPrevNodes(model.timelineListBox, model.dataset.Item)));
        Assert.Equal(new[] { 4, 5 }, Ids(Program.getTwoNextNodes(model.timelineListBox, model.dataset.Item)));
        model = Select(model, null, 5);
        Assert.Equal(new[] { 5, 6 }, Ids(Program.getTwoNextNodes(model.timelineListBox, model.dataset.Item)));
        model.dataset.Item.bum.cad.nodes.rawArrayUnsafe[5].isCollapsed = true; // its revisions are folded away
        Assert.Equal(new[] { 5, 10 }, Ids(Program.getTwoNextNodes(model.timelineListBox, model.dataset.Item)));

        model = Select(model, null, 0);
        Assert.Null(Ids(Program.getTwoPrevNodes(model.timelineListBox, model.dataset.Item)));
        model = Select(model, null, 12);
        Assert.Null(Ids(Program.getTwoNextNodes(model.timelineListBox, model.dataset.Item)));
        Assert.Equal(new[] { 11, 12 }, Ids(Program.getTwoPrevNodes(model.timelineListBox, model.dataset.Item)));
    }

    [Fact]
    public void GoingToAPeriodsRevisionsOrToAReportSection()
    {
        var model = Model(Dataset());
        var go = Assert.IsType<Program.Msg.CompoundMsg>(Program.atq(1, model, null)).Item.ToArray();
        Assert.Equal(Screen.Gantt, Assert.IsType<Program.Msg.SelectScreen>(go[0]).Item);
        var toRevised = AsSelection(go[1]).Item.Item;
        Assert.Equal((1000, true, 5, Mode.EnforceTimeWindowLimits), (toRevised.Item1.Item, toRevised.Item2, toRevised.Item3, toRevised.Item4));
        Assert.True(Program.atq(0, model, null).IsNoOp); // the summary has no revisions

        model = new Program.GoToSection(model, 2).Invoke(model.dataset.Item).Item1;
        Assert.Equal(LoadedReportSection(1), model.dataset.Item.bup.bxj.rawArrayUnsafe[model.dataset.Item.bup.bxi]);
        Assert.Equal(2, model.reportTableOfContentsListBox.SelectedId);
        Assert.Same(model.dataset.Item.bup, Report.goToSection(model.reportTableOfContentsListBox, model.dataset.Item.bup, 3));
    }

    static Report.LoadedReportSection LoadedReportSection(int period) => Report.LoadedReportSection.NewPeriod(period);

    sealed class Get(string name) : GetMemberBinder(name, false)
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
        var model = Model(Dataset());
        int rowsShownAgain = 0;
        model.timelineListBox.RowsChanged += () => rowsShownAgain++;
        Program.Msg sent = null;
        var keys = Elmish.WPF.ViewModel.Of(Tuple.Create(Context(model), model.dataset.Item.bun.btt),
            Program.revisionSortKeyBindings<Program.Model, Annotations.DatasetModel>(), m => sent = (Program.Msg)m);
        object Read(string name) { keys.TryGetMember(new Get(name), out var v); return v; }
        void Write(string name, object v)
        {
            keys.TrySetMember(new Set(name), v);
            var d = model.dataset.Item;
            model = sent switch
            {
                Program.Msg.ChangeRevisionSortKey k => new Program.gl(model, k.Item1, k.keyNumber, k.Item3).Invoke(d).Item1,
                Program.Msg.ChangeRevisionSortKeyDirection k => new Program.gm(model, k.Item1, k.keyNumber, k.Item3).Invoke(d).Item1,
                _ => throw new InvalidOperationException()
            };
            keys.Update(Tuple.Create(Context(model), model.dataset.Item.bun.btt));
        }

        var levels = new[] { ("NetworkRevised", 3), ("CalendarDefinitionRevised", 1), ("CalendarAssignmentRevised", 2), ("ActivityTypeRevised", 2),
            ("ConstraintRevised", 2), ("ActualStartRevised", 2), ("ActualFinishRevised", 2), ("ForecastDurationChanged", 3),
            ("SuspedResumeRevised", 2), ("WbsAssignmentRevised", 2), ("ActivityNameChanged", 2), ("LagChanged", 3) };
        foreach (var (name, count) in levels)
        {
            for (int n = 1; n <= count; n++)
            {
                int next = ((int)Read($"{name}{n}Index") + 1) % ((string[])Read(name + "Keys")).Length;
                Write($"{name}{n}Index", next);
                Assert.Equal(next, Read($"{name}{n}Index"));
                Write($"{name}{n}IsAscending", false);
                Assert.False((bool)Read($"{name}{n}IsAscending"));
            }
        }

        // Constraint revisions: early start ascending at first (8 and 9 tie, by target), then by total float, descending.
        var group = model.dataset.Item.bum.cad.nodes.rawArrayUnsafe[6];
        TimelineModule.sortRevisionKind(model.timelineListBox, SyntheticEventKind.ConstraintChangedKind, TimelineModule.defaultRevisionSortKeys, model.dataset.Item.bum.cad);
        Assert.Equal(new[] { 8, 9, 7 }, group.children.Select(n => n.arf));
        Write("ConstraintRevised1Index", Array.IndexOf(Program.activityBeforeAfterFloatKeys, RevisionKey.TotalFloat));
        Assert.Equal(new[] { 8, 7, 9 }, group.children.Select(n => n.arf));
        Assert.Equal(2 * 26 + 2, rowsShownAgain);
    }

    [Fact]
    public void TheSelectionIsKeptInARepartitionedTimeline()
    {
        var model = Model(Dataset());
        var next = Partitioned(Timeline(cut: 300, scheme: TimelinePartitionScheme.ThreeRow));
        (int, int) Kept(int nodeId, int instant)
        {
            var ptr = Program.getCorrespondingNodeInNewTimeline(Select(model, instant, nodeId).dataset.Item, next).Item;
            Assert.Same(next.cad, ptr.timeline);
            return (ptr.arq, ptr.arr);
        }
        Assert.Equal((0, 50), Kept(0, 50));
        Assert.Equal((1, 0), Kept(1, 0));
        Assert.Equal((4, 700), Kept(4, 700)); // [400,1000] is now [300,1000]: the progress at the instant
        Assert.Equal((11, 1500), Kept(11, 1500));
        Assert.Equal((5, 1000), Kept(5, 1000));
        Assert.Equal((6, 1000), Kept(6, 1000));
        Assert.Equal((9, 1000), Kept(9, 1000));
        Assert.True(Program.getCorrespondingNodeInNewTimeline(model.dataset.Item, next).IsNone);

        Assert.Same(model, new Program.SetPartitionScheme(model, TimelinePartitionScheme.TwoRow).Invoke(model.dataset.Item).Item1);
    }
}
