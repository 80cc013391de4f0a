/*
 * Turns one schedule Activity into a compact ActivityInputs record in preallocated arrays, and
 * defines the error values and exception for a failed calculation-schedule build.
 * addActivityInputs takes the next inputs id from a shared counter and records the two-way mapping
 * between schedule ids and inputs ids. It reserves a contiguous slice of predecessor and of
 * successor relationship storage by advancing shared offset counters. Callers pass the same
 * FSharpRef counters through successive calls, so each call gets a fresh id and slices that don't
 * overlap earlier ones. Suspension data and as-late-as-possible activities go into side
 * collections keyed by inputs id. CreationError is a two-case union (a cycle carrying activities,
 * or a singleton case) that CreationFailedExn wraps, and both compare and hash by value.
 */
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
        /// <summary>
        /// Registers one activity: assigns its inputs id, sizes its relationship slices, fills slot
        /// inputsId of activities and activityConstraints, and adds to the suspend/resume and ALAP
        /// collections when relevant. The index arrays and typed arrays must already be large
        /// enough for the ids and inputs ids used. The three FSharpRef counters are read and
        /// advanced in place, so the caller's values after the call are where the next activity
        /// starts.
        /// </summary>
        internal static void addActivityInputs(Schedule schedule, DateTime baseDate, int[] actScheduleIdToInputsId, int[] 
          actInputsIdToScheduleId, TypedIndexArray<ActivityInputs> activities, TypedIndexArray<ActivityConstraint> 
          activityConstraints, Dictionary<int, ValueTuple<int, int>> activitySuspendResume, List<int> 
          topoSortedAlapActivityIds, FSharpRef<int> nextActInputsId, FSharpRef<int> nextPredRelOffset, 
          FSharpRef<int> nextSuccRelOffset, Activity act)
        {
            // Post-increment on the shared counter: the first call with contents 0 gets inputs id
            // 0 and leaves 1 for the next call.
            int inputsId = nextActInputsId.contents;
            nextActInputsId.contents = nextActInputsId.contents + 1;
            // Both maps are written so later steps can go from schedule id to inputs id and back;
            // they stay consistent only while each activity is added once.
            actScheduleIdToInputsId[act.Id] = inputsId;
            actInputsIdToScheduleId[inputsId] = act.Id;
            int predCount = 0;
            // Only counts predecessors here; this pass reserves space in the relationship storage
            // and copies no relationships.
            Relationship[] relationships = schedule.Predecessors.rawArrayUnsafe[act.Id];
            for (int i = 0; i < relationships.Length; i++)
            {
              Relationship relationship = relationships[i];
              ActivityType predType = schedule.Activities.rawArrayUnsafe[relationship.PredecessorId].ActivityType;
              // Links to level-of-effort and WBS-summary activities are left out of the count, so
              // those links get no slot in the reserved slice.
              bool counted = predType != ActivityType.LevelOfEffort && predType != ActivityType.WBSSummary;
              if (counted)
              {
                predCount++;
              }
            }
            int firstPredRel;
            // An activity with no counted predecessors gets -1 rather than an offset, and the
            // counter below then advances by zero.
            if (predCount == 0) { firstPredRel = -1; } else { firstPredRel = nextPredRelOffset.contents; }
            // Example: with nextPredRelOffset at 10 and three counted predecessors, firstPredRel
            // is 10 and the counter becomes 13, so the next activity starts at 13.
            nextPredRelOffset.contents += predCount;
            int succCount = 0;
            relationships = schedule.Successors.rawArrayUnsafe[act.Id];
            for (int j = 0; j < relationships.Length; j++)
            {
              Relationship relationship = relationships[j];
              ActivityType succType = schedule.Activities.rawArrayUnsafe[relationship.SuccessorId].ActivityType;
              bool counted = succType != ActivityType.LevelOfEffort && succType != ActivityType.WBSSummary;
              if (counted)
              {
                succCount++;
              }
            }
            int firstSuccRel;
            // Same scheme for successors, with its own independent offset counter; e.g. none
            // counted gives -1 and leaves the counter unchanged.
            if (succCount == 0) { firstSuccRel = -1; } else { firstSuccRel = nextSuccRelOffset.contents; }
            nextSuccRelOffset.contents += succCount;
            // Returns a pair of minute values; when its second value is int.MaxValue, the record
            // below carries the activity's remaining duration, and any other value makes it 0.
            ValueTuple<int, int> actualDates = Helpers.mapActualDates(baseDate, act);
            // The flags byte always has bit 128 set and adds 64 when SuspendResume holds a value
            // (tag 1). The fourth argument packs the first predecessor offset shifted left by
            // three, plus the activity type's numeric value. For example, offset 5 and a type
            // value of 2 give 42, and offset -1 gives -8 plus the type value. The constraint is
            // passed after conversion by mapActivityConstraint against baseDate.
            activities.rawArrayUnsafe[inputsId] = new ActivityInputs(
                inputsId,
                (byte) (128 + (act.SuspendResume.Tag == 1 ? 64 : 0)),
                act.CalendarId,
                (firstPredRel << 3) + (int) act.ActivityType,
                firstSuccRel,
                Helpers.mapActivityConstraint(baseDate, act.ActivityConstraint),
                actualDates.Item2 >= int.MaxValue ? act.RemainingDuration : 0,
                actualDates.Item1,
                actualDates.Item2
            );
            // Keeps the unconverted constraint at the same index, alongside the mapped one inside
            // the inputs record.
            activityConstraints.rawArrayUnsafe[inputsId] = act.ActivityConstraint;
            FSharpValueOption<ValueTuple<DateTime, FSharpValueOption<DateTime>>> suspendResume = act.SuspendResume;
            // A non-zero tag means the optional suspension is present; otherwise nothing goes into
            // activitySuspendResume.
            if (suspendResume.Tag != 0) {
              ValueTuple<DateTime, FSharpValueOption<DateTime>> suspension = suspendResume.Item;
              DateTime suspendDate = suspension.Item1;
              FSharpValueOption<DateTime> resumeOption = suspension.Item2;
              // Minutes from baseDate, cut to an int by the cast; a suspension two days after
              // baseDate gives 2880.
              int suspendMinute = (int) (suspendDate - baseDate).TotalMinutes;
              int resumeOrMarker;
              // With no resume date, int.MinValue is stored in place of a minute offset; a present
              // resume date is converted the same way as the suspend date.
              if (resumeOption.Tag == 0) { resumeOrMarker = int.MinValue; } else { DateTime resumeDate = resumeOption.Item;
                TimeSpan timeSpan = resumeDate - baseDate;
                resumeOrMarker = (int) timeSpan.TotalMinutes; }
              // Dictionary.Add throws on a key already present, so adding the same inputs id twice
              // would fail; fresh ids from the counter avoid that.
              activitySuspendResume.Add(inputsId, new ValueTuple<int, int>(suspendMinute, resumeOrMarker));
            }
            // Uses generic structural equality on the constraint; matching activities are appended
            // in call order by inputs id.
            if (act.ActivityConstraint.Equals(ActivityConstraint.AsLateAsPossible, LanguagePrimitives.GenericEqualityComparer))
            { topoSortedAlapActivityIds.Add(inputsId); return; }
        }
        /// <summary>
        /// Exception carrying one CreationError, with equality and hashing defined by that error
        /// rather than by reference.
        /// </summary>
        [Serializable]
        internal class CreationFailedExn : Exception, IStructuralEquatable
        {
            /// <summary>
            /// The wrapped error; null when the parameterless constructor was used.
            /// </summary>
            internal CalculationScheduleModule.CreationError error;

            internal CreationFailedExn(CalculationScheduleModule.CreationError data0)
            {
                error = data0;
            }

            internal CreationFailedExn()
            {
            }

            /// <summary>
            /// Serialization constructor; the error field is not restored from the serialized data.
            /// </summary>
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

            /// <summary>
            /// Starts from 0 and mixes in the error's hash, so the result is -1640531527 plus that
            /// hash, wrapping on overflow; e.g. an error hash of 5 gives -1640531522.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    CalculationScheduleModule.CreationError data = this.Data0;
                    int errorHash = data.GetHashCode(comp);
                    hash = -1640531527 + (errorHash + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                return 0;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equal only to another CreationFailedExn whose error is equal under the given
            /// comparer; any other exception or non-exception gives false.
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
                            CalculationScheduleModule.CreationError data = this.Data0;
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

            /// <summary>
            /// Same test as above but uses the error's own Equals(CreationError) with no comparer.
            /// </summary>
            internal bool Equals(Exception obj)
            {
                if (this != null)
                {
                    if (obj is Exception e)
                    {
                        if (e is CalculationScheduleModule.CreationFailedExn)
                        {
                            if (this.Data0.Equals((e as CalculationScheduleModule.CreationFailedExn).Data0))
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

            /// <summary>
            /// Anything that isn't an Exception is unequal; exceptions go to the typed overload.
            /// </summary>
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
        /// Two-case union: tag 0 is CycleDetected holding an Activity array, and tag 1 is the
        /// data-mode case. The tag-1 case has no data and is shared as one instance.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class CreationError : IEquatable<CalculationScheduleModule.CreationError>, IStructuralEquatable
        {
            /// <summary>
            /// The single shared instance returned by the ScheduleParsedWithoutFullCalendarDataMode
            /// property.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly CalculationScheduleModule.CreationError _unique_ScheduleParsedWithoutFullCalendarDataMode = new CalculationScheduleModule.CreationError._ScheduleParsedWithoutFullCalendarDataMode();

            /// <summary>
            /// Builds a new tag-0 case; the array is stored as passed, without copying.
            /// </summary>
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
            /// Any instance that isn't the tag-1 subclass reports tag 0.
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

            /// <summary>
            /// Debugger text uses structured %A formatting with a depth limit, while ToString below
            /// prints without one.
            /// </summary>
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

            /// <summary>
            /// CycleDetected hashes its activity array through the comparer, mixed with the same
            /// constant as the exception. The tag-1 case simply returns 1.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    if (this is CalculationScheduleModule.CreationError.CycleDetected)
                    {
                        CalculationScheduleModule.CreationError.CycleDetected cycleDetected = (CalculationScheduleModule.CreationError.CycleDetected)this;
                        hash = 0;
                        hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Activity[]>(comp, cycleDetected.item) + ((hash << 6) + (hash >> 2)));
                        return hash;
                    }
                    int tag;
                    if (this is CalculationScheduleModule.CreationError._ScheduleParsedWithoutFullCalendarDataMode)
                    {
                        tag = 1;
                    }
                    else
                    {
                        tag = 0;
                    }
                    return tag;
                }
                return 0;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Tags are compared first; for two cycles the arrays are then compared element by
            /// element through the supplied comparer. Two tag-1 values are always equal.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj is CalculationScheduleModule.CreationError that)
                    {
                        int thisTag;
                        if (this is CalculationScheduleModule.CreationError._ScheduleParsedWithoutFullCalendarDataMode)
                        {
                            thisTag = 1;
                        }
                        else
                        {
                            thisTag = 0;
                        }
                        int thatTag;
                        if (that is CalculationScheduleModule.CreationError._ScheduleParsedWithoutFullCalendarDataMode)
                        {
                            thatTag = 1;
                        }
                        else
                        {
                            thatTag = 0;
                        }
                        if (thisTag == thatTag)
                        {
                            if (this is CalculationScheduleModule.CreationError.CycleDetected)
                            {
                                CalculationScheduleModule.CreationError.CycleDetected cycleDetected = (CalculationScheduleModule.CreationError.CycleDetected)this;
                                CalculationScheduleModule.CreationError.CycleDetected cycleDetected2 = (CalculationScheduleModule.CreationError.CycleDetected)that;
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

            /// <summary>
            /// Same tag-then-array test, but arrays compare with the default structural equality
            /// instead of a supplied comparer.
            /// </summary>
            public bool Equals(CalculationScheduleModule.CreationError obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int thisTag;
                        if (this is CalculationScheduleModule.CreationError._ScheduleParsedWithoutFullCalendarDataMode)
                        {
                            thisTag = 1;
                        }
                        else
                        {
                            thisTag = 0;
                        }
                        int thatTag;
                        if (obj is CalculationScheduleModule.CreationError._ScheduleParsedWithoutFullCalendarDataMode)
                        {
                            thatTag = 1;
                        }
                        else
                        {
                            thatTag = 0;
                        }
                        if (thisTag == thatTag)
                        {
                            if (this is CalculationScheduleModule.CreationError.CycleDetected)
                            {
                                CalculationScheduleModule.CreationError.CycleDetected cycleDetected = (CalculationScheduleModule.CreationError.CycleDetected)this;
                                CalculationScheduleModule.CreationError.CycleDetected cycleDetected2 = (CalculationScheduleModule.CreationError.CycleDetected)obj;
                                Activity[] item = cycleDetected.item;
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

            /// <summary>
            /// Non-CreationError objects are unequal; everything else goes to the typed Equals.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                if (obj is CalculationScheduleModule.CreationError)
                {
                    CalculationScheduleModule.CreationError other = (CalculationScheduleModule.CreationError)obj;
                    return Equals(other);
                }
                return false;
            }

            /// <summary>
            /// Tag-1 case; only the shared instance is created, since its constructor is internal.
            /// </summary>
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

            /// <summary>
            /// Debugger proxy for the tag-1 case; it holds the instance but shows no members.
            /// </summary>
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

            /// <summary>
            /// Tag-0 case; Item returns the stored array itself, so changes to it affect equality
            /// and hashing.
            /// </summary>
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

            /// <summary>
            /// Debugger proxy for a cycle, showing the activities through Item.
            /// </summary>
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
