// Vers: the simulation of one pair of consecutive revisions (DelayCalculation.simulateDataset calls simulate per diff).
//
// The algorithm. The inputs come checked out at the diff's start: the older revision in the unified id space
// (DelayCalculation.createScheduleInputs: every activity of the dataset, those the revision lacks excluded; every link of
// every revision, those it lacks inactive), calculated, at its data date D0. The newer revision (diff.newSnapshot) has data date D1.
// 1. SwitchToSDAMode at D0; the go (progress) phase runs in the engine's SDA mode from D0 to D1. The newer revision's
//    actual starts and finishes that the older one lacks (diff.actualStarts, actualFinishes) happen at their instants; one dated before D0
//    (reported late) is a synthetic actual, applied at D0 with its own date. An activity in progress (started, not
//    finished, not within its suspend/resume dates) consumes its remaining duration at the working rate of its calendar in
//    the newer revision (the older one's when the newer lacks it), and stalls once it has none left; finishing sets it to 0.
//    Time steps to the next instant at which something can change: an actual, a forecast start or finish of an unfinished
//    activity, the instant an activity in progress runs out of duration, a suspend or resume date, and t plus the positive
//    minUntilNext* bounds of a forward pass with Impulse.Forward; D1 ends the phase. At each step the data date moves
//    (DataDateAdvanced), the schedule is calculated to the target (Engine.schedule) before and after the step's actuals,
//    and the step's events are recorded, each group in activity id order:
//    - SyntheticActualStart / SyntheticActualFinish (at D0 only);
//    - EarlyActual: an actual start (finish) with working time before its forecast as of that instant: the forecast, the working time
//      between, whether a start, whether the start was forced (still before the forecast once moved to its calendar's next
//      working minute, so its logic or constraint held it), and whether the actuals of the step moved the target finish;
//    - StartJump / FinishJump: the data date reached an activity's forecast start (an unstarted one; for a finish
//      milestone its finish) or forecast finish (one in progress) and it did not start (finish) then, so its forecast
//      moves later from then on; isPostponement: it does start (finish) later in the period, false when the newer revision
//      still lacks it; isPartialDriver: it drives the target at that instant (total float 0 or less), so the move pushes
//      the target finish, with whatever else drives it;
//    - Interval: an activity enters a progress interval: InProgress (consuming), Stalled (no duration left, unfinished),
//      Suspended, with its criticality from its total float (Critical up to 0, NearCritical up to
//      SimulationParameters.nearCriticalMax minutes, else NonCritical); an activity's total float is its finish float
//      once started, else the less of its start and finish floats.
//    The stretches [start, finish) in which each activity consumed duration are the consumption intervals: the remaining
//    durations at any instant follow from them, so playBackSimulation restores any point of the phase from them and the
//    actuals alone, without replaying the steps.
// 2. SwitchToP6Mode at D1, then the revision phase: the diff's revisions (diff.revisions) in batches by SyntheticEventKind, in
//    tag order; each batch takes the newer revision's values for its targets (applyRevisions), is calculated, and is
//    recorded as a ScheduleRevised event with the target finish after it.
// Figures: the target finish at D0 (initial), at D1 before the revisions (after go), after the last batch (final; after go
// when there is none); revision impact = final - after go; the largest project finish and finite total float of an unfinished
// activity in any calculation. The target finish is the project finish, or the target activity's finish (actual, else early).
// The inputs are left at the simulation's end; the outputs hold its last calculation.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Drarotro;
using Drarotro.Scheduling;
using UtilFs.Collections;
using static Da.Simulation;

#nullable disable

namespace Da
{
    public static class Vers
    {
        /// <summary>
        /// Simulates one diff from its checked-out inputs and outputs: the progress (go) phase from the older revision's data
        /// date to the newer one's, then the newer revision's changes in batches; reports its fraction done to reportFraction.
        /// </summary>
        public static Simulation.DiffSimulation simulate<TCal>(Customization.CustomizedDiff diff, ScheduleInputs<TCal> inputs, DelayCalculation.WbsOutputs wbsOutputs, ScheduleCalculationOutputs outputs, Simulation.SimulationParameters simParams, FSharpFunc<double, Unit> reportFraction)
        {
            var run = new Run<TCal>(diff, inputs, outputs, simParams);
            int d0 = inputs.dataDate, d1 = Math.Max(d0, diff.newSnapshot.dataDate);
            run.calc();
            run.keepForecasts();
            int initialTargetFinish = run.targetFinish();
            int switchToSDA = run.add(d0, SimulationEventDetail.SwitchToSDAMode);
            inputs.currentForwardPassMode = ForwardPassMode.SDA;
            int t = d0;
            run.step(t);
            while (t < d1)
            {
                int next = run.nextInstant(t, d1);
                run.consume(t, next);
                inputs.dataDate = t = next;
                run.add(t, SimulationEventDetail.NewDataDateAdvanced(t));
                run.step(t);
                reportFraction.Invoke(0.9 * (t - d0) / (d1 - d0));
            }
            run.closeIntervals(d1);
            int switchToP6 = run.add(d1, SimulationEventDetail.SwitchToP6Mode);
            inputs.currentForwardPassMode = ForwardPassMode.P6;
            run.calc();
            int targetFinishAfterGo = run.targetFinish(), targetFinish = targetFinishAfterGo;
            var batches = new List<(int, ScheduleRevisionBatch)>();
            foreach (var batch in diff.revisions.GroupBy(r => r.kind.Tag).OrderBy(g => g.Key))
            {
                applyRevisions(inputs, diff, batch);
                var revised = batch.Select(run.annotate).ToArray();
                run.calc();
                targetFinish = run.targetFinish();
                batches.Add((run.add(d1, SimulationEventDetail.NewScheduleRevised(batches.Count)), new ScheduleRevisionBatch(revised, targetFinish)));
            }
            reportFraction.Invoke(1.0);
            return new DiffSimulation(diff, new TypedIndexArray<SimulationEvent>(run.events.ToArray()), switchToSDA + 1, switchToP6 - switchToSDA - 1, batches.ToArray(),
                run.syntheticStarts.ToArray(), run.syntheticFinishes.ToArray(), switchToSDA, switchToP6, initialTargetFinish, targetFinishAfterGo, targetFinish,
                diff.revisions.Length, targetFinish - targetFinishAfterGo, run.maxProjectFinish, run.maxActivityFloat, run.intervals.ToArray());
        }

        /// <summary>
        /// Sets inputs (at the diff's start, as DelayCalculation.rewindScheduleInputs leaves them) to the point ptr of its
        /// simulation: the go phase's state at ptr's instant once SwitchToSDAMode is played (at D1 once SwitchToP6Mode is),
        /// then the revision batches whose ScheduleRevised events are played.
        /// </summary>
        internal static void playBack<TCal>(SimulationPtr ptr, ScheduleInputs<TCal> inputs)
        {
            var sim = ptr.simulation;
            var diff = sim.diff;
            if (ptr.eventIdx > sim.switchToSDAModeEventIdx)
            {
                int d0 = diff.oldSnapshot.dataDate, d1 = Math.Max(d0, diff.newSnapshot.dataDate);
                bool inGo = ptr.eventIdx <= sim.switchToP6ModeEventIdx;
                int t = inGo ? Math.Clamp(ptr.instant, d0, d1) : d1;
                var activities = inputs.activities.rawArrayUnsafe;
                var calendars = consumptionCalendars(diff, inputs);
                foreach (var interval in sim.consumptionIntervals)
                    if (interval.start < t)
                    {
                        var a = activities[interval.activityId];
                        a.remainingDuration = Math.Max(0, a.remainingDuration - calendars[a.id].GetWorkingMinutesBetween(interval.start, Math.Min(interval.finish, t)));
                    }
                foreach (var e in diff.actualStarts)
                    if (e.instant <= t && (activities[e.activityId].flags & 128) != 0) activities[e.activityId].actualStart = e.instant;
                foreach (var e in diff.actualFinishes)
                    if (e.instant <= t && (activities[e.activityId].flags & 128) != 0) finish(activities[e.activityId], e.instant);
                inputs.dataDate = t;
                inputs.currentForwardPassMode = inGo ? ForwardPassMode.SDA : ForwardPassMode.P6;
            }
            foreach (var (eventIdx, batch) in sim.scheduleRevisionEvents)
                if (eventIdx < ptr.eventIdx) applyRevisions(inputs, diff, batch.revisions);
            computeRemainingLags(inputs);
        }

        /// <summary>An actual finish at instant (its start too, when it has none), with no duration left.</summary>
        static void finish(ActivityInputs a, int instant)
        {
            a.actualFinish = instant;
            a.actualStart = Math.Min(a.actualStart, instant);
            a.remainingDuration = 0;
        }

        /// <summary>The calendar each activity consumes duration on: its calendar in the newer revision, else its current one.</summary>
        static Calendars.ProcessedCalendar[] consumptionCalendars<TCal>(Customization.CustomizedDiff diff, ScheduleInputs<TCal> inputs)
        {
            var calendars = inputs.activities.rawArrayUnsafe.Select(a => inputs.calendars.rawArrayUnsafe[a.calendarId]).ToArray();
            foreach (var act in diff.newSnapshot.parsedSchedule.Activities.rawArrayUnsafe)
                calendars[diff.newSnapshot.unifiedActivityIds.rawArrayUnsafe[act.Id]] = inputs.calendars.rawArrayUnsafe[diff.newSnapshot.calendarVersionIds.rawArrayUnsafe[act.CalendarId]];
            return calendars;
        }

        /// <summary>Each active lagged link's remaining lag at the data date (Engine.computeRemainingLag), 0 for the others.</summary>
        static void computeRemainingLags<TCal>(ScheduleInputs<TCal> inputs)
        {
            System.Array.Fill(inputs.remLags.rawArrayUnsafe, 0);
            foreach (var a in inputs.activities.rawArrayUnsafe)
                if ((a.flags & 128) != 0)
                    foreach (var link in Drarotro.Helpers.getActivityPredecessorRelationships(inputs, a))
                        inputs.remLags.rawArrayUnsafe[link.numericPayloadX1 & 0x1FFFFFF] = Engine.computeRemainingLag(inputs, a, link);
        }

        /// <summary>
        /// Gives the targets of the revisions (one kind or several) the newer revision's values (see
        /// DelayCalculation.revisionsBetween for the targets): a link its presence (active bits, in both runs) or lag, and
        /// an activity at either end of a link the newer revision's presence, taking all its values when it is new; a
        /// calendar version the activities of the newer revision on it that stand on a version of the same calendar; an
        /// activity its calendar, type, constraint, actual start, actual finish, remaining duration, suspend/resume dates, WBS
        /// node or name. A structure change also takes the newer revision's topological order; then the ALAP activities and
        /// the remaining lags follow.
        /// </summary>
        internal static void applyRevisions<TCal>(ScheduleInputs<TCal> inputs, Customization.CustomizedDiff diff, IEnumerable<AnnotatedSyntheticEvent> revisions)
        {
            var newer = diff.newSnapshot;
            var activities = inputs.activities.rawArrayUnsafe;
            var acts = new Activity[activities.Length];
            foreach (var act in newer.parsedSchedule.Activities.rawArrayUnsafe) acts[newer.unifiedActivityIds.rawArrayUnsafe[act.Id]] = act;
            var baseDate = newer.parsedSchedule.ProjectInfo.DataDate.AddMinutes(-newer.dataDate);
            bool structureChanged = false;
            void take(int kind, int id)
            {
                var a = activities[id];
                var act = acts[id];
                switch (kind)
                {
                    case SyntheticEventKind.Tags.StructureChangedKind:
                        bool included = (a.flags & 128) != 0;
                        if (act == null) a.flags = 0;
                        else if (!included)
                            for (int k = SyntheticEventKind.Tags.CalendarReassignedKind; k <= SyntheticEventKind.Tags.ActivityNameChangedKind; k++) take(k, id);
                        break;
                    case SyntheticEventKind.Tags.CalendarReassignedKind: a.calendarId = newer.calendarVersionIds.rawArrayUnsafe[act.CalendarId]; break;
                    case SyntheticEventKind.Tags.ActivityTypeChangedKind: a.numericPayloadX3 = (a.numericPayloadX3 & ~7) | (int)act.ActivityType; break;
                    case SyntheticEventKind.Tags.ConstraintChangedKind:
                        inputs.activityConstraints.rawArrayUnsafe[id] = act.ActivityConstraint;
                        a.constraintPayload = Drarotro.Helpers.mapActivityConstraint(baseDate, act.ActivityConstraint);
                        break;
                    case SyntheticEventKind.Tags.ActualStartImproperlyChangedKind: a.actualStart = newer.actualStarts.rawArrayUnsafe[id]; break;
                    case SyntheticEventKind.Tags.ActualFinishImproperlyChangedKind:
                    case SyntheticEventKind.Tags.ForecastDurationChangedKind:
                        if (kind == SyntheticEventKind.Tags.ActualFinishImproperlyChangedKind) a.actualFinish = newer.actualFinishes.rawArrayUnsafe[id];
                        a.remainingDuration = newer.actualFinishes.rawArrayUnsafe[id] < int.MaxValue ? 0 : act.RemainingDuration;
                        break;
                    case SyntheticEventKind.Tags.SuspendResumeChangedKind:
                        bool suspended = newer.activitySuspendResumeDates.TryGetValue(id, out var dates);
                        a.flags = (byte)(suspended ? a.flags | 64 : a.flags & ~64);
                        if (suspended) inputs.activitySuspendResumeDates[id] = dates;
                        else inputs.activitySuspendResumeDates.Remove(id);
                        break;
                    case SyntheticEventKind.Tags.ActivityWbsNodeChangedKind: inputs.activityWbsNodes.rawArrayUnsafe[id] = newer.activityWbsNodes.rawArrayUnsafe[id]; break;
                    case SyntheticEventKind.Tags.ActivityNameChangedKind: inputs.activityNames.rawArrayUnsafe[id] = newer.activityNames.rawArrayUnsafe[id]; break;
                }
                if (kind == SyntheticEventKind.Tags.StructureChangedKind && act != null) a.flags |= 128;
            }
            void relink(int link)
            {
                int lag = newer.lags.rawArrayUnsafe[link];
                inputs.lags.rawArrayUnsafe[link] = lag == int.MinValue ? 0 : lag;
                int bits = DelayCalculation.activeLinkBits(lag);
                ref var pred = ref inputs.predecessorRelationships.rawArrayUnsafe[link];
                pred.numericPayloadX1 = (pred.numericPayloadX1 & 0x0FFFFFFF) | bits;
                ref var succ = ref Drarotro.Helpers.getSuccessorRelationshipWithId(inputs, activities[pred.linkedActivityId], link);
                succ.numericPayloadX1 = (succ.numericPayloadX1 & 0x0FFFFFFF) | bits;
            }
            foreach (var revision in revisions)
            {
                int kind = revision.kind.Tag, target = revision.target;
                if (kind == SyntheticEventKind.Tags.StructureChangedKind)
                {
                    structureChanged = true;
                    int pred = inputs.predecessorRelationships.rawArrayUnsafe[target].linkedActivityId;
                    take(kind, pred);
                    take(kind, Drarotro.Helpers.getSuccessorRelationshipWithId(inputs, activities[pred], target).linkedActivityId);
                    relink(target);
                }
                else if (kind == SyntheticEventKind.Tags.LagChangedKind) relink(target);
                else if (kind == SyntheticEventKind.Tags.CalendarEditedKind)
                {
                    string name = (inputs.calendarVersions.rawArrayUnsafe[target] as Types.UnifiedCalendarVersion)?.calendarName;
                    foreach (var act in newer.parsedSchedule.Activities.rawArrayUnsafe)
                    {
                        var a = activities[newer.unifiedActivityIds.rawArrayUnsafe[act.Id]];
                        if (newer.calendarVersionIds.rawArrayUnsafe[act.CalendarId] == target && (inputs.calendarVersions.rawArrayUnsafe[a.calendarId] as Types.UnifiedCalendarVersion)?.calendarName == name)
                            a.calendarId = target;
                    }
                }
                else take(kind, target);
            }
            if (structureChanged)
            {
                var position = diff.newStructure.topologicalPositions.rawArrayUnsafe;
                for (int id = 0; id < activities.Length; id++) inputs.topoSortedActivityIds[position[id]] = id;
                inputs.structure = newer.id;
            }
            DelayCalculation.collectAlapActivities(inputs);
            computeRemainingLags(inputs);
        }

        /// <summary>The target finish of a calculated schedule: the target activity's finish (actual, else early) when the
        /// schedule holds it, else the project finish.</summary>
        internal static int targetFinishOf(Engine.BackwardPassTarget target, ActivityInputs[] activities, ForwardPassOutput forwardPass)
        {
            if (target is Engine.BackwardPassTarget.Activity t && (activities[t.Item].flags & 128) != 0)
                return activities[t.Item].actualFinish < int.MaxValue ? activities[t.Item].actualFinish : forwardPass.actEarlyFinishes.rawArrayUnsafe[t.Item];
            return forwardPass.projectFinish;
        }

        /// <summary>The state of one simulation: its inputs and outputs, the events so far and the figures it keeps.</summary>
        sealed class Run<TCal>
        {
            readonly Customization.CustomizedDiff diff;
            readonly ScheduleInputs<TCal> inputs;
            readonly ScheduleCalculationOutputs outputs;
            readonly Engine.BackwardPassTarget target;
            readonly int nearCriticalMax, d0;
            readonly ActivityInputs[] activities;
            readonly Calendars.ProcessedCalendar[] calendars;
            readonly Dictionary<int, int> startsAt = new Dictionary<int, int>(), finishesAt = new Dictionary<int, int>();
            readonly ForwardPassOutput impulseOutput;
            readonly Engine.ImpulseData impulseData;
            readonly int[] forecastStarts, forecastFinishes, status, consumingSince;
            readonly bool[] startJumped, finishJumped;
            internal readonly List<SimulationEvent> events = new List<SimulationEvent>();
            internal readonly List<Types.ActivityStartedEvent> syntheticStarts = new List<Types.ActivityStartedEvent>();
            internal readonly List<Types.ActivityFinishedEvent> syntheticFinishes = new List<Types.ActivityFinishedEvent>();
            internal readonly List<DurationConsumptionInterval> intervals = new List<DurationConsumptionInterval>();
            internal int maxProjectFinish = int.MinValue, maxActivityFloat;

            internal Run(Customization.CustomizedDiff diff, ScheduleInputs<TCal> inputs, ScheduleCalculationOutputs outputs, SimulationParameters simParams)
            {
                this.diff = diff;
                this.inputs = inputs;
                this.outputs = outputs;
                target = simParams.target;
                nearCriticalMax = simParams.nearCriticalMax;
                d0 = inputs.dataDate;
                activities = inputs.activities.rawArrayUnsafe;
                int n = activities.Length, m = inputs.lags.rawArrayUnsafe.Length;
                calendars = consumptionCalendars(diff, inputs);
                foreach (var e in diff.actualStarts) startsAt[e.activityId] = e.instant;
                foreach (var e in diff.actualFinishes) finishesAt[e.activityId] = e.instant;
                TypedIndexArray<T> array<T>(int length) => new TypedIndexArray<T>(new T[length]);
                impulseOutput = DelayCalculation.createForwardPassOutput(d0, n, m);
                impulseData = new Engine.ImpulseData(int.MaxValue, int.MaxValue, int.MaxValue, new Dictionary<int, int>(), array<bool>(n), array<bool>(n), array<bool>(n), array<bool>(n),
                    new HashSet<int>(), TypedIndexArray<bool>.Empty);
                forecastStarts = new int[n];
                forecastFinishes = new int[n];
                status = Enumerable.Repeat(-1, n).ToArray();
                consumingSince = new int[n];
                startJumped = new bool[n];
                finishJumped = new bool[n];
            }

            internal int add(int instant, SimulationEventDetail detail)
            {
                events.Add(new SimulationEvent(instant, detail));
                return events.Count - 1;
            }

            bool included(int id) => (activities[id].flags & 128) != 0;

            /// <summary>Calculates the schedule to the target and keeps the largest project finish and unfinished activity float.</summary>
            internal void calc()
            {
                computeRemainingLags(inputs);
                Engine.schedule(target, inputs, outputs.buffers, outputs.forwardPass, outputs.backwardPass);
                maxProjectFinish = Math.Max(maxProjectFinish, outputs.forwardPass.projectFinish);
                for (int id = 0; id < activities.Length; id++)
                    if (included(id) && activities[id].actualFinish == int.MaxValue && floatOf(id) < int.MaxValue) maxActivityFloat = Math.Max(maxActivityFloat, floatOf(id));
            }

            internal int targetFinish() => targetFinishOf(target, activities, outputs.forwardPass);

            /// <summary>An activity's total float: its finish float once started, else the less of its start and finish floats.</summary>
            int floatOf(int id)
            {
                int f = outputs.backwardPass.actFinishTotalFloats.rawArrayUnsafe[id];
                return activities[id].actualStart < int.MaxValue ? f : Math.Min(f, outputs.backwardPass.actStartTotalFloats.rawArrayUnsafe[id]);
            }

            /// <summary>
            /// A revision with its sort values (AnnotatedSyntheticEvent.sortValues, by RevisionKey tag), taken once its batch is
            /// applied and before it is calculated: an activity's Early Start, Late Finish and Total Float (floatOf) in the
            /// schedule before the batch; a forecast duration's Remaining (the newer revision's) and Actual (working time from
            /// its actual start to the data date). Left 0, their meaning not evident from the label: Network / Reference Point
            /// (Principle), Schedule Data Type, Phantom Activities, Diagram Options, Calendars, Manual, Not Started
            /// (AllDurations), Forecast Regression and Query (the lag keys).
            /// </summary>
            internal AnnotatedSyntheticEvent annotate(AnnotatedSyntheticEvent revision)
            {
                var values = new int[Shared.RevisionKey.Tags.Query + 1];
                int id = revision.target, kind = revision.kind.Tag;
                if (kind >= SyntheticEventKind.Tags.CalendarReassignedKind && kind <= SyntheticEventKind.Tags.ActivityNameChangedKind)
                {
                    values[Shared.RevisionKey.Tags.EarlyStart] = outputs.forwardPass.actEarlyStarts.rawArrayUnsafe[id];
                    values[Shared.RevisionKey.Tags.LateFinish] = (outputs.backwardPass.actLateFinishes.rawArrayUnsafe[id].data >> 1) & int.MaxValue;
                    values[Shared.RevisionKey.Tags.TotalFloat] = floatOf(id);
                }
                if (kind == SyntheticEventKind.Tags.ForecastDurationChangedKind)
                {
                    values[Shared.RevisionKey.Tags.RemainingDuration] = activities[id].remainingDuration;
                    values[Shared.RevisionKey.Tags.ActualDuration] = activities[id].actualStart < int.MaxValue ? calendars[id].GetWorkingMinutesBetween(activities[id].actualStart, inputs.dataDate) : 0;
                }
                return new AnnotatedSyntheticEvent(revision.kind, id, values);
            }

            Criticality criticality(int id)
            {
                int f = floatOf(id);
                return f <= 0 ? Criticality.Critical : f <= nearCriticalMax ? Criticality.NewNearCritical(f) : Criticality.NonCritical;
            }

            bool suspendedAt(int id, int t) =>
                (activities[id].flags & 64) != 0 && inputs.activitySuspendResumeDates.TryGetValue(id, out var dates) && dates.Item1 <= t && t < dates.Item2;

            /// <summary>
            /// The step's actuals (at D0 also those dated before it, as synthetic actuals), with the calculations before and
            /// after them, then its EarlyActual, StartJump, FinishJump and Interval events.
            /// </summary>
            internal void step(int t)
            {
                bool due(int instant) => instant == t || (t == d0 && instant < d0);
                var starts = diff.actualStarts.Where(e => due(e.instant) && included(e.activityId) && activities[e.activityId].actualStart == int.MaxValue).ToArray();
                var finishes = diff.actualFinishes.Where(e => due(e.instant) && included(e.activityId) && activities[e.activityId].actualFinish == int.MaxValue).ToArray();
                int targetBefore = targetFinish();
                var forecastStartsBefore = (int[])forecastStarts.Clone();
                var forecastFinishesBefore = (int[])forecastFinishes.Clone();
                if (starts.Length + finishes.Length > 0)
                {
                    calc();
                    targetBefore = targetFinish();
                    keepForecasts();
                    foreach (var e in starts)
                    {
                        activities[e.activityId].actualStart = e.instant;
                        if (e.instant < d0) { syntheticStarts.Add(e); add(t, SimulationEventDetail.NewSyntheticActualStart(e)); }
                    }
                    foreach (var e in finishes)
                    {
                        finish(activities[e.activityId], e.instant);
                        if (e.instant < d0) { syntheticFinishes.Add(e); add(t, SimulationEventDetail.NewSyntheticActualFinish(e)); }
                    }
                }
                calc();
                bool hasImpact = targetFinish() != targetBefore;
                foreach (var (id, isStart) in starts.Select(e => (e.activityId, true)).Concat(finishes.Select(e => (e.activityId, false))).OrderBy(e => e.Item1))
                {
                    int forecast = (isStart ? forecastStarts : forecastFinishes)[id];
                    var calendar = inputs.calendars.rawArrayUnsafe[activities[id].calendarId];
                    if (t < forecast && calendar.GetWorkingMinutesBetween(t, forecast) > 0)
                        add(t, SimulationEventDetail.NewEarlyActual(new EarlyActual(id, forecast, calendar.GetWorkingMinutesBetween(t, forecast), isStart,
                            isStart && calendar.ToRealTimeStart(calendar.ToWorkingTime(t)) < forecast, hasImpact)));
                }
                for (int id = 0; id < activities.Length; id++)
                {
                    var a = activities[id];
                    var type = (ActivityType)(a.numericPayloadX3 & 7);
                    if (!included(id) || a.actualFinish < int.MaxValue) continue;
                    if (type != ActivityType.FinishMilestone && a.actualStart == int.MaxValue && !startJumped[id] && forecastStartsBefore[id] <= t)
                    {
                        startJumped[id] = true;
                        add(t, SimulationEventDetail.NewStartJump(new StartJump(id, startsAt.TryGetValue(id, out int actualStart) && actualStart > t, floatOf(id) <= 0)));
                    }
                    if (type != ActivityType.StartMilestone && (a.actualStart < int.MaxValue || type == ActivityType.FinishMilestone) && !finishJumped[id] && forecastFinishesBefore[id] <= t)
                    {
                        finishJumped[id] = true;
                        add(t, SimulationEventDetail.NewFinishJump(new FinishJump(id, finishesAt.TryGetValue(id, out int actualFinish) && actualFinish > t, floatOf(id) <= 0)));
                    }
                }
                for (int id = 0; id < activities.Length; id++)
                {
                    var a = activities[id];
                    int now = !included(id) || a.actualStart == int.MaxValue || a.actualFinish < int.MaxValue ? -1
                        : suspendedAt(id, t) ? (int)IntervalStatus.Suspended : a.remainingDuration > 0 ? (int)IntervalStatus.InProgress : (int)IntervalStatus.Stalled;
                    if (now == status[id]) continue;
                    if (status[id] == (int)IntervalStatus.InProgress) intervals.Add(new DurationConsumptionInterval(id, consumingSince[id], t));
                    if (now == (int)IntervalStatus.InProgress) consumingSince[id] = t;
                    if (now >= 0) add(t, SimulationEventDetail.NewInterval(new ActivityInterval(id, (IntervalStatus)now, criticality(id))));
                    status[id] = now;
                }
                keepForecasts();
            }

            /// <summary>The early dates of the last calculation, as the forecasts that the next step compares with.</summary>
            internal void keepForecasts()
            {
                outputs.forwardPass.actEarlyStarts.rawArrayUnsafe.CopyTo(forecastStarts, 0);
                outputs.forwardPass.actEarlyFinishes.rawArrayUnsafe.CopyTo(forecastFinishes, 0);
            }

            /// <summary>The next instant after t, up to d1, at which something can change (see the top of the file).</summary>
            internal int nextInstant(int t, int d1)
            {
                int next = d1;
                void consider(int instant) { if (instant > t && instant < next) next = instant; }
                foreach (var e in diff.actualStarts) if (included(e.activityId)) consider(e.instant);
                foreach (var e in diff.actualFinishes) if (included(e.activityId)) consider(e.instant);
                for (int id = 0; id < activities.Length; id++)
                {
                    var a = activities[id];
                    if (!included(id) || a.actualFinish < int.MaxValue) continue;
                    if (a.actualStart == int.MaxValue) consider(forecastStarts[id]);
                    consider(forecastFinishes[id]);
                    if (status[id] == (int)IntervalStatus.InProgress) consider(calendars[id].ToRealTimeFinish(calendars[id].ToWorkingTime(t) + a.remainingDuration));
                    if ((a.flags & 64) != 0 && inputs.activitySuspendResumeDates.TryGetValue(id, out var dates)) { consider(dates.Item1); consider(dates.Item2); }
                }
                impulseData.actMinRemainingBeforeStall.Clear();
                for (int id = 0; id < activities.Length; id++)
                    if (activities[id].actualStart < int.MaxValue) impulseData.actMinRemainingBeforeStall[id] = status[id] == (int)IntervalStatus.InProgress ? activities[id].remainingDuration : 0;
                Engine.forwardPass(false, inputs, outputs.buffers, impulseOutput, Impulse.Forward, impulseData);
                foreach (int bound in new[] { impulseData.minUntilNextPotentialIsShiftingChange, impulseData.minUntilNextStartJump, impulseData.minUntilNextFinishJump })
                    if (bound > 0 && bound < int.MaxValue) consider(t + bound);
                return next;
            }

            /// <summary>Activities in progress consume the working time from t to next.</summary>
            internal void consume(int t, int next)
            {
                for (int id = 0; id < activities.Length; id++)
                    if (status[id] == (int)IntervalStatus.InProgress)
                        activities[id].remainingDuration = Math.Max(0, activities[id].remainingDuration - calendars[id].GetWorkingMinutesBetween(t, next));
            }

            /// <summary>Ends the consumption intervals still open at the end of the go phase.</summary>
            internal void closeIntervals(int d1)
            {
                for (int id = 0; id < activities.Length; id++)
                    if (status[id] == (int)IntervalStatus.InProgress) intervals.Add(new DurationConsumptionInterval(id, consumingSince[id], d1));
            }
        }
    }
}
