/*
 * Carries every input of one schedule calculation in structure-of-arrays form, as an F# record
 * generic over the calendar version type. Per-activity names, WBS nodes and constraints sit in
 * parallel typed index arrays beside the activities, relationships have lag and remaining-lag
 * arrays, calendars sit beside a separate array of their versions, and WBS node tables, two
 * topological orderings and a few mode and offset values complete it. The constructor only stores
 * what it is given and does no checking that the parallel arrays line up. Five properties have
 * setters and can change after construction, while the others keep pointing at the same objects
 * whose contents may still change. Equality and hashing cover all nineteen fields with F# generic
 * semantics.
 */
using static Drarotro.Scheduling.Calendars;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UtilFs.Collections;

namespace Drarotro.Scheduling
{
    /// <summary>
    /// Schedule definition used as the input of a schedule calculation.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ScheduleInputs<TCalendarVersion> : IEquatable<ScheduleInputs<TCalendarVersion>>, IStructuralEquatable
    {
        /// <summary>Data date of the schedule.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int dataDate { get; set; }

        /// <summary>All activities for this schedule.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public TypedIndexArray<ActivityInputs> activities { get; }

        /// <summary>Activity IDs.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public TypedIndexArray<int> activityNames { get; }

        /// <summary>WBS node of each activity.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public TypedIndexArray<int> activityWbsNodes { get; }

        /// <summary>Constraint for each activity.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public TypedIndexArray<ActivityConstraint> activityConstraints { get; }

        /// <summary>Suspend/resume date pairs of activities.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public Dictionary<int, ValueTuple<int, int>> activitySuspendResumeDates { get; }

        /// <summary>The processed calendars, indexed by an activity's calendarId.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public TypedIndexArray<ProcessedCalendar> calendars { get; }

        /// <summary>The version of each calendar, indexed like calendars.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public TypedIndexArray<TCalendarVersion> calendarVersions { get; }

        /// <summary>Predecessor relationships for each activity.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 8)]
        public TypedIndexArray<RelationshipInputs> predecessorRelationships { get; }

        /// <summary>Successor relationships.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 9)]
        public RelationshipInputs[] successorRelationships { get; }

        /// <summary>Lag value for each relationship.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 10)]
        public TypedIndexArray<int> lags { get; }

        /// <summary>Remaining lag value for each relationship.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 11)]
        public TypedIndexArray<int> remLags { get; }

        /// <summary>Whether each WBS node index exists.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 12)]
        public TypedIndexArray<bool> wbsNodeExists { get; }

        /// <summary>For each WBS node index, its node ID.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 13)]
        public TypedIndexArray<int> wbsNodeNames { get; }

        /// <summary>
        /// The id of the revision snapshot whose structure topoSortedActivityIds follows (in Da, the
        /// index of that structure among the dataset's analyzed structures); the engine never reads it.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 14)]
        public int structure { get; set; }

        /// <summary>Topologically sorted activity IDs.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 15)]
        public int[] topoSortedActivityIds { get; set; }

        /// <summary>Topologically sorted activity IDs for ALAP.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 16)]
        public List<int> topoSortedAlapActivityIds { get; }

        /// <summary>Offset of the first active activity in the <see cref="activities"/> array.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 17)]
        public int activeActivityOffset { get; set; }

        /// <summary>Current forward pass mode.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 18)]
        public ForwardPassMode currentForwardPassMode { get; set; }

        /// <summary>
        /// Initializes a <see cref="ScheduleInputs{TCalendarVersion}"/>, SoA form.
        /// </summary>
        public ScheduleInputs(
            int dataDate,
            TypedIndexArray<ActivityInputs> activities,
            TypedIndexArray<int> activityNames,
            TypedIndexArray<int> activityWbsNodes,
            TypedIndexArray<ActivityConstraint> activityConstraints,
            Dictionary<int, ValueTuple<int, int>> activitySuspendResumeDates,
            TypedIndexArray<ProcessedCalendar> calendars,
            TypedIndexArray<TCalendarVersion> calendarVersions,
            TypedIndexArray<RelationshipInputs> predecessorRelationships,
            RelationshipInputs[] successorRelationships,
            TypedIndexArray<int> lags,
            TypedIndexArray<int> remLags,
            TypedIndexArray<bool> wbsNodeExists,
            TypedIndexArray<int> wbsNodeNames,
            int structure,
            int[] topoSortedActivityIds,
            List<int> topoSortedAlapActivityIds,
            int activeActivityOffset,
            ForwardPassMode currentForwardPassMode)
        {
            // Every argument is assigned as given, with no null, length or consistency checks; the
            // Dictionary, the List and the plain arrays are shared with the caller rather than
            // copied.
            this.dataDate = dataDate;
            this.activities = activities;
            this.activityNames = activityNames;
            this.activityWbsNodes = activityWbsNodes;
            this.activityConstraints = activityConstraints;
            // Only activities that appear as keys here have a suspend/resume pair; the Dictionary
            // is kept as passed, so entries added by the caller later are seen too.
            this.activitySuspendResumeDates = activitySuspendResumeDates;
            this.calendars = calendars;
            // Calendars and their versions are stored as two separate arrays; nothing in this
            // record ties their lengths together.
            this.calendarVersions = calendarVersions;
            this.predecessorRelationships = predecessorRelationships;
            // Successor relationships arrive as a plain array, unlike the predecessor
            // relationships, so F# equality and hashing treat this field element by element.
            this.successorRelationships = successorRelationships;
            this.lags = lags;
            this.remLags = remLags;
            this.wbsNodeExists = wbsNodeExists;
            this.wbsNodeNames = wbsNodeNames;
            // structure, topoSortedActivityIds, dataDate, activeActivityOffset and
            // currentForwardPassMode all have setters, so these starting values can be replaced
            // later, and any such change also changes the record's hash and equality.
            this.structure = structure;
            this.topoSortedActivityIds = topoSortedActivityIds;
            // The ALAP ordering property is get-only, but the List itself can still be edited in
            // place after construction.
            this.topoSortedAlapActivityIds = topoSortedAlapActivityIds;
            this.activeActivityOffset = activeActivityOffset;
            this.currentForwardPassMode = currentForwardPassMode;
        }

        /// <summary>
        /// Prints all fields through F#'s structured %+A formatting.
        /// </summary>
        public override string ToString()
        {
            var format = new PrintfFormat<FSharpFunc<ScheduleInputs<TCalendarVersion>, string>, Unit, string, string, ScheduleInputs<TCalendarVersion>>("%+A");
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ScheduleInputs<TCalendarVersion>, string>>(format).Invoke(this);
        }

        private static int Mix(int hash, int value)
        {
            // Adds the fixed constant, the value and the hash shifted left six and right two,
            // wrapping on overflow; from 0, Mix(0, 7) gives -1640531520.
            return -1640531527 + (value + ((hash << 6) + (hash >> 2)));
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int hash = 0;
            // Folding starts at 0 with the last declared field and works back to dataDate, so
            // reordering these lines changes hash values; ForwardPassMode hashes itself with the
            // same comparer.
            hash = Mix(hash, currentForwardPassMode.GetHashCode(comp));
            // Integer fields are mixed in as their own values with no separate hash call.
            hash = Mix(hash, activeActivityOffset);
            // For the List and the Dictionary, F# generic hashing falls back to their own
            // GetHashCode, which for these BCL types depends on the instance, not its contents.
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, topoSortedAlapActivityIds));
            // Plain arrays such as this one are hashed from their elements, so two arrays with
            // equal contents contribute the same value.
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, topoSortedActivityIds));
            hash = Mix(hash, structure);
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, wbsNodeNames));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, wbsNodeExists));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, remLags));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, lags));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, successorRelationships));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, predecessorRelationships));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, calendarVersions));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, calendars));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, activitySuspendResumeDates));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, activityConstraints));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, activityWbsNodes));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, activityNames));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, activities));
            // A record changed through one of its setters while it is a key in a hashed collection
            // will hash differently afterwards and can no longer be found there.
            hash = Mix(hash, dataDate);
            return hash;
        }

        public override int GetHashCode()
        {
            // Uses F#'s default generic equality comparer for every field.
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            var other = obj as ScheduleInputs<TCalendarVersion>;
            // Rejects null and other types through the cast, then checks fields in declaration
            // order and stops at the first difference; arrays compare element by element, while
            // the List and the Dictionary fall back to their own Equals, which they do not
            // override, so they match only as the same instance.
            return other != null
                && dataDate == other.dataDate
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, activities, other.activities)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, activityNames, other.activityNames)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, activityWbsNodes, other.activityWbsNodes)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, activityConstraints, other.activityConstraints)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, activitySuspendResumeDates, other.activitySuspendResumeDates)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, calendars, other.calendars)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, calendarVersions, other.calendarVersions)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, predecessorRelationships, other.predecessorRelationships)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, successorRelationships, other.successorRelationships)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, lags, other.lags)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, remLags, other.remLags)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, wbsNodeExists, other.wbsNodeExists)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, wbsNodeNames, other.wbsNodeNames)
                && structure == other.structure
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, topoSortedActivityIds, other.topoSortedActivityIds)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, topoSortedAlapActivityIds, other.topoSortedAlapActivityIds)
                && activeActivityOffset == other.activeActivityOffset
                && currentForwardPassMode.Equals(other.currentForwardPassMode, comp);
        }

        public bool Equals(ScheduleInputs<TCalendarVersion> obj)
        {
            // Mirrors the comparer overload field for field, but uses F#'s equivalence-relation
            // equality and the one-argument ForwardPassMode Equals; a null argument returns false
            // before any field is read.
            return obj != null
                && dataDate == obj.dataDate
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(activities, obj.activities)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(activityNames, obj.activityNames)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(activityWbsNodes, obj.activityWbsNodes)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(activityConstraints, obj.activityConstraints)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(activitySuspendResumeDates, obj.activitySuspendResumeDates)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(calendars, obj.calendars)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(calendarVersions, obj.calendarVersions)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(predecessorRelationships, obj.predecessorRelationships)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(successorRelationships, obj.successorRelationships)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(lags, obj.lags)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(remLags, obj.remLags)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(wbsNodeExists, obj.wbsNodeExists)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(wbsNodeNames, obj.wbsNodeNames)
                && structure == obj.structure
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(topoSortedActivityIds, obj.topoSortedActivityIds)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(topoSortedAlapActivityIds, obj.topoSortedAlapActivityIds)
                && activeActivityOffset == obj.activeActivityOffset
                && currentForwardPassMode.Equals(obj.currentForwardPassMode);
        }

        public override bool Equals(object obj)
        {
            var other = obj as ScheduleInputs<TCalendarVersion>;
            // Delegates to the typed overload, so Object.Equals and IEquatable equality give the
            // same answer for every pair of inputs.
            return other != null && Equals(other);
        }
    }
}
