/*
 * Holds three work collections for a schedule calculation as one F# record: a typed index array of
 * remaining backward-pass start times, a list of logic source IDs and a stack for critical-set
 * visits. The properties are get-only, so a record keeps pointing at the same three objects, yet
 * each collection stays mutable and is shared with whoever built the record. Equality and hashing
 * run field by field with F# generic semantics, and since List and Stack do not override Equals or
 * GetHashCode, those two fields match only when both records hold the very same instances.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UtilFs.Collections;

namespace Drarotro.Scheduling
{
    /// <summary>
    /// A class containing calculation buffers.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ScheduleCalculationBuffers : IEquatable<ScheduleCalculationBuffers>, IStructuralEquatable
    {
        /// <summary>Remaining start times used in the backward pass.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public TypedIndexArray<int> actBackwardRemStarts { get; }

        /// <summary>
        /// List of logic source IDs.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public List<int> logicSourceIds { get; }
        /// <summary>Stack used when visiting critical sets.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public Stack<int> criticalSetVisitationStack { get; }

        /// <summary>
        /// Initializes a new instance of a buffer set.
        /// </summary>
        /// <param name="actBackwardRemStarts">Check <see cref="actBackwardRemStarts"/>.</param>
        /// <param name="logicSourceIds">Check <see cref="logicSourceIds"/>.</param>
        /// <param name="criticalSetVisitationStack">Check <see cref="criticalSetVisitationStack"/>.</param>
        public ScheduleCalculationBuffers(
            TypedIndexArray<int> actBackwardRemStarts,
            List<int> logicSourceIds,
            Stack<int> criticalSetVisitationStack)
        {
            // Each argument is stored exactly as passed, with no null check and no copy of the
            // List or Stack, so later pushes or adds by any holder are seen through this record.
            this.actBackwardRemStarts = actBackwardRemStarts;
            this.logicSourceIds = logicSourceIds;
            this.criticalSetVisitationStack = criticalSetVisitationStack;
        }

        /// <summary>
        /// Prints the record's fields through F#'s structured %+A formatting.
        /// </summary>
        public override string ToString()
        {
            var format = new PrintfFormat<FSharpFunc<ScheduleCalculationBuffers, string>, Unit, string, string, ScheduleCalculationBuffers>("%+A");
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ScheduleCalculationBuffers, string>>(format).Invoke(this);
        }

        /// <summary>
        /// Folds one field hash into the running hash as the fixed constant plus the value plus the
        /// hash shifted left six and right two, wrapping on overflow under C#'s default unchecked
        /// arithmetic; from a start of 0, Mix(0, 7) is -1640531520 because both shifts of 0 are 0.
        /// </summary>
        private static int Mix(int hash, int value)
        {
            return -1640531527 + (value + ((hash << 6) + (hash >> 2)));
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int hash = 0;
            // Fields are folded in reverse declaration order from a start of 0; reordering these
            // calls changes the hash values but not which records count as equal.
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, criticalSetVisitationStack));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, logicSourceIds));
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, actBackwardRemStarts));
            return hash;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            var other = obj as ScheduleCalculationBuffers;
            // A null or another type fails the cast and gives false; fields are then compared in
            // declaration order with the supplied comparer, stopping at the first mismatch.
            return other != null
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, actBackwardRemStarts, other.actBackwardRemStarts)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, logicSourceIds, other.logicSourceIds)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, criticalSetVisitationStack, other.criticalSetVisitationStack);
        }

        public bool Equals(ScheduleCalculationBuffers obj)
        {
            // Checks the same three fields in the same order, but with F#'s equivalence-relation
            // equality instead of a supplied comparer; a null argument returns false before any
            // field is read.
            return obj != null
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(actBackwardRemStarts, obj.actBackwardRemStarts)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(logicSourceIds, obj.logicSourceIds)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(criticalSetVisitationStack, obj.criticalSetVisitationStack);
        }

        public override bool Equals(object obj)
        {
            var other = obj as ScheduleCalculationBuffers;
            // Routes through the typed overload so object equality and IEquatable equality give
            // the same answer.
            return other != null && Equals(other);
        }
    }
}
