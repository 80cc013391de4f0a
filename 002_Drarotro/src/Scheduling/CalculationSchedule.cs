using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using UtilFs.Collections;
using static Drarotro.Scheduling.Calendars;

namespace Drarotro.Scheduling
{
    public static partial class CalculationScheduleModule
    {
        /// <summary>
        /// A schedule ready for calculation: its engine inputs (activity inputs ids run in topological
        /// order; minutes count from BaseDate), the maps between schedule and inputs ids, and the
        /// buffers and outputs that every calculation reuses.
        /// </summary>
        public sealed class CalculationSchedule
        {
            public CalculationSchedule(Schedule schedule, DateTime baseDate, ScheduleInputs<Calendar> inputs, int[] actScheduleIdToInputsId, int[] actInputsIdToScheduleId)
            {
                int n = inputs.activities.rawArrayUnsafe.Length;
                int m = inputs.lags.rawArrayUnsafe.Length;
                TypedIndexArray<int> ints(int length) => new TypedIndexArray<int>(new int[length]);
                TypedIndexArray<bool> bools(int length) => new TypedIndexArray<bool>(new bool[length]);
                TypedIndexArray<InstantWithStability> instants() => new TypedIndexArray<InstantWithStability>(new InstantWithStability[n]);
                Schedule = schedule;
                BaseDate = baseDate;
                Inputs = inputs;
                ActScheduleIdToInputsId = actScheduleIdToInputsId;
                ActInputsIdToScheduleId = actInputsIdToScheduleId;
                Buffers = new ScheduleCalculationBuffers(ints(n), new List<int>(), new Stack<int>());
                ForwardPass = new ForwardPassOutput(inputs.dataDate, ints(n), ints(n), ints(n), ints(m), bools(m), bools(m), bools(n), bools(n),
                    new TypedIndexArray<ActivityStatus>(new ActivityStatus[n]), new Dictionary<int, int>(), 0, 0);
                BackwardPass = new BackwardPassOutput(inputs.dataDate, instants(), instants(), instants(), ints(n), ints(n), ints(n), ints(m), ints(m), bools(n), bools(n), bools(n));
            }

            public Schedule Schedule { get; }

            public DateTime BaseDate { get; }

            public ScheduleInputs<Calendar> Inputs { get; }

            public int[] ActScheduleIdToInputsId { get; }

            public int[] ActInputsIdToScheduleId { get; }

            public ScheduleCalculationBuffers Buffers { get; }

            public ForwardPassOutput ForwardPass { get; }

            public BackwardPassOutput BackwardPass { get; }

            /// <summary>
            /// Calculates as the scheduling tool that wrote the file does (P6 forward pass, backward pass
            /// to the project finish, which also moves ALAP activities) and gives each activity's dates
            /// by schedule activity id: its actual dates where it has them, else its early dates.
            /// </summary>
            public CalculatedScheduleDates Calculate()
            {
                Engine.schedule<Calendar>(Engine.BackwardPassTarget.ProjectFinish, Inputs, Buffers, ForwardPass, BackwardPass);
                int n = ActScheduleIdToInputsId.Length;
                var starts = new DateTime[n];
                var finishes = new DateTime[n];
                for (int id = 0; id < n; id++)
                {
                    ActivityInputs act = Inputs.activities.rawArrayUnsafe[ActScheduleIdToInputsId[id]];
                    starts[id] = minToDateTime(BaseDate, act.actualStart < int.MaxValue ? act.actualStart : ForwardPass.actEarlyStarts.rawArrayUnsafe[act.id]);
                    finishes[id] = minToDateTime(BaseDate, act.actualFinish < int.MaxValue ? act.actualFinish : ForwardPass.actEarlyFinishes.rawArrayUnsafe[act.id]);
                }

                return new CalculatedScheduleDates(new TypedIndexArray<DateTime>(starts), new TypedIndexArray<DateTime>(finishes));
            }
        }

        public static bool isSummary(Schedule schedule, int actId)
        {
            ActivityType type = schedule.Activities.rawArrayUnsafe[actId].ActivityType;
            return type == ActivityType.LevelOfEffort || type == ActivityType.WBSSummary;
        }

        /// <summary>
        /// Schedule activity ids with every predecessor before its successors (a depth-first walk over
        /// predecessors). Throws CycleDetectedExn with the activities of a cycle, in link order.
        /// </summary>
        public static int[] topologicalOrder(Schedule schedule)
        {
            int n = schedule.Activities.rawArrayUnsafe.Length;
            var states = new EngineHelpers.VisitState[n];
            var order = new List<int>(n);
            var path = new List<(int act, int next)>();
            for (int root = 0; root < n; root++)
            {
                if (!states[root].IsNotVisited)
                {
                    continue;
                }

                states[root] = EngineHelpers.VisitState.Visiting;
                path.Add((root, 0));
                while (path.Count > 0)
                {
                    (int act, int next) = path[path.Count - 1];
                    Relationship[] preds = schedule.Predecessors.rawArrayUnsafe[act];
                    if (next == preds.Length)
                    {
                        states[act] = EngineHelpers.VisitState.Visited;
                        order.Add(act);
                        path.RemoveAt(path.Count - 1);
                        continue;
                    }

                    path[path.Count - 1] = (act, next + 1);
                    int pred = preds[next].PredecessorId;
                    if (states[pred].IsVisiting)
                    {
                        // The path from pred to act runs backwards along the links.
                        int from = path.FindIndex(p => p.act == pred);
                        throw new EngineHelpers.CycleDetectedExn(path.Skip(from).Select(p => schedule.Activities.rawArrayUnsafe[p.act]).Reverse().ToArray());
                    }

                    if (states[pred].IsNotVisited)
                    {
                        states[pred] = EngineHelpers.VisitState.Visiting;
                        path.Add((pred, 0));
                    }
                }
            }

            return order.ToArray();
        }

        /// <summary>
        /// Minute 0 of a calculation: the midnight a week before the earliest date the engine reads
        /// (data date, actual, constraint, suspend and resume dates), and a day further back per hour
        /// of the longest negative lag, so that no minute the engine meets is negative.
        /// </summary>
        internal static DateTime baseDateOf(Schedule schedule)
        {
            DateTime dataDate = schedule.ProjectInfo.DataDate;
            DateTime earliest = dataDate;
            foreach (Activity act in schedule.Activities)
            {
                earliest = new[] { earliest, UtilFs.ValueOption.getOrElse(earliest, act.ActualStart), UtilFs.ValueOption.getOrElse(earliest, act.ActualFinish),
                    minToDateTime(dataDate, Math.Min(0, Helpers.mapActivityConstraint(dataDate, act.ActivityConstraint) >> 3)),
                    act.SuspendResume.Tag == 0 ? earliest : act.SuspendResume.Item.Item1,
                    act.SuspendResume.Tag == 0 ? earliest : UtilFs.ValueOption.getOrElse(earliest, act.SuspendResume.Item.Item2) }.Min();
            }

            int maxNegativeLag = 0;
            foreach (Relationship[] links in schedule.Predecessors)
            {
                foreach (Relationship link in links)
                {
                    maxNegativeLag = Math.Max(maxNegativeLag, -link.Lag);
                }
            }

            return earliest.Date.AddDays(-7 - (maxNegativeLag + 59) / 60);
        }

        /// <summary>
        /// Builds the engine inputs of a schedule read with full calendar data. Activities are added in
        /// topological order; links from or to LOE and WBS-summary activities are left out of the runs as
        /// addActivityInputs counts them; each link's id indexes lags and remaining lags.
        /// </summary>
        public static FSharpResult<CalculationSchedule, CreationError> Create(Schedule schedule)
        {
            if (!XerParser.wasReadWithFullCalendarData(schedule))
            {
                return FSharpResult<CalculationSchedule, CreationError>.NewError(CreationError.ScheduleParsedWithoutFullCalendarDataMode);
            }

            int[] order;
            try
            {
                order = topologicalOrder(schedule);
            }
            catch (EngineHelpers.CycleDetectedExn e)
            {
                return FSharpResult<CalculationSchedule, CreationError>.NewError(CreationError.NewCycleDetected(e.Data0));
            }

            int n = order.Length;
            DateTime baseDate = baseDateOf(schedule);
            int dataDate = dateTimeToMin(baseDate, schedule.ProjectInfo.DataDate);
            var actScheduleIdToInputsId = new int[n];
            var actInputsIdToScheduleId = new int[n];
            var activities = new TypedIndexArray<ActivityInputs>(new ActivityInputs[n]);
            var activityConstraints = new TypedIndexArray<ActivityConstraint>(new ActivityConstraint[n]);
            var suspendResume = new Dictionary<int, ValueTuple<int, int>>();
            var alapIds = new List<int>();
            FSharpRef<int> nextActInputsId = new FSharpRef<int>(0), nextPredRelOffset = new FSharpRef<int>(0), nextSuccRelOffset = new FSharpRef<int>(0);
            foreach (int id in order)
            {
                addActivityInputs(schedule, baseDate, actScheduleIdToInputsId, actInputsIdToScheduleId, activities, activityConstraints, suspendResume, alapIds,
                    nextActInputsId, nextPredRelOffset, nextSuccRelOffset, schedule.Activities.rawArrayUnsafe[id]);
            }

            // Link ids in the order of the predecessor lists; the same Relationship stands in both lists.
            var relIds = new Dictionary<Relationship, int>(ReferenceEqualityComparer.Instance);
            var lags = new List<int>();
            foreach (Relationship[] links in schedule.Predecessors)
            {
                foreach (Relationship link in links)
                {
                    relIds.Add(link, lags.Count);
                    lags.Add(link.Lag);
                }
            }

            var predRels = new RelationshipInputs[nextPredRelOffset.contents];
            var succRels = new RelationshipInputs[nextSuccRelOffset.contents];
            // Active (bits 31-30 = 10), the link id, its type, and whether it has a lag.
            int payload(Relationship link) => unchecked((int)0x80000000) | relIds[link] | ((int)link.Type << 25) | (link.Lag != 0 ? 0x20000000 : 0);
            // Writes a run from position first; bit 27 marks its last link.
            void writeRun(RelationshipInputs[] run, int first, IEnumerable<(Relationship link, int other)> links)
            {
                int position = first;
                foreach ((Relationship link, int other) in links)
                {
                    run[position++] = new RelationshipInputs(payload(link), actScheduleIdToInputsId[other]);
                }

                if (position > first)
                {
                    run[position - 1].numericPayloadX1 |= 0x8000000;
                }
            }

            foreach (ActivityInputs act in activities.rawArrayUnsafe)
            {
                int id = actInputsIdToScheduleId[act.id];
                writeRun(predRels, act.numericPayloadX3 >> 3, schedule.Predecessors.rawArrayUnsafe[id].Where(l => !isSummary(schedule, l.PredecessorId)).Select(l => (l, l.PredecessorId)));
                writeRun(succRels, act.firstSuccessorRelationship, schedule.Successors.rawArrayUnsafe[id].Where(l => !isSummary(schedule, l.SuccessorId)).Select(l => (l, l.SuccessorId)));
            }

            var cache = new ProcessedCalendarCache(baseDate);
            int domain = dataDate + 60 * 1440;
            var calendars = schedule.Calendars.rawArrayUnsafe.Select(c => cache.GetProcessedCalendar(c, domain)).ToArray();
            int numWbsNodes = schedule.WbsNodes.rawArrayUnsafe.Length;
            var inputs = new ScheduleInputs<Calendar>(dataDate, activities, new TypedIndexArray<int>(actInputsIdToScheduleId),
                new TypedIndexArray<int>(actInputsIdToScheduleId.Select(id => schedule.Activities.rawArrayUnsafe[id].WbsId).ToArray()), activityConstraints, suspendResume,
                new TypedIndexArray<ProcessedCalendar>(calendars), schedule.Calendars, new TypedIndexArray<RelationshipInputs>(predRels), succRels,
                new TypedIndexArray<int>(lags.ToArray()), new TypedIndexArray<int>(new int[lags.Count]),
                new TypedIndexArray<bool>(Enumerable.Repeat(true, numWbsNodes).ToArray()), new TypedIndexArray<int>(Enumerable.Range(0, numWbsNodes).ToArray()),
                0, Enumerable.Range(0, n).ToArray(), alapIds, 0, ForwardPassMode.P6);
            foreach (ActivityInputs act in activities.rawArrayUnsafe)
            {
                foreach (RelationshipInputs link in Helpers.getActivityPredecessorRelationships<Calendar>(inputs, act))
                {
                    inputs.remLags.rawArrayUnsafe[link.numericPayloadX1 & 0x1FFFFFF] = Engine.computeRemainingLag<Calendar>(inputs, act, link);
                }
            }

            return FSharpResult<CalculationSchedule, CreationError>.NewOk(new CalculationSchedule(schedule, baseDate, inputs, actScheduleIdToInputsId, actInputsIdToScheduleId));
        }
    }
}
