using System.Collections.Concurrent;
using Annotations;
using Da;
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Cmd = Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>;

/// <summary>
/// The network, Gantt, find, report and time-cursor jobs on rev1-3 analysed and shown as DatasetInitialized shows it (applyProcessedDataset: network and Gantt
/// states, period 0's first node selected). rev1's network: one chain, A1000 Start, A1010 Design, A1020 Build (WBS A.1),
/// A1030 Finish (WBS PRJ-A), then the project finish; the Gantt's rows: PRJ-A, A1030, A.1, A1000, A1010, A1020.
/// The tests that name other revisions (net-p, plant-b) show those instead.
/// </summary>
public class AnalyzedViewTests
{
    static (TestApp, Program.Model) Shown(params string[] files)
    {
        var app = new TestApp();
        var model = Program.init(app.Context).Item1;
        var cache = new DelayCalculation.ScheduleInputsOutputsCache();
        var partitioned = ((Types.Cancellable<DelayCalculation.PartitionedDataset>.Complete)new Program.DatasetPartitioning(app.Context, model, Revisions.Load(files),
            Guid.NewGuid(), cache, new Progress<DelayCalculation.CalculationProgress>()).Invoke()).Item;
        var initialized = Program.Msg.NewDatasetInitialized(TimeSpan.Zero, Guid.NewGuid(), "Tower", cache, partitioned);
        return (app, Then(app, Program.applyProcessedDataset(initialized, model, null)));
    }

    /// <summary>A message as update applies it (the closure of its case), then the messages its commands send, waiting for a reanalysis's.</summary>
    static Program.Model Apply(TestApp app, Program.Model m, Program.Msg msg) => msg switch
    {
        Program.Msg.SelectNetworkNode s => Then(app, new Program.SelectNetworkNode(m, s.Item).Invoke(m.D())),
        Program.Msg.SetActivityToFind f => Then(app, new Program.UpdateActivityToFind(m, f.Item1, f.focusOnActivity).Invoke(m.D())),
        Program.Msg.SetIsFindActive f => Then(app, new Program.SetSearchActive(m, f.openSearchAutomatically, f.isActive).Invoke(m.D())),
        Program.Msg.GoToGanttActivity g => Then(app, new Program.GoToGanttActivity(m, g.focusBehavior, g.Item1).Invoke(m.D())),
        Program.Msg.SetLabelsMode l => Then(app, new Program.SetLabelsMode(m, l.Item).Invoke(m.D())),
        Program.Msg.SetColorsMode c => Then(app, new Program.SetColorsMode(m, c.Item).Invoke(m.D())),
        Program.Msg.SetTargetActivityView t => Then(app, new Program.SetTargetActivity(app.Context, m, t.Item).Invoke(m.D())),
        Program.Msg.ReanalysisCompletedAfterTargetChanged r => Then(app, new Program.ReanalysisCompletedAfterTargetChanged(app.Context, m, r.Item).Invoke(m.D())),
        _ => m.Apply(msg)
    };

    static Program.Model Then(TestApp app, Tuple<Program.Model, Cmd> step)
    {
        var sent = new BlockingCollection<Program.Msg>();
        foreach (var cmd in step.Item2) cmd.Invoke(FuncConvert.FromAction<Program.Msg>(sent.Add));
        var msgs = new List<Program.Msg>();
        // A reanalysis runs on the thread pool and sends its message when done.
        if (step.Item1.processingDisplay.IsCalculationProgress)
        {
            Assert.True(sent.TryTake(out var done, TimeSpan.FromMinutes(2)), "no reanalysis message");
            msgs.Add(done);
        }
        while (sent.TryTake(out var msg)) msgs.Add(msg);
        return msgs.Aggregate(step.Item1, (model, msg) => Apply(app, model, msg));
    }

    static ElementHandle Handle(Program.Model m, int activity) => m.D().elementViews.activityViews.GetActivityElementHandle(FSharpValueOption<int>.NewValueSome(activity));

    [Fact]
    public void SelectingANodeFindsItsActivityAndGoingToAnActivityBringsItIntoView()
    {
        var (app, m) = Shown();
        using var _ = app;
        // Clicking the chain's vertex (0): its first activity, Start, is found there, at its vertex and its bar (row 3, under A.1).
        var selected = Apply(app, m, Program.Msg.NewSelectNetworkNode(0)).D().find.activityToFind.Value;
        Assert.Equal((Handle(m, 0), 0, 3), (selected.handle, selected.vertexId.Value, selected.barId.Value));
        // A right click asks for the activity on the Gantt screen; the project start and a missing vertex for nothing.
        Assert.Equal(Program.Msg.NewGoToGanttActivity(FSharpValueOption<int>.NewValueSome(0), ActivityFocusBehavior.ZoomToBar),
            Program.goToGanttActivityOfVertexAt(m.D(), new NodeClickParameters(0, NodeClickType.RightClick), m.D().timeline.selectedNode, null).Value);
        Assert.True(Program.goToGanttActivityOfVertexAt(m.D(), new NodeClickParameters(9, NodeClickType.RightClick), m.D().timeline.selectedNode, null).IsNone);

        // Going to Build on the Gantt: the Gantt screen, Build's bar (row 5) zoomed to, Build found.
        var gantt = Apply(app, m, Program.Msg.NewGoToGanttActivity(FSharpValueOption<int>.NewValueSome(2), ActivityFocusBehavior.ZoomToBar));
        Assert.Equal(Screen.Gantt, gantt.screen);
        Assert.Equal((5, BarFocusBehavior.ZoomToBar), (gantt.D().gantt.control.FocusedBar.Value, gantt.D().gantt.control.FocusBehavior));
        Assert.Equal(Handle(m, 2), gantt.D().find.activityToFind.Value.handle);

        // Finding Finish with focus on the Network screen (GoToNetworkActivity's message) focuses its chain's vertex (0).
        var network = TimelineFixture.With(new Program.Model(m.title, m.paneStates, m.ganttColumns, m.processingDisplay, m.dataset, m.timelineListBox,
            m.reportTableOfContentsListBox, Screen.Network, m.isNetworkScreenEnabled, m.openProjectModel, m.isShuttingDown, m.cancellationSessionManager, m.calculationProgressVM), m.D());
        Apply(app, network, Program.Msg.NewSetActivityToFind(FSharpValueOption<ElementHandle>.NewValueSome(Handle(m, 3)), true));
        Assert.Equal(0, m.D().network.control.FocusedVertex);
    }

    [Fact]
    public void AChainIsOneVertexThatFindsItsActivities()
    {
        var (app, m) = Shown("net-p/rev1.xer", "net-p/rev2.xer");
        using var _ = app;
        Assert.Equal(new[] { "N100", "N110 ... 1 ... N130", "N160", "N140 ... 1 ... N170", "FIN" }, Program.updateNetworkAtSelection(m.D()).Value.renderInputs.VertexData.Select(v => v.label));
        m = Apply(app, m, Program.Msg.NewSetIsFindActive(true, false));
        m = Apply(app, m, Program.Msg.NewSetActivityToFind(FSharpValueOption<ElementHandle>.NewValueSome(Handle(m, Array.IndexOf(m.D().schedule.names.activityCodes.rawArrayUnsafe, "N120"))), false));
        Assert.Equal(1, m.D().network.control.HighlightedVertex.Value);
    }

    [Fact]
    public void AReportSectionShowsItsPeriodsAndRevisionBatches()
    {
        var (app, m) = Shown(Revisions.PlantB);
        using var _ = app;
        Report.SectionFigures Shows(Program.Model model)
        {
            Elmish.WPF.ViewModel.Of(Tuple.Create(model, model.D()), Program.datasetBindings(), _ => { }).TryGetMember(new TimelineTests.Get("LoadedSectionData"), out var v);
            return (Report.SectionFigures)v;
        }
        DateTime at16(int day) => new DateTime(2024, 3, day, 16, 0, 0);
        Assert.Equal(new[] { (at16(15), at16(20)), (at16(20), at16(27)) }, Shows(m).periods.Select(r => (r.startTargetFinish, r.endTargetFinish)));
        var period2 = Shows(Apply(app, m, Program.Msg.NewGoToReportSection(2)));
        Assert.Equal(1440, period2.periods.Single().progressMovement);
        Assert.Equal(new[] { (SyntheticEventKind.StructureChangedKind, 1440), (SyntheticEventKind.ConstraintChangedKind, 7200) }, period2.batches.Select(b => (b.kind, b.movement)));
    }

    [Fact]
    public void TheNetworkIsLabelledAndColouredAtTheSelectedPoint()
    {
        var (app, m) = Shown();
        using var _ = app;
        m = Apply(app, m, Program.Msg.NewSetLabelsMode(LabelsMode.ActivityIdsAndNames));
        m = Apply(app, m, Program.Msg.NewSetColorsMode(ColorsMode.WbsColors));
        var network = Program.updateNetworkAtSelection(m.D()).Value.renderInputs;
        Assert.Equal(new[] { "A1000: Start ... 2 ... A1030: Finish", "FIN: [Project Finish]" }, network.VertexData.Select(v => v.label));
        Color phase = m.D().elementViews.wbsNodeViews.rawArrayUnsafe[1].viewModel.color, project = m.D().elementViews.wbsNodeViews.rawArrayUnsafe[0].viewModel.color;
        Assert.Equal(new[] { network.RegisterColorSet(phase, project), network.RegisterColor(Da.Helpers.Colors.gray) }, network.VertexData.Select(v => v.colorSetId));
        // The Gantt's bars at the point (rev1's data date): Design from its early start at 480 (08:00 on the 4th).
        var gantt = m.D().gantt.renderInputs;
        Program.updateGanttBars(gantt, Program.checkOutAt(m.D(), m.D().timeline.selectedNode.Value));
        Assert.Equal((int.MaxValue, 480), (gantt.BarStarts[2], gantt.BarStarts[4]));
    }

    [Fact]
    public void TheTargetFinishOnShowIsThatOfTheScheduleAtTheSelectedPoint()
    {
        var (app, m) = Shown(Revisions.PlantB);
        using var _ = app;
        // plant-b after period 2's structure batch: the project finishes Fri 03-22 16:00; with Design (1) as the target, the
        // reanalysis shows Design's actual finish, Fri 03-08 16:00.
        m = m.Select(null, TimelineModule.getScheduleRevisedEventNodeWithSyntheticBatchId(1, 0, m.D().partitioned.timeline).Value.id);
        Assert.Equal(new DateTime(2024, 3, 22, 16, 0, 0), m.D().timeline.renderedTargetFinish);
        m = Apply(app, m, Program.Msg.NewSetTargetActivityView(Handle(m, 1)));
        Assert.Equal(new DateTime(2024, 3, 8, 16, 0, 0), m.D().timeline.renderedTargetFinish);
    }

    [Fact]
    public void MovingTheTimeCursorStepsItByAnHourOrADay()
    {
        var (app, m) = Shown(Revisions.PlantB);
        using var _ = app;
        // plant-b with the cursor at Wed 03-06 12:00 (3600): an hour on is Wed 13:00, a day on Thu 12:00.
        m = m.Apply(Program.setCurrentInstantMsg(new SetCurrentInstantParameter(3600, false), m.D(), null));
        int Moved(bool day) => Assert.IsType<Program.Msg.SelectTimelineNode>(Program.moveCurrentInstantMsg(new MoveCurrentInstantParameter(false, day, false), m.D(), null)).Item.Item.Item1.Item;
        Assert.Equal((3660, 5040), (Moved(false), Moved(true)));
    }
}
