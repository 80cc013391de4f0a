using System;
using System.Collections;
using System.Collections.Concurrent;
using Microsoft.FSharp.Core;

namespace Drarotro.Scheduling
{
    public static partial class Calendars
    {
        internal static Calendars.UncompressedCalendar extendUncompressed(Calendar calendar, int requestedMaxRealTimeMinute, DateTime baseDateTime, Calendars.UncompressedCalendar current) =>
            throw new NotImplementedException("issue 4: working-time calendars");

        /// <summary>Field-by-field equality of two compressed calendars, the twin of hashCompressedCalendar.</summary>
        internal static bool mc(Calendars.CompressedCalendar @this, Calendars.CompressedCalendar that, IEqualityComparer comp, Unit unitVar) =>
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
                this.buffers = Calendars.extendUncompressed(calendar, initialDomainMaxRealTime, baseDate, null);
            }
        }

        public partial class ProcessedCalendarCache
        {
            public ProcessedCalendarCache(DateTime baseDate)
            {
                this.baseDate = baseDate;
                this.cache = new ConcurrentDictionary<Calendar, Lazy<Calendars.ProcessedCalendar>>(new Calendars.CalendarEqualityComparer(this));
            }
        }

        internal sealed partial class CalendarEqualityComparer
        {
            internal CalendarEqualityComparer(Calendars.ProcessedCalendarCache @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class ProcessedCalendarFactory
        {
            internal ProcessedCalendarFactory(Calendars.ProcessedCalendarCache @this, Calendar calendar, int initialDomainMaxRealTime)
            {
                this.@this = @this;
                this.calendar = calendar;
                this.initialDomainMaxRealTime = initialDomainMaxRealTime;
            }
        }
    }
}
