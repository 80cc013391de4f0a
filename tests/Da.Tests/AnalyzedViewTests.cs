using System.Collections.Concurrent;
using Annotations;
using Da;
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Cmd = Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>;

/// <summary>
/// Issue 11's jobs on rev1-3 analysed and shown as DatasetInitialized shows it (applyProcessedDataset: network and Gantt
/// states, period 0's first node selected). rev1's network: A1000 Start, A1010 Design, A1020 Build (WBS A.1), A1030
/// Finish (WBS PRJ-A), then the project finish; the Gantt's rows: PRJ-A, A1030, A.1, A1000, A1010, A1020.
/// The tests that name plant-b show its revisions instead.
/// </summary>
public class AnalyzedViewTests
{
    static (TestApp, Program.Model) Shown(DelayCalculation.LoadedDataset loaded = null)
    {
        var app = new TestApp();
        var model = Program.init(app.Context).Item1;
        var cache = new DelayCalculation.ScheduleInputsOutputsCache();
        var partitioned = ((Types.Cancellable<DelayCalculation.PartitionedDataset>.Complete)new Program.DatasetPartitioning(app.Context, model, loaded ?? Revisions.Load(),
            Guid.NewGuid(), cache, new Progress<DelayCalculation.CalculationProgress>()).Invoke()).Item;
        var initialized = Program.Msg.NewDatasetInitialized(TimeSpan.Zero, Guid.NewGuid(), "Tower", cache, partitioned);
        return (app, Then(app, Program.applyProcessedDataset(initialized, model, null)));
    }

    /// <summary>A message as update applies it (the closure of its case), then the messages its commands send, waiting for a reanalysis's.</summary>
    static Program.Model Apply(TestApp app, Program.Model m, Program.Msg msg) => msg switch
    {
        Program.Msg.SelectNetworkNode s => Then(app, new Program.gb(m, s.Item).Invoke(m.D())),
        Program.Msg.SetActivityToFind f => Then(app, new Program.fg(m, f.Item1, f.focusOnActivity).Invoke(m.D())),
        Program.Msg.SetIsFindActive f => Then(app, new Program.SetSearchActive(m, f.openSearchAutomatically, f.isActive).Invoke(m.D())),
        Program.Msg.GoToGanttActivity g => Then(app, new Program.gk(m, g.focusBehvaior, g.Item1).Invoke(m.D())),
        Program.Msg.SetLabelsMode l => Then(app, new Program.SetLabelsMode(m, l.Item).Invoke(m.D())),
        Program.Msg.SetColorsMode c => Then(app, new Program.SetColorsMode(m, c.Item).Invoke(m.D())),
        Program.Msg.SetTargetActivityView t => Then(app, new Program.fm(app.Context, m, t.Item).Invoke(m.D())),
        Program.Msg.EditNearCritical e => Then(app, new Program.fo(m, e.Item).Invoke(m.D())),
        Program.Msg.ReanalysisCompletedAfterTargetChanged r => Then(app, new Program.fz(app.Context, m, r.Item).Invoke(m.D())),
        Program.Msg.ReanalysisCompletedAfterNearCriticalEdit r => Then(app, new Program.ga(app.Context, m, r.Item).Invoke(m.D())),
        _ when msg.IsStartNearCriticalEdit => Then(app, new Program.fn(m).Invoke(m.D())),
        _ when msg.IsSubmitNearCriticalEdit => Then(app, new Program.fv(app.Context, m).Invoke(m.D())),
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

    static ElementHandle Handle(Program.Model m, int activity) => m.D().bus.btj.GetActivityElementHandle(FSharpValueOption<int>.NewValueSome(activity));

    [Fact]
    public void SelectingANodeFindsItsActivityAndGoingToAnActivityBringsItIntoView()
    {
        var (app, m) = Shown();
        using var _ = app;
        // Clicking Design's vertex (1): Design is found there, at its vertex and its bar (row 4, under A.1).
        var selected = Apply(app, m, Program.Msg.NewSelectNetworkNode(1)).D().but.buc.Value;
        Assert.Equal((Handle(m, 1), 1, 4), (selected.handle, selected.bty.Value, selected.btz.Value));
        // A right click asks for the activity on the Gantt screen; the project start and a missing vertex for nothing.
        Assert.Equal(Program.Msg.NewGoToGanttActivity(FSharpValueOption<int>.NewValueSome(1), ActivityFocusBehavior.ZoomToBar),
            Program.att(m.D(), new NodeClickParameters(1, NodeClickType.RightClick), m.D().bun.btq, null).Value);
        Assert.True(Program.att(m.D(), new NodeClickParameters(9, NodeClickType.RightClick), m.D().bun.btq, null).IsNone);

        // Going to Build on the Gantt: the Gantt screen, Build's bar (row 5) zoomed to, Build found.
        var gantt = Apply(app, m, Program.Msg.NewGoToGanttActivity(FSharpValueOption<int>.NewValueSome(2), ActivityFocusBehavior.ZoomToBar));
        Assert.Equal(Screen.Gantt, gantt.screen);
        Assert.Equal((5, BarFocusBehavior.ZoomToBar), (gantt.D().bur.bsx.FocusedBar.Value, gantt.D().bur.bsx.FocusBehavior));
        Assert.Equal(Handle(m, 2), gantt.D().but.buc.Value.handle);

        // Finding Finish with focus on the Network screen (GoToNetworkActivity's message) focuses its vertex (3).
        var network = TimelineFixture.With(new Program.Model(m.title, m.paneStates, m.ganttColumns, m.processingDisplay, m.dataset, m.timelineListBox,
            m.reportTableOfContentsListBox, Screen.Network, m.isNetworkScreenEnabled, m.openProjectModel, m.isShuttingDown, m.cancellationSessionManager, m.calculationProgressVM), m.D());
        Apply(app, network, Program.Msg.NewSetActivityToFind(FSharpValueOption<ElementHandle>.NewValueSome(Handle(m, 3)), true));
        Assert.Equal(3, m.D().buq.bsp.FocusedVertex);
    }

    [Fact]
    public void FindingAnActivityHighlightsItsVertexAndBar()
    {
        var (app, m) = Shown();
        using var _ = app;
        m = Apply(app, m, Program.Msg.NewSetIsFindActive(true, false));
        m = Apply(app, m, Program.Msg.NewSetActivityToFind(FSharpValueOption<ElementHandle>.NewValueSome(Handle(m, 2)), false));
        Assert.True(Program.HasActivityToFind.Instance.Invoke(Tuple.Create(m, m.D())));
        Assert.Equal((2, 5), (m.D().buq.bsp.HighlightedVertex.Value, m.D().bur.bsx.HighlightedBar.Value));
        m = Apply(app, m, Program.Msg.NewSetIsFindActive(false, false));
        Assert.True(m.D().buq.bsp.HighlightedVertex.IsNone && m.D().bur.bsx.HighlightedBar.IsNone);
    }

    [Fact]
    public void TheNetworkIsLabelledAndColouredAtTheSelectedPoint()
    {
        var (app, m) = Shown();
        using var _ = app;
        m = Apply(app, m, Program.Msg.NewSetLabelsMode(LabelsMode.ActivityIdsAndNames));
        m = Apply(app, m, Program.Msg.NewSetColorsMode(ColorsMode.WbsColors));
        var network = Program.updateNetworkAtSelection(m.D()).Value.cuj;
        Assert.Equal(new[] { "A1000: Start", "A1010: Design", "A1020: Build", "A1030: Finish", "FIN: [Project Finish]" }, network.VertexData.Select(v => v.label));
        Color phase = m.D().bus.btn.rawArrayUnsafe[1].cxf.color, project = m.D().bus.btn.rawArrayUnsafe[0].cxf.color;
        Assert.Equal(new[] { phase, phase, phase, project, Da.Helpers.Colors.gray }, network.VertexData.Select(v => network.ColorSets[v.colorSetId].Single()));
        // The Gantt's bars at the point (rev1's data date): Design from its early start at 480 (08:00 on the 4th).
        var gantt = m.D().bur.bsy;
        Program.updateGanttBars(gantt, Program.checkOutAt(m.D(), m.D().bun.btq.Value));
        Assert.Equal((int.MaxValue, 480), (gantt.BarStarts[2], gantt.BarStarts[4]));
    }

    [Fact]
    public void SubmittingANearCriticalEditReanalysesWithItsMaximum()
    {
        var (app, m) = Shown();
        using var _ = app;
        m = Apply(app, m, Program.Msg.StartNearCriticalEdit);
        m = Apply(app, m, Program.Msg.NewEditNearCritical(8.0));
        var before = m.D().bum;
        m = Apply(app, m, Program.Msg.SubmitNearCriticalEdit);
        Assert.NotSame(before, m.D().bum);
        Assert.Equal((480, 480, 8.0, false), (m.D().bum.bzy.bzv.nearCriticalMax, m.D().buq.bsn, m.D().buk.buh, m.D().buk.bug));
        Assert.True(m.processingDisplay.IsNoProcessing);
        Assert.Same(m.D().bum.cad, m.D().bun.btq.Value.timeline);
    }

    [Fact]
    public void ATargetActivityReanalysesWithItsFinishAsTheTarget()
    {
        var (app, m) = Shown();
        using var _ = app;
        m = Apply(app, m, Program.Msg.NewSetTargetActivityView(Handle(m, 1)));
        Assert.Equal((Drarotro.Scheduling.Engine.BackwardPassTarget.NewActivity(1), Handle(m, 1)), (m.D().buk.bud, m.D().buk.bue));
        Assert.Equal(Drarotro.Scheduling.Engine.BackwardPassTarget.NewActivity(1), m.D().bum.bzy.bzv.target);
        // Design's early finish at rev1 (16:00 on the 5th) is the first period's target finish.
        Assert.Equal(2400, m.D().bum.bzy.bzw.rawArrayUnsafe[0].initialTargetFinish);
    }

    [Fact]
    public void TheTargetFinishOnShowIsThatOfTheScheduleAtTheSelectedPoint()
    {
        var (app, m) = Shown(Revisions.PlantB());
        using var _ = app;
        // plant-b after period 2's structure batch: the project finishes Fri 03-22 16:00; with Design (1) as the target, the
        // reanalysis shows Design's actual finish, Fri 03-08 16:00.
        m = m.Select(null, TimelineModule.getScheduleRevisedEventNodeWithSyntheticBatchId(1, 0, m.D().bum.cad).Value.arf);
        Assert.Equal(new DateTime(2024, 3, 22, 16, 0, 0), m.D().bun.bts);
        m = Apply(app, m, Program.Msg.NewSetTargetActivityView(Handle(m, 1)));
        Assert.Equal(new DateTime(2024, 3, 8, 16, 0, 0), m.D().bun.bts);
    }

    [Fact]
    public void MovingTheTimeCursorStepsItByAnHourOrADay()
    {
        var (app, m) = Shown(Revisions.PlantB());
        using var _ = app;
        // plant-b with the cursor at Wed 03-06 12:00 (3600): an hour on is Wed 13:00, a day on Thu 12:00.
        m = m.Apply(Program.atr(new SetCurrentInstantParameter(3600, false), m.D(), null));
        int Moved(bool day) => Assert.IsType<Program.Msg.SelectTimelineNode>(Program.ats(new MoveCurrentInstantParameter(false, day, false), m.D(), null)).Item.Item.Item1.Item;
        Assert.Equal((3660, 5040), (Moved(false), Moved(true)));
    }
}
