/*
 * Turns a calendar of weekly standard shifts plus dated exceptions into minute-indexed lookup
 * tables, and answers scheduling questions from those tables or by walking the calendar day by
 * day. Real time is counted in minutes from a base DateTime and working time in working minutes.
 * The day-walking helpers read standard shifts by DayOfWeek and consume a date-ordered span of
 * exceptions from its head, with getStartForward and getCalendarIntervalShifts as public entry
 * points to that walk. ProcessedCalendar keeps its tables in one UncompressedCalendar, which it
 * replaces with a longer one through Interlocked.CompareExchange whenever a query reaches past the
 * end. ProcessedCalendarCache hands out one lazily built ProcessedCalendar per calendar key, and
 * the record, union and struct types carry structural equality, hashing and ordering.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Drarotro.Internal;

namespace Drarotro.Scheduling
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Calendars
    {
        /// <summary>
        /// Folds the eight field hashes of a CompressedCalendar into one value, starting from the
        /// last-declared field and ending with the first. Each step adds the field's hash and two
        /// shifted copies of the running value to a fixed constant, so the same blocks placed in a
        /// different field order give a different result. The comparer passed in is used for every
        /// field; CompressedCalendar.GetHashCode(comp) is the caller.
        /// </summary>
        internal static int hashCompressedCalendar(IEqualityComparer comp, Calendars.CompressedCalendar _this, Unit _unitVar)
        {
            int hash = 0;
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ReadOnlyMemory<byte>>(comp, _this._shiftToNextStartOrFinishTemplates) + (hash << 6) + (hash >> 2));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ReadOnlyMemory<int>>(comp, _this._shiftToNextStartOrFinishGapFinishes) + (hash << 6) + (hash >> 2));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ReadOnlyMemory<int>>(comp, _this._shiftToNextStartOrFinishIndex) + (hash << 6) + (hash >> 2));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ReadOnlyMemory<byte>>(comp, _this._toRealTimeStartTemplates) + (hash << 6) + (hash >> 2));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ReadOnlyMemory<int>>(comp, _this._toRealTimeStartCumulativeGaps) + (hash << 6) + (hash >> 2));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ReadOnlyMemory<int>>(comp, _this._toRealTimeStartIndex) + (hash << 6) + (hash >> 2));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ReadOnlyMemory<byte>>(comp, _this._toWorkingTimeTemplates) + (hash << 6) + (hash >> 2));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ReadOnlyMemory<int>>(comp, _this._toWorkingTimeIndex) + (hash << 6) + (hash >> 2));
            return hash;
        }

        /// <summary>
        /// Plain lookup of the working-minute count at a real minute. An input below zero, or at or
        /// past the table length, throws IndexOutOfRangeException, so callers that cannot vouch for
        /// the range should go through ProcessedCalendar.ToWorkingTime, which extends the tables
        /// first.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static int toWorkingTime(Calendars.UncompressedCalendar uncompressedData, int input)
        {
            return uncompressedData._toWorkingTime[input];
        }

        /// <summary>
        /// Returns the real minute at which the given working minute begins. The range rule is the
        /// same as for toWorkingTime, but measured against the table indexed by working minute
        /// rather than by real minute.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static int toRealTimeStart(Calendars.UncompressedCalendar uncompressedData, int input)
        {
            return uncompressedData._toRealTimeStart[input];
        }

        /// <summary>
        /// Gives the real minute at which the given number of working minutes has been completed:
        /// one past the start of the last working minute counted. For example, if working minute
        /// 539 starts at real minute 1019 (one shift from 480 to 1020), input 540 returns 1020, the
        /// shift end. toRealTimeStart(540) would instead give the start of the following shift.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static int toRealTimeFinish(Calendars.UncompressedCalendar uncompressedData, int input)
        {
            // Zero working minutes finish at real minute 0, and this branch also keeps the lookup
            // below from reading index −1.
            if (input == 0)
            {
                return 0;
            }
            return uncompressedData._toRealTimeStart[input - 1] + 1;
        }

        /// <summary>
        /// Lookup by real minute into the table read by ShiftToNextStartOrFinish. The range rule is
        /// the same as for toWorkingTime.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static int shiftToNextStartOrFinish(Calendars.UncompressedCalendar uncompressedData, int input)
        {
            return uncompressedData._shiftToNextStartOrFinish[input];
        }

        /// <summary>
        /// Real-minute distance from the given minute to the next nonworking period. int.MaxValue
        /// stands for none ahead, and getWorkingIntervalsBetween tests for exactly that value.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static int getRealTimeDistanceToNextNonworkingPeriod(Calendars.UncompressedCalendar uncompressedData, int input)
        {
            return uncompressedData._realTimeDistanceToNextNonworkingPeriod[input];
        }

        /// <summary>
        /// Appends to output, without clearing it first, the working intervals in real minutes
        /// between start and finish. It uses the toWorkingTime, toRealTimeStart and distance tables
        /// only. Since the loop can map finish itself through toWorkingTime, both start and finish
        /// must lie inside the real-minute tables. If start is not below finish, nothing is added.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1, 
            1, 
            1, 
            1
        })]
        internal static void getWorkingIntervalsBetween(Calendars.UncompressedCalendar uncompressedData, int start, int finish, List<WorkShift> output)
        {
            // Each pass emits one working interval and jumps over the gap that follows it. The
            // first start is the real start of the working minute that holds start, so it lands on
            // the next shift start when start falls in a gap. An interval ends at intervalStart plus the
            // distance to the next nonworking period, clamped to finish. int.MaxValue means no
            // nonworking time lies ahead, so finish is used directly, and this also keeps intervalStart plus
            // distance from overflowing. The next start comes from mapping that end to working
            // time and back to a real start, which skips the nonworking gap. The loop ends once
            // the next start reaches finish.
            for (int intervalStart = uncompressedData._toRealTimeStart[uncompressedData._toWorkingTime[start]]; intervalStart < finish; )
            {
                // Example, assuming tables for one shift per day from 480 to 1020, with start 500
                // and finish 2000: the first interval runs from 500 to 500 + 520 = 1020. The jump
                // then lands on 1920, the next day's shift start, and the second interval is 1920
                // to 2000, clamped to finish. After that the next start is 2000, which ends the
                // loop.
                int intervalEnd = uncompressedData._realTimeDistanceToNextNonworkingPeriod[intervalStart] == int.MaxValue ? finish : ((finish < intervalStart + uncompressedData._realTimeDistanceToNextNonworkingPeriod[intervalStart]) ? finish : (intervalStart + uncompressedData._realTimeDistanceToNextNonworkingPeriod[intervalStart]));
                // WorkShift here carries absolute real minutes, not minutes within a day as in the
                // calendar's own shift lists.
                output.Add(new WorkShift(intervalStart, intervalEnd));
                // The end maps to the first working minute not yet emitted, so its real start lies
                // beyond the gap. When that start is at or past finish, the loop condition stops.
                intervalStart = uncompressedData._toRealTimeStart[uncompressedData._toWorkingTime[intervalEnd]];
            }
        }

        /// <summary>
        /// Converts a real-time minute count back to a DateTime measured from baseDateTime.
        /// Negative counts give times before it.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static DateTime minToDateTime(DateTime baseDateTime, int realTimeMin)
        {
            return baseDateTime.AddMinutes((double)realTimeMin);
        }

        /// <summary>
        /// Inverse of minToDateTime. The cast truncates toward zero, so 90.5 minutes give 90 and
        /// −0.5 gives 0, and any seconds are dropped.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static int dateTimeToMin(DateTime baseDateTime, DateTime dt)
        {
            return (int)(dt - baseDateTime).TotalMinutes;
        }

        /// <summary>
        /// Walks forward one day at a time from currDay. It returns currOffset plus the minutes
        /// from the first currDay's midnight to the first shift start on the first day that has any
        /// shifts. remExceptions must be ordered by date with none before currDay, because only its
        /// head is tested and it is consumed only on the day whose date equals it. Example:
        /// starting Saturday at offset 0, with empty weekends and Monday shifts beginning at 480,
        /// the result is 2 × 1440 + 480 = 3360. The method returns only from a day with shifts.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        internal static int getNextWorkingMinOffset(Span<CalendarException> remExceptions, WorkShift[][] standardShifts, DateTime currDay, int currOffset)
        {
            for (;;)
            {
                // An exception replaces the weekday's shifts only when its Date equals currDay
                // exactly.
                bool isExceptionDay = remExceptions.Length > 0 && remExceptions[0].Date == currDay;
                WorkShift[] dayShifts = isExceptionDay ? remExceptions[0].Shifts : standardShifts[(int)currDay.DayOfWeek];
                bool hasShifts = dayShifts.Length != 0;
                if (hasShifts)
                {
                    return currOffset + dayShifts[0].StartMinute;
                }
                // The head exception is dropped only after its own day has been read, so the next
                // day compares against the one that follows.
                remExceptions = isExceptionDay ? remExceptions.Slice(1) : remExceptions;
                currDay = currDay.AddDays(1.0);
                // Each skipped day adds a full 1440 minutes, so the result stays relative to where
                // the walk began.
                currOffset += 1440;
            }
        }

        /// <summary>
        /// Returns the offset of the minute where the next nonworking period begins, counted like
        /// currOffset from the first day's midnight. inNonworkingPeriod says whether the minute
        /// just before currDay's midnight was nonworking. In that case a free stretch at the start
        /// of the day continues the running period and is not reported as a new one. Every branch
        /// either returns or moves to the next day with the flag updated. When a day has several
        /// shifts, the end of its first shift is taken as the start of nonworking time.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
        internal static int getNextNonworkingPeriodOffsetIfNot24HrCal(Span<CalendarException> remExceptions, WorkShift[][] standardShifts, DateTime currDay, int currOffset, bool inNonworkingPeriod)
        {
            for (;;)
            {
                bool isExceptionDay = remExceptions.Length > 0 && remExceptions[0].Date == currDay;
                WorkShift[] dayShifts = isExceptionDay ? remExceptions[0].Shifts : standardShifts[(int)currDay.DayOfWeek];
                bool hasNoShifts = dayShifts.Length == 0;
                if (hasNoShifts)
                {
                    // Coming from working time, a day without shifts starts a nonworking period at
                    // its midnight.
                    if (!inNonworkingPeriod)
                    {
                        return currOffset;
                    }
                    // Already nonworking: the empty day lengthens the current period, so the walk
                    // goes on into the next day still inside it.
                    remExceptions = isExceptionDay ? remExceptions.Slice(1) : remExceptions;
                    currDay = currDay.AddDays(1.0);
                    currOffset += 1440;
                    inNonworkingPeriod = true;
                }
                else
                {
                    bool hasSeveralShifts = dayShifts.Length != 1;
                    if (hasSeveralShifts)
                    {
                        // Example with shifts 480–720 and 780–1020: coming from working time, the
                        // period starts at midnight (currOffset), because 0–480 is free. Coming
                        // from nonworking time, 0–480 continues the old period, so the answer is
                        // 720.
                        bool newPeriodBeforeFirstShift = !inNonworkingPeriod && dayShifts[0].StartMinute > 0;
                        if (newPeriodBeforeFirstShift)
                        {
                            return currOffset;
                        }
                        return currOffset + dayShifts[0].FinishMinute;
                    }
                    // A single shift that starts after midnight likewise opens a period at
                    // midnight when the day before ended in work.
                    bool newPeriodAtDayStart = !inNonworkingPeriod && dayShifts[0].StartMinute > 0;
                    if (newPeriodAtDayStart)
                    {
                        return currOffset;
                    }
                    // A single shift that reaches 1440 ends the day in work. The walk then moves
                    // on with the flag cleared, so a free start on the next day counts as a new
                    // period.
                    bool shiftEndsBeforeMidnight = dayShifts[0].FinishMinute < 1440;
                    if (shiftEndsBeforeMidnight)
                    {
                        return currOffset + dayShifts[0].FinishMinute;
                    }
                    remExceptions = isExceptionDay ? remExceptions.Slice(1) : remExceptions;
                    currDay = currDay.AddDays(1.0);
                    currOffset += 1440;
                    inNonworkingPeriod = false;
                }
            }
        }

        /// <summary>
        /// Returns the minutes from currDay's midnight to the start of the next nonworking period,
        /// or int.MaxValue when none is found. If any weekday is not a single 1440-minute shift,
        /// the day walk in getNextNonworkingPeriodOffsetIfNot24HrCal does the work from offset 0.
        /// Otherwise every standard day is fully working, so only exceptions can bring nonworking
        /// time. The method then scans the remaining exceptions directly instead of walking days,
        /// and the scan ends when they run out.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        internal static int getNextNonworkingPeriodOffset(Span<CalendarException> remExceptions, WorkShift[][] standardShifts, DateTime currDay, bool prevMinWasNonworking)
        {
            // ArrayModule.Exists stops at the first weekday that fails the full-day test in
            // NotSingleFullDayShift.
            bool isNot24HrCal = ArrayModule.Exists<WorkShift[]>(Calendars.NotSingleFullDayShift.Instance, standardShifts);
            if (isNot24HrCal)
            {
                return getNextNonworkingPeriodOffsetIfNot24HrCal(remExceptions, standardShifts, currDay, 0, prevMinWasNonworking);
            }
            FSharpValueOption<int> nextPeriodOffset = FSharpValueOption<int>.ValueNone;
            // continuesNonworking holds whether the day before the exception under test was nonworking. In that
            // case an empty or late-starting exception day continues the same nonworking period
            // and does not start a new one.
            bool continuesNonworking = prevMinWasNonworking && remExceptions.Length > 0 && remExceptions[0].Date == currDay;
            for (int i = 0; i < remExceptions.Length && nextPeriodOffset.IsValueNone; i++)
            {
                CalendarException calendarException = remExceptions[i];
                WorkShift[] exceptionShifts = calendarException.Shifts;
                // Minutes from currDay's midnight to the exception's date. An exception two days
                // later gives 2880.
                int dayOffset = (int)(calendarException.Date - currDay).TotalMinutes;
                // An empty exception day starts a new period at its midnight, unless the
                // nonworking stretch before it carries on into it.
                if (exceptionShifts.Length == 0)
                {
                    if (!continuesNonworking)
                    {
                        nextPeriodOffset = FSharpValueOption<int>.NewValueSome(dayOffset);
                    }
                }
                else if (exceptionShifts.Length == 1)
                {
                    // Same rule as in the day walk: a single shift starting after midnight,
                    // reached from working time, opens a period at that day's midnight.
                    if (!continuesNonworking && exceptionShifts[0].StartMinute > 0)
                    {
                        nextPeriodOffset = FSharpValueOption<int>.NewValueSome(dayOffset);
                    }
                    else if (exceptionShifts[0].FinishMinute < 1440)
                    {
                        // A single shift that starts at midnight and ends before 1440 makes the
                        // nonworking period begin at its end. A full-day shift here leaves nextPeriodOffset
                        // empty, so the scan goes on to later exceptions.
                        nextPeriodOffset = FSharpValueOption<int>.NewValueSome(dayOffset + exceptionShifts[0].FinishMinute);
                    }
                }
                else if (!continuesNonworking && exceptionShifts[0].StartMinute > 0)
                {
                    nextPeriodOffset = FSharpValueOption<int>.NewValueSome(dayOffset);
                }
                else
                {
                    nextPeriodOffset = FSharpValueOption<int>.NewValueSome(dayOffset + exceptionShifts[0].FinishMinute);
                }
                // Continuity survives only across an empty exception followed by another exception
                // on the very next date, because any date without an exception is a full working
                // day here. Example with prevMinWasNonworking true and empty exceptions on
                // currDay, currDay+1 and currDay+3: the first two are skipped as part of the
                // running period, the missing day breaks it, and the third gives 3 × 1440 = 4320.
                bool stillNonworking = continuesNonworking && exceptionShifts.Length == 0 && i < remExceptions.Length - 1 && remExceptions[i + 1].Date == calendarException.Date.AddDays(1.0);
                continuesNonworking = stillNonworking;
            }
            // When nothing was found the result is int.MaxValue. Callers test for that value
            // before adding to it.
            return UtilFs.ValueOption.getOrElse<int>(int.MaxValue, nextPeriodOffset);
        }

        /// <summary>
        /// Gives the real-minute distance from currDateTime, which may fall partway through a day,
        /// to the finish of the first shift of that day ending after it. When no shift ends later,
        /// it gives the distance to the next nonworking period found from the next midnight on.
        /// Example with shifts 480–720 and 780–1020: at minute 600 the result is 120, at 100 it is
        /// 620, and at 720 the first shift no longer qualifies, so the result is 300.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        internal static int getNextNonworkingPeriodOffsetPartial(Span<CalendarException> remExceptions, WorkShift[][] standardShifts, DateTime currDateTime, bool prevMinWasNonworking)
        {
            DateTime date = currDateTime.Date;
            // Only the head exception can apply to this date, so remExceptions must begin on or
            // after it. laterExceptions drops that head when it was used.
            bool isExceptionDay = remExceptions.Length > 0 && remExceptions[0].Date == date;
            WorkShift[] dayShifts = isExceptionDay ? remExceptions[0].Shifts : standardShifts[(int)date.DayOfWeek];
            Span<CalendarException> laterExceptions = isExceptionDay ? remExceptions.Slice(1) : remExceptions;
            bool hasNoShifts = dayShifts.Length == 0;
            int result;
            // Minute of the day at currDateTime, truncated toward zero.
            int currMin = (int)(currDateTime - date).TotalMinutes;
            if (hasNoShifts)
            {
                // A day with no shifts is entirely nonworking, so the next day starts inside a
                // nonworking period. The offset counts from the next midnight.
                int offset = getNextNonworkingPeriodOffset(laterExceptions, standardShifts, date.AddDays(1.0), true);
                // int.MaxValue passes through unchanged, which keeps the addition from
                // overflowing. Otherwise the minutes left in this day are added. Example at minute
                // 1320 with an offset of 480 from the next midnight: 1440 − 1320 + 480 = 600.
                result = offset == int.MaxValue ? offset : 1440 - currMin + offset;
            }
            else
            {
                FSharpOption<WorkShift> shiftEndingLater = ArrayModule.TryFind<WorkShift>(new Calendars.ShiftEndsAfterMinute(currMin), dayShifts);
                bool hasShiftEndingLater = shiftEndingLater != null;
                if (hasShiftEndingLater)
                {
                    result = shiftEndingLater.Value.FinishMinute - currMin;
                }
                else
                {
                    // The flag tells the next day whether this day ended in nonworking time. It is
                    // true when the last shift finishes before midnight.
                    int offset = getNextNonworkingPeriodOffset(laterExceptions, standardShifts, date.AddDays(1.0), dayShifts[dayShifts.Length - 1].FinishMinute < 1440);
                    result = offset == int.MaxValue ? offset : 1440 - currMin + offset;
                }
            }
            return result;
        }

        /// <summary>
        /// Walks forward from currDay's midnight, using up remMinutes working minutes shift by
        /// shift. It returns the DateTime at which working minute number remMinutes, counted from
        /// 0, begins. A shift is subtracted while the remainder is still zero or more, so an exact
        /// fit carries 0 into the next shift and the result is that shift's start. Example with one
        /// shift 480–1020 per day: 10 gives 10 − 540 = −530 and returns 1020 − 530 = 490. 540
        /// leaves 0, moves on and returns the next day at 480.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        internal static DateTime getStartForwardInternal(Span<CalendarException> remExceptions, WorkShift[][] standardShifts, DateTime currDay, int remMinutes)
        {
            for (;;)
            {
                bool isExceptionDay = remExceptions.Length > 0 && remExceptions[0].Date == currDay;
                WorkShift[] dayShifts = isExceptionDay ? remExceptions[0].Shifts : standardShifts[(int)currDay.DayOfWeek];
                int remaining = remMinutes;
                int i = 0;
                while (i < dayShifts.Length)
                {
                    if (remaining >= 0)
                    {
                        ref WorkShift shift = ref dayShifts[i];
                        remaining -= shift.FinishMinute - shift.StartMinute;
                        i++;
                    }
                    else
                    {
                        break;
                    }
                }
                bool reachedOnThisDay = remaining < 0;
                if (reachedOnThisDay)
                {
                    // remaining is negative here. Adding it to the end of the shift that went past zero
                    // steps back into that shift.
                    return currDay.AddMinutes((double)(dayShifts[i - 1].FinishMinute + remaining));
                }
                // A day that does not reach the target passes its leftover count, zero or more, on
                // to the next day. The head exception is consumed as in the other walks.
                remExceptions = isExceptionDay ? remExceptions.Slice(1) : remExceptions;
                currDay = currDay.AddDays(1.0);
                remMinutes = remaining;
            }
        }

        /// <summary>
        /// Finds the first exception dated on or after day, comparing full DateTime values, and
        /// starts the walk there. Calendar.Exceptions must therefore be ordered by date. When no
        /// exception qualifies, an empty span is used and only standard shifts apply.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1, 
            1, 
            1
        })]
        public static DateTime getStartForward(Calendar calendar, DateTime day, int numMinutes)
        {
            FSharpOption<int> firstExceptionIdx = ArrayModule.TryFindIndex<CalendarException>(new Calendars.ExceptionOnOrAfterDay(day), calendar.Exceptions);
            return getStartForwardInternal(firstExceptionIdx == null ? Span<CalendarException>.Empty : new Span<CalendarException>(calendar.Exceptions).Slice(firstExceptionIdx.Value), calendar.StandardShifts, day, numMinutes);
        }

        /// <summary>
        /// Lists every shift from firstDay through lastDay inclusive as minute pairs measured from
        /// firstDay's midnight, using an exception's shifts on its date instead of the weekday's.
        /// Exceptions are taken in array order, starting at the first one dated on or after
        /// firstDay. Example: Monday to Wednesday with standard shifts 480–1020 and a Tuesday
        /// exception of 600–720 gives 480–1020, 2040–2160 and 3360–3900, with numDays 3.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1, 
            1, 
            1
        })]
        public static Calendars.GetCalendarIntervalShiftsOutput getCalendarIntervalShifts(Calendar calendar, DateTime firstDay, DateTime lastDay)
        {
            // Initial capacity assumes two shifts per day. The list grows past it when needed.
            int shiftsPerDayGuess = 2;
            List<WorkShift> list = new List<WorkShift>(shiftsPerDayGuess * (int)(lastDay - firstDay).TotalDays);
            CalendarException[] exceptions = calendar.Exceptions;
            WorkShift[][] standardShifts = calendar.StandardShifts;
            FSharpOption<int> firstExceptionIdx = ArrayModule.TryFindIndex<CalendarException>(new Calendars.ExceptionOnOrAfterFirstDay(firstDay), exceptions);
            // With no exception on or after firstDay the index is int.MaxValue, and that is also
            // the value the result reports.
            int nextExceptionIdx = ((firstExceptionIdx == null) ? int.MaxValue : firstExceptionIdx.Value);
            int nextExceptionDay;
            if (nextExceptionIdx >= exceptions.Length)
            {
                nextExceptionDay = int.MaxValue;
            }
            else
            {
                // nextExceptionDay is the day index of the next exception relative to firstDay, or
                // int.MaxValue when there are none left. A day uses that exception's shifts only
                // when j matches it exactly.
                nextExceptionDay = (int)(exceptions[nextExceptionIdx].Date - firstDay).TotalDays;
            }
            int dayOffset = 0;
            TimeSpan timeSpan = lastDay - firstDay;
            // The +1 makes lastDay itself part of the range. Any fractional day is cut off by the
            // cast.
            int numDays = (int)timeSpan.TotalDays + 1;
            for (int j = 0; j < numDays; j++)
            {
                // Only one exception is pending at a time, and it is used only when its day index
                // equals j. Each date should therefore have at most one exception in the array.
                WorkShift[] dayShifts = (j == nextExceptionDay) ? exceptions[nextExceptionIdx].Shifts : standardShifts[(int)firstDay.AddDays((double)j).DayOfWeek];
                for (int k = 0; k < dayShifts.Length; k++)
                {
                    WorkShift shift = dayShifts[k];
                    list.Add(new WorkShift(dayOffset + shift.StartMinute, dayOffset + shift.FinishMinute));
                }
                // Each day adds 1440 whether or not it had shifts, so offsets stay aligned to
                // firstDay's midnight.
                dayOffset = dayOffset + 1440;
                // After an exception has been used, the next one's day index is computed. Once the
                // array is used up, nextExceptionIdx equals exceptions.Length. An exception dated
                // after lastDay is never reached, so its index is the one returned.
                if (j == nextExceptionDay)
                {
                    nextExceptionIdx++;
                    if (nextExceptionIdx >= exceptions.Length)
                    {
                        nextExceptionDay = int.MaxValue;
                    }
                    else
                    {
                        nextExceptionDay = (int)(exceptions[nextExceptionIdx].Date - firstDay).TotalDays;
                    }
                }
            }
            return new Calendars.GetCalendarIntervalShiftsOutput(list, numDays, nextExceptionIdx);
        }

        /// <summary>
        /// Writes value into array[start] through array[start + length − 1], filling whole
        /// Vector&lt;int&gt; blocks first and single elements for the rest. Example with a vector
        /// width of 8, start 3 and length 20: blocks are written at 3 and 11, then elements 19 to
        /// 22 one by one. A length of 0 writes nothing. A range running past the array's end
        /// throws.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1, 
            1, 
            1, 
            1
        })]
        public static void fillSubarray(int[] array, int start, int length, int value)
        {
            int count = Vector<int>.Count;
            Vector<int> vector = new Vector<int>(value);
            int i = start;
            // The bound start + length − count keeps every block store entirely inside the
            // requested range.
            while (i <= start + length - count)
            {
                vector.CopyTo(array, i);
                i += count;
            }
            // The tail covers the fewer than count elements left over, or the whole range when it
            // is shorter than one vector.
            while (i < start + length)
            {
                array[i] = value;
                i++;
            }
        }

        /// <summary>
        /// Shared vector constant that fillIncreasingSubarray adds to a broadcast starting value.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Vector<int> increasingVector
        {
            get
            {
                return VectorConstants.IndexVector;
            }
        }

        /// <summary>
        /// Array form of the same shared constant, returned as the stored instance.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static int[] increasingArray
        {
            get
            {
                return VectorConstants.IndexArray;
            }
        }

        /// <summary>
        /// Shared vector constant that fillDecreasingSubarray adds to a broadcast starting value.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Vector<int> decreasingVector
        {
            get
            {
                return VectorConstants.NegatedIndexVector;
            }
        }

        /// <summary>
        /// Array form of the decreasing constant, returned as the stored instance.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static int[] decreasingArray
        {
            get
            {
                return VectorConstants.NegatedIndexArray;
            }
        }

        /// <summary>
        /// Writes startingValue, startingValue + 1 and so on into array[start .. start + length).
        /// After each block store, count is added to every lane, so the next block continues the
        /// run. The tail writes startingValue plus the distance from start directly. For example,
        /// with start 0, length 6, startingValue 10 and width 4, the tail writes 14 and 15 at
        /// positions 4 and 5.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1, 
            1, 
            1, 
            1
        })]
        public static void fillIncreasingSubarray(int[] array, int start, int length, int startingValue)
        {
            int count = Vector<int>.Count;
            Vector<int> step = new Vector<int>(Vector<int>.Count);
            Vector<int> lanes = new Vector<int>(startingValue) + Calendars.increasingVector;
            int i = start;
            while (i <= start + length - count)
            {
                lanes.CopyTo(array, i);
                lanes += step;
                i += count;
            }
            while (i < start + length)
            {
                array[i] = startingValue + (i - start);
                i++;
            }
        }

        /// <summary>
        /// Mirror of fillIncreasingSubarray that counts down: each lane steps by −count after a
        /// block store, and the tail writes startingValue minus the distance from start. With start
        /// 0, length 6, startingValue 10 and width 4, the tail writes 6 and 5 at positions 4 and 5.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1, 
            1, 
            1, 
            1
        })]
        public static void fillDecreasingSubarray(int[] array, int start, int length, int startingValue)
        {
            int count = Vector<int>.Count;
            Vector<int> step = new Vector<int>(-Vector<int>.Count);
            Vector<int> lanes = new Vector<int>(startingValue) + Calendars.decreasingVector;
            int i = start;
            while (i <= start + length - count)
            {
                lanes.CopyTo(array, i);
                lanes += step;
                i += count;
            }
            while (i < start + length)
            {
                array[i] = startingValue - (i - start);
                i++;
            }
        }

        /// <summary>
        /// Grows a processed format so that its tables reach requestedMaxRealTimeMinute. For the
        /// Uncompressed case, it builds the new tables through extendUncompressed and wraps them in
        /// a fresh Uncompressed value. The format passed in is not changed by this method.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1, 
            1, 
            1, 
            1
        })]
        internal static Calendars.ProcessedFormat extend(Calendar calendar, int requestedMaxRealTimeMinute, DateTime baseDateTime, Calendars.ProcessedFormat format)
        {
            if (format is Calendars.ProcessedFormat.Uncompressed uncompressed)
            {
                return Calendars.ProcessedFormat.NewUncompressed(Calendars.extendUncompressed(calendar, requestedMaxRealTimeMinute, baseDateTime, uncompressed.item));
            }
            if (format is Calendars.ProcessedFormat.Compressed)
            {
                throw new Exception("not implemented");
            }
            // NoNonworkingTime carries no tables, so the shared instance is returned as it is.
            return Calendars.ProcessedFormat.NoNonworkingTime;
        }

        /// <summary>
        /// Record of eight read-only memory blocks, grouped per lookup into an index block, a byte
        /// template block and, for two of the lookups, a further int block. Equality and hashing go
        /// field by field, and the getters return the stored ReadOnlyMemory values.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class CompressedCalendar : object, IEquatable<Calendars.CompressedCalendar>, IStructuralEquatable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ReadOnlyMemory<System.Int32> _toWorkingTimeIndex;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ReadOnlyMemory<byte> _toWorkingTimeTemplates;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ReadOnlyMemory<System.Int32> _toRealTimeStartIndex;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ReadOnlyMemory<System.Int32> _toRealTimeStartCumulativeGaps;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ReadOnlyMemory<byte> _toRealTimeStartTemplates;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ReadOnlyMemory<System.Int32> _shiftToNextStartOrFinishIndex;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ReadOnlyMemory<System.Int32> _shiftToNextStartOrFinishGapFinishes;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ReadOnlyMemory<byte> _shiftToNextStartOrFinishTemplates;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public ReadOnlyMemory<int> toWorkingTimeIndex
            {
                get
                {
                    return this._toWorkingTimeIndex;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public ReadOnlyMemory<byte> toWorkingTimeTemplates
            {
                get
                {
                    return this._toWorkingTimeTemplates;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public ReadOnlyMemory<int> toRealTimeStartIndex
            {
                get
                {
                    return this._toRealTimeStartIndex;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public ReadOnlyMemory<int> toRealTimeStartCumulativeGaps
            {
                get
                {
                    return this._toRealTimeStartCumulativeGaps;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public ReadOnlyMemory<byte> toRealTimeStartTemplates
            {
                get
                {
                    return this._toRealTimeStartTemplates;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public ReadOnlyMemory<int> shiftToNextStartOrFinishIndex
            {
                get
                {
                    return this._shiftToNextStartOrFinishIndex;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public ReadOnlyMemory<int> shiftToNextStartOrFinishGapFinishes
            {
                get
                {
                    return this._shiftToNextStartOrFinishGapFinishes;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 7)]
            public ReadOnlyMemory<byte> shiftToNextStartOrFinishTemplates
            {
                get
                {
                    return this._shiftToNextStartOrFinishTemplates;
                }
            }

            /// <summary>
            /// Stores the blocks as given. No length or content checks are made here.
            /// </summary>
            public CompressedCalendar(ReadOnlyMemory<int> toWorkingTimeIndex, ReadOnlyMemory<byte> toWorkingTimeTemplates, ReadOnlyMemory<int> toRealTimeStartIndex, ReadOnlyMemory<int> toRealTimeStartCumulativeGaps, ReadOnlyMemory<byte> toRealTimeStartTemplates, ReadOnlyMemory<int> shiftToNextStartOrFinishIndex, ReadOnlyMemory<int> shiftToNextStartOrFinishGapFinishes, ReadOnlyMemory<byte> shiftToNextStartOrFinishTemplates)
            {
                this._toWorkingTimeIndex = toWorkingTimeIndex;
                this._toWorkingTimeTemplates = toWorkingTimeTemplates;
                this._toRealTimeStartIndex = toRealTimeStartIndex;
                this._toRealTimeStartCumulativeGaps = toRealTimeStartCumulativeGaps;
                this._toRealTimeStartTemplates = toRealTimeStartTemplates;
                this._shiftToNextStartOrFinishIndex = shiftToNextStartOrFinishIndex;
                this._shiftToNextStartOrFinishGapFinishes = shiftToNextStartOrFinishGapFinishes;
                this._shiftToNextStartOrFinishTemplates = shiftToNextStartOrFinishTemplates;
            }

            /// <summary>
            /// Formats the record with the %+A pattern, which prints each field name with its
            /// value.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Calendars.CompressedCalendar, string>>(
                    new PrintfFormat<FSharpFunc<Calendars.CompressedCalendar, string>, Unit, string,
                        string, Calendars.CompressedCalendar>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Hashes through hashCompressedCalendar with the given comparer. The parameterless
            /// GetHashCode passes the generic equality comparer.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this == null)
                {
                    return 0;
                }
                return Calendars.hashCompressedCalendar(comp, this, null);
            }

            public override sealed int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// An obj of another type compares unequal. Otherwise all eight fields are compared
            /// with comp in equalsCompressedCalendar.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                return this == null ? obj == null : ((obj is Calendars.CompressedCalendar that) && Calendars.equalsCompressedCalendar(this, that, comp, null));
            }

            /// <summary>
            /// Stops at the first field that differs, checking them in declaration order.
            /// </summary>
            public bool Equals(Calendars.CompressedCalendar obj)
            {
                return this == null ? obj == null : ((obj != null) && (LanguagePrimitives.HashCompare
                    .GenericEqualityERIntrinsic<ReadOnlyMemory<System.Int32>>(this._toWorkingTimeIndex, obj._toWorkingTimeIndex)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ReadOnlyMemory<byte>>(
                        this._toWorkingTimeTemplates, obj._toWorkingTimeTemplates) && LanguagePrimitives.HashCompare
                        .GenericEqualityERIntrinsic<ReadOnlyMemory<System.Int32>>(this._toRealTimeStartIndex, obj._toRealTimeStartIndex) &&
                    LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ReadOnlyMemory<System.Int32>>(
                        this._toRealTimeStartCumulativeGaps, obj._toRealTimeStartCumulativeGaps) && LanguagePrimitives.HashCompare
                        .GenericEqualityERIntrinsic<ReadOnlyMemory<byte>>(this._toRealTimeStartTemplates, obj._toRealTimeStartTemplates) &&
                    LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ReadOnlyMemory<System.Int32>>(
                        this._shiftToNextStartOrFinishIndex, obj._shiftToNextStartOrFinishIndex) && LanguagePrimitives.HashCompare
                        .GenericEqualityERIntrinsic<ReadOnlyMemory<System.Int32>>(this._shiftToNextStartOrFinishGapFinishes, obj._shiftToNextStartOrFinishGapFinishes) &&
                    LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ReadOnlyMemory<byte>>(
                        this._shiftToNextStartOrFinishTemplates, obj._shiftToNextStartOrFinishTemplates)));
            }

            /// <summary>
            /// A non-CompressedCalendar obj becomes null through the as cast, and so compares
            /// unequal.
            /// </summary>
            public override sealed bool Equals(object obj)
            {
                return this.Equals(obj as Calendars.CompressedCalendar);
            }
        }

        /// <summary>
        /// Record of four int tables. toWorkingTime, shiftToNextStartOrFinish and
        /// realTimeDistanceToNextNonworkingPeriod are indexed by real minute, and toRealTimeStart
        /// by working minute. ProcessedCalendar holds one instance and swaps it for a longer one.
        /// The getters return the arrays themselves, so writing through them changes this instance.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class UncompressedCalendar : object, IEquatable<Calendars.UncompressedCalendar>,
            IStructuralEquatable, IComparable<Calendars.UncompressedCalendar>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Working-minute count per real minute. Its length is the real-time domain checked by
            /// EnsureDomainRealTime.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int[] _toWorkingTime;

            /// <summary>
            /// Real start minute of each working minute. Its length is the working-time domain
            /// checked by EnsureDomainWorkingTime.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int[] _toRealTimeStart;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int[] _shiftToNextStartOrFinish;

            /// <summary>
            /// Per real minute, the distance to the next nonworking period, or int.MaxValue when
            /// none follows.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int[] _realTimeDistanceToNextNonworkingPeriod;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int[] toWorkingTime
            {
                get
                {
                    return this._toWorkingTime;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public int[] toRealTimeStart
            {
                get
                {
                    return this._toRealTimeStart;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public int[] shiftToNextStartOrFinish
            {
                get
                {
                    return this._shiftToNextStartOrFinish;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public int[] realTimeDistanceToNextNonworkingPeriod
            {
                get
                {
                    return this._realTimeDistanceToNextNonworkingPeriod;
                }
            }

            /// <summary>
            /// Keeps the passed arrays by reference.
            /// </summary>
            public UncompressedCalendar(int[] toWorkingTime, int[] toRealTimeStart, int[] shiftToNextStartOrFinish,
                int[] realTimeDistanceToNextNonworkingPeriod)
            {
                this._toWorkingTime = toWorkingTime;
                this._toRealTimeStart = toRealTimeStart;
                this._shiftToNextStartOrFinish = shiftToNextStartOrFinish;
                this._realTimeDistanceToNextNonworkingPeriod = realTimeDistanceToNextNonworkingPeriod;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Calendars.UncompressedCalendar, string>>(
                    new PrintfFormat<FSharpFunc<Calendars.UncompressedCalendar, string>, Unit, string, string,
                        Calendars.UncompressedCalendar>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by the four arrays in declaration order, each compared through the generic
            /// comparer, and the first non-zero result decides. A null argument counts as smaller
            /// than any instance, so the result is then 1.
            /// </summary>
            public int CompareTo(Calendars.UncompressedCalendar obj)
            {
                if (this == null)
                {
                    if (obj == null)
                    {
                        return 0;
                    }
                    return -1;
                }
                else
                {
                    if (obj == null)
                    {
                        return 1;
                    }
                    int workingTimeOrder = LanguagePrimitives.HashCompare
                        .GenericComparisonWithComparerIntrinsic<int[]>(LanguagePrimitives.GenericComparer, this._toWorkingTime,
                            obj._toWorkingTime);
                    if (workingTimeOrder >= 0)
                    {
                        if (workingTimeOrder <= 0)
                        {
                            int realTimeStartOrder = LanguagePrimitives.HashCompare
                                .GenericComparisonWithComparerIntrinsic<int[]>(LanguagePrimitives.GenericComparer,
                                    this._toRealTimeStart, obj._toRealTimeStart);
                            if (realTimeStartOrder >= 0)
                            {
                                if (realTimeStartOrder <= 0)
                                {
                                    int shiftToNextOrder = LanguagePrimitives.HashCompare
                                        .GenericComparisonWithComparerIntrinsic<int[]>(
                                            LanguagePrimitives.GenericComparer, this._shiftToNextStartOrFinish, obj._shiftToNextStartOrFinish);
                                    if (shiftToNextOrder >= 0)
                                    {
                                        if (shiftToNextOrder <= 0)
                                        {
                                            return LanguagePrimitives.HashCompare
                                                .GenericComparisonWithComparerIntrinsic<int[]>(
                                                    LanguagePrimitives.GenericComparer, this._realTimeDistanceToNextNonworkingPeriod, obj._realTimeDistanceToNextNonworkingPeriod);
                                        }
                                        return shiftToNextOrder;
                                    }
                                    return shiftToNextOrder;
                                }
                                return realTimeStartOrder;
                            }
                            return realTimeStartOrder;
                        }
                        return workingTimeOrder;
                    }
                    return workingTimeOrder;
                }
            }

            /// <summary>
            /// The cast throws InvalidCastException when obj is not an UncompressedCalendar. A null
            /// obj passes through and makes this instance compare as greater.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((Calendars.UncompressedCalendar) obj);
            }

            /// <summary>
            /// Same ordering as CompareTo, but each array comparison uses the supplied comparer.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                Calendars.UncompressedCalendar that =
                    (Calendars.UncompressedCalendar) obj;
                if (this == null)
                {
                    if (obj == null)
                    {
                        return 0;
                    }
                    return -1;
                }
                else
                {
                    if (that == null)
                    {
                        return 1;
                    }
                    int workingTimeOrder = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<int[]>(
                        comp, this._toWorkingTime, that._toWorkingTime);
                    if (workingTimeOrder >= 0)
                    {
                        if (workingTimeOrder <= 0)
                        {
                            int realTimeStartOrder = LanguagePrimitives.HashCompare
                                .GenericComparisonWithComparerIntrinsic<int[]>(comp, this._toRealTimeStart,
                                    that._toRealTimeStart);
                            if (realTimeStartOrder >= 0)
                            {
                                if (realTimeStartOrder <= 0)
                                {
                                    int shiftToNextOrder = LanguagePrimitives.HashCompare
                                        .GenericComparisonWithComparerIntrinsic<int[]>(comp, this._shiftToNextStartOrFinish,
                                            that._shiftToNextStartOrFinish);
                                    if (shiftToNextOrder >= 0)
                                    {
                                        if (shiftToNextOrder <= 0)
                                        {
                                            return LanguagePrimitives.HashCompare
                                                .GenericComparisonWithComparerIntrinsic<int[]>(comp, this._realTimeDistanceToNextNonworkingPeriod,
                                                    that._realTimeDistanceToNextNonworkingPeriod);
                                        }
                                        return shiftToNextOrder;
                                    }
                                    return shiftToNextOrder;
                                }
                                return realTimeStartOrder;
                            }
                            return realTimeStartOrder;
                        }
                        return workingTimeOrder;
                    }
                    return workingTimeOrder;
                }
            }

            /// <summary>
            /// Mixes the array hashes starting from the last field, so swapping the contents of two
            /// fields changes the hash.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this == null)
                {
                    return 0;
                }
                int hash = 0;
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<int[]>(
                                         comp, this._realTimeDistanceToNextNonworkingPeriod) + (hash << 6) + (hash >> 2));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<int[]>(
                                         comp, this._shiftToNextStartOrFinish) + (hash << 6) + (hash >> 2));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<int[]>(
                                         comp, this._toRealTimeStart) + (hash << 6) + (hash >> 2));
                return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<int[]>(
                                          comp, this._toWorkingTime) + (hash << 6) + (hash >> 2));
            }

            public override sealed int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Compares the four arrays through comp in declaration order. An obj of another type
            /// gives false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                return this == null
                    ? obj == null
                    : (obj is Calendars.UncompressedCalendar that
                        ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<int[]>(comp, this._toWorkingTime,
                            that._toWorkingTime) && LanguagePrimitives.HashCompare
                            .GenericEqualityWithComparerIntrinsic<int[]>(comp, this._toRealTimeStart,
                                that._toRealTimeStart) &&
                          LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<int[]>(comp, this._shiftToNextStartOrFinish,
                              that._shiftToNextStartOrFinish) && LanguagePrimitives.HashCompare
                              .GenericEqualityWithComparerIntrinsic<int[]>(comp, this._realTimeDistanceToNextNonworkingPeriod,
                                  that._realTimeDistanceToNextNonworkingPeriod)
                        : false);
            }

            /// <summary>
            /// Uses structural equality for each array, so two instances holding different arrays
            /// with equal contents are equal.
            /// </summary>
            public bool Equals(Calendars.UncompressedCalendar obj)
            {
                return this == null
                    ? obj == null
                    : (obj != null && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<int[]>(this._toWorkingTime, obj._toWorkingTime) &&
                       LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<int[]>(this._toRealTimeStart, obj._toRealTimeStart) &&
                       LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<int[]>(this._shiftToNextStartOrFinish, obj._shiftToNextStartOrFinish) &&
                       LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<int[]>(this._realTimeDistanceToNextNonworkingPeriod, obj._realTimeDistanceToNextNonworkingPeriod));
            }

            public override sealed bool Equals(object obj)
            {
                return this.Equals(obj as Calendars.UncompressedCalendar);
            }
        }

        /// <summary>
        /// Union with three cases. NoNonworkingTime carries no data and has one shared instance
        /// (tag 0). Uncompressed holds an UncompressedCalendar (tag 1), and Compressed holds a
        /// CompressedCalendar (tag 2). Cases are told apart by type tests. Equality first matches
        /// the tags and then compares the payloads.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class ProcessedFormat : IEquatable<Calendars.ProcessedFormat>, IStructuralEquatable
        {
            /// <summary>
            /// Data-free case. Any two instances of it are equal.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(Calendars.ProcessedFormat.NoNonworkingTimeProxy))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            internal class _NoNonworkingTime : Calendars.ProcessedFormat
            {
                [DebuggerNonUserCode]
                internal _NoNonworkingTime()
                {
                }
            }

            /// <summary>
            /// Case holding uncompressed tables. It is built through NewUncompressed and read
            /// through Item.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(Calendars.ProcessedFormat.UncompressedProxy))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class Uncompressed : Calendars.ProcessedFormat
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Calendars.UncompressedCalendar item;

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public Calendars.UncompressedCalendar Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }

                [DebuggerNonUserCode]
                internal Uncompressed(Calendars.UncompressedCalendar item)
                {
                    this.item = item;
                }
            }

            /// <summary>
            /// Case holding compressed blocks. It is built through NewCompressed and read through
            /// Item.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(Calendars.ProcessedFormat.CompressedProxy))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class Compressed : Calendars.ProcessedFormat
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Calendars.CompressedCalendar item;

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public Calendars.CompressedCalendar Item{
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }

                [DebuggerNonUserCode]
                internal Compressed(Calendars.CompressedCalendar item)
                {
                    this.item = item;
                }
            }

            /// <summary>
            /// Debugger view for the data-free case. It has no members to show.
            /// </summary>
            [SpecialName]
            internal class NoNonworkingTimeProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Calendars.ProcessedFormat._NoNonworkingTime _obj;

                [DebuggerNonUserCode]
                public NoNonworkingTimeProxy(Calendars.ProcessedFormat._NoNonworkingTime obj)
                {
                    this._obj = obj;
                }
            }

            /// <summary>
            /// Debugger view that shows the wrapped UncompressedCalendar as Item.
            /// </summary>
            [SpecialName]
            internal class UncompressedProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Calendars.ProcessedFormat.Uncompressed _obj;

                [DebuggerNonUserCode]
                public UncompressedProxy(Calendars.ProcessedFormat.Uncompressed obj)
                {
                    this._obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public Calendars.UncompressedCalendar Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item;
                    }
                }
            }

            /// <summary>
            /// Debugger view that shows the wrapped CompressedCalendar as Item.
            /// </summary>
            [SpecialName]
            internal class CompressedProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Calendars.ProcessedFormat.Compressed _obj;

                [DebuggerNonUserCode]
                public CompressedProxy(Calendars.ProcessedFormat.Compressed obj)
                {
                    this._obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public Calendars.CompressedCalendar Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item;
                    }
                }
            }

            /// <summary>
            /// The single instance returned by NoNonworkingTime.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Calendars.ProcessedFormat _unique_NoNonworkingTime = new Calendars.ProcessedFormat._NoNonworkingTime();

            /// <summary>
            /// The constructor is internal, so code outside the assembly cannot add further cases.
            /// </summary>
            [DebuggerNonUserCode]
            internal ProcessedFormat()
            {
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static Calendars.ProcessedFormat NoNonworkingTime
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return Calendars.ProcessedFormat._unique_NoNonworkingTime;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsNoNonworkingTime
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is Calendars.ProcessedFormat._NoNonworkingTime;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static Calendars.ProcessedFormat NewUncompressed(Calendars.UncompressedCalendar item)
            {
                return new Calendars.ProcessedFormat.Uncompressed(item);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsUncompressed
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is Calendars.ProcessedFormat.Uncompressed;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static Calendars.ProcessedFormat NewCompressed(Calendars.CompressedCalendar item)
            {
                return new Calendars.ProcessedFormat.Compressed(item);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsCompressed
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is Calendars.ProcessedFormat.Compressed;
                }
            }

            /// <summary>
            /// Tag values follow the UnionCase numbers: 0 for NoNonworkingTime, 1 for Uncompressed
            /// and 2 for Compressed.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    if (this is Calendars.ProcessedFormat.Compressed)
                    {
                        return 2;
                    }
                    if (this is Calendars.ProcessedFormat.Uncompressed)
                    {
                        return 1;
                    }
                    return 0;
                }
            }

            /// <summary>
            /// Text used by the DebuggerDisplay attribute, formatted with a depth-limited %A
            /// pattern.
            /// </summary>
            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Calendars.ProcessedFormat, string>>(
                    new PrintfFormat<FSharpFunc<Calendars.ProcessedFormat, string>, Unit, string, string, string>(
                        "%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Calendars.ProcessedFormat, string>>(
                    new PrintfFormat<FSharpFunc<Calendars.ProcessedFormat, string>, Unit, string, string,
                        Calendars.ProcessedFormat>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Mixes the tag into the payload hash, so the two data cases differ even when their
            /// payloads hash alike. NoNonworkingTime hashes to 0.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this == null)
                {
                    return 0;
                }
                int tag = 0;
                if (this is Calendars.ProcessedFormat.Uncompressed)
                {
                    tag = 1;
                    return -1640531527 + (((Calendars.ProcessedFormat.Uncompressed) this).item.GetHashCode(comp) +
                                          (tag << 6) + (tag >> 2));
                }
                else
                {
                    if (this is Calendars.ProcessedFormat.Compressed)
                    {
                        tag = 2;
                        return -1640531527 + (((Calendars.ProcessedFormat.Compressed) this).item.GetHashCode(comp) +
                                              (tag << 6) + (tag >> 2));
                    }
                    return 0;
                }
            }

            public override sealed int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // that comes from an as cast. A non-ProcessedFormat obj is therefore rejected by
                // the type test below before that is used.
                Calendars.ProcessedFormat that = obj as Calendars.ProcessedFormat;
                if (this == null)
                {
                    return obj == null;
                }
                if (!(obj is Calendars.ProcessedFormat))
                {
                    return false;
                }
                int thisTag;
                if (this is Calendars.ProcessedFormat.Compressed)
                {
                    thisTag = 2;
                }
                else if (this is Calendars.ProcessedFormat.Uncompressed)
                {
                    thisTag = 1;
                }
                else
                {
                    thisTag = 0;
                }

                int thatTag;
                if (that is Calendars.ProcessedFormat.Compressed)
                {
                    thatTag = 2;
                }
                else if (that is Calendars.ProcessedFormat.Uncompressed)
                {
                    thatTag = 1;
                }
                else
                {
                    thatTag = 0;
                }
                // Different cases are never equal. Matching tags go on to compare payloads with
                // comp, and two NoNonworkingTime values are equal outright.
                if (thisTag != thatTag)
                {
                    return false;
                }
                if (this is Calendars.ProcessedFormat.Uncompressed)
                {
                    Calendars.ProcessedFormat.Uncompressed uncompressed =
                        (Calendars.ProcessedFormat.Uncompressed) this;
                    Calendars.ProcessedFormat.Uncompressed uncompressed2 =
                        (Calendars.ProcessedFormat.Uncompressed) obj;
                    Calendars.UncompressedCalendar thisCalendar = uncompressed.item;
                    Calendars.UncompressedCalendar thatCalendar = uncompressed2.item;
                    return thisCalendar.Equals(thatCalendar, comp);
                }
                if (!(this is Calendars.ProcessedFormat.Compressed))
                {
                    return true;
                }
                Calendars.ProcessedFormat.Compressed compressed =
                    (Calendars.ProcessedFormat.Compressed) this;
                Calendars.ProcessedFormat.Compressed compressed2 =
                    (Calendars.ProcessedFormat.Compressed) obj;
                Calendars.CompressedCalendar thisCompressed = compressed.item;
                Calendars.CompressedCalendar thatCompressed = compressed2.item;
                return thisCompressed.Equals(thatCompressed, comp);
            }

            /// <summary>
            /// Same tag-then-payload rule as Equals(object, comp), but the payloads are compared
            /// with their own Equals, without a comparer.
            /// </summary>
            public bool Equals(Calendars.ProcessedFormat obj)
            {
                if (this == null)
                {
                    return obj == null;
                }
                if (obj == null)
                {
                    return false;
                }
                int thisTag;
                if (this is Calendars.ProcessedFormat.Compressed)
                {
                    thisTag = 2;
                }
                else if (this is Calendars.ProcessedFormat.Uncompressed)
                {
                    thisTag = 1;
                }
                else
                {
                    thisTag = 0;
                }

                int thatTag;
                if (obj is Calendars.ProcessedFormat.Compressed)
                {
                    thatTag = 2;
                }
                else if (obj is Calendars.ProcessedFormat.Uncompressed)
                {
                    thatTag = 1;
                }
                else
                {
                    thatTag = 0;
                }
                if (thisTag != thatTag)
                {
                    return false;
                }
                if (this is Calendars.ProcessedFormat.Uncompressed)
                {
                    Calendars.ProcessedFormat.Uncompressed uncompressed =
                        (Calendars.ProcessedFormat.Uncompressed) this;
                    Calendars.ProcessedFormat.Uncompressed uncompressed2 =
                        (Calendars.ProcessedFormat.Uncompressed) obj;
                    return uncompressed.item.Equals(uncompressed2.item);
                }
                if (!(this is Calendars.ProcessedFormat.Compressed))
                {
                    return true;
                }
                Calendars.ProcessedFormat.Compressed compressed =
                    (Calendars.ProcessedFormat.Compressed) this;
                Calendars.ProcessedFormat.Compressed compressed2 =
                    (Calendars.ProcessedFormat.Compressed) obj;
                return compressed.item.Equals(compressed2.item);
            }

            /// <summary>
            /// Any obj that is not a ProcessedFormat becomes null and compares unequal.
            /// </summary>
            public override sealed bool Equals(object obj)
            {
                return this.Equals(obj as Calendars.ProcessedFormat);
            }
        }

        /// <summary>
        /// Predicate for ArrayModule.Exists. It is true for any weekday that is not exactly one
        /// shift lasting 1440 minutes. Example: a single 0–1440 shift gives false, while 0–720 plus
        /// 720–1440 gives true because there are two entries.
        /// </summary>
        [Serializable]
        internal sealed class NotSingleFullDayShift : FSharpFunc<WorkShift[], bool>
        {
            [DebuggerNonUserCode]
            internal NotSingleFullDayShift()
            {
            }

            public override bool Invoke(WorkShift[] dayShifts)
            {
                return dayShifts.Length != 1 || dayShifts[0].FinishMinute - dayShifts[0].StartMinute != 1440;
            }

            /// <summary>
            /// Shared instance, since the predicate holds no state.
            /// </summary>
            internal static readonly Calendars.NotSingleFullDayShift Instance = new Calendars.NotSingleFullDayShift();
        }

        /// <summary>
        /// Predicate for ArrayModule.TryFind that picks the first shift finishing strictly after
        /// minOfCurrDay. A shift ending exactly at that minute is passed over: at 720, a 480–720
        /// shift is skipped.
        /// </summary>
        [Serializable]
        internal sealed class ShiftEndsAfterMinute : FSharpFunc<WorkShift, bool>
        {
            public int minOfCurrDay;

            [DebuggerNonUserCode]
            internal ShiftEndsAfterMinute(int minOfCurrDay)
            {
                this.minOfCurrDay = minOfCurrDay;
            }

            public override bool Invoke(WorkShift shift)
            {
                return shift.FinishMinute > this.minOfCurrDay;
            }
        }

        /// <summary>
        /// Compares full DateTime values. A day value with a time part therefore skips an exception
        /// dated at that same day's midnight.
        /// </summary>
        [Serializable]
        internal sealed class ExceptionOnOrAfterDay : FSharpFunc<CalendarException, bool>
        {
            public DateTime day;

            [DebuggerNonUserCode]
            internal ExceptionOnOrAfterDay(DateTime day)
            {
                this.day = day;
            }

            public override bool Invoke(CalendarException exn)
            {
                return exn.Date >= this.day;
            }
        }

        /// <summary>
        /// Result of getCalendarIntervalShifts. It holds the shifts as offsets from firstDay, the
        /// number of days covered, and the index of the first exception not used. That index may be
        /// exceptions.Length or int.MaxValue.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        [Serializable]
        [Struct]
        public struct GetCalendarIntervalShiftsOutput : IEquatable<Calendars.GetCalendarIntervalShiftsOutput>, IStructuralEquatable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal IReadOnlyList<WorkShift> _shifts;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int _numDaysInInterval;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int _nextExceptionIdx;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public IReadOnlyList<WorkShift> shifts
            {
                get
                {
                    return this._shifts;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public int numDaysInInterval
            {
                get
                {
                    return this._numDaysInInterval;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public int nextExceptionIdx
            {
                get
                {
                    return this._nextExceptionIdx;
                }
            }

            public GetCalendarIntervalShiftsOutput(IReadOnlyList<WorkShift> shifts, int numDaysInInterval, int nextExceptionIdx)
            {
                this._shifts = shifts;
                this._numDaysInInterval = numDaysInInterval;
                this._nextExceptionIdx = nextExceptionIdx;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Calendars.GetCalendarIntervalShiftsOutput, string>>(
                    new PrintfFormat<FSharpFunc<Calendars.GetCalendarIntervalShiftsOutput, string>, Unit, string, string,
                        Calendars.GetCalendarIntervalShiftsOutput>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Mixes nextExceptionIdx, then numDaysInInterval, then the hash of the shift list.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = -1640531527 + (this._nextExceptionIdx + (hash << 6) + (hash >> 2));
                hash = -1640531527 + (this._numDaysInInterval + (hash << 6) + (hash >> 2));
                return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IReadOnlyList<WorkShift>>(comp, this._shifts) + (hash << 6) + (hash >> 2));
            }

            public override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// An obj of another type gives false. Otherwise the list is compared through comp and
            /// both ints must match.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (!(obj is Calendars.GetCalendarIntervalShiftsOutput))
                {
                    return false;
                }
                Calendars.GetCalendarIntervalShiftsOutput that = (Calendars.GetCalendarIntervalShiftsOutput)obj;
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IReadOnlyList<WorkShift>>(comp, this._shifts, that._shifts) && this._numDaysInInterval == that._numDaysInInterval && this._nextExceptionIdx == that._nextExceptionIdx;
            }

            public bool Equals(Calendars.GetCalendarIntervalShiftsOutput obj)
            {
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IReadOnlyList<WorkShift>>(this._shifts, obj._shifts) && this._numDaysInInterval == obj._numDaysInInterval && this._nextExceptionIdx == obj._nextExceptionIdx;
            }

            public override bool Equals(object obj)
            {
                return obj is Calendars.GetCalendarIntervalShiftsOutput && this.Equals((Calendars.GetCalendarIntervalShiftsOutput)obj);
            }
        }

        /// <summary>
        /// Same date test as ExceptionOnOrAfterDay, used by getCalendarIntervalShifts to find where
        /// its exception scan starts.
        /// </summary>
        [Serializable]
        internal sealed class ExceptionOnOrAfterFirstDay : FSharpFunc<CalendarException, bool>
        {
            public DateTime firstDay;

            [DebuggerNonUserCode]
            internal ExceptionOnOrAfterFirstDay(DateTime firstDay)
            {
                this.firstDay = firstDay;
            }

            public override bool Invoke(CalendarException exn)
            {
                return exn.Date >= this.firstDay;
            }
        }

        /// <summary>
        /// Struct pairing an int with a flag. Ordering compares lastSeenValue first and, on a tie,
        /// puts false before true.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        [Serializable]
        [Struct]
        public struct FillState : IEquatable<Calendars.FillState>, IStructuralEquatable, IComparable<Calendars.FillState>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int _lastSeenValue;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool _lastSeenValueWasNonworking;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int lastSeenValue
            {
                get
                {
                    return this._lastSeenValue;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public bool lastSeenValueWasNonworking
            {
                get
                {
                    return this._lastSeenValueWasNonworking;
                }
            }

            public FillState(int lastSeenValue, bool lastSeenValueWasNonworking)
            {
                this._lastSeenValue = lastSeenValue;
                this._lastSeenValueWasNonworking = lastSeenValueWasNonworking;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Calendars.FillState, string>>(new PrintfFormat<FSharpFunc<Calendars.FillState, string>, Unit, string, string, Calendars.FillState>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Example: (5, true) sorts after (5, false) and before (6, false).
            /// </summary>
            public int CompareTo(Calendars.FillState obj)
            {
                int thisValue = this._lastSeenValue;
                int thatValue = obj._lastSeenValue;
                int valueOrder;
                if (thisValue < thatValue)
                {
                    valueOrder = -1;
                }
                else
                {
                    valueOrder = ((thisValue > thatValue) ? 1 : 0);
                }

                if (valueOrder < 0)
                {
                    return valueOrder;
                }
                if (valueOrder > 0)
                {
                    return valueOrder;
                }
                bool thisNonworking = this._lastSeenValueWasNonworking;
                bool thatNonworking = obj._lastSeenValueWasNonworking;
                int nonworkingOrder;
                if ((thisNonworking ? 1 : 0) < (thatNonworking ? 1 : 0))
                {
                    nonworkingOrder = -1;
                }
                else
                {
                    nonworkingOrder = (((thisNonworking ? 1 : 0) > (thatNonworking ? 1 : 0)) ? 1 : 0);
                }

                return nonworkingOrder;
            }

            public int CompareTo(object obj)
            {
                return this.CompareTo((Calendars.FillState)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                Calendars.FillState that = (Calendars.FillState)obj;
                int thisValue = this._lastSeenValue;
                int thatValue = that._lastSeenValue;
                int valueOrder;
                if (thisValue < thatValue)
                {
                    valueOrder = -1;
                }
                else
                {
                    valueOrder = ((thisValue > thatValue) ? 1 : 0);
                }

                if (valueOrder < 0)
                {
                    return valueOrder;
                }
                if (valueOrder > 0)
                {
                    return valueOrder;
                }
                bool thisNonworking = this._lastSeenValueWasNonworking;
                bool thatNonworking = that._lastSeenValueWasNonworking;
                int nonworkingOrder;
                if ((thisNonworking ? 1 : 0) < (thatNonworking ? 1 : 0))
                {
                    nonworkingOrder = -1;
                }
                else
                {
                    nonworkingOrder = (((thisNonworking ? 1 : 0) > (thatNonworking ? 1 : 0)) ? 1 : 0);
                }

                return nonworkingOrder;
            }

            /// <summary>
            /// Mixes the flag first and then the value, each step with the same shift-and-add
            /// scheme as the record hashes.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = -1640531527 + ((this._lastSeenValueWasNonworking ? 1 : 0) + (hash << 6) + (hash >> 2));
                return -1640531527 + (this._lastSeenValue + (hash << 6) + (hash >> 2));
            }

            public override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (!(obj is Calendars.FillState))
                {
                    return false;
                }
                Calendars.FillState that = (Calendars.FillState)obj;
                return this._lastSeenValue == that._lastSeenValue && this._lastSeenValueWasNonworking == that._lastSeenValueWasNonworking;
            }

            public bool Equals(Calendars.FillState obj)
            {
                return this._lastSeenValue == obj._lastSeenValue && this._lastSeenValueWasNonworking == obj._lastSeenValueWasNonworking;
            }

            public override bool Equals(object obj)
            {
                return obj is Calendars.FillState && this.Equals((Calendars.FillState)obj);
            }
        }

        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [Serializable]
        public partial class ProcessedCalendar
        {
            /// <summary>
            /// Number taken from the cache's counter when this calendar was created.
            /// </summary>
            internal int id;

            internal Calendar calendar;

            /// <summary>
            /// Real minute 0 corresponds to this DateTime. EnsureDomainWorkingTime converts through
            /// it in both directions.
            /// </summary>
            internal DateTime baseDateTime;

            /// <summary>
            /// Current tables, replaced as a whole by EnsureDomainRealTime. Methods read this field
            /// again after ensuring their domain, so they see any replacement.
            /// </summary>
            internal Calendars.UncompressedCalendar buffers;

            /// <summary>
            /// Makes the real-minute tables cover index maxValue. The extension is built from one
            /// snapshot without any lock and then installed with CompareExchange. The loop retries
            /// only while the field still holds tables too short for maxValue. If another thread
            /// has already installed tables that are long enough, the extension built here is
            /// dropped, so concurrent callers may each build one.
            /// </summary>
            public void EnsureDomainRealTime(int maxValue)
            {
                Calendars.UncompressedCalendar snapshot;
                if (maxValue >= (snapshot = this.buffers)._toWorkingTime.Length)
                {
                    Calendars.UncompressedCalendar extended = Calendars.extendUncompressed(this.calendar, maxValue, this.baseDateTime, snapshot);
                    Calendars.UncompressedCalendar value = snapshot;
                    // Trace: the first pass swaps in the extension if the field still holds the
                    // snapshot, and returns that snapshot, which is still too short. The second
                    // pass fails the compare, returns the now-current tables and ends the loop.
                    while (maxValue >= value._toWorkingTime.Length)
                    {
                        value = Interlocked.CompareExchange(ref this.buffers, extended, value);
                    }
                }
            }

            /// <summary>
            /// Makes toRealTimeStart cover working minute maxValue by turning the shortfall into
            /// real time. For example, a table of length 1000 with maxValue 1009 needs 10 more
            /// working minutes. getStartForward walks that many working minutes from the DateTime
            /// at the end of the real domain, and the real minute it reaches becomes the new
            /// real-time maximum.
            /// </summary>
            public void EnsureDomainWorkingTime(int maxValue)
            {
                Calendars.UncompressedCalendar snapshot;
                if (maxValue >= (snapshot = this.buffers)._toRealTimeStart.Length)
                {
                    int numMinutes = maxValue - snapshot._toRealTimeStart.Length + 1;
                    this.EnsureDomainRealTime((int)(Calendars.getStartForward(this.calendar, this.baseDateTime.AddMinutes((double)snapshot._toWorkingTime.Length), numMinutes) - this.baseDateTime).TotalMinutes);
                }
            }

            /// <summary>
            /// Extends the tables first, then reads buffers again, since the extension may have
            /// replaced them.
            /// </summary>
            public int ToWorkingTime(int input)
            {
                this.EnsureDomainRealTime(input);
                return this.buffers._toWorkingTime[input];
            }

            /// <summary>
            /// Ensures the working-time domain before reading, because the table here is indexed by
            /// working minute.
            /// </summary>
            public int ToRealTimeStart(int input)
            {
                this.EnsureDomainWorkingTime(input);
                return this.buffers._toRealTimeStart[input];
            }

            /// <summary>
            /// The working-time domain must cover input, since toRealTimeFinish reads index input −
            /// 1.
            /// </summary>
            public int ToRealTimeFinish(int input)
            {
                this.EnsureDomainWorkingTime(input);
                return Calendars.toRealTimeFinish(this.buffers, input);
            }

            /// <summary>
            /// Real-minute lookup, so the real-time domain is extended first.
            /// </summary>
            public int ShiftToNextStartOrFinish(int input)
            {
                this.EnsureDomainRealTime(input);
                return this.buffers._shiftToNextStartOrFinish[input];
            }

            public int GetRealTimeDistanceToNextNonworkingPeriod(int input)
            {
                this.EnsureDomainRealTime(input);
                return this.buffers._realTimeDistanceToNextNonworkingPeriod[input];
            }

            /// <summary>
            /// Handles real minutes before baseDateTime, where the tables have no entries. The
            /// distance is computed directly from the calendar with
            /// getNextNonworkingPeriodOffsetPartial, starting at the first exception whose date is
            /// on or after the input's date.
            /// </summary>
            public int GetRealTimeDistanceToNextNonworkingPeriodForNegative(int input)
            {
                DateTime day = this.baseDateTime.AddMinutes(input);
                FSharpOption<int> firstExceptionIdx = ArrayModule.TryFindIndex<CalendarException>(new Calendars.ExceptionOnOrAfterInputDate(day), this.calendar.Exceptions);
                return Calendars.getNextNonworkingPeriodOffsetPartial((firstExceptionIdx == null) ? Span<CalendarException>.Empty : new Span<CalendarException>(this.calendar.Exceptions).Slice(firstExceptionIdx.Value), this.calendar.StandardShifts, day, true);
            }

            /// <summary>
            /// Reads the current tables without extending them. An input outside them throws
            /// IndexOutOfRangeException, so the caller must already have ensured the domain.
            /// </summary>
            public int ToWorkingTimeUnsafe(int input)
            {
                return this.buffers._toWorkingTime[input];
            }

            public int ToRealTimeStartUnsafe(int input)
            {
                return this.buffers._toRealTimeStart[input];
            }

            /// <summary>
            /// Like ToRealTimeFinish but without ensuring the domain, so input − 1 must already be
            /// inside the working-minute table.
            /// </summary>
            public int ToRealTimeFinishUnsafe(int input)
            {
                return Calendars.toRealTimeFinish(this.buffers, input);
            }

            public int ShiftToNextStartOrFinishUnsafe(int input)
            {
                return this.buffers._shiftToNextStartOrFinish[input];
            }

            public int GetRealTimeDistanceToNextNonworkingPeriodUnsafe(int input)
            {
                return this.buffers._realTimeDistanceToNextNonworkingPeriod[input];
            }

            /// <summary>
            /// Returns the difference of two working-minute counts. The larger of the two indices
            /// is ensured, so both lie inside the tables. A finish before start gives a negative
            /// result.
            /// </summary>
            public int GetWorkingMinutesBetween(int start, int finish)
            {
                this.EnsureDomainRealTime((start >= finish) ? start : finish);
                return this.buffers._toWorkingTime[finish] - this.buffers._toWorkingTime[start];
            }

            /// <summary>
            /// Same difference as GetWorkingMinutesBetween, with no extension. Both indices must
            /// already be inside the tables.
            /// </summary>
            public int GetWorkingMinutesBetweenUnsafe(int start, int finish)
            {
                return this.buffers._toWorkingTime[finish] - this.buffers._toWorkingTime[start];
            }
        }

        /// <summary>
        /// Compares against the input's date part, so an exception on the same day is found even
        /// when the input carries a time of day.
        /// </summary>
        [Serializable]
        internal sealed class ExceptionOnOrAfterInputDate : FSharpFunc<CalendarException, bool>
        {
            public DateTime inputDateTime;

            [DebuggerNonUserCode]
            internal ExceptionOnOrAfterInputDate(DateTime inputDateTime)
            {
                this.inputDateTime = inputDateTime;
            }

            public override bool Invoke(CalendarException exn)
            {
                return exn.Date >= this.inputDateTime.Date;
            }
        }

        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [Serializable]
        public partial class ProcessedCalendarCache
        {
            /// <summary>
            /// Base DateTime given to each ProcessedCalendar this cache creates, so real minutes
            /// refer to the same instants across them.
            /// </summary>
            internal DateTime baseDate;

            internal ConcurrentDictionary<Calendar, Lazy<Calendars.ProcessedCalendar>> cache;

            /// <summary>
            /// Counter advanced with Interlocked.Increment by ProcessedCalendarFactory.
            /// </summary>
            internal int nextProcessedCalendarId;

            /// <summary>
            /// A new Lazy is built on every call, but GetOrAdd stores only one per key. A Lazy's
            /// factory runs only when its Value is read, so a Lazy that is not stored never runs
            /// its factory. The domain is ensured after lookup, because a cached calendar may have
            /// been built for a smaller initialDomainMaxRealTime.
            /// </summary>
            public Calendars.ProcessedCalendar GetProcessedCalendar(Calendar calendar, int initialDomainMaxRealTime)
            {
                Lazy<Calendars.ProcessedCalendar> lazyCalendar = this.cache.GetOrAdd(calendar, LazyExtensions.Create<Calendars.ProcessedCalendar>(new Calendars.ProcessedCalendarFactory(this, calendar, initialDomainMaxRealTime)));
                Calendars.ProcessedCalendar value = lazyCalendar.Value;
                value.EnsureDomainRealTime(initialDomainMaxRealTime);
                return value;
            }

            /// <summary>
            /// Arrays of different lengths differ. Otherwise each pair at the same position must
            /// match in start and finish, so the same shifts in another order count as different.
            /// </summary>
            [CompilationArgumentCounts(new int[]
            {
                1,
                1
            })]
            internal bool areShiftsEqual(WorkShift[] shifts1, WorkShift[] shifts2)
            {
                if (shifts1.Length != shifts2.Length)
                {
                    return false;
                }
                bool equal = true;
                for (int i = 0; i < shifts1.Length; i++)
                {
                    WorkShift shift1 = shifts1[i];
                    WorkShift shift2 = shifts2[i];
                    bool differs = shift1.StartMinute != shift2.StartMinute || shift1.FinishMinute != shift2.FinishMinute;
                    if (differs)
                    {
                        equal = false;
                    }
                }
                return equal;
            }   
        }

        [Serializable]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed partial class CalendarEqualityComparer : IEqualityComparer<Calendar>
        {
            /// <summary>
            /// Used only for its areShiftsEqual helper.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Calendars.ProcessedCalendarCache cache;

            /// <summary>
            /// Two calendars are equal when all seven weekday shift lists match and their
            /// exceptions match pairwise, in date and shifts, at the same positions. A difference
            /// in exception count decides at once, before any shifts are read.
            /// </summary>
            bool IEqualityComparer<Calendar>.Equals(Calendar cal1, Calendar cal2)
            {
                if (cal1.Exceptions.Length != cal2.Exceptions.Length)
                {
                    return false;
                }
                bool equal = true;
                int i = 0;
                // Exactly seven weekday entries are expected in standardShifts, indexed by DayOfWeek with
                // Sunday as 0.
                while (i < 7 && equal)
                {
                    bool sameShifts;
                    if (equal)
                    {
                        WorkShift[] shifts1 = cal1.StandardShifts[i];
                        WorkShift[] shifts2 = cal2.StandardShifts[i];
                        sameShifts = this.cache.areShiftsEqual(shifts1, shifts2);
                    }
                    else
                    {
                        sameShifts = false;
                    }
                    equal = sameShifts;
                    i++;
                }
                i = 0;
                while (equal && i < cal1.Exceptions.Length)
                {
                    ref CalendarException exception1 = ref cal1.Exceptions[i];
                    ref CalendarException exception2 = ref cal2.Exceptions[i];
                    if (exception1.Date != exception2.Date || !this.cache.areShiftsEqual(exception1.Shifts, exception2.Shifts))
                    {
                        equal = false;
                    }
                    i++;
                }
                return equal;
            }

            /// <summary>
            /// Combines the exception count with every standard shift. Each shift is offset by 1440
            /// × i for its weekday, so the same shift on different days hashes differently.
            /// Exception dates and shifts are left out, so calendars that differ only there share a
            /// hash and are told apart by Equals.
            /// </summary>
            int IEqualityComparer<Calendar>.GetHashCode(Calendar cal)
            {
                int hash = cal.Exceptions.Length;
                for (int i = 0; i < 7; i++)
                {
                    WorkShift[] dayShifts = cal.StandardShifts[i];
                    int dayOffset = 1440 * i;
                    for (int j = 0; j < dayShifts.Length; j++)
                    {
                        WorkShift shift = dayShifts[j];
                        hash = 31 * hash + dayOffset + shift.StartMinute;
                        hash = 31 * hash + (dayOffset + shift.FinishMinute);
                    }
                }
                return hash;
            }
        }

        [Serializable]
        internal sealed partial class ProcessedCalendarFactory : FSharpFunc<Unit, Calendars.ProcessedCalendar>
        {
            /// <summary>
            /// Cache supplying the id counter and the base date.
            /// </summary>
            public Calendars.ProcessedCalendarCache cache;

            public Calendar calendar;

            /// <summary>
            /// Domain size passed to the new ProcessedCalendar when it is built.
            /// </summary>
            public int initialDomainMaxRealTime;

            /// <summary>
            /// Runs when the Lazy holding this factory first has its Value read. It takes the next
            /// id atomically, so creations on different threads get distinct ids, and builds the
            /// ProcessedCalendar with the cache's baseDate.
            /// </summary>
            public override Calendars.ProcessedCalendar Invoke(Unit unitVar)
            {
                int id = Interlocked.Increment(ref this.cache.nextProcessedCalendarId);
                return new Calendars.ProcessedCalendar(id, this.calendar, this.initialDomainMaxRealTime, this.cache.baseDate);
            }
        }
    }
}
