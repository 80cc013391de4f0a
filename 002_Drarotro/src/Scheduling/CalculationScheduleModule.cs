using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Drarotro.Scheduling
{
    public static partial class CalculationScheduleModule
    {
        internal static void addActivityInputs(Schedule schedule, DateTime baseDate, int[] actScheduleIdToInputsId, int[] 
          actInputsIdToScheduleId, TypedIndexArray<ActivityInputs> activities, TypedIndexArray<ActivityConstraint> 
          activityConstraints, Dictionary<int, ValueTuple<int, int>> activitySuspendResume, List<int> 
          topoSortedAlapActivityIds, FSharpRef<int> nextActInputsId, FSharpRef<int> nextPredRelOffset, 
          FSharpRef<int> nextSuccRelOffset, Activity act)
        {
            // Inputs ids are handed out in call order from the shared counter, so the two lookup
            // arrays must be large enough for every activity id and every inputs id used. Both
            // directions are written together so they stay inverse.
            int num = nextActInputsId.contents;
            nextActInputsId.contents = nextActInputsId.contents + 1;
            actScheduleIdToInputsId[act.Id] = num;
            actInputsIdToScheduleId[num] = act.Id;
            int num2;
            int num3 = 0;
            Relationship[] relationships = schedule.Predecessors.rawArrayUnsafe[act.Id];
            // Counts only predecessors that are neither level-of-effort nor WBS summary; those
            // links are left out of the relationship tables, so the offsets reserved here cover
            // exactly the links that will be written.
            for (int i = 0; i < relationships.Length; i++)
            {
              Relationship relationship = relationships[i];
              ActivityType @ck = schedule.Activities.rawArrayUnsafe[relationship.PredecessorId].ActivityType;
              bool oa;
              if (@ck != ActivityType.LevelOfEffort ? !(@ck == ActivityType.WBSSummary) : false) { oa = true; } else { oa = false; }
              if (oa)
              {
                num3++;
              }
            }
            num2 = num3;
            int num4;
            // An activity with no counted predecessors gets -1 instead of an offset, and the
            // shared cursor does not move. A value of -1 therefore means "no predecessor links",
            // never a position in the table.
            if (num2 == 0) { num4 = -1; } else { num4 = nextPredRelOffset.contents; }
            num3 = num4;
            // The cursor advances by the counted links only. For example, a cursor at 10 and three
            // counted predecessors give this activity offset 10 and leave the cursor at 13 for the
            // next activity.
            nextPredRelOffset.contents += num2;
            int num5 = 0;
            relationships = schedule.Successors.rawArrayUnsafe[act.Id];
            // Successors use the same filter and the same -1 rule as predecessors, but against the
            // other relationship table and the other cursor.
            for (int j = 0; j < relationships.Length; j++)
            {
              Relationship relationship = relationships[j];
              ActivityType @ck = schedule.Activities.rawArrayUnsafe[relationship.SuccessorId].ActivityType;
              bool oc;
              if (@ck != ActivityType.LevelOfEffort ? !(@ck == ActivityType.WBSSummary) : false) { oc = true; } else { oc = false; }
              if (oc)
              {
                num5++;
              }
            }
            int succCount = num5;
            int num6;
            if (succCount == 0) { num6 = -1; } else { num6 = nextSuccRelOffset.contents; }
            num5 = num6;
            nextSuccRelOffset.contents += succCount;
            ValueTuple<int, int> tuple = Helpers.mapActualDates(baseDate, act);
            // The flag byte always has bit 128 set, and bit 64 is added when the activity has a
            // suspend period. The predecessor offset is shifted left by 3 with the activity type
            // in the low three bits, so the type must fit in 0..7. An offset of -1 still packs: -1
            // << 3 is -8, and the type is added to that.
            activities.rawArrayUnsafe[num] = new ActivityInputs(
                num,
                (byte) (128 + (!(act.SuspendResume.Tag == 1) ? 0 : 64)),
                act.CalendarId * 1,
                (num3 << 3) + (int) act.ActivityType,
                num5,
                Helpers.mapActivityConstraint(baseDate, act.ActivityConstraint),
                !(tuple.Item2 >= 2147483647) ? 0 : act.RemainingDuration,
                tuple.Item1,
                tuple.Item2
            );
            activityConstraints.rawArrayUnsafe[num] = act.ActivityConstraint;
            FSharpValueOption<ValueTuple<DateTime, FSharpValueOption<DateTime>>> cx = act.SuspendResume;
            if (cx.Tag == 0) { } else {
              ValueTuple<DateTime, FSharpValueOption<DateTime>> item = cx.Item;
              DateTime item2 = item.Item1;
              item = cx.Item;
              FSharpValueOption<DateTime> item3 = item.Item2;
              // Suspend and resume are stored as whole minutes from baseDate. The cast truncates
              // toward zero, so a date 90.5 minutes after base becomes 90 and a date before base
              // becomes negative.
              int item4 = (int) (item2 - baseDate).TotalMinutes;
              int num7;
              // A suspend period without a resume date stores int.MinValue as the resume marker.
              if (item3.Tag == 0) { num7 = int.MinValue; } else { DateTime item5 = item3.Item;
                TimeSpan timeSpan = item5 - baseDate;
                num7 = (int) timeSpan.TotalMinutes * 1; }
              int item7 = num7;
              // Dictionary.Add throws if this inputs id already has an entry, so each activity
              // must be added only once.
              activitySuspendResume.Add(num, new ValueTuple<int, int>(item4, item7));
            }
            ActivityConstraint cl = act.ActivityConstraint;
            ActivityConstraint asLateAsPossible = ActivityConstraint.AsLateAsPossible;
            // As-late-as-possible activities are appended in call order. The list keeps its
            // topological order only if callers visit activities in topological order.
            if (cl.Equals((object) asLateAsPossible, LanguagePrimitives.GenericEqualityComparer))
            { topoSortedAlapActivityIds.Add(num); return; }
        }
        /// <summary>
        /// Exception that carries a CreationError. Equality and hashing compare only the carried
        /// error, not the message or the stack.
        /// </summary>
        [Serializable]
        internal class CreationFailedExn : Exception, IStructuralEquatable
        {
            internal CalculationScheduleModule.CreationError error;

            internal CreationFailedExn(CalculationScheduleModule.CreationError data0)
            {
                error = data0;
            }

            internal CreationFailedExn()
            {
            }

            protected CreationFailedExn(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            internal CalculationScheduleModule.CreationError Data0
            {
                get
                {
                    return error;
                }
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    IEqualityComparer comp2 = comp;
                    CalculationScheduleModule.CreationError data = (this as CalculationScheduleModule.CreationFailedExn).Data0;
                    int num2 = data.GetHashCode(comp2);
                    // This is the F# structural hash combine applied to a single field, starting
                    // from 0.
                    num = -1640531527 + (num2 + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Any exception that is not a CreationFailedExn compares unequal, even when its
            /// contents look the same.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj is Exception)
                    {
                        Exception e = (Exception)obj;
                        if (e is CalculationScheduleModule.CreationFailedExn)
                        {
                            CalculationScheduleModule.CreationError data = (this as CalculationScheduleModule.CreationFailedExn).Data0;
                            CalculationScheduleModule.CreationError data2 = (e as CalculationScheduleModule.CreationFailedExn).Data0;
                            if (data.Equals((object)data2, comp))
                            {
                                return true;
                            }
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            internal bool Equals(Exception obj)
            {
                if (this != null)
                {
                    if (obj is Exception e)
                    {
                        if (e is CalculationScheduleModule.CreationFailedExn)
                        {
                            if ((this as CalculationScheduleModule.CreationFailedExn).Data0.Equals((e as CalculationScheduleModule.CreationFailedExn).Data0))
                            {
                                return true;
                            }
                        }
                        return false;
                    }
                    return false;
                }
                return (obj as Exception) == null;
            }

            public override bool Equals(object obj)
            {
                if (obj is Exception e)
                {
                    return Equals(e);
                }
                return false;
            }
        }
        /// <summary>
        /// Closed union of the reasons schedule inputs cannot be built: a detected dependency
        /// cycle, or a schedule parsed without full calendar data.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class CreationError : IEquatable<CalculationScheduleModule.CreationError>, IStructuralEquatable
        {
            /// <summary>
            /// The calendar-data case has no fields, so every use shares this one instance.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly CalculationScheduleModule.CreationError _unique_ScheduleParsedWithoutFullCalendarDataMode = new CalculationScheduleModule.CreationError._ScheduleParsedWithoutFullCalendarDataMode();

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static CalculationScheduleModule.CreationError NewCycleDetected(Activity[] item)
            {
                return new CalculationScheduleModule.CreationError.CycleDetected(item);
            }

            [DebuggerNonUserCode]
            internal CreationError() {}

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsCycleDetected
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is CalculationScheduleModule.CreationError.CycleDetected;
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static CalculationScheduleModule.CreationError ScheduleParsedWithoutFullCalendarDataMode
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return _unique_ScheduleParsedWithoutFullCalendarDataMode;
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsScheduleParsedWithoutFullCalendarDataMode
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is CalculationScheduleModule.CreationError._ScheduleParsedWithoutFullCalendarDataMode;
                }
            }

            /// <summary>
            /// The tag is 0 for CycleDetected and 1 for the calendar-data case. Equality compares
            /// tags first, so a new case would need its own tag here and in every place that
            /// computes one.
            /// </summary>
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    int result;
                    if (this is CalculationScheduleModule.CreationError._ScheduleParsedWithoutFullCalendarDataMode)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                    return result;
                }
            }

            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CalculationScheduleModule.CreationError, string>>(
                    new PrintfFormat<FSharpFunc<CalculationScheduleModule.CreationError, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CalculationScheduleModule.CreationError, string>>(
                    new PrintfFormat<FSharpFunc<CalculationScheduleModule.CreationError, string>, Unit, string, string, CalculationScheduleModule.CreationError>("%+A")).Invoke(this);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    if (this is CalculationScheduleModule.CreationError.CycleDetected)
                    {
                        CalculationScheduleModule.CreationError.CycleDetected cycleDetected = (CalculationScheduleModule.CreationError.CycleDetected)this;
                        num = 0;
                        // For a cycle, the hash comes from the activity array using structural
                        // array hashing with the given comparer.
                        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Activity[]>(comp, cycleDetected.item) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    CalculationScheduleModule.CreationError creationError = this;
                    int tag;
                    if (creationError is CalculationScheduleModule.CreationError._ScheduleParsedWithoutFullCalendarDataMode)
                    {
                        tag = 1;
                    }
                    else
                    {
                        tag = 0;
                    }
                    // The calendar-data case hashes to its tag, which is constant, since it has no
                    // fields.
                    return tag;
                }
                return 0;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    // An object that is not a CreationError compares unequal. Two errors are equal
                    // when their tags match and, for cycles, when their activity arrays are
                    // element-wise equal.
                    if (obj is CalculationScheduleModule.CreationError creationError)
                    {
                        CalculationScheduleModule.CreationError creationError2 = this;
                        CalculationScheduleModule.CreationError creationError3 = creationError;
                        int obj4;
                        if (creationError2 is CalculationScheduleModule.CreationError._ScheduleParsedWithoutFullCalendarDataMode)
                        {
                            obj4 = 1;
                        }
                        else
                        {
                            obj4 = 0;
                        }
                        int obj5;
                        if (creationError3 is CalculationScheduleModule.CreationError._ScheduleParsedWithoutFullCalendarDataMode)
                        {
                            obj5 = 1;
                        }
                        else
                        {
                            obj5 = 0;
                        }
                        if (obj4 == obj5)
                        {
                            if (this is CalculationScheduleModule.CreationError.CycleDetected)
                            {
                                CalculationScheduleModule.CreationError.CycleDetected cycleDetected = (CalculationScheduleModule.CreationError.CycleDetected)this;
                                CalculationScheduleModule.CreationError.CycleDetected cycleDetected2 = (CalculationScheduleModule.CreationError.CycleDetected)creationError3;
                                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Activity[]>(comp, cycleDetected.item, cycleDetected2.item);
                            }
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            public bool Equals(CalculationScheduleModule.CreationError obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        CalculationScheduleModule.CreationError creationError = this;
                        CalculationScheduleModule.CreationError creationError2 = obj;
                        int obj5;
                        if (creationError is CalculationScheduleModule.CreationError._ScheduleParsedWithoutFullCalendarDataMode)
                        {
                            obj5 = 1;
                        }
                        else
                        {
                            obj5 = 0;
                        }
                        int obj6;
                        if (creationError2 is CalculationScheduleModule.CreationError._ScheduleParsedWithoutFullCalendarDataMode)
                        {
                            obj6 = 1;
                        }
                        else
                        {
                            obj6 = 0;
                        }
                        if (obj5 == obj6)
                        {
                            if (this is CalculationScheduleModule.CreationError.CycleDetected)
                            {
                                CalculationScheduleModule.CreationError.CycleDetected cycleDetected = (CalculationScheduleModule.CreationError.CycleDetected)this;
                                CalculationScheduleModule.CreationError.CycleDetected cycleDetected2 = (CalculationScheduleModule.CreationError.CycleDetected)obj;
                                Activity[] item = cycleDetected.item;
                                // This compares the arrays element by element using F# ER
                                // semantics, so arrays are not compared by reference.
                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Activity[]>(item, cycleDetected2.item);
                            }
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            public sealed override bool Equals(object obj)
            {
                if (obj is CalculationScheduleModule.CreationError)
                {
                    CalculationScheduleModule.CreationError obj2 = (CalculationScheduleModule.CreationError)obj;
                    return Equals(obj2);
                }
                return false;
            }

            [Serializable]
            [DebuggerTypeProxy(typeof(CalculationScheduleModule.CreationError.ScheduleParsedWithoutFullCalendarDataModeDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            internal class _ScheduleParsedWithoutFullCalendarDataMode : CreationError
            {
                [DebuggerNonUserCode]
                internal _ScheduleParsedWithoutFullCalendarDataMode()
                {
                }
            }

            internal class ScheduleParsedWithoutFullCalendarDataModeDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CreationError._ScheduleParsedWithoutFullCalendarDataMode _obj;

                [DebuggerNonUserCode]
                public ScheduleParsedWithoutFullCalendarDataModeDebugView(CreationError._ScheduleParsedWithoutFullCalendarDataMode obj)
                {
                    _obj = obj;
                }
            }

            [Serializable]
            [DebuggerTypeProxy(typeof(CalculationScheduleModule.CreationError.CycleDetectedDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class CycleDetected : CreationError
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Activity[] item;

                [DebuggerNonUserCode]
                internal CycleDetected(Activity[] item)
                {
                    this.item = item;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public Activity[] Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }
            }

            internal class CycleDetectedDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CreationError.CycleDetected _obj;

                [DebuggerNonUserCode]
                public CycleDetectedDebugView(CreationError.CycleDetected obj)
                {
                    _obj = obj;
                }

                [DebuggerNonUserCode]
                public Activity[] Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item;
                    }
                }
            }
        }
    }
}
