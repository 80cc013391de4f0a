using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Drarotro
{
    /// <summary>
    /// Represents data for time conversions, which will be used for lag calculations.
    /// </summary>
    /// <remarks>
    /// <para>P6 does not allow lag durations to be expressed in months because different calendars can have a different amount of hours per month, and
    /// the month could never be a constant number of hours. The same could be argued for a year, although that doesn't have as much time variation.</para>
    /// <para>To determine what the conversion is of a month and year, P6 multiplies the average amount of hours per month and year in each
    /// calendar, which we store in the time conversion factors. The help docs say that these are determined
    /// while computing the schedule and not stored anywhere. We don't know the conversion factors, but run this test:</para>
    /// <para>Consider a project with a single activity that has a calendar with 8 hours per work day 24/7. Record early start and early finish for a 1M SS +1M
    /// with and without +1M lag mode setting. Then for all calendars, use the single 8-hr activity, and a successor with no lag (which will be
    /// the same by definition for both lag mode settings). Then, calculate (earlyfinish_of_calendar - earlyfinish_mode1) etc and see if that's constant.</para>
    /// <para>Do that for min/max: min/max of differences across duration types. So out of hours, weeks, months, years find minimum and maximum
    /// and note those. Then divide by 8/40/172/160 or whatever and see if we're getting close to the conversion factors above.</para>
    /// </remarks>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    [NoComparison]
    public sealed class TimeConversionFactors : IEquatable<TimeConversionFactors>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public double HoursPerDay { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public double HoursPerWeek { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public double HoursPerMonth { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public double HoursPerYear { get; }

        public TimeConversionFactors(double hoursPerDay, double hoursPerWeek, double hoursPerMonth, double hoursPerYear)
        {
            HoursPerDay = hoursPerDay;
            HoursPerWeek = hoursPerWeek;
            HoursPerMonth = hoursPerMonth;
            HoursPerYear = hoursPerYear;
        }

        /// <summary>
        /// Returns the <see cref="string"/> representation of this instance.
        /// </summary>
        /// <returns>The string representation of this instance.</returns>
        public override string ToString() =>
            ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TimeConversionFactors, string>>(
                new PrintfFormat<FSharpFunc<TimeConversionFactors, string>, Unit, string, string, TimeConversionFactors>("%+A")).Invoke(this);

        public int GetHashCode(IEqualityComparer comp)
        {
            int hash = 0;
            hash = -1640531527 + (HoursPerYear.GetHashCode() + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (HoursPerMonth.GetHashCode() + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (HoursPerWeek.GetHashCode() + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (HoursPerDay.GetHashCode() + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (obj is TimeConversionFactors other)
            {
                return HoursPerDay == other.HoursPerDay
                    && HoursPerWeek == other.HoursPerWeek
                    && HoursPerMonth == other.HoursPerMonth
                    && HoursPerYear == other.HoursPerYear;
            }
            return false;
        }

        public bool Equals(TimeConversionFactors obj)
        {
            if (obj == null)
            {
                return false;
            }
            return HoursPerDay.Equals(obj.HoursPerDay)
                && HoursPerWeek.Equals(obj.HoursPerWeek)
                && HoursPerMonth.Equals(obj.HoursPerMonth)
                && HoursPerYear.Equals(obj.HoursPerYear);
        }

        public override bool Equals(object obj) => obj is TimeConversionFactors other && Equals(other);
    }

    /// <summary>
    /// Represents a calendar and its working time shifts.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    [ReferenceEquality]
    [NoComparison]
    public sealed class Calendar
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int Id { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int XerId { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpValueOption<int> BaseCalendarId { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public CalendarType CalendarType { get; }
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public string Name { get; }
        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public WorkShift[][] StandardShifts { get; }
        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public CalendarException[] Exceptions { get; }
        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public TimeConversionFactors ConversionFactors { get; }

        public Calendar(
            int id,
            int xerId,
            FSharpValueOption<int> baseCalendarId,
            CalendarType calendarType,
            string name,
            WorkShift[][] standardShifts,
            CalendarException[] exceptions,
            TimeConversionFactors conversionFactors)
        {
            Id = id;
            XerId = xerId;
            BaseCalendarId = baseCalendarId;
            CalendarType = calendarType;
            Name = name;
            StandardShifts = standardShifts;
            Exceptions = exceptions;
            ConversionFactors = conversionFactors;
        }

        /// <summary>
        /// Returns the <see cref="string"/> representation of this instance.
        /// </summary>
        /// <returns>The string representation of this instance.</returns>
        public override string ToString() =>
            ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Calendar, string>>(
                new PrintfFormat<FSharpFunc<Calendar, string>, Unit, string, string, Calendar>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Options for each schedule computation.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    [NoComparison]
    public sealed class SchedulingOptions : IEquatable<SchedulingOptions>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public bool IgnoreExternalRelationships { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public bool UseExpectedFinishDates { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public ProgressedSchedulingMode ProgressedSchedulingMode { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public StartToStartLagMode StartToStartLagMode { get; }
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public LagCalendarMode LagCalendarMode { get; }

        public SchedulingOptions(
            bool ignoreExternalRelationships,
            bool useExpectedFinishDates,
            ProgressedSchedulingMode progressedSchedulingMode,
            StartToStartLagMode startToStartLagMode,
            LagCalendarMode lagCalendarMode)
        {
            IgnoreExternalRelationships = ignoreExternalRelationships;
            UseExpectedFinishDates = useExpectedFinishDates;
            ProgressedSchedulingMode = progressedSchedulingMode;
            StartToStartLagMode = startToStartLagMode;
            LagCalendarMode = lagCalendarMode;
        }

        /// <summary>
        /// Returns the <see cref="string"/> representation of this instance.
        /// </summary>
        /// <returns>The string representation of this instance.</returns>
        public override string ToString() =>
            ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SchedulingOptions, string>>(
                new PrintfFormat<FSharpFunc<SchedulingOptions, string>, Unit, string, string, SchedulingOptions>("%+A")).Invoke(this);

        public int GetHashCode(IEqualityComparer comp)
        {
            int hash = 0;
            hash = -1640531527 + ((int)LagCalendarMode + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + ((int)StartToStartLagMode + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + ((int)ProgressedSchedulingMode + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + ((UseExpectedFinishDates ? 1 : 0) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + ((IgnoreExternalRelationships ? 1 : 0) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp) => obj is SchedulingOptions other && Equals(other);

        public bool Equals(SchedulingOptions obj)
        {
            if (obj == null)
            {
                return false;
            }
            return IgnoreExternalRelationships == obj.IgnoreExternalRelationships
                && UseExpectedFinishDates == obj.UseExpectedFinishDates
                && ProgressedSchedulingMode == obj.ProgressedSchedulingMode
                && StartToStartLagMode == obj.StartToStartLagMode
                && LagCalendarMode == obj.LagCalendarMode;
        }

        public override bool Equals(object obj) => obj is SchedulingOptions other && Equals(other);
    }

    /// <summary>
    /// Holds basic scheduling project statistics.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    [NoComparison]
    public sealed class ScheduleStatistics : IEquatable<ScheduleStatistics>, IStructuralEquatable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int NumActivities { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int NumRelationships { get; }

        public ScheduleStatistics(int numActivities, int numRelationships)
        {
            NumActivities = numActivities;
            NumRelationships = numRelationships;
        }

        /// <summary>
        /// Returns the <see cref="string"/> representation of this instance.
        /// </summary>
        /// <returns>The string representation of this instance.</returns>
        public override string ToString() =>
            ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ScheduleStatistics, string>>(
                new PrintfFormat<FSharpFunc<ScheduleStatistics, string>, Unit, string, string, ScheduleStatistics>("%+A")).Invoke(this);

        public int GetHashCode(IEqualityComparer comp)
        {
            int hash = 0;
            hash = -1640531527 + (NumRelationships + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (NumActivities + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp) => obj is ScheduleStatistics other && Equals(other);

        public bool Equals(ScheduleStatistics obj)
        {
            if (obj == null)
            {
                return false;
            }
            return NumActivities == obj.NumActivities && NumRelationships == obj.NumRelationships;
        }

        public override bool Equals(object obj) => obj is ScheduleStatistics other && Equals(other);
    }

    /// <summary>
    /// Represents a computed schedule.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    [ReferenceEquality]
    [NoComparison]
    public sealed class Schedule
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public ProjectInfo ProjectInfo { get; }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public ScheduleStatistics Statistics { get; }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public TypedIndexArray<Activity> Activities { get; }
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public TypedIndexArray<ActivityCalculatedFields> ActivityCalculatedFields { get; }
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public TypedIndexArray<int> ActivityAssignedResourceCounts { get; }
        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public TypedIndexArray<Relationship[]> Predecessors { get; }
        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public TypedIndexArray<Relationship[]> Successors { get; }
        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public Dictionary<int, int> ActivitiesWithExternalPredecessors { get; }
        [CompilationMapping(SourceConstructFlags.Field, 8)]
        public Dictionary<int, int> ActivitiesWithExternalSuccessors { get; }
        [CompilationMapping(SourceConstructFlags.Field, 9)]
        public TypedIndexArray<Calendar> Calendars { get; }
        [CompilationMapping(SourceConstructFlags.Field, 10)]
        public TypedIndexArray<WbsNode> WbsNodes { get; }
        [CompilationMapping(SourceConstructFlags.Field, 11)]
        public int WbsRootNodeId { get; }
        [CompilationMapping(SourceConstructFlags.Field, 12)]
        public TypedIndexArray<ActivityCode> ActivityCodes { get; }
        [CompilationMapping(SourceConstructFlags.Field, 13)]
        public TypedIndexArray<TypedIndexArray<int>> ActivityCodeAssignments { get; }
        [CompilationMapping(SourceConstructFlags.Field, 14)]
        public SchedulingOptions SchedulingOptions { get; }

        public Schedule(
            ProjectInfo projectInfo,
            ScheduleStatistics statistics,
            TypedIndexArray<Activity> activities,
            TypedIndexArray<ActivityCalculatedFields> activityCalculatedFields,
            TypedIndexArray<int> activityAssignedResourceCounts,
            TypedIndexArray<Relationship[]> predecessors,
            TypedIndexArray<Relationship[]> successors,
            Dictionary<int, int> activitiesWithExternalPredecessors,
            Dictionary<int, int> activitiesWithExternalSuccessors,
            TypedIndexArray<Calendar> calendars,
            TypedIndexArray<WbsNode> wbsNodes,
            int wbsRootNodeId,
            TypedIndexArray<ActivityCode> activityCodes,
            TypedIndexArray<TypedIndexArray<int>> activityCodeAssignments,
            SchedulingOptions schedulingOptions)
        {
            ProjectInfo = projectInfo;
            Statistics = statistics;
            Activities = activities;
            ActivityCalculatedFields = activityCalculatedFields;
            ActivityAssignedResourceCounts = activityAssignedResourceCounts;
            Predecessors = predecessors;
            Successors = successors;
            ActivitiesWithExternalPredecessors = activitiesWithExternalPredecessors;
            ActivitiesWithExternalSuccessors = activitiesWithExternalSuccessors;
            Calendars = calendars;
            WbsNodes = wbsNodes;
            WbsRootNodeId = wbsRootNodeId;
            ActivityCodes = activityCodes;
            ActivityCodeAssignments = activityCodeAssignments;
            SchedulingOptions = schedulingOptions;
        }

        /// <summary>
        /// Returns the <see cref="string"/> representation of this instance.
        /// </summary>
        /// <returns>The string representation of this instance.</returns>
        public override string ToString() =>
            ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Schedule, string>>(
                new PrintfFormat<FSharpFunc<Schedule, string>, Unit, string, string, Schedule>("%+A")).Invoke(this);
    }
}
