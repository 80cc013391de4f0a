using Da;
using Drarotro.Scheduling;
using Microsoft.FSharp.Core;
using UtilFs.Collections;
using static Da.DelayCalculation;
using static Da.Simulation;
using Detail = Da.Simulation.SimulationEventDetail;

/// <summary>
/// Vers.simulate on the diffs of rev1-3 (see AnalysisTests for the ids). Instants are minutes from Monday 2021-01-04 00:00
/// on the 08:00-16:00 weekday calendar: 480 Mon 08:00, 1920 Tue 08:00, 2160 Tue 12:00, 2220 Tue 13:00, 2400 Tue 16:00,
/// 3360 Wed 08:00, 4800 Thu 08:00, 5280 Thu 16:00, 6540 Fri 13:00, 11040 Mon 11th 16:00. Near-critical up to 960 (2 days).
/// </summary>
public class SimulationTests
{
    static readonly Customization.CustomizedDataset Customized = Revisions.Customized();

    static DiffSimulation Simulate(int diffId, Engine.BackwardPassTarget target, Action<ScheduleInputs<Types.UnifiedCalendarVersion>> change = null)
    {
        var inputs = createScheduleInputs(Customized, diffId);
        change?.Invoke(inputs);
        var outputs = createScheduleOutputs(inputs);
        Engine.schedule(target, inputs, outputs.buffers, outputs.forwardPass, outputs.backwardPass);
        return Vers.simulate(Customized.diffs.rawArrayUnsafe[diffId], inputs, null, outputs, new SimulationParameters(target, 960), FuncConvert.FromAction<double>(_ => { }));
    }

    static (int, Detail)[] Events(DiffSimulation sim) => sim.events.Select(e => (e.instant, e.detail)).ToArray();

    static (int, Detail) Interval(int at, int id, IntervalStatus status, Criticality criticality) => (at, Detail.NewInterval(new ActivityInterval(id, status, criticality)));

    static (int, Detail) Advanced(int at) => (at, Detail.NewDataDateAdvanced(at));

    [Fact]
    public void Rev1ToRev2DesignFinishesEarlyAndBuildStartsLateWithoutRevisions()
    {
        var sim = Simulate(0, Engine.BackwardPassTarget.ProjectFinish);
        // Design runs from Monday 08:00 (2 days' float); Build's forecast start passes Tuesday 08:00, so the data date pushes it
        // (it drives the finish) until it starts at 13:00; Design finishes 4 working hours early, moving nothing.
        Assert.Equal(new[] {
            (480, Detail.SwitchToSDAMode), Interval(480, 1, IntervalStatus.InProgress, Criticality.NewNearCritical(960)),
            Advanced(1920), (1920, Detail.NewStartJump(new StartJump(2, true, true))),
            Advanced(2160), (2160, Detail.NewEarlyActual(new EarlyActual(1, 2400, 240, false, false, false))),
            Advanced(2220), Interval(2220, 2, IntervalStatus.InProgress, Criticality.Critical),
            Advanced(3360), (3360, Detail.SwitchToP6Mode) }, Events(sim));
        Assert.Equal((1, 8, 0, 9), (sim.firstGoEventIdx, sim.numGoEvents, sim.switchToSDAModeEventIdx, sim.switchToP6ModeEventIdx));
        Assert.Equal(new[] { (1, 480, 2160), (2, 2220, 3360) }, sim.consumptionIntervals.Select(i => (i.activityId, i.start, i.finish)));
        // Finish Thursday 16:00; Build's 21h left from Wednesday 08:00 end Friday 13:00, as rev2 has it.
        Assert.Equal((5280, 6540, 6540, 0, 0), (sim.initialTargetFinish, sim.targetFinishAfterGo, sim.finalTargetFinish, sim.totalNumRevisions, sim.revisionImpact));
        Assert.Empty(sim.scheduleRevisionEvents);
        Assert.Empty(sim.syntheticActualStarts);
        Assert.Same(Customized.diffs.rawArrayUnsafe[0], sim.diff);
        Assert.Equal(6540, sim.maxProjectFinish);
    }

    [Fact]
    public void Rev1ToRev2WithDesignAsTargetItsEarlyFinishHasImpactAndBuildNoLongerDrives()
    {
        var sim = Simulate(0, Engine.BackwardPassTarget.NewActivity(1));
        Assert.Equal((2400, 2160, 2160), (sim.initialTargetFinish, sim.targetFinishAfterGo, sim.finalTargetFinish));
        var events = Events(sim);
        Assert.Contains(Interval(480, 1, IntervalStatus.InProgress, Criticality.Critical), events);
        Assert.Contains((1920, Detail.NewStartJump(new StartJump(2, true, false))), events);
        Assert.Contains((2160, Detail.NewEarlyActual(new EarlyActual(1, 2400, 240, false, false, true))), events);
        Assert.Contains(Interval(2220, 2, IntervalStatus.InProgress, Criticality.NonCritical), events);
    }

    [Fact]
    public void Rev2ToRev3BuildWorksADayThenTheRevisionsApplyByKind()
    {
        var sim = Simulate(1, Engine.BackwardPassTarget.ProjectFinish);
        Assert.Equal(new[] {
            (3360, Detail.SwitchToSDAMode), Interval(3360, 2, IntervalStatus.InProgress, Criticality.Critical), Advanced(4800), (4800, Detail.SwitchToP6Mode),
            (4800, Detail.NewScheduleRevised(0)), (4800, Detail.NewScheduleRevised(1)), (4800, Detail.NewScheduleRevised(2)) }, Events(sim));
        Assert.Equal(new[] { (2, 3360, 4800) }, sim.consumptionIntervals.Select(i => (i.activityId, i.start, i.finish)));
        // Build's 13h left still end Friday 13:00; the new link from finished Design moves nothing, A1030's constraint moves
        // the finish to Monday 16:00, Build's 21h (Monday 13:00) stay within it.
        Assert.Equal(new[] {
            (4, SyntheticEventKind.StructureChangedKind, 6540), (5, SyntheticEventKind.ConstraintChangedKind, 11040), (6, SyntheticEventKind.ForecastDurationChangedKind, 11040) },
            sim.scheduleRevisionEvents.Select(b => (b.Item1, Assert.Single(b.Item2.revisions).kind, b.Item2.targetFinish)));
        Assert.Equal((6540, 6540, 11040, 3, 4500), (sim.initialTargetFinish, sim.targetFinishAfterGo, sim.finalTargetFinish, sim.totalNumRevisions, sim.revisionImpact));
        // Build's float once A1030 waits for Monday 16:00: Friday 13:00-16:00 and Monday, 11h.
        Assert.Equal((11040, 660), (sim.maxProjectFinish, sim.maxActivityFloat));
    }

    /// <summary>The diff's inputs at its start played back to the point of a timeline pointer, and the target finish there.</summary>
    static (ScheduleInputs<Types.UnifiedCalendarVersion>, int) PlayBack(DiffSimulation[] sims, int diffId, int eventIdx)
    {
        var inputs = createScheduleInputs(Customized, diffId);
        playBackSimulation(null, null, null, TimelineModule.convertToSimPtr(new TypedIndexArray<DiffSimulation>(sims), new TimelineEventPtr(diffId, eventIdx)), inputs);
        var outputs = createScheduleOutputs(inputs);
        Engine.schedule(Engine.BackwardPassTarget.ProjectFinish, inputs, outputs.buffers, outputs.forwardPass, outputs.backwardPass);
        return (inputs, outputs.forwardPass.projectFinish);
    }

    [Fact]
    public void PlayBackRestoresTheGoPhaseFromItsConsumptionAndActualsAndThePlayedBatches()
    {
        var sims = new[] { Simulate(0, Engine.BackwardPassTarget.ProjectFinish), Simulate(1, Engine.BackwardPassTarget.ProjectFinish) };
        // Tuesday 08:00: Design has a day's work done, Build not started.
        var (inputs, _) = PlayBack(sims, 0, 3);
        var acts = inputs.activities.rawArrayUnsafe;
        Assert.Equal((1920, ForwardPassMode.SDA, 480, int.MaxValue), (inputs.dataDate, inputs.currentForwardPassMode, acts[1].remainingDuration, acts[2].actualStart));
        // Tuesday 13:00: Design finished at 12:00, Build just started.
        (inputs, _) = PlayBack(sims, 0, 7);
        acts = inputs.activities.rawArrayUnsafe;
        Assert.Equal((2160, 0, 2220, 1440), (acts[1].actualFinish, acts[1].remainingDuration, acts[2].actualStart, acts[2].remainingDuration));
        // rev2 -> rev3 after the structure and constraint batches, then after all: each batch's target finish.
        (inputs, int finish) = PlayBack(sims, 1, 6);
        Assert.Equal((ForwardPassMode.P6, 780, 4, 11040), (inputs.currentForwardPassMode, inputs.activities.rawArrayUnsafe[2].remainingDuration, (int)((uint)inputs.predecessorRelationships.rawArrayUnsafe[2].numericPayloadX1 >> 29), finish));
        (inputs, finish) = PlayBack(sims, 1, 7);
        Assert.Equal((1260, 11040), (inputs.activities.rawArrayUnsafe[2].remainingDuration, finish));
    }

    [Fact]
    public void EventsOfTwoSimulationsMatchWhenTheirPayloadsForTheActivityDo()
    {
        var (sim1, sim2) = (Simulate(0, Engine.BackwardPassTarget.ProjectFinish), Simulate(0, Engine.BackwardPassTarget.NewActivity(1)));
        var details = sim1.events.Select(e => e.detail).ToArray();
        var matches = new EventsMatch(
            details.OfType<Detail.Interval>().ToDictionary(d => d.Item.activityId, d => (d.Item.status, d.Item.criticality)),
            details.OfType<Detail.StartJump>().ToDictionary(d => d.Item.activityId, d => (d.Item.isPostponement, d.Item.isPartialDriver)),
            details.OfType<Detail.FinishJump>().ToDictionary(d => d.Item.activityId, d => (d.Item.isPostponement, d.Item.isPartialDriver)),
            details.OfType<Detail.EarlyActual>().ToDictionary(d => d.Item.activityId, d => (d.Item.forecast, d.Item.workingTimeDelta, d.Item.isStart, d.Item.forcedStart, d.Item.hasImpact)));
        bool[] match(DiffSimulation other) => sim1.events.Zip(other.events, (e1, e2) => matches.Invoke(Tuple.Create(e1, e2))).ToArray();
        // The mode switches never match; with Design as the target, its interval, Build's jump, Design's early finish and
        // Build's interval differ (criticality, driver, impact), the data date moves do not.
        Assert.Equal(new[] { false, true, true, true, true, true, true, true, true, false }, match(sim1));
        Assert.Equal(new[] { false, false, true, false, true, false, true, false, true, false }, match(sim2));
    }

    [Fact]
    public void ActualsDatedBeforeTheOlderDataDateAreSyntheticAndHappenAtIt()
    {
        // rev1 -> rev2 as if rev1 stood at Tuesday 12:30: Start and Design started, and Design finished, before it.
        var sim = Simulate(0, Engine.BackwardPassTarget.ProjectFinish, inputs => inputs.dataDate = 2190);
        // Design's 16h from Tuesday 12:30 would end Thursday 12:30 (5070); its finish lets Build start at the data date.
        Assert.Equal(new[] {
            (2190, Detail.SwitchToSDAMode),
            (2190, Detail.NewSyntheticActualStart(new Types.ActivityStartedEvent(0, 480))), (2190, Detail.NewSyntheticActualStart(new Types.ActivityStartedEvent(1, 480))),
            (2190, Detail.NewSyntheticActualFinish(new Types.ActivityFinishedEvent(0, 480))), (2190, Detail.NewSyntheticActualFinish(new Types.ActivityFinishedEvent(1, 2160))),
            (2190, Detail.NewEarlyActual(new EarlyActual(1, 5070, 960, false, false, true))) }, Events(sim).Take(6));
        Assert.Equal(new[] { (0, 480), (1, 480) }, sim.syntheticActualStarts.Select(e => (e.activityId, e.instant)));
        Assert.Equal(new[] { (0, 480), (1, 2160) }, sim.syntheticActualFinishes.Select(e => (e.activityId, e.instant)));
    }

    [Fact]
    public void AnActivityThatRunsOutOfDurationUnfinishedStallsWithAFinishJump()
    {
        // rev2 -> rev3 with only 4h left on Build at rev2: they run out Wednesday 12:00 and rev3 has Build unfinished.
        var sim = Simulate(1, Engine.BackwardPassTarget.ProjectFinish, inputs => inputs.activities.rawArrayUnsafe[2].remainingDuration = 240);
        var events = Events(sim);
        // 12h of float to A1030's constraint (Thursday 16:00) throughout.
        Assert.Contains(Interval(3360, 2, IntervalStatus.InProgress, Criticality.NewNearCritical(720)), events);
        Assert.Contains((3600, Detail.NewFinishJump(new FinishJump(2, false, false))), events);
        Assert.Contains(Interval(3600, 2, IntervalStatus.Stalled, Criticality.NewNearCritical(720)), events);
        Assert.Equal(new[] { (2, 3360, 3600) }, sim.consumptionIntervals.Select(i => (i.activityId, i.start, i.finish)));
        // The stalled Build at Thursday 08:00 ends within the constraint; the forecast change gives it its 21h back.
        Assert.Equal((5280, 5280, 11040), (sim.initialTargetFinish, sim.targetFinishAfterGo, sim.finalTargetFinish));
    }
}
