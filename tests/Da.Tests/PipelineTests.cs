/*
 * Runs the analysis of the loaded revisions and checks the timeline it builds, the early-actual
 * events of its simulations, the saved-simulation and schedule caches, cancellation, and
 * reanalysis for a new target or near-critical maximum. `Analyze` fixes the project-finish target
 * and, by default, an enabled cache and one-row partitioning. `Describe` and `DepthFirst` flatten
 * a timeline into strings so its shape can be compared as a list. Instants are minutes from the
 * dataset's Monday 00:00 base: 480 is Monday 08:00, 3360 Wednesday 08:00, 4800 Thursday 08:00.
 * Analyses in one test share the `TestApp` database, so a later run can read simulations the
 * earlier one saved.
 */
using Da;
using Da.Shared;
using Drarotro.Scheduling;
using Microsoft.FSharp.Core;
using static Da.DelayCalculation;

/// <summary>
/// The analysis of rev1-3 as Program runs it: the timeline of its periods (period 0: data dates 480 -> 3360; period 1:
/// 3360 -> 4800 with rev3's three revisions), the simulation cache, cancelling, and reanalyses.
/// </summary>
public class PipelineTests
{
    /// <summary>
    /// Shared by every analysis here; `checkOutInputsAndOutputs` also takes its target.
    /// </summary>
    static readonly Simulation.SimulationParameters ProjectFinish = new(Engine.BackwardPassTarget.ProjectFinish, defaultNearCriticalMax);

    /// <summary>
    /// Union values such as `CacheMode.Enabled` are not compile-time constants, so they cannot be
    /// parameter defaults; null selects them instead.
    /// </summary>
    static PartitionedDataset Analyze(TestApp app, ScheduleInputsOutputsCache cache, CacheMode mode = null, TimelinePartitionScheme scheme = null) =>
        analyzeDataset(app.Context, CancellationToken.None, cache, ProjectFinish, mode ?? CacheMode.Enabled, scheme ?? TimelinePartitionScheme.OneRow, null, Revisions.Load());

    /// <summary>
    /// The fallback arm is what the period root nodes render as in the expected lists.
    /// </summary>
    static string Describe(TimelineNode n) => n.nodeType switch
    {
        TimelineNodeType.TimelineInstant i => $"instant {i.Item.instant}",
        TimelineNodeType.ProgressInterval p => $"progress {p.Item.partition.startInstant}-{p.Item.partition.finishInstant}",
        TimelineNodeType.ScheduleRevisedEvent r => $"revised {r.Item.batchId} at {r.Item.partition.startInstant}",
        TimelineNodeType.ScheduleRevisionGroup g => $"group {g.Item.kind}",
        TimelineNodeType.ScheduleRevision r => $"revision {r.Item.revision.kind} {r.Item.revision.target}",
        TimelineNodeType.EngineEvent e => $"engine {e.Item.partition.firstEventIdx} at {e.Item.partition.startInstant}",
        _ => $"period {n.periodId} {n.startInstant}-{n.finishInstant}",
    };

    /// <summary>
    /// Pre-order: a node, then each child's subtree in order.
    /// </summary>
    static IEnumerable<string> DepthFirst(TimelineNode n) => new[] { Describe(n) }.Concat(n.children.SelectMany(DepthFirst));

    [Fact]
    public void TheTimelineHasPerPeriodItsDataDateProgressAndRevisionBatches()
    {
        using var app = new TestApp();
        var timeline = Analyze(app, new ScheduleInputsOutputsCache()).timeline;
        // With one row, each period holds its data-date instant and one progress interval; period
        // 1 also has three revised-event batches at its finish, 4800, each with one group and one
        // revision.
        Assert.Equal(new[]
        {
            "period 0 480-3360", "instant 480", "progress 480-3360",
            "period 1 3360-4800", "instant 3360", "progress 3360-4800",
            "revised 0 at 4800", "group StructureChangedKind", "revision StructureChangedKind 2",
            "revised 1 at 4800", "group ConstraintChangedKind", "revision ConstraintChangedKind 3",
            "revised 2 at 4800", "group ForecastDurationChangedKind", "revision ForecastDurationChangedKind 2",
        }, timeline.periodRoots.SelectMany(DepthFirst));
        // The flat `nodes` array is in the same pre-order as the tree walk.
        Assert.Equal(timeline.periodRoots.SelectMany(DepthFirst), timeline.nodes.Select(Describe));
        // Each node's id is its index in `nodes`, so a node can be looked up by id.
        Assert.All(timeline.nodes.rawArrayUnsafe.Select((n, i) => (n, i)), x => Assert.Equal(x.i, x.n.id));
        // Each period has two nodes besides its revised-event nodes, the instant and the progress
        // interval.
        Assert.Equal(new[] { 2, 2 }, timeline.timelineEventNodesByPeriod.Select(p => p.allNodes.rawArrayUnsafe.Length - p.scheduleRevisedEventNodes.Length));
        // Period 1's progress moved the target finish by none; the constraint batch by 4500 minutes (rev3's MEOA Jan 11 16:00).
        Assert.Equal(4500, timeline.maxPushPullSize);
    }

    [Fact]
    public void AnActualIsEarlyOnlyWithWorkingTimeBeforeItsForecast()
    {
        using var app = new TestApp();
        // Uses the two-row scheme and the plant-b revisions instead of rev1-3.
        var sims = analyzeDataset(app.Context, CancellationToken.None, new ScheduleInputsOutputsCache(), ProjectFinish, CacheMode.Enabled, TimelinePartitionScheme.TwoRow, null,
            Revisions.Load(Revisions.PlantB)).simulatedDataset.diffSims;
        // plant-b: only Procure's (2) start, a working day before its forecast; its and Paint's finishes at 16:00 on their forecast
        // days, whose forecasts read as the next working day's 08:00, and Design's late finish are not early.
        Assert.Equal(new[] { (2, true, 480) }, sims.SelectMany(s => s.events).Select(e => e.detail).OfType<Simulation.SimulationEventDetail.EarlyActual>()
            .Select(e => (e.Item.activityId, e.Item.isStart, e.Item.workingTimeDelta)));
    }

    [Fact]
    public void TwoRowsCutTheProgressAtTheJumpsAndEarlyActualsIntoIntervalsThatTileEachPeriod()
    {
        using var app = new TestApp();
        // Two rows split each period's progress into several intervals.
        var partitioned = Analyze(app, new ScheduleInputsOutputsCache(), scheme: TimelinePartitionScheme.TwoRow);
        var sims = partitioned.simulatedDataset.diffSims.rawArrayUnsafe;
        foreach (var period in partitioned.timeline.timelineEventNodesByPeriod.rawArrayUnsafe.Select((nodes, p) => (nodes, p)))
        {
            var progress = period.nodes.progressIntervalNodes;
            // The intervals start at the old snapshot's data date, end at the new one's, and
            // adjoining ones share a boundary, so they cover the period without gap or overlap.
            Assert.Equal(sims[period.p].diff.oldSnapshot.dataDate, progress[0].startInstant);
            Assert.Equal(sims[period.p].diff.newSnapshot.dataDate, progress[^1].finishInstant);
            Assert.All(progress.Zip(progress.Skip(1)), pair => Assert.Equal(pair.First.finishInstant, pair.Second.startInstant));
            // Each engine-event node refers through `firstEventIdx` to an event in its own
            // period's simulation.
            var events = period.nodes.engineEventNodes.Select(n => sims[period.p].events.rawArrayUnsafe[((TimelineNodeType.EngineEvent)n.nodeType).Item.partition.firstEventIdx]).ToArray();
            Assert.All(events, e => Assert.InRange(e.detail.Tag, 6, 8));
            // Engine-event nodes start at their event's instant, in the same order as the events.
            Assert.Equal(period.nodes.engineEventNodes.Select(n => n.startInstant), events.Select(e => e.instant));
        }
        // Keeps the loop's checks from passing vacuously on a period without engine events.
        Assert.NotEmpty(partitioned.timeline.timelineEventNodesByPeriod.rawArrayUnsafe[0].engineEventNodes);
    }

    [Fact]
    public void TheSecondRunIsACacheHitUnlessTheCacheIsDisabled()
    {
        using var app = new TestApp();
        var first = Analyze(app, new ScheduleInputsOutputsCache());
        // The first run saves one simulation file per diff: two periods, two files.
        Assert.Equal(2, Directory.GetFiles(app.Context.database.savedSimDirectory).Length);
        // A hit checks nothing out of the schedule cache: no diff is simulated again.
        var cache = new ScheduleInputsOutputsCache();
        var second = Analyze(app, cache);
        Assert.Empty(cache.inputsCache);
        // Zips the two runs' simulations with the second run's diffs: events, final target finish
        // and revision-event counts match, and each reloaded simulation points at the very diff
        // object of its customized dataset.
        Assert.All(first.simulatedDataset.diffSims.Zip(second.simulatedDataset.diffSims, second.simulatedDataset.customizedDataset.diffs), read =>
        {
            Assert.Equal(read.First.events, read.Second.events);
            Assert.Equal((read.First.finalTargetFinish, read.First.scheduleRevisionEvents.Length), (read.Second.finalTargetFinish, read.Second.scheduleRevisionEvents.Length));
            Assert.Same(read.Third, read.Second.diff);
        });
        cache = new ScheduleInputsOutputsCache();
        // With the cache disabled, both diffs are simulated again and each leaves an entry in the
        // schedule cache.
        Analyze(app, cache, CacheMode.Disabled);
        Assert.Equal(2, cache.inputsCache.Count);
    }

    [Fact]
    public void Rev3sRevisionsCarryTheirSortValuesFromTheSimulationAndTheCache()
    {
        using var app = new TestApp();
        // Each taken before its batch, at Thursday 08:00: the link has no key of evident meaning; A1030 stands at Build's
        // finish, Friday 13:00, without float; Build, in progress (its early start the data date), must finish by Monday 16:00
        // once A1030 waits for it: 11h of float, 21h left (rev3), 11h worked since its start (Tuesday 13:00-16:00, Wednesday).
        var expected = new[] { (SyntheticEventKind.StructureChangedKind, 0, 0, 0, 0, 0), (SyntheticEventKind.ConstraintChangedKind, 6540, 6540, 0, 0, 0),
            (SyntheticEventKind.ForecastDurationChangedKind, 4800, 11040, 660, 1260, 660) };
        // The first analysis simulates and saves, and the second reads the saved simulations; both
        // must yield the same values.
        foreach (var partitioned in new[] { Analyze(app, new()), Analyze(app, new()) })
            Assert.Equal(expected, partitioned.timeline.nodes.rawArrayUnsafe.Select(n => n.nodeType).OfType<TimelineNodeType.ScheduleRevision>().Select(r => r.Item.revision).Select(r => (r.kind,
                r.valueOf(RevisionKey.EarlyStart), r.valueOf(RevisionKey.LateFinish), r.valueOf(RevisionKey.TotalFloat), r.valueOf(RevisionKey.RemainingDuration), r.valueOf(RevisionKey.ActualDuration))));
    }

    [Fact]
    public void ATimelinePointChecksOutItsDiffsScheduleReplayedToIt()
    {
        using var app = new TestApp();
        var cache = new ScheduleInputsOutputsCache();
        var partitioned = Analyze(app, cache);
        var sim = partitioned.simulatedDataset.diffSims.rawArrayUnsafe[1];
        // Maps a node to a timeline pointer, then to an event pointer within the simulations, and
        // checks out the schedule replayed to that point; the releaser must be disposed before
        // another checkout.
        CachedScheduleInputsAndOutputs at(TimelineNode node) =>
            cache.checkOutInputsAndOutputs(TimelineModule.toEventPtr(partitioned.simulatedDataset.diffSims, new TimelineNodePtr(partitioned.timeline, node.id, node.startInstant)), partitioned, ProjectFinish.target, null);
        // Period 1's batch 2, the last one at 4800 in the expected timeline.
        var (inputs, outputs, _, releaser) = at(TimelineModule.getScheduleRevisedEventNodeWithSyntheticBatchId(1, 2, partitioned.timeline).Value);
        using (releaser)
        {
            // After rev3's batches: the new link active, the target finish the simulation's final one.
            Assert.Equal(4, (int)((uint)inputs.predecessorRelationships.rawArrayUnsafe[2].numericPayloadX1 >> 29));
            Assert.Equal(sim.finalTargetFinish, outputs.forwardPass.projectFinish);
            // A second checkout while the first is still held throws.
            Assert.Throws<Exception>(() => at(partitioned.timeline.timelineEventNodesByPeriod.rawArrayUnsafe[1].instantNodes[0]));
        }
        // Once released, an earlier point, period 1's data-date instant, can be checked out.
        var (rewound, outputs2, _, releaser2) = at(partitioned.timeline.timelineEventNodesByPeriod.rawArrayUnsafe[1].instantNodes[0]);
        using (releaser2)
        {
            // The same inputs object is rewound rather than rebuilt.
            Assert.Same(inputs, rewound);
            Assert.Equal(0, (int)((uint)rewound.predecessorRelationships.rawArrayUnsafe[2].numericPayloadX1 >> 29));
            Assert.Equal(sim.initialTargetFinish, outputs2.forwardPass.projectFinish);
        }
    }

    /// <summary>
    /// Runs each posted callback at once on the posting thread.
    /// </summary>
    sealed class Inline : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => d(state);
    }

    [Fact]
    public void ACancelledRunEndsCanceledAndAsksForThePreviousTitle()
    {
        using var app = new TestApp();
        var model = Program.init(app.Context).Item1;
        var stages = new List<int>();
        // `Progress<T>` captures the current synchronization context when constructed, so with
        // `Inline` set its reports run synchronously inside the analysis; clearing it afterwards
        // leaves later code unaffected.
        SynchronizationContext.SetSynchronizationContext(new Inline());
        var progress = new Progress<CalculationProgress>(p =>
        {
            stages.Add(p.StageNum);
            // Cancelling during stage 2 ends the run before it reports stage 3.
            if (p.StageNum == 2) model.cancellationSessionManager.TryCancelCurrentSession();
        });
        SynchronizationContext.SetSynchronizationContext(null);
        var result = new Program.DatasetPartitioning(app.Context, model, Revisions.Load(), Guid.NewGuid(), new ScheduleInputsOutputsCache(), progress).Invoke();
        Assert.True(result.IsCanceled);
        Assert.Equal(new[] { 1, 2 }, stages);
        model.cancellationSessionManager.StartSession().Dispose(); // the cancelled run ended its session
        // Turns the canceled result into `CancelDatasetProcessing`, asking to restore the title
        // the model held before.
        var msg = new Program.DatasetPartitionedMsg(model, null, "Tower", Guid.Empty, null).Invoke(result);
        Assert.Equal(Program.RestorationStep.NewRestorePrevTitle(model.title), Assert.IsType<Program.Msg.CancelDatasetProcessing>(msg).Item);
    }

    /// <summary>An analysed rev1-3 as DatasetInitialized leaves it (no network or Gantt state: they name WPF controls), rev3's constraint batch selected.</summary>
    static (Program.Model, Annotations.DatasetModel) Analyzed(TestApp app)
    {
        var model = Program.init(app.Context).Item1;
        var cache = new ScheduleInputsOutputsCache();
        // The cast assumes the run completed and fails if it was canceled.
        var partitioned = ((Types.Cancellable<PartitionedDataset>.Complete)new Program.DatasetPartitioning(app.Context, model, Revisions.Load(), Guid.NewGuid(), cache,
            new Progress<CalculationProgress>()).Invoke()).Item;
        // Builds the dataset model, then replaces its timeline state with one whose selection is
        // period 1's batch 1 at 4800; every other field is passed through unchanged.
        var d = Program.newDatasetModel(Guid.NewGuid(), "Tower", cache, partitioned, null, null);
        var selected = TimelineModule.getScheduleRevisedEventNodeWithSyntheticBatchId(1, 1, partitioned.timeline).Value;
        var timeline = new Annotations.TimelineState(FSharpValueOption<TimelineNodePtr>.NewValueSome(new TimelineNodePtr(partitioned.timeline, selected.id, 4800)), d.timeline.renderedInstant, d.timeline.renderedTargetFinish, d.timeline.revisionSortKeys, d.timeline.selectedNodeDetails);
        return (model, new Annotations.DatasetModel(d.id, d.name, d.simulationSettings, d.schedule, d.partitioned, timeline, d.cache, d.report, d.network, d.gantt, d.elementViews, d.find));
    }

    [Fact]
    public void AReanalysisForATargetActivityTakesItsFinishAsTheTargetFinishAndKeepsTheSelection()
    {
        using var app = new TestApp();
        var (model, dataset) = Analyzed(app);
        // 5280 = 3*1440 + 16*60, Thursday 16:00, the project finish at rev1.
        Assert.Equal(5280, dataset.partitioned.simulatedDataset.diffSims.rawArrayUnsafe[0].initialTargetFinish);
        var design = Engine.BackwardPassTarget.NewActivity(1);
        var result = new Program.ReanalyzeForTarget(app.Context, model, dataset, design, new Progress<CalculationProgress>()).Invoke();
        var partitioned = ((Types.Cancellable<PartitionedDataset>.Complete)result).Item;
        // The completion message is applied to the dataset, and the updated model's dataset option
        // is expected to be set.
        var updated = new Program.ReanalysisCompletedAfterTargetChanged(app.Context, model, partitioned).Invoke(dataset).Item1.dataset.Value;
        Assert.Same(partitioned, updated.partitioned);
        Assert.Equal((design, defaultNearCriticalMax), (updated.partitioned.simulatedDataset.simParams.target, updated.partitioned.simulatedDataset.simParams.nearCriticalMax));
        Assert.Equal(design, updated.simulationSettings.target);
        // Design's early finish at rev1 (16:00 on the 5th), and its actual finish (12:00 on the 5th) from rev2 on.
        Assert.Equal(new[] { 2400, 2160 }, partitioned.simulatedDataset.diffSims.Select(s => s.initialTargetFinish));
        var selected = updated.timeline.selectedNode.Value;
        Assert.Same(partitioned.timeline, selected.timeline);
        // The selection survives the reanalysis: the same batch at the same instant, now pointing
        // into the new timeline.
        Assert.Equal((1, 4800), (TimelineModule.tryGetBatchId(selected.Node).Value, selected.instant));
    }

    [Fact]
    public void AReanalysisForANearCriticalMaximumRatesDesignsFloatAgainstIt()
    {
        using var app = new TestApp();
        var (model, dataset) = Analyzed(app);
        // Period 0's first interval event for Design (activity 1).
        Simulation.Criticality designInProgress(PartitionedDataset p) => p.simulatedDataset.diffSims.rawArrayUnsafe[0].events.Select(e => e.detail)
            .OfType<Simulation.SimulationEventDetail.Interval>().First(i => i.Item.activityId == 1).Item.criticality;
        // Design has 16h (960 minutes) of float at rev1.
        Assert.Equal(Simulation.Criticality.NewNearCritical(960), designInProgress(dataset.partitioned));
        // 480 minutes is the 8 hours reported back as `nearCriticalHours`.
        var result = new Program.ReanalyzeForNearCriticalMax(app.Context, model, dataset, 480, new Progress<CalculationProgress>()).Invoke();
        var updated = new Program.ReanalysisCompletedAfterNearCriticalEdit(app.Context, model, ((Types.Cancellable<PartitionedDataset>.Complete)result).Item).Invoke(dataset).Item1.dataset.Value;
        Assert.Equal((480, 8.0), (updated.partitioned.simulatedDataset.simParams.nearCriticalMax, updated.simulationSettings.nearCriticalHours));
        Assert.Equal(Engine.BackwardPassTarget.ProjectFinish, updated.partitioned.simulatedDataset.simParams.target);
        // Design's 960 minutes of float exceed the new maximum of 480, so it is no longer
        // near-critical; the target stays the project finish.
        Assert.Equal(Simulation.Criticality.NonCritical, designInProgress(updated.partitioned));
    }
}
