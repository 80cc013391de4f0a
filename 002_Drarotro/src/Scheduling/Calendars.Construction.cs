/*
 * Builds and grows the per-minute lookup tables behind a processed calendar. extendUncompressed
 * lays each shift onto minute offsets from the base date and fills four parallel arrays: real
 * minute to working minutes elapsed, working minute to real start, real minute to the next shift
 * start or finish, and real minute to the next nonworking period. It then looks past the domain's
 * closing midnight to fill the tails. Growth copies the previous tables and fills only the new
 * days, so those copies only make sense if current came from the same calendar and base date. Of
 * the constructors below, only ProcessedCalendar's does work beyond storing its arguments: it
 * builds the first tables at once.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace Drarotro.Scheduling
{
    public static partial class Calendars
    {
        /// <summary>
        /// Builds the minute tables, or copies current's and appends whole days, until the real-time
        /// domain passes requestedMaxRealTimeMinute (growing by half at least). The domain ends at a
        /// midnight, the day from which EnsureDomainWorkingTime's getStartForward counts. toRealTimeStart
        /// has one entry more than the domain's working minutes: the start of the next one, found by
        /// looking past the domain (int.MaxValue when the calendar has no working time left).
        /// </summary>
        internal static Calendars.UncompressedCalendar extendUncompressed(Calendar calendar, int requestedMaxRealTimeMinute, DateTime baseDateTime, Calendars.UncompressedCalendar current)
        {
            // oldRealCount is the real minute where the new fill begins; on a first build both
            // counts are 0.
            int oldRealCount = current == null ? 0 : current._toWorkingTime.Length;
            // toRealTimeStart carries one extra entry past the last working minute, so its working
            // minutes number one less than its length.
            int oldWorkingCount = current == null ? 0 : current._toRealTimeStart.Length - 1;
            // The first build starts at the midnight on or before baseDateTime, so dayStart can be negative.
            DateTime firstDay = minToDateTime(baseDateTime, oldRealCount).Date;
            // Example: a first build from a base at 06:00 gives firstDay that day's midnight and
            // dayStart -360; when growing, the old domain ends at a midnight, so dayStart equals
            // oldRealCount.
            int dayStart = dateTimeToMin(baseDateTime, firstDay);
            // Example: an old domain of 1440 minutes and a request of 1500 give target max(1501,
            // 2160, 1441) = 2160.
            int target = Math.Max(Math.Max(requestedMaxRealTimeMinute + 1, oldRealCount + oldRealCount / 2), oldRealCount + 1);
            // Rounds up to whole days. Continuing, (2160 - 1440 + 1439) / 1440 = 1 day and
            // realCount 2880. A first build from 06:00 with request 1000 gives target 1001, (1001
            // + 360 + 1439) / 1440 = 1 day, and realCount 1080, the next midnight.
            int numDays = (target - dayStart + 1439) / 1440;
            int realCount = dayStart + 1440 * numDays;
            // Shift minutes count from firstDay's midnight, hence dayStart plus each minute below;
            // nextExceptionIdx marks where the calendar exceptions after this range begin.
            Calendars.GetCalendarIntervalShiftsOutput output = Calendars.getCalendarIntervalShifts(calendar, firstDay, firstDay.AddDays((double)(numDays - 1)));
            IReadOnlyList<WorkShift> shifts = output.shifts;
            int workingCount = oldWorkingCount;
            // This first pass only sizes toRealTimeStart: a shift counts just its minutes at or
            // after oldRealCount, so time before the base date or already covered adds nothing.
            for (int i = 0; i < shifts.Count; i++)
            {
                workingCount += Math.Max(0, dayStart + shifts[i].FinishMinute - Math.Max(oldRealCount, dayStart + shifts[i].StartMinute));
            }
            // All four arrays are allocated at the new size; the old prefixes are copied in next.
            int[] toWorkingTime = new int[realCount];
            int[] toRealTimeStart = new int[workingCount + 1];
            int[] shiftToNext = new int[realCount];
            int[] distance = new int[realCount];
            // The minute before the domain counts as nonworking.
            bool prevWorking = false;
            if (current != null)
            {
                Array.Copy(current._toWorkingTime, toWorkingTime, oldRealCount);
                // Only oldWorkingCount entries are copied; the old extra entry at that index is
                // overwritten by the new fill.
                Array.Copy(current._toRealTimeStart, toRealTimeStart, oldWorkingCount);
                Array.Copy(current._shiftToNextStartOrFinish, shiftToNext, oldRealCount);
                Array.Copy(current._realTimeDistanceToNextNonworkingPeriod, distance, oldRealCount);
                // The old domain ended on working time exactly when its last working minute starts
                // at oldRealCount - 1; that decides whether the first new gap opens with a shift
                // finish.
                prevWorking = oldWorkingCount > 0 && current._toRealTimeStart[oldWorkingCount - 1] == oldRealCount - 1;
            }
            // state: the last minute filled and whether it was nonworking. distanceFrom: where the distance
            // fill resumes; its minutes all count down to the end of the next run of working time.
            Calendars.FillState state = new Calendars.FillState(oldRealCount - 1, !prevWorking);
            int distanceFrom = oldRealCount;
            // Reset after sizing; it now counts up as working minutes are laid down and ends at
            // the sized total.
            workingCount = oldWorkingCount;
            for (int i = 0; i < shifts.Count; i++)
            {
                // Clipping drops any part of a shift before minute 0 or inside the copied domain;
                // a shift with nothing left is skipped.
                int shiftStart = Math.Max(oldRealCount, dayStart + shifts[i].StartMinute);
                int shiftFinish = dayStart + shifts[i].FinishMinute;
                if (shiftFinish <= shiftStart)
                {
                    continue;
                }
                int gapStart = state._lastSeenValue + 1;
                // Gap minutes map to the working time already elapsed and, in shiftToNext, to the
                // coming shift's start. Example with dayStart 0 and a shift 08:00-16:00: minutes
                // 0-479 get working 0 and next 480.
                Calendars.fillSubarray(toWorkingTime, gapStart, shiftStart - gapStart, workingCount);
                Calendars.fillSubarray(shiftToNext, gapStart, shiftStart - gapStart, shiftStart);
                if (gapStart < shiftStart && !state._lastSeenValueWasNonworking)
                {
                    // The minute right after a shift is that shift's finish.
                    shiftToNext[gapStart] = gapStart;
                }
                // Inside a shift toWorkingTime counts up, toRealTimeStart maps back to shiftStart
                // onward, and shiftToNext maps each minute to itself. Continuing: minutes 480-959
                // get working 0-479, and toRealTimeStart[0..479] holds 480..959.
                Calendars.fillIncreasingSubarray(toWorkingTime, shiftStart, shiftFinish - shiftStart, workingCount);
                Calendars.fillIncreasingSubarray(toRealTimeStart, workingCount, shiftFinish - shiftStart, shiftStart);
                Calendars.fillIncreasingSubarray(shiftToNext, shiftStart, shiftFinish - shiftStart, shiftStart);
                workingCount += shiftFinish - shiftStart;
                // As in getNextNonworkingPeriodOffset, every shift end starts a nonworking period,
                // unless the shift ends at midnight and the next day starts with a shift. A run
                // reaching the domain's end is left to the look-ahead below.
                if (shiftFinish < realCount && (i == shifts.Count - 1 || shifts[i].FinishMinute % 1440 != 0 || shifts[i + 1].StartMinute != shifts[i].FinishMinute))
                {
                    // Gives distance[m] = shiftFinish - m for every minute since the last
                    // nonworking start. Continuing: minute 0 gets 960 and minute 959 gets 1.
                    Calendars.fillDecreasingSubarray(distance, distanceFrom, shiftFinish - distanceFrom, shiftFinish - distanceFrom);
                    distanceFrom = shiftFinish;
                }
                state = new Calendars.FillState(shiftFinish - 1, false);
            }
            int nextExceptionIdx = output.nextExceptionIdx;
            Span<CalendarException> remExceptions = nextExceptionIdx >= calendar.Exceptions.Length ? Span<CalendarException>.Empty : new Span<CalendarException>(calendar.Exceptions).Slice(nextExceptionIdx);
            // Without working time ahead, the look-ahead helpers would never return.
            bool worksLater = false;
            for (int d = 0; d < 7; d++)
            {
                worksLater |= calendar.StandardShifts[d].Length > 0;
            }
            foreach (CalendarException exception in remExceptions)
            {
                worksLater |= exception.Shifts.Length > 0;
            }
            DateTime dayAfterDomain = firstDay.AddDays((double)numDays);
            // The tail runs from the last shift's end to the domain's end. lastNonworking holds
            // when the domain's final minute is nonworking, whether it lies in this tail or was
            // carried over from the old domain.
            int tailStart = state._lastSeenValue + 1;
            bool lastNonworking = tailStart < realCount || state._lastSeenValueWasNonworking;
            // nextStart is a real minute past the domain, or int.MaxValue when no shift lies
            // ahead.
            int nextStart = worksLater ? Calendars.getNextWorkingMinOffset(remExceptions, calendar.StandardShifts, dayAfterDomain, realCount) : int.MaxValue;
            Calendars.fillSubarray(toWorkingTime, tailStart, realCount - tailStart, workingCount);
            Calendars.fillSubarray(shiftToNext, tailStart, realCount - tailStart, nextStart);
            if (tailStart < realCount && !state._lastSeenValueWasNonworking)
            {
                shiftToNext[tailStart] = tailStart;
            }
            // Working minute workingCount, the first one past the domain, starts at nextStart.
            toRealTimeStart[workingCount] = nextStart;
            // offset is the number of minutes past the domain's end to the next nonworking period.
            // With no work ahead, a domain ending on working time gets 0, since its end starts
            // one, and a domain ending on nonworking time gets none.
            int offset = worksLater ? Calendars.getNextNonworkingPeriodOffset(remExceptions, calendar.StandardShifts, dayAfterDomain, lastNonworking) : (lastNonworking ? int.MaxValue : 0);
            if (offset == int.MaxValue)
            {
                Calendars.fillSubarray(distance, distanceFrom, realCount - distanceFrom, int.MaxValue);
            }
            else
            {
                // Fills distance[m] = realCount + offset - m for the remaining minutes.
                Calendars.fillDecreasingSubarray(distance, distanceFrom, realCount - distanceFrom, realCount + offset - distanceFrom);
            }
            return new Calendars.UncompressedCalendar(toWorkingTime, toRealTimeStart, shiftToNext, distance);
        }

        /// <summary>Field-by-field equality of two compressed calendars, the twin of hashCompressedCalendar.</summary>
        internal static bool equalsCompressedCalendar(Calendars.CompressedCalendar @this, Calendars.CompressedCalendar that, IEqualityComparer comp, Unit unitVar) =>
            LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this._toWorkingTimeIndex, that._toWorkingTimeIndex)
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this._toWorkingTimeTemplates, that._toWorkingTimeTemplates)
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this._toRealTimeStartIndex, that._toRealTimeStartIndex)
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this._toRealTimeStartCumulativeGaps, that._toRealTimeStartCumulativeGaps)
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this._toRealTimeStartTemplates, that._toRealTimeStartTemplates)
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this._shiftToNextStartOrFinishIndex, that._shiftToNextStartOrFinishIndex)
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this._shiftToNextStartOrFinishGapFinishes, that._shiftToNextStartOrFinishGapFinishes)
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this._shiftToNextStartOrFinishTemplates, that._shiftToNextStartOrFinishTemplates);

        public partial class ProcessedCalendar
        {
            public ProcessedCalendar(int id, Calendar calendar, int initialDomainMaxRealTime, DateTime baseDate)
            {
                this.id = id;
                this.calendar = calendar;
                this.baseDateTime = baseDate;
                // Builds the first tables with no previous ones, covering minutes from baseDate
                // through at least initialDomainMaxRealTime.
                this.buffers = Calendars.extendUncompressed(calendar, initialDomainMaxRealTime, baseDate, null);
            }
        }

        public partial class ProcessedCalendarCache
        {
            public ProcessedCalendarCache(DateTime baseDate)
            {
                this.baseDate = baseDate;
                // Keys are matched by CalendarEqualityComparer, which is handed this cache, rather
                // than by Calendar's own equality. Each value is a Lazy, so a ProcessedCalendar is
                // built only when its Value is first read.
                this.cache = new ConcurrentDictionary<Calendar, Lazy<Calendars.ProcessedCalendar>>(new Calendars.CalendarEqualityComparer(this));
            }
        }

        internal sealed partial class CalendarEqualityComparer
        {
            internal CalendarEqualityComparer(Calendars.ProcessedCalendarCache cache)
            {
                this.cache = cache;
            }
        }

        internal sealed partial class ProcessedCalendarFactory
        {
            internal ProcessedCalendarFactory(Calendars.ProcessedCalendarCache cache, Calendar calendar, int initialDomainMaxRealTime)
            {
                this.cache = cache;
                this.calendar = calendar;
                this.initialDomainMaxRealTime = initialDomainMaxRealTime;
            }
        }
    }
}
