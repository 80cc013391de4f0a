namespace Drarotro.Scheduling;

using System;
using System.Collections.Generic;
using UtilFs.Collections;
using static Drarotro.Scheduling.Calendars;

public static partial class Engine
{
    /// <summary>
    /// Lays lag working minutes of the calendar onto the real minute date. A positive lag lands on a
    /// finish (the end of its last working minute, before any nonworking gap), a negative one on a
    /// start (the beginning of a working minute, after a gap); no lag leaves the date as it is.
    /// Example on 08:00-16:00: Friday 16:00 plus 480 is Monday 16:00, minus 240 Friday 12:00.
    /// </summary>
    internal static int applyLag(int date, int lag, ProcessedCalendar calendar) =>
        lag > 0 ? applyLagWithFinishEndpoint(date, lag, calendar)
        : lag < 0 ? applyLagWithStartEndpoint(date, lag, calendar)
        : date;

    /// <summary>
    /// The lagged date as the start of its working minute, whatever the sign of the lag. Before the
    /// base date (minute 0) every minute counts as working, so the result can fall below 0.
    /// </summary>
    internal static int applyLagWithStartEndpoint(int date, int lag, ProcessedCalendar calendar)
    {
        int working = (date < 0 ? date : calendar.ToWorkingTime(date)) + lag;
        return working < 0 ? working : calendar.ToRealTimeStart(working);
    }

    /// <summary>The lagged date as the finish of the working minute before it; below 0 as above.</summary>
    internal static int applyLagWithFinishEndpoint(int date, int lag, ProcessedCalendar calendar)
    {
        int working = (date < 0 ? date : calendar.ToWorkingTime(date)) + lag;
        return working < 0 ? working : calendar.ToRealTimeFinish(working);
    }

    /// <summary>
    /// The FF and SF twin of computeRemainingLagCore's FS and SS rule: FF runs from the
    /// predecessor's finish, SF from its start. No lag is left once both ends have that actual
    /// date; otherwise the working time between the predecessor's actual date and the data date is
    /// taken off, never below 0.
    /// </summary>
    internal static int computeRemainingLagOther<TCalendarVersion>(ScheduleInputs<TCalendarVersion> schedule, ActivityInputs activity, int lag, ActivityInputs pred, ProcessedCalendar predCalendar, RelationshipType type)
    {
        int predActual = type == RelationshipType.FF ? pred.actualFinish : pred.actualStart;
        if (activity.actualFinish < int.MaxValue && predActual < int.MaxValue)
        {
            return 0;
        }

        if (predActual < int.MaxValue && predActual <= schedule.dataDate)
        {
            return Math.Max(lag - predCalendar.GetWorkingMinutesBetween(predActual, schedule.dataDate), 0);
        }

        return lag;
    }

    /// <summary>
    /// Adds to the critical set every unfinished activity that drives a critical one: the walk goes
    /// back from the activities on the stack over active predecessor links whose total float is 0
    /// or less. A plain calculation adds nothing over time, so criticalSetAdditions stays empty.
    /// </summary>
    internal static void computeCriticalSetNormal<TCalendarVersion>(ScheduleInputs<TCalendarVersion> schedule, CriticalSetOutput output, Stack<int> activityStack, List<int> candidateActIds, TypedIndexArray<int> actStartTotalFloats, TypedIndexArray<int> actFinishTotalFloats, TypedIndexArray<int> relTotalFloats, HashSet<int> criticalSet, HashSet<int> criticalSetAdditions, TypedIndexArray<ActivityInputs> activities)
    {
        while (activityStack.Count > 0)
        {
            foreach (RelationshipInputs relationship in Helpers.getActivityPredecessorRelationships<TCalendarVersion>(schedule, activities.rawArrayUnsafe[activityStack.Pop()]))
            {
                int predId = relationship.linkedActivityId;
                if ((relationship.numericPayloadX1 & unchecked((int)0xC0000000)) == unchecked((int)0x80000000)
                    && relTotalFloats.rawArrayUnsafe[relationship.numericPayloadX1 & 0x1FFFFFF] <= 0
                    && activities.rawArrayUnsafe[predId].actualFinish == int.MaxValue
                    && criticalSet.Add(predId))
                {
                    activityStack.Push(predId);
                }
            }
        }
    }

    /// <summary>
    /// The critical set as computeCriticalSetNormal finds it, and the activities that will join it
    /// while the data date moves on: each candidate (an included, unfinished activity held only by
    /// the data date, no impulse from a predecessor) that will be shifting, and every successor it
    /// drives in turn (a link drives its successor when the link's total float is the successor's
    /// own float). They go into criticalSetAdditions.
    /// </summary>
    internal static void computeCriticalSetAdditionTimes<TCalendarVersion>(CriticalSetCalculationMode mode, ScheduleInputs<TCalendarVersion> schedule, CriticalSetOutput output, Stack<int> activityStack, List<int> candidateActIds, TypedIndexArray<int> actStartTotalFloats, TypedIndexArray<int> actFinishTotalFloats, TypedIndexArray<int> relTotalFloats, HashSet<int> criticalSet, HashSet<int> criticalSetAdditions, TypedIndexArray<ActivityInputs> activities)
    {
        computeCriticalSetNormal<TCalendarVersion>(schedule, output, activityStack, candidateActIds, actStartTotalFloats, actFinishTotalFloats, relTotalFloats, criticalSet, criticalSetAdditions, activities);
        TypedIndexArray<bool> willBeShifting = ((CriticalSetCalculationMode.AnalyzeSetAdditionTime)mode).activityWillBeShifting;
        foreach (int actId in candidateActIds)
        {
            if (willBeShifting.rawArrayUnsafe[actId] && !criticalSet.Contains(actId) && criticalSetAdditions.Add(actId))
            {
                activityStack.Push(actId);
            }
        }

        while (activityStack.Count > 0)
        {
            foreach (RelationshipInputs relationship in Helpers.getActivitySuccessorRelationships<TCalendarVersion>(schedule, activities.rawArrayUnsafe[activityStack.Pop()]))
            {
                int succId = relationship.linkedActivityId;
                int relFloat = relTotalFloats.rawArrayUnsafe[relationship.numericPayloadX1 & 0x1FFFFFF];
                if ((relationship.numericPayloadX1 & unchecked((int)0xC0000000)) == unchecked((int)0x80000000)
                    && relFloat < int.MaxValue
                    && relFloat == Math.Min(actStartTotalFloats.rawArrayUnsafe[succId], actFinishTotalFloats.rawArrayUnsafe[succId])
                    && !criticalSet.Contains(succId)
                    && criticalSetAdditions.Add(succId))
                {
                    activityStack.Push(succId);
                }
            }
        }
    }

    /// <summary>
    /// The calculation Da runs for a schedule: a forward pass without impulse (ALAP activities are
    /// shifted by the backward pass, so the forward pass does not finalize them), then the backward
    /// pass to the target, which fills floats and driving flags. No critical set is computed: the
    /// outputs Da keeps (buffers, forward and backward pass) have no place for one.
    /// </summary>
    public static void schedule<TCalendarVersion>(BackwardPassTarget target, ScheduleInputs<TCalendarVersion> inputs, ScheduleCalculationBuffers buffers, ForwardPassOutput forwardPass, BackwardPassOutput backwardPass)
    {
        Engine.forwardPass<TCalendarVersion>(false, inputs, buffers, forwardPass, Impulse.None, ImpulseDataModule.empty);
        Engine.backwardPass<TCalendarVersion>(target, inputs, buffers, Impulse.None, ImpulseDataModule.empty, forwardPass, backwardPass);
    }
}
