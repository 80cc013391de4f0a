/*
 * Tests Program's network and dataset-view update steps against fixtures built in code. A, Act,
 * InputsOutputs, Network, Views and Dataset assemble the pieces, and With places a dataset into a
 * model from Program.init. Each test invokes one update step on a dataset and checks the returned
 * model and its command list. Some tests also check the objects the step writes into. Tests that
 * call Program.init first create a TestApp for its application context, and dispose it at the end.
 */
using Annotations;
using Da;
using Da.Shared;
using Drarotro;
using Drarotro.Scheduling;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Trees;
using UtilFs.Collections;
using WbsTrees;

/// <summary>
/// The network, near-critical, target and WBS jobs on small hand-built inputs (no analysed
/// dataset): four activities A100..A103, drawn as start, A100, chain A101-A102, chain A101-A103-A102, finish.
/// </summary>
public class NetworkViewTests
{
    /// <summary>
    /// Wraps a params array so each fixture reads as a list indexed by id.
    /// </summary>
    static TypedIndexArray<T> A<T>(params T[] xs) => new TypedIndexArray<T>(xs);
    /// <summary>
    /// Views uses these two colours to tell groups apart: WBS node 1, calendar 1 and year 2025 are
    /// blue; the other WBS nodes, calendar 0 and year 2024 are red.
    /// </summary>
    static readonly Color red = new Color(200, 0, 0), blue = new Color(0, 0, 200);

    /// <summary>
    /// Codes and names are indexed by activity id. Name index 1 is "Second", which the twins case
    /// in the labels test reuses.
    /// </summary>
    static readonly Types.UnifiedSchedule<Drarotro.Scheduling.Calendars.ProcessedCalendar> schedule =
        new(new DateTime(2024, 1, 1), new Types.UnifiedScheduleNames(A("A100", "A101", "A102", "A103"), A("First", "Second", "Third", "Fourth")), null, null);

    /// <summary>
    /// Leaves every other field zero and the actual finish at int.MaxValue. Activities built with
    /// int.MaxValue as the actual start count as not started in the StartDateColors expectations.
    /// </summary>
    static ActivityInputs Act(int id, int calendarId, int actualStart) => new ActivityInputs(id, 0, calendarId, 0, 0, 0, 0, actualStart, int.MaxValue);

    static DelayCalculation.CachedScheduleInputsAndOutputs InputsOutputs(TypedIndexArray<int> names = null)
    {
        // Activity 0 has started at minute 0 on calendar 0. Activities 1 and 2 use calendar 1, and
        // 3 uses calendar 0. The third array maps activities to names; it defaults to the identity
        // and can be replaced to make twins. The WbsColors expectations read the fourth array (0,
        // 1, 1, 0) as each activity's WBS node. The constraints are ASAP, start-on, ASAP and ALAP.
        var inputs = new ScheduleInputs<Types.UnifiedCalendarVersion>(0,
            A(Act(0, 0, 0), Act(1, 1, int.MaxValue), Act(2, 1, int.MaxValue), Act(3, 0, int.MaxValue)), names ?? A(0, 1, 2, 3), A(0, 1, 1, 0),
            A(ActivityConstraint.AsSoonAsPossible, ActivityConstraint.NewStartOn(new DateTime(2024, 2, 1)), ActivityConstraint.AsSoonAsPossible, ActivityConstraint.AsLateAsPossible),
            null, null, A(new Types.UnifiedCalendarVersion(0, "Std", 0), new Types.UnifiedCalendarVersion(1, "Night", 1)),
            null, null, null, null, null, null, 0, null, null, 0, null);
        // Early starts: minute 0 for activity 0 and 400 days (576000 minutes) for the others.
        // Counted from the schedule's base date, that lands in the 2025 range, so StartDateColors
        // shows blue for every chain.
        var forward = new ForwardPassOutput(0, A(0, 60 * 24 * 400, 60 * 24 * 400, 60 * 24 * 400), A(0, 0, 0, 0), null, null, null, null, null, null, null, null, 0, 0);
        // Only the inputs and the forward pass are filled in. These are the parts the label and
        // colour updates in these tests receive.
        return new DelayCalculation.CachedScheduleInputsAndOutputs(inputs, new ScheduleCalculationOutputs(null, forward, null), null, null);
    }

    /// <summary>
    /// Builds a new tree on every call because the label and colour updates overwrite its
    /// VertexData in place. Vertex order is start, A100, the short chain, the long chain, finish,
    /// matching the expected arrays. Each vertex starts as (-1, "?"), so a vertex left unwritten
    /// fails the comparison.
    /// </summary>
    static ScheduleStructure.VisualStructure Network() =>
        new(new Tree(A(new TreeNode(NodeType.ProjectStart), new TreeNode(NodeType.NewActivity(0)),
                new TreeNode(NodeType.NewSimpleChain(new[] { new ChainLink(1), new ChainLink(2) })),
                new TreeNode(NodeType.NewSimpleChain(new[] { new ChainLink(1), new ChainLink(3), new ChainLink(2) })),
                new TreeNode(NodeType.ProjectFinish))),
            new NetworkRenderInputs(Enumerable.Range(0, 5).Select(_ => new VertexData(-1, "?")).ToArray()));

    /// <summary>
    /// The near-critical maximum is 2880 minutes, which is the upper bound SetThreshold clamps to.
    /// The two trailing dictionaries are the chain-label caches that updateVertexLabels memoises
    /// into.
    /// </summary>
    static NetworkViewState NetworkState(ColorsMode colors, LabelsMode labels) =>
        new(false, colors, labels, false, 0, 2880, new AnnotationState(false, false, new AnnotationPage[0], -1, new()), new Controls.NetworkControl(), new(), new());

    /// <summary>
    /// Node 1 gets blue and every other node red. Leaves pass 0 and parents pass 1.
    /// </summary>
    static WbsNodeView Wbs(int id, string code, params WbsNodeView[] children) =>
        new(id, code, false, new WbsNodeViewModel(id == 1 ? blue : red), children.Length == 0 ? 0 : 1, ListModule.OfArray(children));

    static ScheduleElementViews Views()
    {
        // Each handle carries its activity code. The extra finish handle maps to ValueNone, the
        // activity id that Dataset's settings ask for as the project-finish target.
        var handles = Enumerable.Range(0, 4).Select(i => new ElementHandle(Guid.NewGuid(), "A10" + i)).ToArray();
        var finish = new ElementHandle(Guid.NewGuid(), null);
        var byHandle = handles.Select((h, i) => (h, new Types.GlobalActivityView(FSharpValueOption<int>.NewValueSome(i), null)))
            .Append((finish, new Types.GlobalActivityView(FSharpValueOption<int>.ValueNone, null))).ToDictionary(p => p.Item1, p => p.Item2);
        // Node ids 0, 1 and 2 match their positions in the flat wbsNodeViews array, which the
        // expansion test indexes by id.
        WbsNodeView child = Wbs(2, "P.1.1"), mid = Wbs(1, "P.1", child), root = Wbs(0, "P", mid);
        // The time colourer behind StartDateColors: activity 0's start falls in 2024 (red) and the
        // others' early starts in 2025 (blue).
        var years = new[] { new TimeRangeView("2024", new DateTime(2024, 1, 1), new DateTime(2025, 1, 1), red), new TimeRangeView("2025", new DateTime(2025, 1, 1), new DateTime(2026, 1, 1), blue) };
        // Calendar 0 is red and calendar 1 blue, giving CalendarColors the same pattern as
        // WbsColors under the shown assignments.
        return new ScheduleElementViews(new GlobalActivityViews(byHandle, A(handles), finish),
            A(new Types.CalendarView(null, red), new Types.CalendarView(null, blue)), new Types.CalendarView[0], new ActivityConstraintView[0],
            A(root, mid, child), root, new TimeColorer(years));
    }

    /// <summary>
    /// The near-critical hours are derived from the maximum in minutes, so the default 120 gives
    /// 2.0 hours; cancelling an edit returns to that value. No timeline node is selected.
    /// </summary>
    static DatasetModel Dataset(ScheduleElementViews views, int nearCriticalMax = 120) =>
        new(Guid.NewGuid(), "set", new SimulationSettings(Drarotro.Scheduling.Engine.BackwardPassTarget.ProjectFinish, views.activityViews.GetActivityElementHandle(FSharpValueOption<int>.ValueNone), false, nearCriticalMax / 60.0),
            schedule,
            new DelayCalculation.PartitionedDataset(new DelayCalculation.SimulatedDataset(null, null, null, null, new Simulation.SimulationParameters(Drarotro.Scheduling.Engine.BackwardPassTarget.ProjectFinish, nearCriticalMax), null, TimeSpan.Zero), null, null, null, null, null),
            new TimelineState(FSharpValueOption<TimelineNodePtr>.ValueNone, DateTime.MinValue, DateTime.MinValue, null, TimelineNodeDetailsModule.noNodeSelected),
            null, null, NetworkState(ColorsMode.NoColors, LabelsMode.NoLabels), new GanttViewState(new Controls.GanttControl(), null, false, false), views,
            new ActivityFindState(false, false, FSharpValueOption<ActivityToFind>.ValueNone));

    /// <summary>
    /// Copies every field of the model and swaps in the given dataset.
    /// </summary>
    static Program.Model With(Program.Model m, DatasetModel d) =>
        new(m.title, m.paneStates, m.ganttColumns, m.processingDisplay, FSharpValueOption<DatasetModel>.NewValueSome(d), m.timelineListBox,
            m.reportTableOfContentsListBox, m.screen, m.isNetworkScreenEnabled, m.openProjectModel, m.isShuttingDown, m.cancellationSessionManager, m.calculationProgressVM);

    [Fact]
    public void EachLabelsModeLabelsEveryVertexAndChainsOfOneEndPairApart()
    {
        // A two-activity chain joins its ends with "and". A longer chain shows the number of inner
        // activities between its ends, so A101-A103-A102 reads "... 1 ...".
        var expected = new Dictionary<LabelsMode, string[]>
        {
            [LabelsMode.NoLabels] = new[] { "", "", "", "", "" },
            [LabelsMode.ActivityIds] = new[] { "STA", "A100", "A101 and A102", "A101 ... 1 ... A102", "FIN" },
            [LabelsMode.ActivityIdsAndNames] = new[] { "STA: [Project Start]", "A100: First", "A101: Second and A102: Third", "A101: Second ... 1 ... A102: Third", "FIN: [Project Finish]" },
        };
        var state = NetworkState(ColorsMode.NoColors, LabelsMode.NoLabels);
        foreach (var (mode, labels) in expected)
        {
            var network = Network();
            // Copies the base state with only the labels mode changed. It keeps the same
            // chain-label dictionaries across modes.
            var withMode = new NetworkViewState(state.isLegendPaneExpanded, state.colorsMode, mode, state.showNearCritical, state.nearCriticalThreshold, state.nearCriticalMax, state.annotations, null, state.chainIdLabels, state.chainIdAndNameLabels);
            // Twice: the second pass reads the memoised chain labels (shared dictionaries) and gives the same text.
            for (int pass = 0; pass < 2; pass++)
            {
                Program.updateVertexLabels(schedule, withMode, network, InputsOutputs());
                Assert.Equal(labels, network.renderInputs.VertexData.Select(v => v.label));
            }
        }
        // Chains whose end activities share names keep their own ids (A103 is named "Second" here).
        var twins = new ScheduleStructure.VisualStructure(new Tree(A(new TreeNode(NodeType.NewSimpleChain(new[] { new ChainLink(1), new ChainLink(2) })),
                new TreeNode(NodeType.NewSimpleChain(new[] { new ChainLink(3), new ChainLink(2) })))),
            new NetworkRenderInputs(new[] { new VertexData(-1, "?"), new VertexData(-1, "?") }));
        // The names array (0, 1, 2, 1) gives A103 name index 1, the same name as A101.
        Program.updateVertexLabels(schedule, NetworkState(ColorsMode.NoColors, LabelsMode.ActivityIdsAndNames), twins, InputsOutputs(A(0, 1, 2, 1)));
        Assert.Equal(new[] { "A101: Second and A102: Third", "A103: Second and A102: Third" }, twins.renderInputs.VertexData.Select(v => v.label));
    }

    [Fact]
    public void EachColorsModeGivesTheColourSetsOfItsActivityColours()
    {
        // The start and finish vertices stay gray in every mode.
        Color gray = Da.Helpers.Colors.gray;
        var expected = new Dictionary<ColorsMode, Color[][]>
        {
            // start, A100, chain A101-A102, chain A101-A103-A102, finish
            [ColorsMode.NoColors] = new[] { new[] { gray }, new[] { gray }, new[] { gray }, new[] { gray }, new[] { gray } },
            [ColorsMode.WbsColors] = new[] { new[] { gray }, new[] { red }, new[] { blue }, new[] { blue, red, blue }, new[] { gray } },
            [ColorsMode.CalendarColors] = new[] { new[] { gray }, new[] { red }, new[] { blue }, new[] { blue, red, blue }, new[] { gray } },
            [ColorsMode.ConstraintColors] = new[] { new[] { gray }, new[] { ActivityConstraintColors.asap }, new[] { ActivityConstraintColors.startOn, ActivityConstraintColors.asap },
                new[] { ActivityConstraintColors.startOn, ActivityConstraintColors.asap }, new[] { gray } },
            // A100 started (2024, actual start); the others start early in 2025 (forward pass).
            [ColorsMode.StartDateColors] = new[] { new[] { gray }, new[] { red }, new[] { blue }, new[] { blue }, new[] { gray } },
        };
        foreach (var (mode, sets) in expected)
        {
            var network = Network();
            var views = Views();
            // Besides the vertex colour sets, this also sets each activity view's colour, which
            // the assertion after the comparison checks.
            Program.updateVertexColors(schedule, NetworkState(mode, LabelsMode.NoLabels), views, network, InputsOutputs());
            var r = network.renderInputs;
            // The expected ids come from registering the same colours again on the same render
            // inputs after the update. The assertion therefore depends on a repeated registration
            // returning the id already assigned.
            Assert.Equal(sets.Select(c => c.Length == 1 ? r.RegisterColor(c[0]) : c.Length == 2 ? r.RegisterColorSet(c[0], c[1]) : r.RegisterColorSet(c[0], c[1], c[2])),
                r.VertexData.Select(v => v.colorSetId));
            // The activity views take each activity's own colour.
            Assert.Equal(sets[1][0], views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(0)).Color);
        }
    }

    [Fact]
    public void ExpandingAWbsNodeAndThenItsChildRebuildsThePathInTheTreeAndById()
    {
        using var app = new TestApp();
        var model = With(Program.init(app.Context).Item1, Dataset(Views()));
        // Expands node 1 (P.1). The step returns a model and commands, and the updated dataset is
        // read from the model.
        var d1 = new Program.SetNodeExpanded(model, true, 1).Invoke(model.dataset.Item).Item1.dataset.Item;
        var mid = d1.elementViews.wbsRoot.children.Head;
        Assert.True(mid.isExpanded);
        Assert.False(d1.elementViews.wbsRoot.isExpanded);
        // The expanded node replaces its old entry in the flat array. The unexpanded child P.1.1
        // keeps its old instance.
        Assert.Same(mid, d1.elementViews.wbsNodeViews.rawArrayUnsafe[1]);
        Assert.Same(model.dataset.Item.elementViews.wbsRoot.children.Head.children.Head, mid.children.Head);

        // The step receives d1 rather than the model's original dataset. That lets node 2's
        // expansion build on node 1's, which the next assertions rely on.
        var d2 = new Program.SetNodeExpanded(model, true, 2).Invoke(d1).Item1.dataset.Item;
        Assert.True(d2.elementViews.wbsRoot.children.Head.isExpanded && d2.elementViews.wbsRoot.children.Head.children.Head.isExpanded);
        Assert.Same(d2.elementViews.wbsRoot.children.Head.children.Head, d2.elementViews.wbsNodeViews.rawArrayUnsafe[2]);
        // The same expansion again changes nothing.
        Assert.Same(d2, new Program.SetNodeExpanded(model, true, 2).Invoke(d2).Item1.dataset.Item);
    }

    [Fact]
    public void NearCriticalEditCycle()
    {
        using var app = new TestApp();
        var model = With(Program.init(app.Context).Item1, Dataset(Views(), nearCriticalMax: 120));
        // Reads the simulation settings from a step's returned model.
        SimulationSettings Settings(Tuple<Program.Model, FSharpList<FSharpFunc<FSharpFunc<Program.Msg, Unit>, Unit>>> r) => r.Item1.dataset.Item.simulationSettings;

        // Start, edit, cancel: the hours go back to the analysed maximum (120 minutes).
        var started = new Program.StartNearCriticalEditing(model).Invoke(model.dataset.Item);
        Assert.True(Settings(started).isEditingNearCritical);
        // Each step receives the dataset returned by the previous one, chaining the edit onto the
        // started state.
        var edited = new Program.EditNearCriticalHours(started.Item1, 3.5).Invoke(started.Item1.dataset.Item);
        Assert.Equal((true, 3.5), (Settings(edited).isEditingNearCritical, Settings(edited).nearCriticalHours));
        var cancelled = new Program.CancelNearCriticalEditing(edited.Item1).Invoke(edited.Item1.dataset.Item);
        // 2.0 is the analysed maximum of 120 minutes divided by 60.
        Assert.Equal((false, 2.0), (Settings(cancelled).isEditingNearCritical, Settings(cancelled).nearCriticalHours));

        // Start, edit, submit: a new maximum starts the reanalysis (progress shown, one command); the same maximum does not.
        var submitted = new Program.SubmitNearCriticalEditing(app.Context, edited.Item1).Invoke(edited.Item1.dataset.Item);
        Assert.Equal((false, 3.5), (Settings(submitted).isEditingNearCritical, Settings(submitted).nearCriticalHours));
        Assert.True(submitted.Item1.processingDisplay.IsCalculationProgress);
        Assert.Single(submitted.Item2);
        // The unedited model still holds 2.0 hours, equal to the analysed maximum, so the step
        // shows no processing and sends nothing.
        var unchanged = new Program.SubmitNearCriticalEditing(app.Context, model).Invoke(model.dataset.Item);
        Assert.True(unchanged.Item1.processingDisplay.IsNoProcessing);
        Assert.Empty(unchanged.Item2);

        // Clear: zero hours, then submitted.
        var cleared = new Program.ClearNearCritical(model).Invoke(model.dataset.Item);
        // Clearing sets zero hours and returns one command, as a changed submission does.
        Assert.Equal(0.0, Settings(cleared).nearCriticalHours);
        Assert.Single(cleared.Item2);

        // The threshold is kept within 0 and the maximum.
        Assert.Equal(new[] { 0, 60, 2880 }, new[] { -5, 60, 9999 }.Select(t => new Program.SetThreshold(model, t).Invoke(model.dataset.Item).Item1.dataset.Item.network.nearCriticalThreshold));
    }

    [Fact]
    public void ATargetActivityIsSetAndStartsTheReanalysis()
    {
        using var app = new TestApp();
        var model = With(Program.init(app.Context).Item1, Dataset(Views()));
        var handle = model.dataset.Item.elementViews.activityViews.GetActivityElementHandle(FSharpValueOption<int>.NewValueSome(2));
        // Targets activity 2 through its handle.
        var (next, cmd) = new Program.SetTargetActivity(app.Context, model, handle).Invoke(model.dataset.Item);
        // The target becomes the activity id behind the handle, and the handle itself is kept as
        // the target element.
        Assert.Equal(Drarotro.Scheduling.Engine.BackwardPassTarget.NewActivity(2), next.dataset.Item.simulationSettings.target);
        Assert.Equal(handle, next.dataset.Item.simulationSettings.targetElement);
        Assert.True(next.processingDisplay.IsCalculationProgress);
        Assert.Single(cmd);
    }

    [Fact]
    public void ActivatingTheFindHighlightsTheFoundActivityAndClearingItRemovesTheHighlight()
    {
        using var app = new TestApp();
        var m = Program.init(app.Context).Item1;
        // Enables the network screen and keeps every other field of the initial model.
        var model = new Program.Model(m.title, m.paneStates, m.ganttColumns, m.processingDisplay, m.dataset, m.timelineListBox,
            m.reportTableOfContentsListBox, m.screen, true, m.openProjectModel, m.isShuttingDown, m.cancellationSessionManager, m.calculationProgressVM);
        var d = Dataset(Views());
        // Activity 1, found at vertex 2 and Gantt bar 4.
        var found = new ActivityToFind(d.elementViews.activityViews.GetActivityElementHandle(FSharpValueOption<int>.NewValueSome(1)), FSharpValueOption<int>.NewValueSome(2), FSharpValueOption<int>.NewValueSome(4));
        d = new DatasetModel(d.id, d.name, d.simulationSettings, d.schedule, d.partitioned, d.timeline, d.cache, d.report, d.network, d.gantt, d.elementViews, new ActivityFindState(false, false, FSharpValueOption<ActivityToFind>.NewValueSome(found)));

        var active = new Program.SetSearchActive(model, true, true).Invoke(d).Item1.dataset.Item;
        Assert.Equal((true, true), (active.find.isActive, active.find.openSearchWhenGainingVisibility));
        Assert.True(Program.HasActivityToFind.Instance.Invoke(Tuple.Create(model, active)));
        // These are d's own control objects. They show the highlight after the step ran, so the
        // step sets highlights on the control instances it shares with d rather than on copies.
        Assert.Equal((2, 4), (d.network.control.HighlightedVertex.Item, d.gantt.control.HighlightedBar.Item));

        // Nothing to find (no timeline point selected, or no handle): the highlight goes, the find stays active.
        var cleared = new Program.UpdateActivityToFind(model, FSharpValueOption<ElementHandle>.ValueNone, true).Invoke(active).Item1.dataset.Item;
        Assert.Equal((true, true), (cleared.find.isActive, cleared.find.activityToFind.IsNone));
        Assert.True(d.network.control.HighlightedVertex.IsNone && d.gantt.control.HighlightedBar.IsNone);
    }

    [Fact]
    public void StructureChangesAndDelayAnnotationsOnEachScreen()
    {
        // applyStructureChangeBatch: a batch changes vertices, edges and geometry in place.
        var vertices = new[] { new VertexData(0, "a"), new VertexData(0, "b") };
        var styles = new[] { EdgeStyle.Normal, EdgeStyle.Normal };
        var visible = new[] { true, true };
        var actGeo = new Dictionary<int, ActivityGeometry> { [5] = new ActivityGeometry(1) };
        var relGeo = new Dictionary<int, RelationshipGeometry>();
        var v = new VertexData(3, "c");
        // Replaces vertex 1, sets edge 0 to Critical and hides edge 1. It removes activity
        // geometry 5 through ValueNone and adds 6 and relationship 2 through ValueSome.
        new Program.ApplyStructureChanges(vertices, styles, visible, actGeo, relGeo).Invoke(new ScheduleStructure.StructureChangeBatch(
            new[] { (1, v) }, new[] { (0, EdgeStyle.Critical) }, new[] { (1, false) },
            new[] { (5, FSharpValueOption<ActivityGeometry>.ValueNone), (6, FSharpValueOption<ActivityGeometry>.NewValueSome(new ActivityGeometry(0))) },
            new[] { (2, FSharpValueOption<RelationshipGeometry>.NewValueSome(new RelationshipGeometry())) }));
        // The batch's vertex object itself is stored, not a copy.
        Assert.Same(v, vertices[1]);
        Assert.Equal(new[] { EdgeStyle.Critical, EdgeStyle.Normal }, styles);
        Assert.Equal(new[] { true, false }, visible);
        Assert.Equal(new[] { 6 }, actGeo.Keys);
        Assert.Single(relGeo);

        // SetShowDelayAnnotations: the network's annotations on the Network screen, the Gantt's on the Gantt screen.
        using var app = new TestApp();
        var m = Program.init(app.Context).Item1;
        // Returns the dataset after showing delay annotations on the given screen.
        DatasetModel Show(Screen screen)
        {
            var model = new Program.Model(m.title, m.paneStates, m.ganttColumns, m.processingDisplay, m.dataset, m.timelineListBox,
                m.reportTableOfContentsListBox, screen, m.isNetworkScreenEnabled, m.openProjectModel, m.isShuttingDown, m.cancellationSessionManager, m.calculationProgressVM);
            return new Program.SetDelayAnnotationsShown(model, true).Invoke(Dataset(Views())).Item1.dataset.Item;
        }
        Assert.Equal((true, false), (Show(Screen.Network).network.annotations.showAnnotations, Show(Screen.Network).gantt.DisplayAnnotations));
        Assert.Equal((false, true), (Show(Screen.Gantt).network.annotations.showAnnotations, Show(Screen.Gantt).gantt.DisplayAnnotations));
        // On the Help screen the step turns on neither the network's nor the Gantt's annotations.
        Assert.Equal((false, false), (Show(Screen.Help).network.annotations.showAnnotations, Show(Screen.Help).gantt.DisplayAnnotations));
    }
}
