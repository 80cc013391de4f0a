/*
 * Schedules activities and relationships held in flat arrays. forwardPass walks activities in
 * topological order from activeActivityOffset and derives each active activity's logical dates
 * from predecessors placed earlier in the same loop. It then applies the data date, actual dates
 * and constraints, and writes early dates, statuses and per-relationship logical dates into
 * ForwardPassOutput. backwardPass walks the same order in reverse and reads those forward results
 * plus successors' late dates to produce late dates, floats and driving flags in
 * BackwardPassOutput. SDA and P6 modes select parallel variants of the logical-date and backward
 * steps, and int.MaxValue marks a missing actual or late date while int.MinValue marks a missing
 * logical or early date.
 */
namespace Drarotro.Scheduling;

using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using static Drarotro.Scheduling.Calendars;
using UtilFs.Collections;

public static partial class Engine
{
    /// <summary>
    /// Returns the earlier instant under F#'s generic comparison of the struct; on a tie y is
    /// returned.
    /// </summary>
    private static InstantWithStability minInstant(InstantWithStability x, InstantWithStability y) =>
        LanguagePrimitives.HashCompare.GenericLessThanIntrinsic(x, y) ? x : y;

    /// <summary>
    /// Mirror of minInstant: returns the later instant, and x on a tie.
    /// </summary>
    private static InstantWithStability maxInstant(InstantWithStability x, InstantWithStability y) =>
        LanguagePrimitives.HashCompare.GenericLessThanIntrinsic(x, y) ? y : x;

    /// <summary>
    /// Handles FS and SS itself and hands every other type to computeRemainingLagOther. The low 25
    /// bits of numericPayloadX1 index the lag array and bits 25–26 give the relationship type. The
    /// result is the lag minus the working minutes, counted on the predecessor's calendar, between
    /// the predecessor's actual date and the data date, floored at zero.
    /// </summary>
    internal static int computeRemainingLagCore<TCalendarVersion>(ScheduleInputs<TCalendarVersion> schedule, ActivityInputs activity, RelationshipInputs predRelationship)
    {
        int predId = predRelationship.linkedActivityId;
        int lag = schedule.lags.rawArrayUnsafe[predRelationship.numericPayloadX1 & 0x1FFFFFF];
        ActivityInputs pred = schedule.activities.rawArrayUnsafe[predId];
        ProcessedCalendar predCalendar = schedule.calendars.rawArrayUnsafe[pred.calendarId];
        RelationshipType type = (RelationshipType)((predRelationship.numericPayloadX1 >> 25) & 3);
        if (type == RelationshipType.FS)
        {
            // When both this activity and the predecessor have actually finished, no lag is left
            // to honour, so the result is zero whatever the lag's size.
            if (activity.actualFinish < int.MaxValue && pred.actualFinish < int.MaxValue)
            {
                return 0;
            }

            // Only an actual finish on or before the data date consumes lag. Example: a lag of 480
            // with 300 working minutes elapsed up to the data date leaves 180; with 600 elapsed
            // the difference is -120, and Math.Max clamps it to 0.
            if (pred.actualFinish < int.MaxValue && pred.actualFinish <= schedule.dataDate)
            {
                return Math.Max(lag - predCalendar.GetWorkingMinutesBetween(pred.actualFinish, schedule.dataDate), 0);
            }

            // With no usable actual date the full lag still remains.
            return lag;
        }

        if (type == RelationshipType.SS)
        {
            // SS mirrors FS but measures from the predecessor's actual start; the early zero still
            // needs this activity's actual finish, not its start.
            if (activity.actualFinish < int.MaxValue && pred.actualStart < int.MaxValue)
            {
                return 0;
            }

            if (pred.actualStart < int.MaxValue && pred.actualStart <= schedule.dataDate)
            {
                return Math.Max(lag - predCalendar.GetWorkingMinutesBetween(pred.actualStart, schedule.dataDate), 0);
            }

            return lag;
        }

        // The lag, predecessor and calendar already read here are passed along so they need not be
        // looked up again.
        return computeRemainingLagOther<TCalendarVersion>(schedule, activity, lag, pred, predCalendar, type);
    }

    /**
         Computes the remaining lag of an active predecessor relationship that
         has a lag, taking into account the working time elapsed between the
         predecessor's actual date and the data date.
    */
    public static int computeRemainingLag<TCalendarVersion>(ScheduleInputs<TCalendarVersion> schedule, ActivityInputs activity, RelationshipInputs predRelationship)
    {
        // Only relationships whose top two payload bits are binary 10 and whose bit 29 is set (the
        // bit read as hasLag elsewhere in this file) have a remaining lag; every other
        // relationship yields 0 without touching the lag array.
        if ((predRelationship.numericPayloadX1 & unchecked((int)0xC0000000)) == unchecked((int)0x80000000)
            && (predRelationship.numericPayloadX1 & 0x20000000) != 0)
        {
            return computeRemainingLagCore<TCalendarVersion>(schedule, activity, predRelationship);
        }

        return 0;
    }

    /**
         This function does just what it says. It assumes all predecessors have
         already been processed and technically that the specified activity has
         at least one predecessor (else nothing will be done).
    */
    internal static (int, int) computeLogicalDatesP6<TCalendarVersion>(ScheduleInputs<TCalendarVersion> schedule, ActivityInputs activity, ForwardPassOutput output)
    {
        // Both dates start at int.MinValue, so the Math.Max accumulation leaves int.MinValue on a
        // side no relationship feeds; forwardPass tests logicalFinish against int.MinValue to
        // detect that.
        int logicalStart = int.MinValue;
        int logicalFinish = int.MinValue;
        bool startHasImpulse = false;
        bool finishHasImpulse = false;
        int dataDate = output.inputDataDate;
        // This variant writes each visited relationship's remaining lag into schedule.remLags, and
        // the backward passes later read it to pull late limits back by the lag.
        TypedIndexArray<int> relRemainingLags = schedule.remLags;
        TypedIndexArray<int> relLogicalDates = output.relLogicalDates;
        TypedIndexArray<bool> relHasImpulse = output.relHasImpulse;
        TypedIndexArray<bool> relDrivenByActual = output.relDrivenByActual;
        TypedIndexArray<bool> actHasImpulse = output.actHasImpulse;
        TypedIndexArray<bool> actStartHasImpulse = output.actStartHasImpulse;
        // The bits above the low three of numericPayloadX3 hold the index of this activity's first
        // predecessor relationship. A negative index skips the loop. The relationships of one
        // activity are contiguous, and the one with bit 27 set ends the loop.
        int relPosition = activity.numericPayloadX3 >> 3;
        bool hasMore = relPosition >= 0;
        while (hasMore)
        {
            RelationshipInputs relationship = schedule.predecessorRelationships.rawArrayUnsafe[relPosition];
            int relId = relationship.numericPayloadX1 & 0x1FFFFFF;
            // Relationships whose top two bits are not binary 10 contribute nothing. Their logical
            // date is set to int.MinValue and their remaining lag to 0, so readers of these arrays
            // see no contribution from them.
            if ((relationship.numericPayloadX1 & unchecked((int)0xC0000000)) != unchecked((int)0x80000000))
            {
                relLogicalDates.rawArrayUnsafe[relId] = int.MinValue;
                relRemainingLags.rawArrayUnsafe[relId] = 0;
            }
            else
            {
                int predId = relationship.linkedActivityId;
                RelationshipType type = (RelationshipType)((relationship.numericPayloadX1 >> 25) & 3);
                ActivityInputs pred = schedule.activities.rawArrayUnsafe[predId];
                // FS and FF relationships are measured from the predecessor's early finish, every
                // other type from its early start.
                bool fromPredFinish = type == RelationshipType.FS || type == RelationshipType.FF;
                int predLogicalDate = fromPredFinish
                    ? output.actEarlyFinishes.rawArrayUnsafe[predId]
                    : output.actEarlyStarts.rawArrayUnsafe[predId];
                int newLogicalDate;
                bool hasImpulse;
                bool drivenByActual;
                int usedLag;
                // The remaining lag is computed inline with the same three cases as
                // computeRemainingLagCore. The actual date consulted follows fromPredFinish, so FF
                // uses the actual finish and the start-based types use the actual start.
                if ((relationship.numericPayloadX1 & 0x20000000) != 0)
                {
                    ProcessedCalendar predCalendar = schedule.calendars.rawArrayUnsafe[pred.calendarId];
                    int lag = schedule.lags.rawArrayUnsafe[relId];
                    int predActual = fromPredFinish ? pred.actualFinish : pred.actualStart;
                    if (activity.actualFinish < int.MaxValue && predActual < int.MaxValue)
                    {
                        usedLag = 0;
                    }
                    else if (predActual < int.MaxValue && predActual <= dataDate)
                    {
                        usedLag = Math.Max(lag - predCalendar.GetWorkingMinutesBetween(predActual, dataDate), 0);
                    }
                    else
                    {
                        usedLag = lag;
                    }

                    // A zero remaining lag passes the predecessor date through unchanged.
                    // Otherwise the lag is laid from the later of that date and the data date,
                    // because the remaining lag already excludes working time before the data
                    // date. Example: an early finish before the data date with 120 minutes of lag
                    // left gives the data date plus 120 working minutes on the predecessor's
                    // calendar.
                    newLogicalDate = usedLag == 0
                        ? predLogicalDate
                        : applyLag(Math.Max(predLogicalDate, dataDate), usedLag, predCalendar);
                    // hasImpulse is true when the lagged date lands after the data date or the
                    // predecessor itself carries impulse, so impulse propagates along chains.
                    // drivenByActual needs a predecessor with an actual finish, plus either a
                    // predecessor date after the data date or a tie at the data date with a
                    // predecessor that carries impulse.
                    hasImpulse = newLogicalDate > dataDate || actHasImpulse.rawArrayUnsafe[predId];
                    drivenByActual = pred.actualFinish < int.MaxValue
                        && (predLogicalDate > dataDate || (newLogicalDate == dataDate && actHasImpulse.rawArrayUnsafe[predId]));
                }
                else
                {
                    // Without a lag the predecessor date passes through. Impulse comes from an
                    // unfinished predecessor or one already carrying impulse, and any finished
                    // predecessor counts as driven by its actual.
                    newLogicalDate = predLogicalDate;
                    hasImpulse = pred.actualFinish == int.MaxValue || actHasImpulse.rawArrayUnsafe[predId];
                    drivenByActual = pred.actualFinish < int.MaxValue;
                    usedLag = 0;
                }

                relLogicalDates.rawArrayUnsafe[relId] = newLogicalDate;
                relHasImpulse.rawArrayUnsafe[relId] = hasImpulse;
                relDrivenByActual.rawArrayUnsafe[relId] = drivenByActual;
                relRemainingLags.rawArrayUnsafe[relId] = usedLag;
                // FS and SS constrain this activity's start and the other types its finish. Each
                // side keeps its latest date and ORs the impulse flags.
                if (type == RelationshipType.FS || type == RelationshipType.SS)
                {
                    logicalStart = Math.Max(logicalStart, newLogicalDate);
                    startHasImpulse = startHasImpulse || hasImpulse;
                }
                else
                {
                    logicalFinish = Math.Max(logicalFinish, newLogicalDate);
                    finishHasImpulse = finishHasImpulse || hasImpulse;
                }
            }

            relPosition++;
            hasMore = (relationship.numericPayloadX1 & 0x8000000) == 0;
        }

        // The activity-level impulse flags are stored before returning because successors
        // processed later in the same pass read actHasImpulse and actStartHasImpulse for this
        // activity.
        actHasImpulse.rawArrayUnsafe[activity.id] = startHasImpulse || finishHasImpulse;
        actStartHasImpulse.rawArrayUnsafe[activity.id] = startHasImpulse;
        (int, int) logicalDates;
        // Milestones have a single date. A start milestone folds finish logic into its start, and
        // a finish milestone folds start logic into its finish, leaving the other side
        // int.MinValue. Example: start logic 100 and finish logic 140 on a start milestone give
        // (140, MinValue).
        ActivityType activityType = (ActivityType)(activity.numericPayloadX3 & 7);
        if (activityType == ActivityType.StartMilestone)
        {
            logicalDates = (Math.Max(logicalStart, logicalFinish), int.MinValue);
        }
        else if (activityType == ActivityType.FinishMilestone)
        {
            logicalDates = (int.MinValue, Math.Max(logicalStart, logicalFinish));
        }
        else
        {
            logicalDates = (logicalStart, logicalFinish);
        }

        // Only the logical start is kept per activity; computeLogicalDates reads it back when a
        // start-based relationship leaves an in-progress activity.
        output.actLogicalStarts.rawArrayUnsafe[activity.id] = logicalDates.Item1;
        return logicalDates;
    }

    /**
         This function does just what it says. It assumes all predecessors have
         already been processed and technically that the specified activity has
         at least one predecessor (else nothing will be done).
    */
    internal static (int, int) computeLogicalDates<TCalendarVersion>(Impulse impulse, TypedIndexArray<bool> lagImpulseActs, ScheduleInputs<TCalendarVersion> schedule, ActivityInputs activity, ForwardPassOutput output)
    {
        // Unlike computeLogicalDatesP6, this variant reads schedule.remLags and never writes it,
        // so the remaining lags must already be filled when the forward pass calls it. Inactive
        // relationships here keep whatever remaining lag they hold.
        int logicalStart = int.MinValue;
        int logicalFinish = int.MinValue;
        bool startHasImpulse = false;
        bool finishHasImpulse = false;
        int dataDate = output.inputDataDate;
        TypedIndexArray<int> relRemainingLags = schedule.remLags;
        TypedIndexArray<int> relLogicalDates = output.relLogicalDates;
        TypedIndexArray<bool> relHasImpulse = output.relHasImpulse;
        TypedIndexArray<bool> relDrivenByActual = output.relDrivenByActual;
        TypedIndexArray<int> actLogicalStarts = output.actLogicalStarts;
        TypedIndexArray<bool> actOutputHasImpulse = output.actHasImpulse;
        TypedIndexArray<bool> actOutputStartHasImpulse = output.actStartHasImpulse;

        // For predecessors flagged in lagImpulseActs, the lag endpoint follows the impulse
        // direction. This changes which side of a nonworking gap the lagged date lands on.
        int applyImpulseLag(int predId, int date, int lag, ProcessedCalendar calendar)
        {
            if (impulse == Impulse.Backward && lagImpulseActs.rawArrayUnsafe[predId])
            {
                return applyLagWithFinishEndpoint(date, lag, calendar);
            }

            if (impulse == Impulse.Forward && lagImpulseActs.rawArrayUnsafe[predId])
            {
                return applyLagWithStartEndpoint(date, lag, calendar);
            }

            return applyLag(date, lag, calendar);
        }

        int relPosition = activity.numericPayloadX3 >> 3;
        bool hasMore = relPosition >= 0;
        while (hasMore)
        {
            RelationshipInputs relationship = schedule.predecessorRelationships.rawArrayUnsafe[relPosition];
            int relId = relationship.numericPayloadX1 & 0x1FFFFFF;
            // Inactive relationships get int.MinValue and have both flags cleared, so no impulse
            // or actual-driven flag remains on them.
            if ((relationship.numericPayloadX1 & unchecked((int)0xC0000000)) != unchecked((int)0x80000000))
            {
                relLogicalDates.rawArrayUnsafe[relId] = int.MinValue;
                relHasImpulse.rawArrayUnsafe[relId] = false;
                relDrivenByActual.rawArrayUnsafe[relId] = false;
            }
            else
            {
                int predId = relationship.linkedActivityId;
                RelationshipType type = (RelationshipType)((relationship.numericPayloadX1 >> 25) & 3);
                ActivityInputs pred = schedule.activities.rawArrayUnsafe[predId];
                bool hasLag = (relationship.numericPayloadX1 & 0x20000000) != 0;
                (int date, bool hasImpulse, bool drivenByActual) result;
                if (type == RelationshipType.FS || type == RelationshipType.FF)
                {
                    int predEarlyFinish = output.actEarlyFinishes.rawArrayUnsafe[predId];
                    if (hasLag)
                    {
                        // The remaining lag goes through the impulse-aware applyImpulseLag. The
                        // full lag from schedule.lags is used only when measuring from the
                        // predecessor's actual finish.
                        int lag = relRemainingLags.rawArrayUnsafe[relId];
                        ProcessedCalendar predCalendar = schedule.calendars.rawArrayUnsafe[pred.calendarId];
                        int lagged = applyImpulseLag(predId, predEarlyFinish, lag, predCalendar);
                        // Unfinished predecessor: the remaining-lag date stands. It always counts
                        // as impulse and never as driven by an actual.
                        if (pred.actualFinish == int.MaxValue)
                        {
                            result = (lagged, true, false);
                        }
                        else if (activity.actualFinish == int.MaxValue)
                        {
                            int fromActual = applyLag(pred.actualFinish, schedule.lags.rawArrayUnsafe[relId], predCalendar);
                            int date = Math.Max(fromActual, lagged);
                            result = (
                                date,
                                date > dataDate || actOutputHasImpulse.rawArrayUnsafe[predId],
                                lagged > fromActual || (lagged == dataDate && actOutputHasImpulse.rawArrayUnsafe[predId]));
                        }
                        else
                        {
                            result = (
                                lagged,
                                lagged > dataDate || actOutputHasImpulse.rawArrayUnsafe[predId],
                                predEarlyFinish > pred.actualFinish || (lagged == dataDate && actOutputHasImpulse.rawArrayUnsafe[predId]));
                        }
                    }
                    else
                    {
                        // No lag: the predecessor's early finish passes through and carries
                        // impulse while the predecessor is unfinished or already carries impulse.
                        result = (
                            predEarlyFinish,
                            pred.actualFinish == int.MaxValue || actOutputHasImpulse.rawArrayUnsafe[predId],
                            pred.actualFinish < int.MaxValue);
                    }
                }
                else
                {
                    int predEarlyStart = output.actEarlyStarts.rawArrayUnsafe[predId];
                    // predInProgress marks a started but unfinished predecessor, whose dates are
                    // measured from its stored logical start instead of its early start.
                    bool predInProgress = pred.actualStart < int.MaxValue && pred.actualFinish == int.MaxValue;
                    if (hasLag)
                    {
                        int lag = relRemainingLags.rawArrayUnsafe[relId];
                        ProcessedCalendar predCalendar = schedule.calendars.rawArrayUnsafe[pred.calendarId];
                        if (predInProgress)
                        {
                            // If the predecessor had no logical start (int.MinValue), lagged stays
                            // int.MinValue and Math.Max leaves the full lag from the actual start
                            // as the date. Impulse on this branch reads actStartHasImpulse, the
                            // start-side flag, not the whole-activity flag.
                            int predLogicalStart = actLogicalStarts.rawArrayUnsafe[predId];
                            int fromActual = applyLag(pred.actualStart, schedule.lags.rawArrayUnsafe[relId], predCalendar);
                            int lagged = predLogicalStart == int.MinValue
                                ? int.MinValue
                                : applyImpulseLag(predId, predLogicalStart, lag, predCalendar);
                            int date = Math.Max(fromActual, lagged);
                            result = (
                                date,
                                date > dataDate || actOutputStartHasImpulse.rawArrayUnsafe[predId],
                                lagged > fromActual || (lagged == dataDate && actOutputStartHasImpulse.rawArrayUnsafe[predId]));
                        }
                        else
                        {
                            // Not in progress: the same three cases as the finish branch, keyed on
                            // the predecessor's actual start instead of its actual finish.
                            int lagged = applyImpulseLag(predId, predEarlyStart, lag, predCalendar);
                            if (pred.actualStart == int.MaxValue)
                            {
                                result = (lagged, true, false);
                            }
                            else if (activity.actualFinish == int.MaxValue)
                            {
                                int fromActual = applyLag(pred.actualStart, schedule.lags.rawArrayUnsafe[relId], predCalendar);
                                int date = Math.Max(fromActual, lagged);
                                result = (
                                    date,
                                    date > dataDate || actOutputStartHasImpulse.rawArrayUnsafe[predId],
                                    lagged > fromActual || (lagged == dataDate && actOutputStartHasImpulse.rawArrayUnsafe[predId]));
                            }
                            else
                            {
                                result = (
                                    lagged,
                                    lagged > dataDate || actOutputStartHasImpulse.rawArrayUnsafe[predId],
                                    predEarlyStart > pred.actualStart || (lagged == dataDate && actOutputStartHasImpulse.rawArrayUnsafe[predId]));
                            }
                        }
                    }
                    else if (predInProgress)
                    {
                        // In progress without a lag: the later of the actual start and the logical
                        // start. It carries only the predecessor's start-side impulse and is
                        // always marked as driven by the actual.
                        result = (
                            Math.Max(pred.actualStart, actLogicalStarts.rawArrayUnsafe[predId]),
                            actOutputStartHasImpulse.rawArrayUnsafe[predId],
                            true);
                    }
                    else
                    {
                        // An unstarted or finished predecessor without a lag passes its early
                        // start through.
                        result = (
                            predEarlyStart,
                            pred.actualStart == int.MaxValue || actOutputStartHasImpulse.rawArrayUnsafe[predId],
                            pred.actualStart < int.MaxValue);
                    }
                }

                relLogicalDates.rawArrayUnsafe[relId] = result.date;
                relHasImpulse.rawArrayUnsafe[relId] = result.hasImpulse;
                relDrivenByActual.rawArrayUnsafe[relId] = result.drivenByActual;
                if (type == RelationshipType.FS || type == RelationshipType.SS)
                {
                    logicalStart = Math.Max(logicalStart, result.date);
                    startHasImpulse = startHasImpulse || result.hasImpulse;
                }
                else
                {
                    logicalFinish = Math.Max(logicalFinish, result.date);
                    finishHasImpulse = finishHasImpulse || result.hasImpulse;
                }
            }

            relPosition++;
            hasMore = (relationship.numericPayloadX1 & 0x8000000) == 0;
        }

        // These flags are stored before returning for the same reason as in the P6 variant:
        // successors later in this pass read them.
        actOutputHasImpulse.rawArrayUnsafe[activity.id] = startHasImpulse || finishHasImpulse;
        actOutputStartHasImpulse.rawArrayUnsafe[activity.id] = startHasImpulse;
        (int, int) logicalDates;
        ActivityType activityType = (ActivityType)(activity.numericPayloadX3 & 7);
        if (activityType == ActivityType.StartMilestone)
        {
            logicalDates = (Math.Max(logicalStart, logicalFinish), int.MinValue);
        }
        else if (activityType == ActivityType.FinishMilestone)
        {
            logicalDates = (int.MinValue, Math.Max(logicalStart, logicalFinish));
        }
        else
        {
            logicalDates = (logicalStart, logicalFinish);
        }

        actLogicalStarts.rawArrayUnsafe[activity.id] = logicalDates.Item1;
        return logicalDates;
    }

    /// <summary>
    /// Resets one inactive activity's backward results to sentinels, int.MaxValue for floats and
    /// dates and false for flags. It also sets every successor relationship's total and driving
    /// float to int.MaxValue, so a predecessor processed afterwards gets unbounded floats through
    /// this activity.
    /// </summary>
    internal static void backwardPassClearActivityOutput<TCalendarVersion>(ScheduleInputs<TCalendarVersion> schedule, ActivityInputs activity, BackwardPassOutput output)
    {
        int actId = activity.id;
        output.actStartTotalFloats.rawArrayUnsafe[actId] = int.MaxValue;
        output.actFinishTotalFloats.rawArrayUnsafe[actId] = int.MaxValue;
        output.actLateStarts.rawArrayUnsafe[actId] = new InstantWithStability(int.MaxValue);
        output.actLateFinishes.rawArrayUnsafe[actId] = new InstantWithStability(int.MaxValue);
        output.actLogicalLateStarts.rawArrayUnsafe[actId] = new InstantWithStability(int.MaxValue);
        output.actFloatIsFromProjectFinish.rawArrayUnsafe[actId] = false;
        output.actDrivingDates.rawArrayUnsafe[actId] = int.MaxValue;
        output.actStartIsDriving.rawArrayUnsafe[actId] = false;
        output.actFinishIsDriving.rawArrayUnsafe[actId] = false;
        Span<RelationshipInputs> succRelationships = Helpers.getActivitySuccessorRelationships<TCalendarVersion>(schedule, activity);
        foreach (RelationshipInputs relationship in succRelationships)
        {
            int relId = relationship.numericPayloadX1 & 0x1FFFFFF;
            output.relTotalFloats.rawArrayUnsafe[relId] = int.MaxValue;
            output.relDrivingFloats.rawArrayUnsafe[relId] = int.MaxValue;
        }
    }

    /// <summary>
    /// Derives late dates from both logical ends and keeps the earlier candidate for each date. An
    /// instant packs its real time above bit 0 and a stability flag in bit 0. Each end is moved to
    /// a working-time index and normalised, and the other end is reached by adding or subtracting
    /// remainingDuration. Example: duration 480, logical start at working minute 1000 and finish at
    /// 1400 give candidate finish 1480 and candidate start 920, so the result is start 920, finish
    /// 1400.
    /// </summary>
    private static (InstantWithStability, InstantWithStability) computeLateDatesFromBothEnds(ActivityInputs activity, InstantWithStability logicalStart, InstantWithStability logicalFinish, ProcessedCalendar calendar)
    {
        int startTime = (logicalStart.data >> 1) & int.MaxValue;
        int startWorking = calendar.ToWorkingTime(startTime);
        int finishTime = (logicalFinish.data >> 1) & int.MaxValue;
        int finishWorking = calendar.ToWorkingTime(finishTime);

        InstantWithStability startFromStart;
        // A stable start is kept only when it is exactly the real-time start of its working
        // minute. Otherwise it becomes the real-time finish of that working minute and loses
        // stability.
        if ((logicalStart.data & 1) == 1 && calendar.buffers.toRealTimeStart[startWorking] == startTime)
        {
            startFromStart = InstantWithStability.CreateNoMaxValue(startTime, true);
        }
        else
        {
            startFromStart = InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeFinishUnsafe(startWorking), false);
        }

        // The start's stability picks the conversion for the derived finish: start-side real time
        // for a stable start, finish-side real time otherwise.
        InstantWithStability finishFromStart = (startFromStart.data & 1) == 1
            ? InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeStart(startWorking + activity.remainingDuration), true)
            : InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeFinish(startWorking + activity.remainingDuration), false);

        InstantWithStability finishFromFinish;
        // A stable finish stays stable even when moved to the finish side of its working minute.
        // An unstable one is capped by that finish-side time and becomes stable.
        if ((logicalFinish.data & 1) == 1)
        {
            finishFromFinish = calendar.buffers.toRealTimeStart[finishWorking] == finishTime
                ? InstantWithStability.CreateNoMaxValue(finishTime, true)
                : InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeFinishUnsafe(finishWorking), true);
        }
        else
        {
            finishFromFinish = minInstant(logicalFinish, InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeFinishUnsafe(finishWorking), true));
        }

        InstantWithStability startFromFinish = (finishFromFinish.data & 1) == 1
            ? InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeStart(finishWorking - activity.remainingDuration), true)
            : InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeFinish(finishWorking - activity.remainingDuration), false);

        return (minInstant(startFromStart, startFromFinish), minInstant(finishFromStart, finishFromFinish));
    }

    /// <summary>
    /// Handles tasks where one logical end may be missing (data equal to int.MaxValue). The present
    /// end is normalised as in computeLateDatesFromBothEnds and the other end is derived from
    /// remainingDuration; only when both ends exist does it defer to that method.
    /// </summary>
    private static (InstantWithStability, InstantWithStability) computeTaskLateDates(ActivityInputs activity, InstantWithStability logicalStart, InstantWithStability logicalFinish, ProcessedCalendar calendar)
    {
        if (logicalStart.data == int.MaxValue)
        {
            int finishTime = (logicalFinish.data >> 1) & int.MaxValue;
            int finishWorking = calendar.ToWorkingTime(finishTime);
            InstantWithStability lateFinish;
            if ((logicalFinish.data & 1) == 1)
            {
                lateFinish = calendar.buffers.toRealTimeStart[finishWorking] == finishTime
                    ? InstantWithStability.CreateNoMaxValue(finishTime, true)
                    : InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeFinishUnsafe(finishWorking), true);
            }
            else
            {
                lateFinish = minInstant(logicalFinish, InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeFinishUnsafe(finishWorking), true));
            }

            InstantWithStability lateStart = (lateFinish.data & 1) == 1
                ? InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeStart(finishWorking - activity.remainingDuration), true)
                : InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeFinish(finishWorking - activity.remainingDuration), false);
            return (lateStart, lateFinish);
        }

        if (logicalFinish.data == int.MaxValue)
        {
            int startTime = (logicalStart.data >> 1) & int.MaxValue;
            int startWorking = calendar.ToWorkingTime(startTime);
            InstantWithStability lateStart;
            if ((logicalStart.data & 1) == 1 && calendar.buffers.toRealTimeStart[startWorking] == startTime)
            {
                lateStart = InstantWithStability.CreateNoMaxValue(startTime, true);
            }
            else
            {
                lateStart = InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeFinishUnsafe(startWorking), false);
            }

            InstantWithStability lateFinish = (lateStart.data & 1) == 1
                ? InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeStart(startWorking + activity.remainingDuration), true)
                : InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeFinish(startWorking + activity.remainingDuration), false);
            return (lateStart, lateFinish);
        }

        return computeLateDatesFromBothEnds(activity, logicalStart, logicalFinish, calendar);
    }

    /// <summary>
    /// Picks the late-date shape for an unfinished activity. A finish milestone takes the earlier
    /// logical end with finish-style normalisation, and a zero-duration activity or start milestone
    /// takes start-style normalisation; both return the same instant twice. Everything else is
    /// handled as a task.
    /// </summary>
    private static (InstantWithStability, InstantWithStability) computeUnfinishedLateDates(ActivityInputs activity, InstantWithStability logicalStart, InstantWithStability logicalFinish, ProcessedCalendar calendar)
    {
        ActivityType activityType = (ActivityType)(activity.numericPayloadX3 & 7);
        if (activityType == ActivityType.FinishMilestone)
        {
            InstantWithStability logicalDate = minInstant(logicalStart, logicalFinish);
            int time = (logicalDate.data >> 1) & int.MaxValue;
            int working = calendar.ToWorkingTime(time);
            InstantWithStability date;
            if ((logicalDate.data & 1) == 1)
            {
                date = calendar.buffers.toRealTimeStart[working] == time
                    ? InstantWithStability.CreateNoMaxValue(time, true)
                    : InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeFinishUnsafe(working), true);
            }
            else
            {
                date = minInstant(logicalDate, InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeFinishUnsafe(working), true));
            }

            return (date, date);
        }

        if (activity.remainingDuration == 0 || activityType == ActivityType.StartMilestone)
        {
            InstantWithStability logicalDate = minInstant(logicalStart, logicalFinish);
            int time = (logicalDate.data >> 1) & int.MaxValue;
            int working = calendar.ToWorkingTime(time);
            InstantWithStability date;
            if ((logicalDate.data & 1) == 1 && calendar.buffers.toRealTimeStart[working] == time)
            {
                date = InstantWithStability.CreateNoMaxValue(time, true);
            }
            else
            {
                date = InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeFinishUnsafe(working), false);
            }

            return (date, date);
        }

        return computeTaskLateDates(activity, logicalStart, logicalFinish, calendar);
    }

    /// <summary>
    /// Returns int.MaxValue for both dates when no logical limit reached either end. A finished
    /// activity uses the earlier logical end for both dates without any calendar conversion;
    /// otherwise computeUnfinishedLateDates normalises against the activity's calendar.
    /// </summary>
    internal static (InstantWithStability, InstantWithStability) computeActivityLateDates<TCalendarVersion>(ScheduleInputs<TCalendarVersion> schedule, ActivityInputs activity, (InstantWithStability, InstantWithStability) logicalLateDates)
    {
        InstantWithStability logicalStart = logicalLateDates.Item1;
        InstantWithStability logicalFinish = logicalLateDates.Item2;
        ProcessedCalendar calendar = schedule.calendars.rawArrayUnsafe[activity.calendarId];
        if (logicalStart.data == int.MaxValue && logicalFinish.data == int.MaxValue)
        {
            return (new InstantWithStability(int.MaxValue), new InstantWithStability(int.MaxValue));
        }

        if (activity.actualFinish < int.MaxValue)
        {
            InstantWithStability date = minInstant(logicalStart, logicalFinish);
            return (date, date);
        }

        return computeUnfinishedLateDates(activity, logicalStart, logicalFinish, calendar);
    }

    /// <summary>
    /// Moves an ALAP activity later by minToShift working minutes on its calendar. It writes into
    /// the arrays passed as actRemStarts and actRemFinishes, which callers supply as the forward
    /// early start and finish arrays, so forward results change in place. A milestone moves its one
    /// date and copies it to the other end, while a task moves both ends with the finish kept no
    /// earlier than the start. Example: early start at working minute 600 and a shift of 120 give
    /// the start of working minute 720.
    /// </summary>
    private static void shiftALAPActivity(bool isForwardImpulse, HashSet<int> pseudoShiftingActsOutput, ForwardPassOutput forwardOutput, ActivityInputs activity, TypedIndexArray<int> actRemStarts, TypedIndexArray<int> actRemFinishes, ProcessedCalendar calendar, int minToShift)
    {
        int actId = activity.id;
        int start;
        int finish;
        switch ((ActivityType)(activity.numericPayloadX3 & 7))
        {
            case ActivityType.StartMilestone:
                start = calendar.ToRealTimeStart(calendar.ToWorkingTime(actRemStarts.rawArrayUnsafe[actId]) + minToShift);
                finish = start;
                break;
            case ActivityType.FinishMilestone:
                finish = calendar.ToRealTimeFinish(calendar.ToWorkingTime(actRemFinishes.rawArrayUnsafe[actId]) + minToShift);
                start = finish;
                break;
            default:
                start = calendar.ToRealTimeStart(calendar.ToWorkingTime(actRemStarts.rawArrayUnsafe[actId]) + minToShift);
                finish = Math.Max(start, calendar.ToRealTimeFinish(calendar.ToWorkingTime(actRemFinishes.rawArrayUnsafe[actId]) + minToShift));
                break;
        }

        // postALAPProjectFinish only grows here. The set is touched only when isForwardImpulse is
        // true, which is why the P6 caller can pass null with false.
        forwardOutput.postALAPProjectFinish = Math.Max(forwardOutput.postALAPProjectFinish, finish);
        actRemStarts.rawArrayUnsafe[actId] = start;
        actRemFinishes.rawArrayUnsafe[actId] = finish;
        if (isForwardImpulse)
        {
            pseudoShiftingActsOutput.Add(actId);
        }
    }

    /// <summary>
    /// Pins a target activity's late dates to its early dates. A finish milestone uses its early
    /// finish, marked stable. Otherwise the start is stable only when the early start is exactly a
    /// working-minute start, and a task's finish reuses that same stability flag.
    /// </summary>
    private static (InstantWithStability, InstantWithStability) computeTargetLateDates(ForwardPassOutput forwardOutput, ActivityInputs activity, ProcessedCalendar calendar)
    {
        ActivityType activityType = (ActivityType)(activity.numericPayloadX3 & 7);
        if (activityType == ActivityType.FinishMilestone)
        {
            InstantWithStability date = InstantWithStability.CreateNoMaxValue(forwardOutput.actEarlyFinishes.rawArrayUnsafe[activity.id], true);
            return (date, date);
        }

        int earlyStart = forwardOutput.actEarlyStarts.rawArrayUnsafe[activity.id];
        bool isStable = calendar.buffers.toRealTimeStart[calendar.ToWorkingTime(earlyStart)] == earlyStart;
        InstantWithStability start = InstantWithStability.CreateNoMaxValue(earlyStart, isStable);
        if (activity.remainingDuration == 0 || activityType == ActivityType.StartMilestone)
        {
            return (start, start);
        }

        return (start, InstantWithStability.CreateNoMaxValue(forwardOutput.actEarlyFinishes.rawArrayUnsafe[activity.id], isStable));
    }

    /// <summary>
    /// Processes one active activity during the reverse topological walk, so each successor must
    /// already have its late dates, floats, driving date and adjusted start written by this method.
    /// It scans the successor relationships for late limits, free and total floats and driving
    /// flags on each side, may shift an ALAP activity, and then writes the activity's own results
    /// against either a target activity or the project finish. It also writes actBackwardRemStarts
    /// and actDrivingDates, which its predecessors read.
    /// </summary>
    internal static void backwardPassProcessActivity<TCalendarVersion>(FSharpValueOption<int> targetActivityId, ScheduleInputs<TCalendarVersion> schedule, ScheduleCalculationBuffers buffers, bool isForwardImpulse, HashSet<int> pseudoShiftingActsOutput, ForwardPassOutput forwardOutput, BackwardPassOutput backwardOutput, ActivityInputs activity)
    {
        TypedIndexArray<int> actEarlyStarts = forwardOutput.actEarlyStarts;
        TypedIndexArray<int> actEarlyFinishes = forwardOutput.actEarlyFinishes;
        TypedIndexArray<InstantWithStability> actLogicalLateStarts = backwardOutput.actLogicalLateStarts;
        TypedIndexArray<InstantWithStability> actLateStarts = backwardOutput.actLateStarts;
        TypedIndexArray<InstantWithStability> actLateFinishes = backwardOutput.actLateFinishes;
        TypedIndexArray<bool> actFloatIsFromProjectFinish = backwardOutput.actFloatIsFromProjectFinish;
        TypedIndexArray<int> actStartTotalFloats = backwardOutput.actStartTotalFloats;
        TypedIndexArray<int> actFinishTotalFloats = backwardOutput.actFinishTotalFloats;
        TypedIndexArray<bool> actStartIsDriving = backwardOutput.actStartIsDriving;
        TypedIndexArray<bool> actFinishIsDriving = backwardOutput.actFinishIsDriving;
        TypedIndexArray<int> actDrivingDates = backwardOutput.actDrivingDates;
        TypedIndexArray<int> actAdjustedStarts = buffers.actBackwardRemStarts;
        TypedIndexArray<int> relTotalFloats = backwardOutput.relTotalFloats;
        TypedIndexArray<int> relDrivingFloats = backwardOutput.relDrivingFloats;
        TypedIndexArray<int> relLogicalDates = forwardOutput.relLogicalDates;
        TypedIndexArray<int> relRemainingLags = schedule.remLags;
        Dictionary<int, int> actAlternativeFinishes = forwardOutput.actAlternativeFinishes;
        ProcessedCalendar calendar = schedule.calendars.rawArrayUnsafe[activity.calendarId];
        int minSuccessorStart = int.MaxValue;
        int minSuccessorDrivingDate = int.MaxValue;
        InstantWithStability startLateLimit = new InstantWithStability(int.MaxValue);
        InstantWithStability finishLateLimit = new InstantWithStability(int.MaxValue);
        int startTotalFloat = int.MaxValue;
        int finishTotalFloat = int.MaxValue;
        bool startIsDriving = false;
        bool finishIsDriving = false;
        int startFreeFloat = int.MaxValue;
        int finishFreeFloat = int.MaxValue;
        // Successor relationships are scanned like predecessors: a negative start means there are
        // none, and bit 27 marks the last relationship of the run.
        int relPosition = activity.firstSuccessorRelationship;
        bool hasMore = relPosition >= 0;
        while (hasMore)
        {
            RelationshipInputs relationship = schedule.successorRelationships[relPosition];
            int relId = relationship.numericPayloadX1 & 0x1FFFFFF;
            int succId = relationship.linkedActivityId;
            RelationshipType type = (RelationshipType)((relationship.numericPayloadX1 >> 25) & 3);
            if ((relationship.numericPayloadX1 & unchecked((int)0xC0000000)) != unchecked((int)0x80000000))
            {
                relTotalFloats.rawArrayUnsafe[relId] = int.MaxValue;
                relDrivingFloats.rawArrayUnsafe[relId] = int.MaxValue;
            }
            else
            {
                int succDate;
                InstantWithStability succLate;
                int succDrivingDate;
                // succFloat is the successor's smaller total float; it feeds this relationship's
                // driving float below.
                int succFloat = Math.Min(actStartTotalFloats.rawArrayUnsafe[succId], actFinishTotalFloats.rawArrayUnsafe[succId]);
                // Here the successor's side decides. FS and SS bind the successor's start, which
                // uses its adjusted start and the earlier of its late start and logical late
                // start.
                if (type == RelationshipType.FS || type == RelationshipType.SS)
                {
                    succDate = actAdjustedStarts.rawArrayUnsafe[succId];
                    succLate = minInstant(actLateStarts.rawArrayUnsafe[succId], actLogicalLateStarts.rawArrayUnsafe[succId]);
                    succDrivingDate = actDrivingDates.rawArrayUnsafe[succId];
                }
                else
                {
                    // A finish-bound successor has a driving date only when either of its sides
                    // drives: its early finish moved to the finish side of its working minute.
                    // Otherwise int.MaxValue means no driving limit.
                    int succEarlyFinish = actEarlyFinishes.rawArrayUnsafe[succId];
                    bool succIsDriving = actStartIsDriving.rawArrayUnsafe[succId] || actFinishIsDriving.rawArrayUnsafe[succId];
                    ProcessedCalendar succCalendar = schedule.calendars.rawArrayUnsafe[schedule.activities.rawArrayUnsafe[succId].calendarId];
                    succDrivingDate = succIsDriving
                        ? succCalendar.ToRealTimeFinishUnsafe(succCalendar.buffers.toWorkingTime[succEarlyFinish])
                        : int.MaxValue;
                    // When the forward pass recorded an alternative finish for the successor, that
                    // finish replaces the early finish for free float. The late limit is then the
                    // later of the alternative finish (marked stable) and the successor's late
                    // finish.
                    if (actAlternativeFinishes.TryGetValue(succId, out int alternativeFinish))
                    {
                        succDate = alternativeFinish;
                        succLate = maxInstant(InstantWithStability.CreateNoMaxValue(alternativeFinish, true), actLateFinishes.rawArrayUnsafe[succId]);
                    }
                    else
                    {
                        succDate = succEarlyFinish;
                        succLate = actLateFinishes.rawArrayUnsafe[succId];
                    }
                }

                InstantWithStability lateLimit = succLate;
                // A non-zero remaining lag pulls the late limit back by the lag in working time on
                // this activity's calendar, and the successor's stability flag picks start-side or
                // finish-side conversion. Example: a successor late start at working minute 2000
                // with lag 240 gives a limit at working minute 1760.
                if ((relationship.numericPayloadX1 & 0x20000000) != 0)
                {
                    int lag = relRemainingLags.rawArrayUnsafe[relId];
                    if (lag != 0 && succLate.data != int.MaxValue)
                    {
                        int working = calendar.ToWorkingTime((succLate.data >> 1) & int.MaxValue);
                        lateLimit = (succLate.data & 1) == 1
                            ? InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeStart(working - lag), true)
                            : InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeFinish(working - lag), false);
                    }
                }

                int relLogicalDate = relLogicalDates.rawArrayUnsafe[relId];
                // Free float counts working minutes on this activity's calendar from the
                // relationship's logical date to the successor's date. Total float counts to the
                // successor's late date and stays int.MaxValue when there is none.
                int freeFloat = calendar.GetWorkingMinutesBetween(relLogicalDate, succDate);
                int totalFloat = succLate.data == int.MaxValue
                    ? int.MaxValue
                    : calendar.GetWorkingMinutesBetween(relLogicalDate, (succLate.data >> 1) & int.MaxValue);
                // Here this activity's side decides. FS and FF leave from its finish and the other
                // types from its start. Each side keeps its smallest floats and limits, and a side
                // drives once any relationship's logical date reaches the successor's driving
                // date.
                if (type == RelationshipType.FS || type == RelationshipType.FF)
                {
                    finishLateLimit = minInstant(finishLateLimit, lateLimit);
                    finishFreeFloat = Math.Min(finishFreeFloat, freeFloat);
                    finishTotalFloat = Math.Min(finishTotalFloat, totalFloat);
                    finishIsDriving = finishIsDriving || relLogicalDate >= succDrivingDate;
                }
                else
                {
                    minSuccessorStart = Math.Min(minSuccessorStart, succDate);
                    minSuccessorDrivingDate = Math.Min(minSuccessorDrivingDate, succDrivingDate);
                    startLateLimit = minInstant(startLateLimit, lateLimit);
                    startFreeFloat = Math.Min(startFreeFloat, freeFloat);
                    startTotalFloat = Math.Min(startTotalFloat, totalFloat);
                    startIsDriving = startIsDriving || relLogicalDate >= succDrivingDate;
                }

                relTotalFloats.rawArrayUnsafe[relId] = totalFloat;
                // Driving float adds this relationship's free float to the successor's total
                // float. int.MaxValue is passed through rather than added to, which would wrap
                // around.
                relDrivingFloats.rawArrayUnsafe[relId] = succFloat == int.MaxValue ? int.MaxValue : succFloat + freeFloat;
            }

            relPosition++;
            hasMore = (relationship.numericPayloadX1 & 0x8000000) == 0;
        }

        int actId = activity.id;
        // The start-side late limit is stored before any ALAP shift or target handling;
        // predecessors combine it with this activity's late start through minInstant.
        actLogicalLateStarts.rawArrayUnsafe[actId] = startLateLimit;
        // An unstarted ALAP activity shifts later by the smallest of its start free float, its
        // finish free float and the working minutes from its early finish to the project finish.
        // Zero or negative amounts leave it in place. Example: free floats 300 and 200 with 150
        // minutes to the project finish give a shift of 150. The early dates read below already
        // include the shift.
        if ((ActivityConstraintType)(activity.constraintPayload & 7) == ActivityConstraintType.ALAP && activity.actualStart == int.MaxValue)
        {
            int toProjectFinish = calendar.GetWorkingMinutesBetween(actEarlyFinishes.rawArrayUnsafe[actId], forwardOutput.projectFinish);
            int minToShift = Math.Min(Math.Min(startFreeFloat, finishFreeFloat), toProjectFinish);
            if (minToShift > 0)
            {
                shiftALAPActivity(isForwardImpulse, pseudoShiftingActsOutput, forwardOutput, activity, actEarlyStarts, actEarlyFinishes, calendar, minToShift);
            }
        }

        ActivityType activityType = (ActivityType)(activity.numericPayloadX3 & 7);
        // Target mode measures float only toward the target activity, never toward the project
        // finish, so actFloatIsFromProjectFinish is false on this whole path.
        if (targetActivityId.IsSome)
        {
            int earlyStart = actEarlyStarts.rawArrayUnsafe[actId];
            // The target itself gets zero float and drives on both sides. Its late dates equal its
            // early dates, or are int.MaxValue when it has already finished.
            if (targetActivityId.Value == actId)
            {
                actFloatIsFromProjectFinish.rawArrayUnsafe[actId] = false;
                actStartTotalFloats.rawArrayUnsafe[actId] = 0;
                actFinishTotalFloats.rawArrayUnsafe[actId] = 0;
                actStartIsDriving.rawArrayUnsafe[actId] = true;
                actFinishIsDriving.rawArrayUnsafe[actId] = true;
                // A started activity's adjusted start is pulled back to the earliest date of its
                // start-side successors when that is earlier; predecessors measure free float
                // against this adjusted start.
                actAdjustedStarts.rawArrayUnsafe[actId] = activity.actualStart < int.MaxValue
                    ? Math.Min(earlyStart, minSuccessorStart)
                    : earlyStart;
                // The target's driving date is its early start, read after any ALAP shift above,
                // moved to the finish side of its working minute.
                actDrivingDates.rawArrayUnsafe[actId] = calendar.ToRealTimeFinishUnsafe(calendar.buffers.toWorkingTime[earlyStart]);
                (InstantWithStability, InstantWithStability) targetLateDates = activity.actualFinish < int.MaxValue
                    ? (new InstantWithStability(int.MaxValue), new InstantWithStability(int.MaxValue))
                    : computeTargetLateDates(forwardOutput, activity, calendar);
                actLateStarts.rawArrayUnsafe[actId] = targetLateDates.Item1;
                actLateFinishes.rawArrayUnsafe[actId] = targetLateDates.Item2;
                return;
            }

            actFloatIsFromProjectFinish.rawArrayUnsafe[actId] = false;
            actStartTotalFloats.rawArrayUnsafe[actId] = startTotalFloat;
            actFinishTotalFloats.rawArrayUnsafe[actId] = finishTotalFloat;
            actStartIsDriving.rawArrayUnsafe[actId] = startIsDriving;
            actFinishIsDriving.rawArrayUnsafe[actId] = finishIsDriving;
            // A driving activity's driving date is its early start moved to the finish side of
            // that working minute, and a non-driving one gets int.MaxValue. A started activity
            // also takes the smallest driving date of its start-side successors.
            int targetDrivingDate = startIsDriving || finishIsDriving
                ? calendar.ToRealTimeFinishUnsafe(calendar.buffers.toWorkingTime[earlyStart])
                : int.MaxValue;
            if (activity.actualStart < int.MaxValue)
            {
                actAdjustedStarts.rawArrayUnsafe[actId] = Math.Min(earlyStart, minSuccessorStart);
                actDrivingDates.rawArrayUnsafe[actId] = Math.Min(targetDrivingDate, minSuccessorDrivingDate);
            }
            else
            {
                actAdjustedStarts.rawArrayUnsafe[actId] = earlyStart;
                actDrivingDates.rawArrayUnsafe[actId] = targetDrivingDate;
            }

            // A started activity no longer has a logical late start, so its start limit is
            // int.MaxValue. Milestones fold both sides into their single date before the late
            // dates are computed.
            InstantWithStability targetLogicalStart = activity.actualStart < int.MaxValue
                ? new InstantWithStability(int.MaxValue)
                : startLateLimit;
            (InstantWithStability, InstantWithStability) targetLogicalDates;
            if (activityType == ActivityType.StartMilestone)
            {
                targetLogicalDates = (minInstant(targetLogicalStart, finishLateLimit), new InstantWithStability(int.MaxValue));
            }
            else if (activityType == ActivityType.FinishMilestone)
            {
                targetLogicalDates = (new InstantWithStability(int.MaxValue), minInstant(targetLogicalStart, finishLateLimit));
            }
            else
            {
                targetLogicalDates = (targetLogicalStart, finishLateLimit);
            }

            (InstantWithStability, InstantWithStability) lateDates = computeActivityLateDates<TCalendarVersion>(schedule, activity, targetLogicalDates);
            actLateStarts.rawArrayUnsafe[actId] = lateDates.Item1;
            actLateFinishes.rawArrayUnsafe[actId] = lateDates.Item2;
            return;
        }

        int earlyFinish = actEarlyFinishes.rawArrayUnsafe[actId];
        // Project-finish mode caps finish float at the working minutes from early finish to
        // project finish. Example: successor floats 500 and 400 with 300 minutes to the project
        // finish give a finish total float of 300 and set actFloatIsFromProjectFinish, since 300
        // is below 400.
        int toFinish = calendar.GetWorkingMinutesBetween(earlyFinish, forwardOutput.projectFinish);
        actFloatIsFromProjectFinish.rawArrayUnsafe[actId] = toFinish < Math.Min(startTotalFloat, finishTotalFloat);
        actStartTotalFloats.rawArrayUnsafe[actId] = startTotalFloat;
        actFinishTotalFloats.rawArrayUnsafe[actId] = Math.Min(finishTotalFloat, toFinish);
        actStartIsDriving.rawArrayUnsafe[actId] = startIsDriving;
        // An activity that finishes on the project finish drives on its finish side even without
        // driving successors.
        bool finishDrives = finishIsDriving || earlyFinish == forwardOutput.projectFinish;
        actFinishIsDriving.rawArrayUnsafe[actId] = finishDrives;
        int start = actEarlyStarts.rawArrayUnsafe[actId];
        int drivingDate = startIsDriving || finishDrives
            ? calendar.ToRealTimeFinishUnsafe(calendar.buffers.toWorkingTime[start])
            : int.MaxValue;
        if (activity.actualStart < int.MaxValue)
        {
            actAdjustedStarts.rawArrayUnsafe[actId] = Math.Min(start, minSuccessorStart);
            actDrivingDates.rawArrayUnsafe[actId] = Math.Min(drivingDate, minSuccessorDrivingDate);
        }
        else
        {
            actAdjustedStarts.rawArrayUnsafe[actId] = start;
            actDrivingDates.rawArrayUnsafe[actId] = drivingDate;
        }

        InstantWithStability logicalLateStart = activity.actualStart < int.MaxValue
            ? new InstantWithStability(int.MaxValue)
            : startLateLimit;
        // The project finish is a stable late limit on every activity's finish, and on a
        // milestone's single date.
        InstantWithStability projectFinishLimit = InstantWithStability.CreateNoMaxValue(forwardOutput.projectFinish, true);
        (InstantWithStability, InstantWithStability) logicalLateDates;
        if (activityType == ActivityType.StartMilestone)
        {
            logicalLateDates = (minInstant(minInstant(logicalLateStart, projectFinishLimit), finishLateLimit), new InstantWithStability(int.MaxValue));
        }
        else if (activityType == ActivityType.FinishMilestone)
        {
            logicalLateDates = (new InstantWithStability(int.MaxValue), minInstant(minInstant(logicalLateStart, projectFinishLimit), finishLateLimit));
        }
        else
        {
            logicalLateDates = (logicalLateStart, minInstant(projectFinishLimit, finishLateLimit));
        }

        (InstantWithStability, InstantWithStability) computedLateDates = computeActivityLateDates<TCalendarVersion>(schedule, activity, logicalLateDates);
        actLateStarts.rawArrayUnsafe[actId] = computedLateDates.Item1;
        actLateFinishes.rawArrayUnsafe[actId] = computedLateDates.Item2;
    }

    /// <summary>
    /// P6 counterpart of backwardPassProcessActivity with the same successor scan, ALAP shift and
    /// target or project-finish handling. It measures start-bound successors by their early start
    /// and late start alone, derives every successor driving date from the successor's own
    /// calendar, and writes neither adjusted starts nor driving dates.
    /// </summary>
    internal static void backwardPassProcessActivityP6<TCalendarVersion>(FSharpValueOption<int> targetActivityId, ScheduleInputs<TCalendarVersion> schedule, ScheduleCalculationBuffers buffers, ForwardPassOutput forwardOutput, BackwardPassOutput backwardOutput, ActivityInputs activity)
    {
        TypedIndexArray<int> actEarlyStarts = forwardOutput.actEarlyStarts;
        TypedIndexArray<int> actEarlyFinishes = forwardOutput.actEarlyFinishes;
        TypedIndexArray<InstantWithStability> actLateStarts = backwardOutput.actLateStarts;
        TypedIndexArray<InstantWithStability> actLateFinishes = backwardOutput.actLateFinishes;
        TypedIndexArray<bool> actFloatIsFromProjectFinish = backwardOutput.actFloatIsFromProjectFinish;
        TypedIndexArray<int> actStartTotalFloats = backwardOutput.actStartTotalFloats;
        TypedIndexArray<int> actFinishTotalFloats = backwardOutput.actFinishTotalFloats;
        TypedIndexArray<bool> actStartIsDriving = backwardOutput.actStartIsDriving;
        TypedIndexArray<bool> actFinishIsDriving = backwardOutput.actFinishIsDriving;
        TypedIndexArray<int> relTotalFloats = backwardOutput.relTotalFloats;
        TypedIndexArray<int> relDrivingFloats = backwardOutput.relDrivingFloats;
        TypedIndexArray<int> relLogicalDates = forwardOutput.relLogicalDates;
        TypedIndexArray<int> relRemainingLags = schedule.remLags;
        Dictionary<int, int> actAlternativeFinishes = forwardOutput.actAlternativeFinishes;
        ProcessedCalendar calendar = schedule.calendars.rawArrayUnsafe[activity.calendarId];
        InstantWithStability startLateLimit = new InstantWithStability(int.MaxValue);
        InstantWithStability finishLateLimit = new InstantWithStability(int.MaxValue);
        int startTotalFloat = int.MaxValue;
        int finishTotalFloat = int.MaxValue;
        bool startIsDriving = false;
        bool finishIsDriving = false;
        int startFreeFloat = int.MaxValue;
        int finishFreeFloat = int.MaxValue;
        int relPosition = activity.firstSuccessorRelationship;
        bool hasMore = relPosition >= 0;
        while (hasMore)
        {
            RelationshipInputs relationship = schedule.successorRelationships[relPosition];
            int relId = relationship.numericPayloadX1 & 0x1FFFFFF;
            int succId = relationship.linkedActivityId;
            RelationshipType type = (RelationshipType)((relationship.numericPayloadX1 >> 25) & 3);
            if ((relationship.numericPayloadX1 & unchecked((int)0xC0000000)) != unchecked((int)0x80000000))
            {
                relTotalFloats.rawArrayUnsafe[relId] = int.MaxValue;
                relDrivingFloats.rawArrayUnsafe[relId] = int.MaxValue;
            }
            else
            {
                int succFloat = Math.Min(actStartTotalFloats.rawArrayUnsafe[succId], actFinishTotalFloats.rawArrayUnsafe[succId]);
                ProcessedCalendar succCalendar = schedule.calendars.rawArrayUnsafe[schedule.activities.rawArrayUnsafe[succId].calendarId];
                bool succIsDriving = actStartIsDriving.rawArrayUnsafe[succId] || actFinishIsDriving.rawArrayUnsafe[succId];
                int succDate;
                InstantWithStability succLate;
                int succDrivingDate;
                if (type == RelationshipType.FS || type == RelationshipType.SS)
                {
                    succDate = actEarlyStarts.rawArrayUnsafe[succId];
                    // The successor's driving date is its early date moved to the finish side of
                    // its working minute on its own calendar, and only when one of its sides
                    // drives.
                    succDrivingDate = succIsDriving
                        ? succCalendar.ToRealTimeFinishUnsafe(succCalendar.buffers.toWorkingTime[succDate])
                        : int.MaxValue;
                    succLate = actLateStarts.rawArrayUnsafe[succId];
                }
                else
                {
                    int succEarlyFinish = actEarlyFinishes.rawArrayUnsafe[succId];
                    succDrivingDate = succIsDriving
                        ? succCalendar.ToRealTimeFinishUnsafe(succCalendar.buffers.toWorkingTime[succEarlyFinish])
                        : int.MaxValue;
                    if (actAlternativeFinishes.TryGetValue(succId, out int alternativeFinish))
                    {
                        succDate = alternativeFinish;
                        succLate = maxInstant(InstantWithStability.CreateNoMaxValue(alternativeFinish, true), actLateFinishes.rawArrayUnsafe[succId]);
                    }
                    else
                    {
                        succDate = succEarlyFinish;
                        succLate = actLateFinishes.rawArrayUnsafe[succId];
                    }
                }

                InstantWithStability lateLimit = succLate;
                if ((relationship.numericPayloadX1 & 0x20000000) != 0)
                {
                    int lag = relRemainingLags.rawArrayUnsafe[relId];
                    if (lag != 0 && succLate.data != int.MaxValue)
                    {
                        int working = calendar.ToWorkingTime((succLate.data >> 1) & int.MaxValue);
                        lateLimit = (succLate.data & 1) == 1
                            ? InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeStart(working - lag), true)
                            : InstantWithStability.CreateNoMaxValue(calendar.ToRealTimeFinish(working - lag), false);
                    }
                }

                int relLogicalDate = relLogicalDates.rawArrayUnsafe[relId];
                int freeFloat = calendar.GetWorkingMinutesBetween(relLogicalDate, succDate);
                int totalFloat = succLate.data == int.MaxValue
                    ? int.MaxValue
                    : calendar.GetWorkingMinutesBetween(relLogicalDate, (succLate.data >> 1) & int.MaxValue);
                if (type == RelationshipType.FS || type == RelationshipType.FF)
                {
                    finishLateLimit = minInstant(finishLateLimit, lateLimit);
                    finishFreeFloat = Math.Min(finishFreeFloat, freeFloat);
                    finishTotalFloat = Math.Min(finishTotalFloat, totalFloat);
                    finishIsDriving = finishIsDriving || relLogicalDate >= succDrivingDate;
                }
                else
                {
                    startLateLimit = minInstant(startLateLimit, lateLimit);
                    startFreeFloat = Math.Min(startFreeFloat, freeFloat);
                    startTotalFloat = Math.Min(startTotalFloat, totalFloat);
                    startIsDriving = startIsDriving || relLogicalDate >= succDrivingDate;
                }

                relTotalFloats.rawArrayUnsafe[relId] = totalFloat;
                relDrivingFloats.rawArrayUnsafe[relId] = succFloat == int.MaxValue ? int.MaxValue : succFloat + freeFloat;
            }

            relPosition++;
            hasMore = (relationship.numericPayloadX1 & 0x8000000) == 0;
        }

        int actId = activity.id;
        backwardOutput.actLogicalLateStarts.rawArrayUnsafe[actId] = startLateLimit;
        if ((ActivityConstraintType)(activity.constraintPayload & 7) == ActivityConstraintType.ALAP && activity.actualStart == int.MaxValue)
        {
            int toProjectFinish = calendar.GetWorkingMinutesBetween(actEarlyFinishes.rawArrayUnsafe[actId], forwardOutput.projectFinish);
            int minToShift = Math.Min(Math.Min(startFreeFloat, finishFreeFloat), toProjectFinish);
            if (minToShift > 0)
            {
                // This path passes false and null, so shiftALAPActivity records no pseudo-shifting
                // activities here.
                shiftALAPActivity(false, null, forwardOutput, activity, actEarlyStarts, actEarlyFinishes, calendar, minToShift);
            }
        }

        ActivityType activityType = (ActivityType)(activity.numericPayloadX3 & 7);
        if (targetActivityId.IsSome)
        {
            if (targetActivityId.Value == actId)
            {
                actFloatIsFromProjectFinish.rawArrayUnsafe[actId] = false;
                actStartTotalFloats.rawArrayUnsafe[actId] = 0;
                actFinishTotalFloats.rawArrayUnsafe[actId] = 0;
                actStartIsDriving.rawArrayUnsafe[actId] = true;
                actFinishIsDriving.rawArrayUnsafe[actId] = true;
                (InstantWithStability, InstantWithStability) targetLateDates = activity.actualFinish < int.MaxValue
                    ? (new InstantWithStability(int.MaxValue), new InstantWithStability(int.MaxValue))
                    : computeTargetLateDates(forwardOutput, activity, calendar);
                actLateStarts.rawArrayUnsafe[actId] = targetLateDates.Item1;
                actLateFinishes.rawArrayUnsafe[actId] = targetLateDates.Item2;
                return;
            }

            actFloatIsFromProjectFinish.rawArrayUnsafe[actId] = false;
            actStartTotalFloats.rawArrayUnsafe[actId] = startTotalFloat;
            actFinishTotalFloats.rawArrayUnsafe[actId] = finishTotalFloat;
            actStartIsDriving.rawArrayUnsafe[actId] = startIsDriving;
            actFinishIsDriving.rawArrayUnsafe[actId] = finishIsDriving;
            (InstantWithStability, InstantWithStability) targetLogicalDates;
            if (activityType == ActivityType.StartMilestone)
            {
                targetLogicalDates = (minInstant(startLateLimit, finishLateLimit), new InstantWithStability(int.MaxValue));
            }
            else if (activityType == ActivityType.FinishMilestone)
            {
                targetLogicalDates = (new InstantWithStability(int.MaxValue), minInstant(startLateLimit, finishLateLimit));
            }
            else
            {
                targetLogicalDates = (startLateLimit, finishLateLimit);
            }

            (InstantWithStability, InstantWithStability) lateDates = computeActivityLateDates<TCalendarVersion>(schedule, activity, targetLogicalDates);
            actLateStarts.rawArrayUnsafe[actId] = lateDates.Item1;
            actLateFinishes.rawArrayUnsafe[actId] = lateDates.Item2;
            return;
        }

        int earlyFinish = actEarlyFinishes.rawArrayUnsafe[actId];
        int toFinish = calendar.GetWorkingMinutesBetween(earlyFinish, forwardOutput.projectFinish);
        actFloatIsFromProjectFinish.rawArrayUnsafe[actId] = toFinish < Math.Min(startTotalFloat, finishTotalFloat);
        actStartTotalFloats.rawArrayUnsafe[actId] = startTotalFloat;
        actFinishTotalFloats.rawArrayUnsafe[actId] = Math.Min(finishTotalFloat, toFinish);
        actStartIsDriving.rawArrayUnsafe[actId] = startIsDriving;
        actFinishIsDriving.rawArrayUnsafe[actId] = finishIsDriving || earlyFinish == forwardOutput.projectFinish;
        InstantWithStability projectFinishLimit = InstantWithStability.CreateNoMaxValue(forwardOutput.projectFinish, true);
        (InstantWithStability, InstantWithStability) logicalLateDates;
        if (activityType == ActivityType.StartMilestone)
        {
            logicalLateDates = (minInstant(minInstant(startLateLimit, projectFinishLimit), finishLateLimit), new InstantWithStability(int.MaxValue));
        }
        else if (activityType == ActivityType.FinishMilestone)
        {
            logicalLateDates = (new InstantWithStability(int.MaxValue), minInstant(minInstant(startLateLimit, projectFinishLimit), finishLateLimit));
        }
        else
        {
            logicalLateDates = (startLateLimit, minInstant(projectFinishLimit, finishLateLimit));
        }

        (InstantWithStability, InstantWithStability) computedLateDates = computeActivityLateDates<TCalendarVersion>(schedule, activity, logicalLateDates);
        actLateStarts.rawArrayUnsafe[actId] = computedLateDates.Item1;
        actLateFinishes.rawArrayUnsafe[actId] = computedLateDates.Item2;
    }

    /// <summary>
    /// Rebuilds the critical set from scratch, clearing the buffers and output sets first. Each
    /// non-complete activity whose smaller total float is zero or less enters the set and the
    /// visitation stack. Non-complete activities with flag bit 128 set and no forward impulse
    /// become candidates. The stack, candidates and float arrays then go to one of two routines
    /// chosen by mode.
    /// </summary>
    internal static void computeCriticalSet<TCalendarVersion>(CriticalSetCalculationMode mode, ScheduleInputs<TCalendarVersion> schedule, ScheduleCalculationBuffers buffers, ForwardPassOutput forwardPass, BackwardPassOutput backwardPass, CriticalSetOutput output)
    {
        TypedIndexArray<bool> actHasImpulse = forwardPass.actHasImpulse;
        TypedIndexArray<ActivityStatus> actStatuses = forwardPass.actStatuses;
        Stack<int> activityStack = buffers.criticalSetVisitationStack;
        List<int> candidateActIds = buffers.logicSourceIds;
        TypedIndexArray<int> actStartTotalFloats = backwardPass.actStartTotalFloats;
        TypedIndexArray<int> actFinishTotalFloats = backwardPass.actFinishTotalFloats;
        TypedIndexArray<int> relTotalFloats = backwardPass.relTotalFloats;
        HashSet<int> criticalSet = output.criticalSet;
        HashSet<int> criticalSetAdditions = output.criticalSetAdditions;
        TypedIndexArray<ActivityInputs> activities = schedule.activities;
        candidateActIds.Clear();
        activityStack.Clear();
        criticalSet.Clear();
        criticalSetAdditions.Clear();
        // This loop runs over every activity id from 0, not over topological positions from
        // activeActivityOffset as the passes do.
        int last = schedule.activities.rawArrayUnsafe.Length - 1;
        for (int actId = 0; actId <= last; actId++)
        {
            // Activities marked Complete never enter the set or the candidates; forwardPass marks
            // both activities with actual finishes and those lacking flag bit 128 as Complete.
            if (actStatuses.rawArrayUnsafe[actId] != ActivityStatus.Complete)
            {
                if (Math.Min(actStartTotalFloats.rawArrayUnsafe[actId], actFinishTotalFloats.rawArrayUnsafe[actId]) <= 0)
                {
                    criticalSet.Add(actId);
                    activityStack.Push(actId);
                }

                if (!actHasImpulse.rawArrayUnsafe[actId] && (activities.rawArrayUnsafe[actId].flags & 128) != 0)
                {
                    candidateActIds.Add(actId);
                }
            }
        }

        if (mode is CriticalSetCalculationMode.AnalyzeSetAdditionTime)
        {
            computeCriticalSetAdditionTimes<TCalendarVersion>(mode, schedule, output, activityStack, candidateActIds, actStartTotalFloats, actFinishTotalFloats, relTotalFloats, criticalSet, criticalSetAdditions, activities);
        }
        else
        {
            computeCriticalSetNormal<TCalendarVersion>(schedule, output, activityStack, candidateActIds, actStartTotalFloats, actFinishTotalFloats, relTotalFloats, criticalSet, criticalSetAdditions, activities);
        }
    }

    /// <summary>
    /// Applies ALAP shifts in a forward walk after the forward pass, using successors' adjusted
    /// starts, their early finishes and the relationship logical dates. Only ALAP activities gather
    /// free floats, but every active position gets its adjusted start rewritten.
    /// postALAPProjectFinish starts from projectFinish and only grows, so it never ends earlier
    /// than projectFinish.
    /// </summary>
    internal static void doALAPFinalization<TCalendarVersion>(ScheduleInputs<TCalendarVersion> schedule, bool isForwardImpulse, HashSet<int> pseudoShiftingActsOutput, ScheduleCalculationBuffers buffers, ForwardPassOutput output)
    {
        int postALAPProjectFinish = output.projectFinish;
        TypedIndexArray<int> actEarlyStarts = output.actEarlyStarts;
        TypedIndexArray<int> actEarlyFinishes = output.actEarlyFinishes;
        TypedIndexArray<int> actAdjustedStarts = buffers.actBackwardRemStarts;
        TypedIndexArray<int> relLogicalDates = output.relLogicalDates;
        int last = schedule.topoSortedActivityIds.Length - 1;
        for (int position = schedule.activeActivityOffset; position <= last; position++)
        {
            ActivityInputs activity = schedule.activities.rawArrayUnsafe[schedule.topoSortedActivityIds[position]];
            int actId = activity.id;
            bool isALAP = (ActivityConstraintType)(activity.constraintPayload & 7) == ActivityConstraintType.ALAP;
            ProcessedCalendar calendar = schedule.calendars.rawArrayUnsafe[activity.calendarId];
            int minSuccessorStart = int.MaxValue;
            int startFreeFloat = int.MaxValue;
            int finishFreeFloat = int.MaxValue;
            int relPosition = activity.firstSuccessorRelationship;
            bool hasMore = relPosition >= 0;
            while (hasMore)
            {
                RelationshipInputs relationship = schedule.successorRelationships[relPosition];
                RelationshipType type = (RelationshipType)((relationship.numericPayloadX1 >> 25) & 3);
                if ((relationship.numericPayloadX1 & unchecked((int)0xC0000000)) == unchecked((int)0x80000000))
                {
                    int succId = relationship.linkedActivityId;
                    // toSuccStart picks the successor date: adjusted start for FS and SS, early
                    // finish otherwise. FS and FF feed finish free float, and the other types feed
                    // start free float and minSuccessorStart, so a type bound to the successor's
                    // finish puts that successor's early finish into minSuccessorStart.
                    bool toSuccStart = type == RelationshipType.FS || type == RelationshipType.SS;
                    if (type == RelationshipType.FS || type == RelationshipType.FF)
                    {
                        if (isALAP)
                        {
                            int succDate = toSuccStart ? actAdjustedStarts.rawArrayUnsafe[succId] : actEarlyFinishes.rawArrayUnsafe[succId];
                            int relLogicalDate = relLogicalDates.rawArrayUnsafe[relationship.numericPayloadX1 & 0x1FFFFFF];
                            finishFreeFloat = Math.Min(finishFreeFloat, calendar.GetWorkingMinutesBetween(relLogicalDate, succDate));
                        }
                    }
                    else
                    {
                        int succDate = toSuccStart ? actAdjustedStarts.rawArrayUnsafe[succId] : actEarlyFinishes.rawArrayUnsafe[succId];
                        minSuccessorStart = Math.Min(minSuccessorStart, succDate);
                        if (isALAP)
                        {
                            int relLogicalDate = relLogicalDates.rawArrayUnsafe[relationship.numericPayloadX1 & 0x1FFFFFF];
                            startFreeFloat = Math.Min(startFreeFloat, calendar.GetWorkingMinutesBetween(relLogicalDate, succDate));
                        }
                    }
                }

                relPosition++;
                hasMore = (relationship.numericPayloadX1 & 0x8000000) == 0;
            }

            if (isALAP && activity.actualStart == int.MaxValue)
            {
                // Same shift rule as in the backward pass: the smallest of the two free floats and
                // the working minutes left to the project finish. The shifted dates overwrite the
                // forward early dates in place.
                int toProjectFinish = calendar.GetWorkingMinutesBetween(actEarlyFinishes.rawArrayUnsafe[actId], output.projectFinish);
                int minToShift = Math.Min(Math.Min(startFreeFloat, finishFreeFloat), toProjectFinish);
                if (minToShift > 0)
                {
                    int start;
                    int finish;
                    switch ((ActivityType)(activity.numericPayloadX3 & 7))
                    {
                        case ActivityType.StartMilestone:
                            start = calendar.ToRealTimeStart(calendar.ToWorkingTime(actEarlyStarts.rawArrayUnsafe[actId]) + minToShift);
                            finish = start;
                            break;
                        case ActivityType.FinishMilestone:
                            finish = calendar.ToRealTimeFinish(calendar.ToWorkingTime(actEarlyFinishes.rawArrayUnsafe[actId]) + minToShift);
                            start = finish;
                            break;
                        default:
                            start = calendar.ToRealTimeStart(calendar.ToWorkingTime(actEarlyStarts.rawArrayUnsafe[actId]) + minToShift);
                            finish = Math.Max(start, calendar.ToRealTimeFinish(calendar.ToWorkingTime(actEarlyFinishes.rawArrayUnsafe[actId]) + minToShift));
                            break;
                    }

                    postALAPProjectFinish = Math.Max(postALAPProjectFinish, finish);
                    actEarlyStarts.rawArrayUnsafe[actId] = start;
                    actEarlyFinishes.rawArrayUnsafe[actId] = finish;
                    if (isForwardImpulse)
                    {
                        pseudoShiftingActsOutput.Add(actId);
                    }
                }
            }

            // The early start is read after any shift, so a shifted activity's adjusted start is
            // its new early start.
            int earlyStart = actEarlyStarts.rawArrayUnsafe[actId];
            actAdjustedStarts.rawArrayUnsafe[actId] = activity.actualStart < int.MaxValue
                ? Math.Min(earlyStart, minSuccessorStart)
                : earlyStart;
        }

        output.postALAPProjectFinish = postALAPProjectFinish;
    }

    /// <summary>
    /// Computes early dates in topological order from activeActivityOffset and relies on each
    /// predecessor having been written earlier in the same loop. The impulse argument selects which
    /// impulseData arrays are read and written; arrays a mode does not use are set to empty and are
    /// never indexed. Each activity passes through logical dates, then actuals and the data date,
    /// then constraints, and under a forward impulse stall and push detection, before its early
    /// dates and status are stored and projectFinish grows.
    /// </summary>
    public static void forwardPass<TCalendarVersion>(bool finalizeALAPs, ScheduleInputs<TCalendarVersion> schedule, ScheduleCalculationBuffers buffers, ForwardPassOutput output, Impulse impulse, ImpulseData impulseData)
    {
        // The data date is copied first because computeLogicalDates and computeLogicalDatesP6 read
        // it from output.inputDataDate.
        output.inputDataDate = schedule.dataDate;
        ForwardPassMode mode = schedule.currentForwardPassMode;
        int dataDate = schedule.dataDate;
        TypedIndexArray<int> relRemainingLags = schedule.remLags;
        TypedIndexArray<int> actEarlyStarts = output.actEarlyStarts;
        TypedIndexArray<int> actEarlyFinishes = output.actEarlyFinishes;
        TypedIndexArray<int> relLogicalDates = output.relLogicalDates;
        TypedIndexArray<bool> relHasImpulse = output.relHasImpulse;
        TypedIndexArray<bool> relDrivenByActual = output.relDrivenByActual;
        TypedIndexArray<bool> actHasImpulse = output.actHasImpulse;
        TypedIndexArray<bool> actStartHasImpulse = output.actStartHasImpulse;
        TypedIndexArray<ActivityStatus> actStatuses = output.actStatuses;
        Dictionary<int, int> actAlternativeFinishes = output.actAlternativeFinishes;
        // Alternative finishes are rebuilt each pass; the Dictionary.Add below would throw on a
        // key left from an earlier call.
        actAlternativeFinishes.Clear();

        bool isBackwardImpulse;
        bool isForwardImpulse;
        TypedIndexArray<bool> actHasBackwardImpulse;
        Dictionary<int, int> actMinRemainingBeforeStall;
        TypedIndexArray<bool> actWasPushed;
        TypedIndexArray<bool> actIsBeingPushed;
        TypedIndexArray<bool> actStartIsBeingPushed;
        TypedIndexArray<bool> actIsShifting;
        HashSet<int> pseudoShiftingActs;
        TypedIndexArray<bool> lagImpulseActs;
        switch (impulse)
        {
            case Impulse.None:
                isBackwardImpulse = false;
                isForwardImpulse = false;
                actHasBackwardImpulse = TypedIndexArray<bool>.Empty;
                actMinRemainingBeforeStall = null;
                actWasPushed = TypedIndexArray<bool>.Empty;
                actIsBeingPushed = TypedIndexArray<bool>.Empty;
                actStartIsBeingPushed = TypedIndexArray<bool>.Empty;
                actIsShifting = TypedIndexArray<bool>.Empty;
                pseudoShiftingActs = null;
                lagImpulseActs = TypedIndexArray<bool>.Empty;
                break;
            case Impulse.Backward:
                isBackwardImpulse = true;
                isForwardImpulse = false;
                actHasBackwardImpulse = impulseData.actHasBackwardImpulse;
                actMinRemainingBeforeStall = null;
                actWasPushed = TypedIndexArray<bool>.Empty;
                actIsBeingPushed = TypedIndexArray<bool>.Empty;
                actStartIsBeingPushed = TypedIndexArray<bool>.Empty;
                actIsShifting = TypedIndexArray<bool>.Empty;
                pseudoShiftingActs = null;
                lagImpulseActs = impulseData.actHasBackwardImpulse;
                break;
            case Impulse.Forward:
                // The pseudo-shifting set is cleared at the start of the pass because ALAP shifts
                // add to it later.
                impulseData.pseudoShiftingALAPActsOutput.Clear();
                isBackwardImpulse = false;
                isForwardImpulse = true;
                actHasBackwardImpulse = TypedIndexArray<bool>.Empty;
                actMinRemainingBeforeStall = impulseData.actMinRemainingBeforeStall;
                actWasPushed = impulseData.actWasPushedOutput;
                actIsBeingPushed = impulseData.actIsBeingPushedOutput;
                actStartIsBeingPushed = impulseData.actStartIsBeingPushedOutput;
                actIsShifting = impulseData.actIsShiftingOutput;
                pseudoShiftingActs = impulseData.pseudoShiftingALAPActsOutput;
                // Under a forward impulse the lag endpoints follow actIsShiftingOutput, the same
                // array this loop fills, so each predecessor's flag is already updated when a
                // successor reads it.
                lagImpulseActs = impulseData.actIsShiftingOutput;
                break;
            default:
                throw new Exception("impossible");
        }

        // These minimums start unbounded and only shrink; they are published to impulseData after
        // the loop, and only under a forward impulse.
        int minUntilNextPotentialIsShiftingChange = int.MaxValue;
        int minUntilNextStartJump = int.MaxValue;
        int minUntilNextFinishJump = int.MaxValue;
        // projectFinish starts at 0, so a schedule with no active activity leaves it at 0.
        int projectFinish = 0;
        int last = schedule.topoSortedActivityIds.Length - 1;
        for (int position = schedule.activeActivityOffset; position <= last; position++)
        {
            ActivityInputs activity = schedule.activities.rawArrayUnsafe[schedule.topoSortedActivityIds[position]];
            int actId = activity.id;
            // Activities without flag bit 128 are treated as complete with no dates. Their early
            // and logical dates become int.MinValue and every incoming relationship is cleared, so
            // their successors get no contribution from them.
            if ((activity.flags & 128) == 0)
            {
                actEarlyStarts.rawArrayUnsafe[actId] = int.MinValue;
                actEarlyFinishes.rawArrayUnsafe[actId] = int.MinValue;
                output.actLogicalStarts.rawArrayUnsafe[actId] = int.MinValue;
                actStatuses.rawArrayUnsafe[actId] = ActivityStatus.Complete;
                actHasImpulse.rawArrayUnsafe[actId] = false;
                actStartHasImpulse.rawArrayUnsafe[actId] = false;
                Span<RelationshipInputs> clearedRelationships = Helpers.getActivityPredecessorRelationships<TCalendarVersion>(schedule, activity);
                foreach (RelationshipInputs relationship in clearedRelationships)
                {
                    int relId = relationship.numericPayloadX1 & 0x1FFFFFF;
                    relLogicalDates.rawArrayUnsafe[relId] = int.MinValue;
                    relHasImpulse.rawArrayUnsafe[relId] = false;
                    relDrivenByActual.rawArrayUnsafe[relId] = false;
                    relRemainingLags.rawArrayUnsafe[relId] = 0;
                }

                // Impulse flags are cleared as well, so these activities never act as shifting
                // predecessors for their successors.
                if (isForwardImpulse)
                {
                    actWasPushed.rawArrayUnsafe[actId] = false;
                    actIsShifting.rawArrayUnsafe[actId] = false;
                    actIsBeingPushed.rawArrayUnsafe[actId] = false;
                    actStartIsBeingPushed.rawArrayUnsafe[actId] = false;
                }

                continue;
            }

            ActivityType activityType = (ActivityType)(activity.numericPayloadX3 & 7);
            ProcessedCalendar calendar = schedule.calendars.rawArrayUnsafe[activity.calendarId];
            int duration = activity.remainingDuration;
            ActivityConstraintType constraint = (ActivityConstraintType)(activity.constraintPayload & 7);
            // A backward impulse makes start conversions use the finish side of a working minute
            // instead of the start side throughout this activity's placement.
            bool hasBackwardImpulse = isBackwardImpulse && actHasBackwardImpulse.rawArrayUnsafe[actId];
            (int, int) logicalDates = mode.Equals(ForwardPassMode.SDA)
                ? computeLogicalDates<TCalendarVersion>(impulse, lagImpulseActs, schedule, activity, output)
                : computeLogicalDatesP6<TCalendarVersion>(schedule, activity, output);
            // The logical dates come from computeLogicalDates in SDA mode and from
            // computeLogicalDatesP6 in any other mode. Either routine also writes this activity's
            // relationship outputs and impulse flags.
            int logicalStart = logicalDates.Item1;
            int logicalFinish = logicalDates.Item2;

            (int, int) logicalEarlyDates;
            // A finish milestone has one date. If finished, it is its logical finish bounded below
            // by the actual finish capped at the data date. If unfinished, it is the later of
            // logical finish and data date, moved to the next start or finish point of the
            // calendar.
            if (activityType == ActivityType.FinishMilestone)
            {
                int date = activity.actualFinish < int.MaxValue
                    ? Math.Max(logicalFinish, Math.Min(dataDate, activity.actualFinish))
                    : calendar.ShiftToNextStartOrFinish(Math.Max(logicalFinish, dataDate));
                logicalEarlyDates = (date, date);
            }
            else if (logicalFinish > int.MinValue)
            {
                // If finishWorking is below the duration, the backward step would give a negative
                // working index. startFromFinish then becomes int.MinValue, so start logic or the
                // data date wins.
                int finishWorking = calendar.ToWorkingTime(logicalFinish);
                int startFromFinish;
                if (finishWorking < duration)
                {
                    startFromFinish = int.MinValue;
                }
                else if (hasBackwardImpulse)
                {
                    startFromFinish = calendar.ToRealTimeFinish(finishWorking - duration);
                }
                else
                {
                    startFromFinish = calendar.ToRealTimeStart(finishWorking - duration);
                }

                (int, int) unfinishedDates;
                // Start logic wins when the logical start is at or after the start implied by the
                // finish logic, and the data date wins when it is after it. The activity is then
                // laid forward from the later of the two. Example: duration 480 and a logical
                // finish at working minute 1000 imply a start at 520; a logical start at 600 wins,
                // and the finish moves to 1080.
                if (logicalStart >= startFromFinish || dataDate > startFromFinish)
                {
                    int startWorking = calendar.ToWorkingTime(Math.Max(logicalStart, dataDate));
                    int start = hasBackwardImpulse ? calendar.ToRealTimeFinish(startWorking) : calendar.ToRealTimeStart(startWorking);
                    int finish = Math.Max(start, calendar.ToRealTimeFinish(startWorking + duration));
                    // On an exact tie the forward placement can land the finish away from the
                    // logical finish. The logical finish, moved to the next start or finish point,
                    // is then kept as an alternative finish. The backward pass and the impulse
                    // checks use it for finish-bound relationships.
                    if (logicalStart == startFromFinish)
                    {
                        int shiftedFinish = calendar.ShiftToNextStartOrFinish(logicalFinish);
                        if (finish != shiftedFinish)
                        {
                            actAlternativeFinishes.Add(actId, shiftedFinish);
                        }
                    }

                    unfinishedDates = (start, finish);
                }
                else
                {
                    // Finish logic wins: the start comes from the finish, and the finish is the
                    // logical finish moved to the next start or finish point of the calendar,
                    // never before the start.
                    unfinishedDates = (startFromFinish, Math.Max(startFromFinish, calendar.ShiftToNextStartOrFinish(logicalFinish)));
                }

                // A finished activity keeps its actual dates capped at the data date but cannot
                // sit earlier than its logic; the unfinished placement above is discarded.
                if (activity.actualFinish < int.MaxValue)
                {
                    int actualStartBound = Math.Min(dataDate, activity.actualStart);
                    int actualFinishBound = Math.Min(dataDate, activity.actualFinish);
                    // P6 mode lets a finish predecessor also hold back the start of a completed
                    // activity; SDA mode applies only the start logic to the start.
                    if (!mode.Equals(ForwardPassMode.P6))
                    {
                        logicalEarlyDates = (
                            Math.Max(logicalStart, actualStartBound),
                            Math.Max(Math.Max(logicalStart, logicalFinish), actualFinishBound));
                    }
                    else
                    {
                        int latestLogical = Math.Max(logicalStart, logicalFinish);
                        logicalEarlyDates = (Math.Max(latestLogical, actualStartBound), Math.Max(latestLogical, actualFinishBound));
                    }
                }
                else
                {
                    logicalEarlyDates = unfinishedDates;
                }
            }
            else if (activity.actualFinish < int.MaxValue)
            {
                // A finished activity without finish logic bounds both dates by start logic only,
                // using its actual dates capped at the data date.
                logicalEarlyDates = (
                    Math.Max(logicalStart, Math.Min(dataDate, activity.actualStart)),
                    Math.Max(logicalStart, Math.Min(dataDate, activity.actualFinish)));
            }
            else
            {
                // An unfinished activity without finish logic is laid forward from the later of
                // logical start and data date. With no start logic either, logicalStart is
                // int.MinValue and the data date wins.
                int startWorking = calendar.ToWorkingTime(Math.Max(logicalStart, dataDate));
                int start = hasBackwardImpulse
                    ? calendar.ToRealTimeFinishUnsafe(startWorking)
                    : calendar.buffers.toRealTimeStart[startWorking];
                logicalEarlyDates = (start, Math.Max(start, calendar.ToRealTimeFinish(startWorking + duration)));
            }

            int unconstrainedStart = logicalEarlyDates.Item1;
            int unconstrainedFinish = logicalEarlyDates.Item2;
            (int, int) constrainedDates;
            // Constraints apply only to unstarted activities. Started and ASAP activities keep
            // their logic dates except for a resume date.
            if (activity.actualStart < int.MaxValue || constraint == ActivityConstraintType.ASAP)
            {
                // An unfinished activity with flag bit 64 reads the second item of its
                // activitySuspendResumeDates entry. A resume date after the logic start re-lays
                // the activity from the later of the resume date and the data date.
                if ((activity.flags & 64) != 0 && activity.actualFinish == int.MaxValue)
                {
                    int resumeDate = schedule.activitySuspendResumeDates[activity.id].Item2;
                    if (resumeDate > unconstrainedStart)
                    {
                        int startWorking = calendar.ToWorkingTime(Math.Max(resumeDate, dataDate));
                        int start = calendar.ToRealTimeStart(startWorking);
                        constrainedDates = (start, Math.Max(start, calendar.ToRealTimeFinish(startWorking + duration)));
                    }
                    else
                    {
                        constrainedDates = (unconstrainedStart, unconstrainedFinish);
                    }
                }
                else
                {
                    constrainedDates = (unconstrainedStart, unconstrainedFinish);
                }
            }
            else if (constraint == ActivityConstraintType.MS)
            {
                // MS ignores the logic dates: the activity starts at the constraint date, or at
                // the data date if that is later. The constraint date sits in constraintPayload
                // above its three type bits.
                int constraintDate = activity.constraintPayload >> 3;
                int startWorking = calendar.ToWorkingTime(Math.Max(constraintDate, dataDate));
                int start = hasBackwardImpulse ? calendar.ToRealTimeFinish(startWorking) : calendar.ToRealTimeStart(startWorking);
                constrainedDates = (start, Math.Max(start, calendar.ToRealTimeFinish(startWorking + duration)));
            }
            else if (constraint == ActivityConstraintType.MF)
            {
                // MF places the finish on the constraint date. If the duration does not fit before
                // it, start is set just before the data date so the data-date branch takes over;
                // that branch also applies whenever the implied start lies before the data date.
                int constraintDate = activity.constraintPayload >> 3;
                if (activityType == ActivityType.FinishMilestone)
                {
                    int date = calendar.ShiftToNextStartOrFinish(Math.Max(constraintDate, dataDate));
                    constrainedDates = (date, date);
                }
                else
                {
                    int finishWorking = calendar.ToWorkingTime(constraintDate);
                    int start;
                    if (duration > finishWorking)
                    {
                        start = dataDate - 1;
                    }
                    else if (hasBackwardImpulse)
                    {
                        start = calendar.ToRealTimeFinish(finishWorking - duration);
                    }
                    else
                    {
                        start = calendar.ToRealTimeStart(finishWorking - duration);
                    }

                    if (dataDate > start)
                    {
                        int dataDateWorking = calendar.ToWorkingTime(dataDate);
                        int dataDateStart = hasBackwardImpulse ? calendar.ToRealTimeFinish(dataDateWorking) : calendar.ToRealTimeStart(dataDateWorking);
                        constrainedDates = (dataDateStart, Math.Max(dataDateStart, calendar.ToRealTimeFinish(dataDateWorking + duration)));
                    }
                    else
                    {
                        constrainedDates = (start, Math.Max(start, calendar.ToRealTimeFinish(finishWorking)));
                    }
                }
            }
            else if (constraint == ActivityConstraintType.SOOA)
            {
                // SOOA only pushes: the constraint replaces the logic dates when it falls after
                // the unconstrained start.
                int constraintDate = activity.constraintPayload >> 3;
                if (constraintDate > unconstrainedStart)
                {
                    int startWorking = calendar.ToWorkingTime(Math.Max(constraintDate, dataDate));
                    int start = hasBackwardImpulse ? calendar.ToRealTimeFinish(startWorking) : calendar.ToRealTimeStart(startWorking);
                    constrainedDates = (start, Math.Max(start, calendar.ToRealTimeFinish(startWorking + duration)));
                }
                else
                {
                    constrainedDates = (unconstrainedStart, unconstrainedFinish);
                }
            }
            else if (constraint == ActivityConstraintType.FOOA)
            {
                // FOOA builds a placement finishing on the constraint date and uses it only when
                // that finish is later than the unconstrained finish. When the duration does not
                // fit, the start becomes 0.
                int constraintDate = activity.constraintPayload >> 3;
                int finishWorking = calendar.ToWorkingTime(constraintDate);
                int start;
                if (activityType == ActivityType.FinishMilestone)
                {
                    start = calendar.ShiftToNextStartOrFinish(constraintDate);
                }
                else if (finishWorking < duration)
                {
                    start = 0;
                }
                else if (hasBackwardImpulse)
                {
                    start = calendar.ToRealTimeFinish(finishWorking - duration);
                }
                else
                {
                    start = calendar.ToRealTimeStart(finishWorking - duration);
                }

                int finish = Math.Max(start, calendar.ToRealTimeFinish(finishWorking));
                constrainedDates = finish > unconstrainedFinish ? (start, finish) : (unconstrainedStart, unconstrainedFinish);
            }
            else
            {
                constrainedDates = (unconstrainedStart, unconstrainedFinish);
            }

            int earlyStart = constrainedDates.Item1;
            int earlyFinish = constrainedDates.Item2;
            // Under a forward impulse this block detects whether the activity is pushed by
            // shifting predecessors or stalls at the data date, and records how far time may
            // advance before that changes.
            if (isForwardImpulse)
            {
                // Only unfinished activities can stall, and a started one only when its
                // actMinRemainingBeforeStall entry is 0. The dictionary is indexed only for
                // started, unfinished activities, so those need an entry.
                bool canStall = activity.actualFinish == int.MaxValue
                    && (activity.actualStart == int.MaxValue || actMinRemainingBeforeStall[actId] == 0);
                // Unstarted activities with an MS or MF constraint cannot be pushed by
                // predecessors; started activities always can.
                bool canBePushed = activity.actualStart < int.MaxValue
                    || (constraint != ActivityConstraintType.MS && constraint != ActivityConstraintType.MF);
                bool stallsAtDataDate = earlyStart == dataDate && canStall;
                int startSlack = int.MaxValue;
                int finishSlack = int.MaxValue;
                Span<RelationshipInputs> predRelationships = Helpers.getActivityPredecessorRelationships<TCalendarVersion>(schedule, activity);
                if (canBePushed)
                {
                    // Only active relationships from shifting predecessors count. The gap is the
                    // working minutes on the predecessor's calendar from the relationship's
                    // logical date to this activity's matching date, and a gap of 0 marks the
                    // activity as being pushed below.
                    foreach (RelationshipInputs relationship in predRelationships)
                    {
                        if ((relationship.numericPayloadX1 & unchecked((int)0xC0000000)) != unchecked((int)0x80000000))
                        {
                            continue;
                        }

                        int predId = relationship.linkedActivityId;
                        if (!actIsShifting.rawArrayUnsafe[predId])
                        {
                            continue;
                        }

                        int relId = relationship.numericPayloadX1 & 0x1FFFFFF;
                        int relLogicalDate = relLogicalDates.rawArrayUnsafe[relId];
                        ActivityInputs pred = schedule.activities.rawArrayUnsafe[predId];
                        ProcessedCalendar predCalendar = schedule.calendars.rawArrayUnsafe[pred.calendarId];
                        if (relLogicalDate < 0)
                        {
                            throw new Exception("fix");
                        }

                        RelationshipType type = (RelationshipType)((relationship.numericPayloadX1 >> 25) & 3);
                        int succDate;
                        if (type == RelationshipType.FS || type == RelationshipType.SS)
                        {
                            succDate = earlyStart;
                        }
                        else if (actAlternativeFinishes.TryGetValue(activity.id, out int alternativeFinish))
                        {
                            succDate = alternativeFinish;
                        }
                        else
                        {
                            succDate = earlyFinish;
                        }

                        int gap;
                        // A relationship leaving the predecessor's start (neither FS nor FF)
                        // cannot push when the predecessor has started and its start is not being
                        // pushed, so its gap is treated as unlimited.
                        if (type != RelationshipType.FS && type != RelationshipType.FF
                            && pred.actualStart < int.MaxValue && !actStartIsBeingPushed.rawArrayUnsafe[predId])
                        {
                            gap = int.MaxValue;
                        }
                        else
                        {
                            gap = predCalendar.GetWorkingMinutesBetween(relLogicalDate, succDate);
                        }

                        // A positive remaining lag lowers minUntilNextFinishJump and a negative
                        // one lowers minUntilNextStartJump. Each uses the real-time distance from
                        // the relationship's logical date to the next nonworking period on the
                        // predecessor's calendar.
                        if ((relationship.numericPayloadX1 & 0x20000000) != 0 && gap < int.MaxValue)
                        {
                            int lag = relRemainingLags.rawArrayUnsafe[relId];
                            if (lag > 0)
                            {
                                minUntilNextFinishJump = Math.Min(minUntilNextFinishJump, predCalendar.GetRealTimeDistanceToNextNonworkingPeriod(relLogicalDate));
                            }
                            else if (lag < 0)
                            {
                                minUntilNextStartJump = Math.Min(minUntilNextStartJump, predCalendar.GetRealTimeDistanceToNextNonworkingPeriod(relLogicalDate));
                            }
                        }

                        if (type == RelationshipType.FS || type == RelationshipType.SS)
                        {
                            startSlack = Math.Min(startSlack, gap);
                        }
                        else
                        {
                            finishSlack = Math.Min(finishSlack, gap);
                        }
                    }
                }

                // isPushed compares with actEarlyStarts and actEarlyFinishes before they are
                // overwritten at the end of this iteration, so it sees the dates that were stored
                // for this activity before this pass.
                bool isPushed = startSlack == 0 || finishSlack == 0
                    || earlyStart > actEarlyStarts.rawArrayUnsafe[actId]
                    || earlyFinish > actEarlyFinishes.rawArrayUnsafe[actId];
                int newStart = earlyStart;
                int newFinish = earlyFinish;
                // An unfinished activity that is pushed or stalls at the data date has its finish
                // pulled to the start side of its working minute; a finish milestone moves its
                // single date with it.
                if (activity.actualFinish == int.MaxValue && (startSlack == 0 || finishSlack == 0 || stallsAtDataDate))
                {
                    int stalledFinish = calendar.ToRealTimeStart(calendar.buffers.toWorkingTime[earlyFinish]);
                    newStart = activityType == ActivityType.FinishMilestone ? stalledFinish : earlyStart;
                    newFinish = stalledFinish;
                }

                // If that changed the finish, the slacks and the stall check are recomputed
                // against the adjusted dates, so isShifting matches where the activity now sits.
                // The lag-based jump limits from the first scan are kept.
                if (earlyFinish != newFinish)
                {
                    stallsAtDataDate = newStart == dataDate && canStall;
                    startSlack = int.MaxValue;
                    finishSlack = int.MaxValue;
                    if (canBePushed)
                    {
                        foreach (RelationshipInputs relationship in predRelationships)
                        {
                            if ((relationship.numericPayloadX1 & unchecked((int)0xC0000000)) != unchecked((int)0x80000000))
                            {
                                continue;
                            }

                            int predId = relationship.linkedActivityId;
                            if (!actIsShifting.rawArrayUnsafe[predId])
                            {
                                continue;
                            }

                            ActivityInputs pred = schedule.activities.rawArrayUnsafe[predId];
                            ProcessedCalendar predCalendar = schedule.calendars.rawArrayUnsafe[pred.calendarId];
                            int relLogicalDate = relLogicalDates.rawArrayUnsafe[relationship.numericPayloadX1 & 0x1FFFFFF];
                            if (relLogicalDate < 0)
                            {
                                throw new Exception("fix");
                            }

                            RelationshipType type = (RelationshipType)((relationship.numericPayloadX1 >> 25) & 3);
                            int succDate = type == RelationshipType.FS || type == RelationshipType.SS ? newStart : newFinish;
                            int gap;
                            if (type != RelationshipType.FS && type != RelationshipType.FF
                                && pred.actualStart < int.MaxValue && !actStartIsBeingPushed.rawArrayUnsafe[predId])
                            {
                                gap = int.MaxValue;
                            }
                            else
                            {
                                gap = predCalendar.GetWorkingMinutesBetween(relLogicalDate, succDate);
                            }

                            if (type == RelationshipType.FS || type == RelationshipType.SS)
                            {
                                startSlack = Math.Min(startSlack, gap);
                            }
                            else
                            {
                                finishSlack = Math.Min(finishSlack, gap);
                            }
                        }
                    }
                }

                // isShifting means zero slack or a stall at the data date. The smallest non-zero
                // slack limits minUntilNextPotentialIsShiftingChange. Example: slacks 90 and 40
                // give 40, and a zero slack adds nothing to that minimum.
                int slack = Math.Min(startSlack, finishSlack);
                bool isShifting = slack == 0 || stallsAtDataDate;
                actWasPushed.rawArrayUnsafe[actId] = isPushed;
                actIsShifting.rawArrayUnsafe[actId] = isShifting;
                actIsBeingPushed.rawArrayUnsafe[actId] = slack == 0;
                actStartIsBeingPushed.rawArrayUnsafe[actId] = startSlack == 0;
                minUntilNextPotentialIsShiftingChange = Math.Min(minUntilNextPotentialIsShiftingChange, slack == 0 ? int.MaxValue : slack);
                // A shifting, unfinished activity also limits how far time may advance before its
                // start or finish reaches a nonworking period on its own calendar; a milestone
                // limits only its one side.
                if (isShifting && activity.actualFinish == int.MaxValue)
                {
                    switch (activityType)
                    {
                        case ActivityType.StartMilestone:
                            minUntilNextStartJump = Math.Min(minUntilNextStartJump, calendar.GetRealTimeDistanceToNextNonworkingPeriod(newStart));
                            break;
                        case ActivityType.FinishMilestone:
                            minUntilNextFinishJump = Math.Min(minUntilNextFinishJump, calendar.GetRealTimeDistanceToNextNonworkingPeriod(newFinish));
                            break;
                        default:
                            minUntilNextStartJump = Math.Min(minUntilNextStartJump, calendar.GetRealTimeDistanceToNextNonworkingPeriod(newStart));
                            minUntilNextFinishJump = Math.Min(minUntilNextFinishJump, calendar.GetRealTimeDistanceToNextNonworkingPeriod(newFinish));
                            break;
                    }
                }

                earlyStart = newStart;
                earlyFinish = newFinish;
            }

            actEarlyStarts.rawArrayUnsafe[actId] = earlyStart;
            actEarlyFinishes.rawArrayUnsafe[actId] = earlyFinish;
            // Status follows the actual dates alone: an actual finish means Complete, an actual
            // start alone InProgress, and neither Unstarted.
            if (activity.actualFinish < int.MaxValue)
            {
                actStatuses.rawArrayUnsafe[actId] = ActivityStatus.Complete;
            }
            else if (activity.actualStart < int.MaxValue)
            {
                actStatuses.rawArrayUnsafe[actId] = ActivityStatus.InProgress;
            }
            else
            {
                actStatuses.rawArrayUnsafe[actId] = ActivityStatus.Unstarted;
            }

            // Skipped activities leave the loop earlier, so they never raise projectFinish.
            projectFinish = Math.Max(projectFinish, earlyFinish);
        }

        output.projectFinish = projectFinish;
        // With finalizeALAPs set, the ALAP shifts run here. Otherwise this call shifts nothing,
        // and postALAPProjectFinish simply equals projectFinish.
        if (finalizeALAPs)
        {
            doALAPFinalization<TCalendarVersion>(schedule, isForwardImpulse, pseudoShiftingActs, buffers, output);
        }
        else
        {
            output.postALAPProjectFinish = output.projectFinish;
        }

        if (isForwardImpulse)
        {
            // The minimums are published only under a forward impulse; other modes leave
            // impulseData's values unchanged.
            impulseData.minUntilNextPotentialIsShiftingChange = minUntilNextPotentialIsShiftingChange;
            impulseData.minUntilNextStartJump = minUntilNextStartJump;
            impulseData.minUntilNextFinishJump = minUntilNextFinishJump;
        }
    }

    /// <summary>
    /// Runs the reverse walk toward the project finish, from the last topological position down to
    /// activeActivityOffset, so successors are processed before their predecessors. Active
    /// activities go to backwardPassProcessActivity in non-P6 modes and to the P6 variant in P6
    /// mode; the others are cleared to sentinels.
    /// </summary>
    private static void backwardPassToProjectFinish<TCalendarVersion>(ScheduleInputs<TCalendarVersion> schedule, ScheduleCalculationBuffers buffers, ImpulseData impulseData, ForwardPassOutput forwardOutput, BackwardPassOutput output, bool isForwardImpulse)
    {
        if (!schedule.currentForwardPassMode.Equals(ForwardPassMode.P6))
        {
            for (int position = schedule.topoSortedActivityIds.Length - 1; position >= schedule.activeActivityOffset; position--)
            {
                ActivityInputs activity = schedule.activities.rawArrayUnsafe[schedule.topoSortedActivityIds[position]];
                if ((activity.flags & 128) != 0)
                {
                    backwardPassProcessActivity<TCalendarVersion>(FSharpValueOption<int>.ValueNone, schedule, buffers, isForwardImpulse, impulseData.pseudoShiftingALAPActsOutput, forwardOutput, output, activity);
                }
                else
                {
                    backwardPassClearActivityOutput<TCalendarVersion>(schedule, activity, output);
                }
            }

            return;
        }

        for (int position = schedule.topoSortedActivityIds.Length - 1; position >= schedule.activeActivityOffset; position--)
        {
            ActivityInputs activity = schedule.activities.rawArrayUnsafe[schedule.topoSortedActivityIds[position]];
            if ((activity.flags & 128) != 0)
            {
                backwardPassProcessActivityP6<TCalendarVersion>(FSharpValueOption<int>.ValueNone, schedule, buffers, forwardOutput, output, activity);
            }
            else
            {
                backwardPassClearActivityOutput<TCalendarVersion>(schedule, activity, output);
            }
        }
    }

    /// <summary>
    /// Same reverse walk as backwardPassToProjectFinish, but every activity is measured toward the
    /// target id carried by the Activity case. The cast throws for any other case, so callers must
    /// check the case first.
    /// </summary>
    private static void backwardPassToActivity<TCalendarVersion>(BackwardPassTarget target, ScheduleInputs<TCalendarVersion> schedule, ScheduleCalculationBuffers buffers, ImpulseData impulseData, ForwardPassOutput forwardOutput, BackwardPassOutput output, bool isForwardImpulse)
    {
        int targetActivityId = ((BackwardPassTarget.Activity)target).Item;
        FSharpValueOption<int> targetActivityIdOption = FSharpValueOption<int>.NewValueSome(targetActivityId);
        if (!schedule.currentForwardPassMode.Equals(ForwardPassMode.P6))
        {
            for (int position = schedule.topoSortedActivityIds.Length - 1; position >= schedule.activeActivityOffset; position--)
            {
                ActivityInputs activity = schedule.activities.rawArrayUnsafe[schedule.topoSortedActivityIds[position]];
                if ((activity.flags & 128) != 0)
                {
                    backwardPassProcessActivity<TCalendarVersion>(targetActivityIdOption, schedule, buffers, isForwardImpulse, impulseData.pseudoShiftingALAPActsOutput, forwardOutput, output, activity);
                }
                else
                {
                    backwardPassClearActivityOutput<TCalendarVersion>(schedule, activity, output);
                }
            }
        }
        else
        {
            for (int position = schedule.topoSortedActivityIds.Length - 1; position >= schedule.activeActivityOffset; position--)
            {
                ActivityInputs activity = schedule.activities.rawArrayUnsafe[schedule.topoSortedActivityIds[position]];
                if ((activity.flags & 128) != 0)
                {
                    backwardPassProcessActivityP6<TCalendarVersion>(targetActivityIdOption, schedule, buffers, forwardOutput, output, activity);
                }
                else
                {
                    backwardPassClearActivityOutput<TCalendarVersion>(schedule, activity, output);
                }
            }
        }

        // actFloatIsFromProjectFinish is then cleared for every activity id from
        // activeActivityOffset to the end of the array.
        bool[] floatFromProjectFinish = output.actFloatIsFromProjectFinish.rawArrayUnsafe;
        System.Array.Fill(floatFromProjectFinish, false, schedule.activeActivityOffset, floatFromProjectFinish.Length - schedule.activeActivityOffset);
    }

    /// <summary>
    /// Records the data date on the output, then dispatches on the target case. Only a forward
    /// impulse changes the backward behaviour, by letting ALAP shifts record pseudo-shifting
    /// activities in impulseData.
    /// </summary>
    internal static void backwardPass<TCalendarVersion>(BackwardPassTarget target, ScheduleInputs<TCalendarVersion> schedule, ScheduleCalculationBuffers buffers, Impulse impulse, ImpulseData impulseData, ForwardPassOutput forwardOutput, BackwardPassOutput output)
    {
        output.inputDataDate = schedule.dataDate;
        bool isForwardImpulse = impulse == Impulse.Forward;
        if (target is BackwardPassTarget.Activity)
        {
            backwardPassToActivity<TCalendarVersion>(target, schedule, buffers, impulseData, forwardOutput, output, isForwardImpulse);
        }
        else
        {
            backwardPassToProjectFinish<TCalendarVersion>(schedule, buffers, impulseData, forwardOutput, output, isForwardImpulse);
        }
    }

    /// <summary>
    /// Holds the state for one impulse pass. forwardPass writes the three minUntil values at the
    /// end of a forward-impulse pass and fills the output arrays and the pseudo-shifting set
    /// activity by activity during it. actHasBackwardImpulse is read under a backward impulse.
    /// </summary>
    public sealed class ImpulseData
    {
        public ImpulseData(int minUntilNextPotentialIsShiftingChange, int minUntilNextStartJump, int minUntilNextFinishJump, Dictionary<int, int> actMinRemainingBeforeStall, TypedIndexArray<bool> actWasPushedOutput, TypedIndexArray<bool> actIsBeingPushedOutput, TypedIndexArray<bool> actStartIsBeingPushedOutput, TypedIndexArray<bool> actIsShiftingOutput, HashSet<int> pseudoShiftingALAPActsOutput, TypedIndexArray<bool> actHasBackwardImpulse)
        {
            this.minUntilNextPotentialIsShiftingChange = minUntilNextPotentialIsShiftingChange;
            this.minUntilNextStartJump = minUntilNextStartJump;
            this.minUntilNextFinishJump = minUntilNextFinishJump;
            this.actMinRemainingBeforeStall = actMinRemainingBeforeStall;
            this.actWasPushedOutput = actWasPushedOutput;
            this.actIsBeingPushedOutput = actIsBeingPushedOutput;
            this.actStartIsBeingPushedOutput = actStartIsBeingPushedOutput;
            this.actIsShiftingOutput = actIsShiftingOutput;
            this.pseudoShiftingALAPActsOutput = pseudoShiftingALAPActsOutput;
            this.actHasBackwardImpulse = actHasBackwardImpulse;
        }

        /// <summary>
        /// The smallest non-zero slack seen among forward-impulse activities, or int.MaxValue when
        /// none was found.
        /// </summary>
        public int minUntilNextPotentialIsShiftingChange { get; set; }

        /// <summary>
        /// The smallest real-time distance to a nonworking period on the start side, gathered from
        /// negative remaining lags and from the starts of shifting activities.
        /// </summary>
        public int minUntilNextStartJump { get; set; }

        /// <summary>
        /// The finish-side counterpart, gathered from positive remaining lags and from the finishes
        /// of shifting activities.
        /// </summary>
        public int minUntilNextFinishJump { get; set; }

        /// <summary>
        /// Indexed by activity id for started, unfinished activities under a forward impulse; a
        /// value of 0 lets such an activity stall.
        /// </summary>
        public Dictionary<int, int> actMinRemainingBeforeStall { get; }

        public TypedIndexArray<bool> actWasPushedOutput { get; }

        public TypedIndexArray<bool> actIsBeingPushedOutput { get; }

        public TypedIndexArray<bool> actStartIsBeingPushedOutput { get; }

        public TypedIndexArray<bool> actIsShiftingOutput { get; }

        public HashSet<int> pseudoShiftingALAPActsOutput { get; }

        public TypedIndexArray<bool> actHasBackwardImpulse { get; }
    }

    /// <summary>
    /// A two-case target for the backward pass: ProjectFinish, with tag 0 and exposed as one shared
    /// instance, and Activity, with tag 1 and an activity id. The constructors are internal, so
    /// outside code creates instances only through ProjectFinish and NewActivity.
    /// </summary>
    public abstract class BackwardPassTarget : IEquatable<BackwardPassTarget>, System.Collections.IStructuralEquatable, IComparable<BackwardPassTarget>, IComparable, System.Collections.IStructuralComparable
    {
        internal BackwardPassTarget()
        {
        }

        // Structural equality and ordering as F# gives a union: by tag first, then by the activity id.
        public int CompareTo(object obj, System.Collections.IComparer comp)
        {
            var other = (BackwardPassTarget)obj;
            if (other == null) return 1;
            if (Tag != other.Tag) return Tag - other.Tag;
            if (this is Activity activity) {
                int x = activity.Item, y = ((Activity)other).Item;
                return x < y ? -1 : (x > y ? 1 : 0);
            }
            return 0;
        }

        public int CompareTo(BackwardPassTarget obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

        public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

        /// <summary>
        /// The Activity case hashes its id together with its tag and a fixed constant; the
        /// ProjectFinish case hashes to its tag, 0. Example: tag 1 adds (1 &lt;&lt; 6) + (1
        /// &gt;&gt; 2) = 64 to the id.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            if (this is Activity activity) {
                int caseTag = 1;
                return -1640531527 + (activity.Item + ((caseTag << 6) + (caseTag >> 2)));
            }
            return Tag;
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, System.Collections.IEqualityComparer comp) => Equals(obj as BackwardPassTarget);

        /// <summary>
        /// Two targets are equal when their tags match and, for Activity, their ids match; any two
        /// ProjectFinish instances compare equal.
        /// </summary>
        public bool Equals(BackwardPassTarget obj)
        {
            if (obj == null || Tag != obj.Tag) return false;
            return !(this is Activity activity) || activity.Item == ((Activity)obj).Item;
        }

        public sealed override bool Equals(object obj) => Equals(obj as BackwardPassTarget);

        public static BackwardPassTarget ProjectFinish { get; } = new ProjectFinishCase();

        public static BackwardPassTarget NewActivity(int item) => new Activity(item);

        public bool IsProjectFinish => this is ProjectFinishCase;

        public bool IsActivity => this is Activity;

        /// <summary>
        /// Tag drives both CompareTo and Equals, so ProjectFinish always orders before every
        /// Activity.
        /// </summary>
        public int Tag => this is Activity ? 1 : 0;

        internal sealed class ProjectFinishCase : BackwardPassTarget
        {
        }

        public class Activity : BackwardPassTarget
        {
            internal Activity(int item)
            {
                Item = item;
            }

            public int Item { get; }
        }
    }

    /// <summary>
    /// Selects how computeCriticalSet continues after seeding: Normal, or AnalyzeSetAdditionTime,
    /// which carries a per-activity activityWillBeShifting array.
    /// </summary>
    public abstract class CriticalSetCalculationMode
    {
        internal CriticalSetCalculationMode()
        {
        }

        public static CriticalSetCalculationMode Normal { get; } = new NormalCase();

        public static CriticalSetCalculationMode NewAnalyzeSetAdditionTime(TypedIndexArray<bool> activityWillBeShifting) =>
            new AnalyzeSetAdditionTime(activityWillBeShifting);

        public bool IsNormal => this is NormalCase;

        public bool IsAnalyzeSetAdditionTime => this is AnalyzeSetAdditionTime;

        public int Tag => this is AnalyzeSetAdditionTime ? 1 : 0;

        internal sealed class NormalCase : CriticalSetCalculationMode
        {
        }

        public class AnalyzeSetAdditionTime : CriticalSetCalculationMode
        {
            internal AnalyzeSetAdditionTime(TypedIndexArray<bool> activityWillBeShifting)
            {
                this.activityWillBeShifting = activityWillBeShifting;
            }

            public TypedIndexArray<bool> activityWillBeShifting { get; }
        }
    }
}
