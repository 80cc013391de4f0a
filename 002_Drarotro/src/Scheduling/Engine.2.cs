namespace Drarotro.Scheduling;

using System;
using System.Collections.Generic;
using UtilFs.Collections;
using static Drarotro.Scheduling.Calendars;

public static partial class Engine
{
    internal static int applyLag(int date, int lag, ProcessedCalendar calendar) =>
        throw new NotImplementedException("issue 5: calculate a schedule");

    internal static int applyLagWithStartEndpoint(int date, int lag, ProcessedCalendar calendar) =>
        throw new NotImplementedException("issue 5: calculate a schedule");

    internal static int applyLagWithFinishEndpoint(int date, int lag, ProcessedCalendar calendar) =>
        throw new NotImplementedException("issue 5: calculate a schedule");

    internal static int computeRemainingLagOther<a>(ScheduleInputs<a> schedule, ActivityInputs activity, int lag, ActivityInputs pred, ProcessedCalendar predCalendar, RelationshipType type) =>
        throw new NotImplementedException("issue 5: calculate a schedule");

    internal static void computeCriticalSetNormal<a>(ScheduleInputs<a> schedule, CriticalSetOutput output, Stack<int> activityStack, List<int> activityList, TypedIndexArray<int> actStartTotalFloats, TypedIndexArray<int> actFinishTotalFloats, TypedIndexArray<int> relTotalFloats, HashSet<int> criticalSet, HashSet<int> criticalSetAdditions, TypedIndexArray<ActivityInputs> activities) =>
        throw new NotImplementedException("issue 5: calculate a schedule");

    internal static void computeCriticalSetAdditionTimes<a>(CriticalSetCalculationMode mode, ScheduleInputs<a> schedule, CriticalSetOutput output, Stack<int> activityStack, List<int> activityList, TypedIndexArray<int> actStartTotalFloats, TypedIndexArray<int> actFinishTotalFloats, TypedIndexArray<int> relTotalFloats, HashSet<int> criticalSet, HashSet<int> criticalSetAdditions, TypedIndexArray<ActivityInputs> activities) =>
        throw new NotImplementedException("issue 5: calculate a schedule");

    public static void schedule<a>(BackwardPassTarget target, ScheduleInputs<a> inputs, ScheduleCalculationBuffers buffers, ForwardPassOutput forwardPass, BackwardPassOutput backwardPass) =>
        throw new NotImplementedException("issue 5: calculate a schedule");
}
