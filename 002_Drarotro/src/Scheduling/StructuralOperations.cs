/*
 * Orders, compares for equality and hashes three scheduling records: ActivityInputs,
 * ForwardPassOutput and BackwardPassOutput. ActivityInputs gets a lexicographic comparison that is
 * split into a leading part and a tail part, plus a chained form that takes an earlier comparison
 * result and only reads fields when that result is zero. Each hash folds fields one at a time into
 * a running int, starting from zero, with the same shift-and-add step. Each equality method walks
 * its fields in a fixed order and returns false at the first difference. For the pass outputs,
 * fields that are not compared with == go to F# core generic helpers, either with a supplied
 * IEqualityComparer or with equivalence-relation semantics.
 */
using Microsoft.FSharp.Core;
using System.Collections;
using System.Collections.Generic;
using UtilFs.Collections;

namespace Drarotro.Scheduling
{
    internal static class StructuralOperations
    {
        /// <summary>
        /// Breaks ties on constraintPayload, remainingDuration, actualStart and actualFinish, in that order, once the leading fields are equal. The
        /// first differing field decides, and the result is always -1, 0 or 1.
        /// </summary>
        internal static int CompareActivityInputsTail(ActivityInputs @this, ActivityInputs that, Unit unitVar)
        {
            // Each field step uses < and > rather than subtraction, so extreme values cannot
            // overflow. Comparing int.MinValue with 1 yields -1 here, whereas int.MinValue - 1
            // would wrap to a positive number and give the wrong sign.
            int left = @this.constraintPayload;
            int right = that.constraintPayload;
            int order;
            if (left < right)
            {
                order = -1;
            }
            else
            {
                // A tie is the only case that produces 0 here, and 0 is the only value that lets
                // the method move on to the next field.
                order = left > right ? 1 : 0;
            }
            // Together, the two checks return any non-zero order at once, so only a tie falls
            // through. For example, constraintPayload 4 against 2 gives 1, and remainingDuration
            // is never read.
            if (order < 0)
            {
                return order;
            }
            if (order > 0)
            {
                return order;
            }
            // remainingDuration is read only when constraintPayload ties.
            left = @this.remainingDuration;
            right = that.remainingDuration;
            if (left < right)
            {
                order = -1;
            }
            else
            {
                order = left > right ? 1 : 0;
            }
            if (order < 0)
            {
                return order;
            }
            if (order > 0)
            {
                return order;
            }
            // actualStart is read only when both constraintPayload and remainingDuration tie.
            left = @this.actualStart;
            right = that.actualStart;
            if (left < right)
            {
                order = -1;
            }
            else
            {
                order = left > right ? 1 : 0;
            }
            if (order < 0)
            {
                return order;
            }
            if (order > 0)
            {
                return order;
            }
            // actualFinish is the last field, so its three-way result is returned directly with no
            // tie left to pass on. Equal values here make the whole tail return 0.
            left = @this.actualFinish;
            right = that.actualFinish;
            if (left < right)
            {
                return -1;
            }
            return left > right ? 1 : 0;
        }

        /// <summary>
        /// Orders inputs by calendarId, then numericPayloadX3, then firstSuccessorRelationship, and hands any remaining tie to
        /// CompareActivityInputsTail. Moving a field changes the sort order for every caller that
        /// relies on it.
        /// </summary>
        internal static int CompareActivityInputs(ActivityInputs @this, ActivityInputs that, Unit unitVar)
        {
            // calendarId is the most significant key. Inputs with calendarId 3 and 5 give -1 here,
            // whatever any later field holds.
            int left = @this.calendarId;
            int right = that.calendarId;
            int order;
            if (left < right)
            {
                order = -1;
            }
            else
            {
                order = left > right ? 1 : 0;
            }
            if (order < 0)
            {
                return order;
            }
            if (order > 0)
            {
                return order;
            }
            // numericPayloadX3 is read only when calendarId ties.
            left = @this.numericPayloadX3;
            right = that.numericPayloadX3;
            if (left < right)
            {
                order = -1;
            }
            else
            {
                order = left > right ? 1 : 0;
            }
            if (order < 0)
            {
                return order;
            }
            if (order > 0)
            {
                return order;
            }
            // firstSuccessorRelationship is the last leading key. Neither this method nor its tail
            // reads id or flags, so a result of 0 does not mean EqualsActivityInputs would return
            // true for the same pair.
            left = @this.firstSuccessorRelationship;
            right = that.firstSuccessorRelationship;
            if (left < right)
            {
                order = -1;
            }
            else
            {
                order = left > right ? 1 : 0;
            }
            if (order < 0)
            {
                return order;
            }
            if (order > 0)
            {
                return order;
            }
            // Reached only when calendarId, numericPayloadX3 and firstSuccessorRelationship all match. The Unit argument is passed as null,
            // which is how F# represents its unit value.
            return CompareActivityInputsTail(@this, that, null);
        }

        /// <summary>
        /// Orders fields exactly as CompareActivityInputsTail does: constraintPayload,
        /// remainingDuration, actualStart, then actualFinish, stopping at the first non-zero
        /// result. CompareActivityInputsFrom ends in this method, not in CompareActivityInputsTail.
        /// A change made to one tail but not the other makes CompareActivityInputs and
        /// CompareActivityInputsFrom disagree about the same pair.
        /// </summary>
        internal static int CompareActivityInputsTailUnchecked(ActivityInputs @this, ActivityInputs that, Unit unitVar)
        {
            // This uses the same overflow-free three-way step as the other tail, so -5 against 3
            // gives -1 rather than a subtraction result of -8.
            int left = @this.constraintPayload;
            int right = that.constraintPayload;
            int order;
            if (left < right)
            {
                order = -1;
            }
            else
            {
                order = left > right ? 1 : 0;
            }
            if (order < 0)
            {
                return order;
            }
            if (order > 0)
            {
                return order;
            }
            // remainingDuration is read only when constraintPayload ties.
            left = @this.remainingDuration;
            right = that.remainingDuration;
            if (left < right)
            {
                order = -1;
            }
            else
            {
                order = left > right ? 1 : 0;
            }
            if (order < 0)
            {
                return order;
            }
            if (order > 0)
            {
                return order;
            }
            // actualStart decides only after the first two tail fields tie.
            left = @this.actualStart;
            right = that.actualStart;
            if (left < right)
            {
                order = -1;
            }
            else
            {
                order = left > right ? 1 : 0;
            }
            if (order < 0)
            {
                return order;
            }
            if (order > 0)
            {
                return order;
            }
            // actualFinish is read only when all three earlier tail fields tie, and equal values
            // here produce 0.
            left = @this.actualFinish;
            right = that.actualFinish;
            if (left < right)
            {
                return -1;
            }
            return left > right ? 1 : 0;
        }

        /// <summary>
        /// A non-zero prior result is returned unchanged. A zero prior means the earlier fields tie,
        /// and the full field comparison runs from calendarId onward.
        /// </summary>
        internal static int CompareActivityInputsFrom(ActivityInputs @this, ActivityInputs that, int prior, Unit unitVar)
        {
            // This guard lets calls be chained. A caller that already found a difference in some
            // earlier key passes it in and gets it back untouched. For example, prior = -1 returns
            // -1 without reading either record. A value such as 7 is also returned as is, not
            // reduced to 1.
            if (prior != 0)
            {
                return prior;
            }
            // With prior = 0, the walk follows CompareActivityInputs step for step, so the result
            // is again -1, 0 or 1.
            int left = @this.calendarId;
            int right = that.calendarId;
            int order;
            if (left < right)
            {
                order = -1;
            }
            else
            {
                order = left > right ? 1 : 0;
            }
            if (order < 0)
            {
                return order;
            }
            if (order > 0)
            {
                return order;
            }
            // numericPayloadX3 is read only when calendarId ties.
            left = @this.numericPayloadX3;
            right = that.numericPayloadX3;
            if (left < right)
            {
                order = -1;
            }
            else
            {
                order = left > right ? 1 : 0;
            }
            if (order < 0)
            {
                return order;
            }
            if (order > 0)
            {
                return order;
            }
            // This is the last leading key. As in CompareActivityInputs, id and flags are never
            // read on this path.
            left = @this.firstSuccessorRelationship;
            right = that.firstSuccessorRelationship;
            if (left < right)
            {
                order = -1;
            }
            else
            {
                order = left > right ? 1 : 0;
            }
            if (order < 0)
            {
                return order;
            }
            if (order > 0)
            {
                return order;
            }
            // Only reached when calendarId, numericPayloadX3 and firstSuccessorRelationship are equal, so the tail decides the rest.
            return CompareActivityInputsTailUnchecked(@this, that, null);
        }

        /// <summary>
        /// Folds all nine fields from actualFinish back to id into one hash, so equal inputs always hash
        /// equally. The field order is part of the value, and reordering the steps changes every
        /// hash.
        /// </summary>
        internal static int HashActivityInputs(ActivityInputs @this, Unit unitVar)
        {
            // Seed is 0. With actualFinish = 5, the first step gives -1640531527 + 5 + 0 = -1640531522.
            int hash = 0;
            // Integer arithmetic here wraps on overflow in the default unchecked context, which
            // the mixing relies on. hash >> 2 is an arithmetic shift, so a negative hash stays negative.
            hash = -1640531527 + (@this.actualFinish + ((hash << 6) + (hash >> 2)));
            // Each step shifts the running hash left by 6 and arithmetically right by 2, then adds
            // both results, the next field and the constant. For example, if hash were 8, the mix
            // term would be 512 + 2 = 514. If it were -8, the term would be -512 + -2 = -514.
            hash = -1640531527 + (@this.actualStart + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.remainingDuration + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.constraintPayload + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.firstSuccessorRelationship + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.numericPayloadX3 + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.calendarId + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.flags + ((hash << 6) + (hash >> 2)));
            // id enters in the final step, after the last mix. Two inputs that differ only in id
            // therefore have hashes that differ by exactly the id difference, with wrapping. For
            // example, ids 10 and 11 give hashes one apart.
            hash = -1640531527 + (@this.id + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        /// <summary>
        /// Field-by-field equality over id through actualFinish that stops at the first mismatch. It covers
        /// the same nine fields the hash uses, so values that compare equal here also hash equally.
        /// </summary>
        internal static bool EqualsActivityInputs(ActivityInputs @this, ActivityInputs that, Unit unitVar)
        {
            // The nesting checks the hash's nine fields in reverse order, id first and
            // actualFinish last. Any mismatch drops to the return false directly below its level.
            if (@this.id == that.id)
            {
                if (@this.flags == that.flags)
                {
                    if (@this.calendarId == that.calendarId)
                    {
                        if (@this.numericPayloadX3 == that.numericPayloadX3)
                        {
                            if (@this.firstSuccessorRelationship == that.firstSuccessorRelationship)
                            {
                                if (@this.constraintPayload == that.constraintPayload)
                                {
                                    if (@this.remainingDuration == that.remainingDuration)
                                    {
                                        if (@this.actualStart == that.actualStart)
                                        {
                                            return @this.actualFinish == that.actualFinish;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        internal static bool EqualsActivityInputsObject(ActivityInputs @this, ActivityInputs that, Unit unitVar)
        {
            if (that != null)
            {
                if (@this.id == that.id)
                {
                    if (@this.flags == that.flags)
                    {
                        if (@this.calendarId == that.calendarId)
                        {
                            if (@this.numericPayloadX3 == that.numericPayloadX3)
                            {
                                if (@this.firstSuccessorRelationship == that.firstSuccessorRelationship)
                                {
                                    if (@this.constraintPayload == that.constraintPayload)
                                    {
                                        if (@this.remainingDuration == that.remainingDuration)
                                        {
                                            if (@this.actualStart == that.actualStart)
                                            {
                                                return @this.actualFinish == that.actualFinish;
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            // Reached only when that is null.
            return false;
        }

        /// <summary>
        /// Same fold as the input hash, running from postALAPProjectFinish down to inputDataDate. Fields actEarlyStarts through actAlternativeFinishes go through
        /// the supplied comparer, so the hash follows that comparer's notion of equality, while inputDataDate,
        /// projectFinish and postALAPProjectFinish are mixed in as plain ints.
        /// </summary>
        internal static int HashForwardPassOutput(IEqualityComparer comp, ForwardPassOutput @this, Unit unitVar)
        {
            // Thirteen values go into this hash: the two project finishes, then ten fields hashed
            // through comp, then inputDataDate.
            int hash = 0;
            // Starting from hash = 0, a postALAPProjectFinish of 1 yields -1640531526 after this step.
            hash = -1640531527 + (@this.postALAPProjectFinish + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.projectFinish + ((hash << 6) + (hash >> 2)));
            // Each comparer-based term is what GenericHashWithComparerIntrinsic returns for that
            // field under comp. It is added in the same slot a plain int field would take, so a
            // comparer that hashes one field differently changes this step and every step after
            // it.
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actAlternativeFinishes) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actStatuses) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actStartHasImpulse) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actHasImpulse) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.relDrivenByActual) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.relHasImpulse) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.relLogicalDates) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actLogicalStarts) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actEarlyFinishes) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actEarlyStarts) + ((hash << 6) + (hash >> 2)));
            // inputDataDate is added after the final mix, so two outputs that differ only in
            // inputDataDate have hashes exactly that difference apart, with wrapping.
            hash = -1640531527 + (@this.inputDataDate + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        /// <summary>
        /// Compares relLogicalDates through actAlternativeFinishes with the supplied comparer and projectFinish and postALAPProjectFinish by value, stopping at
        /// the first mismatch.
        /// </summary>
        internal static bool EqualsForwardPassOutputWithComparer(ForwardPassOutput @this, ForwardPassOutput that, IEqualityComparer comp, Unit unitVar)
        {
            // This overload starts at relLogicalDates. It never reads actLogicalStarts,
            // actEarlyStarts, actEarlyFinishes or inputDataDate, so outputs that differ only in
            // those fields pass this check.
            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.relLogicalDates, that.relLogicalDates))
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.relHasImpulse, that.relHasImpulse))
                {
                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.relDrivenByActual, that.relDrivenByActual))
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.actHasImpulse, that.actHasImpulse))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.actStartHasImpulse, that.actStartHasImpulse))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.actStatuses, that.actStatuses))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.actAlternativeFinishes, that.actAlternativeFinishes))
                                    {
                                        // projectFinish and postALAPProjectFinish are compared
                                        // with == rather than through comp, so the comparer has no
                                        // say over them.
                                        if (@this.projectFinish == that.projectFinish)
                                        {
                                            return @this.postALAPProjectFinish == that.postALAPProjectFinish;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Uses F# equivalence-relation equality, under which NaN values inside the fields count as
        /// equal to themselves, so the check stays reflexive. It covers actLogicalStarts through actAlternativeFinishes, then projectFinish and
        /// postALAPProjectFinish by value.
        /// </summary>
        internal static bool EqualsForwardPassOutput(ForwardPassOutput @this, ForwardPassOutput that, Unit unitVar)
        {
            // Unlike the comparer overload, this one begins with actLogicalStarts. actEarlyStarts,
            // actEarlyFinishes and inputDataDate are still not read.
            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actLogicalStarts, that.actLogicalStarts))
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.relLogicalDates, that.relLogicalDates))
                {
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.relHasImpulse, that.relHasImpulse))
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.relDrivenByActual, that.relDrivenByActual))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actHasImpulse, that.actHasImpulse))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actStartHasImpulse, that.actStartHasImpulse))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actStatuses, that.actStatuses))
                                    {
                                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actAlternativeFinishes, that.actAlternativeFinishes))
                                        {
                                            // Reached only after all eight generic equality checks
                                            // have passed. The walk then ends on the two
                                            // project-level finishes, compared with plain ==.
                                            if (@this.projectFinish == that.projectFinish)
                                            {
                                                return @this.postALAPProjectFinish == that.postALAPProjectFinish;
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Folds actFinishIsDriving back to actLateStarts through the comparer, then mixes inputDataDate in as a plain int. The step
        /// order fixes the resulting value.
        /// </summary>
        internal static int HashBackwardPassOutput(IEqualityComparer comp, BackwardPassOutput @this, Unit unitVar)
        {
            // Because hash starts at 0, both shift terms are 0 in the first step. The result is
            // -1640531527 plus the comparer hash of actFinishIsDriving, so a comparer hash of 7
            // gives -1640531520.
            int hash = 0;
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actFinishIsDriving) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actStartIsDriving) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actFloatIsFromProjectFinish) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.relDrivingFloats) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.relTotalFloats) + ((hash << 6) + (hash >> 2)));
            // The comparer-hashed fields run from the driving flags through the float arrays and
            // the late dates. Each one feeds the shift of the next, so a field's position matters
            // as much as its value.
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actDrivingDates) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actFinishTotalFloats) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actStartTotalFloats) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actLogicalLateStarts) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actLateFinishes) + ((hash << 6) + (hash >> 2)));
            // actLateStarts is the last field hashed through comp. inputDataDate then enters as a
            // plain int in the closing step.
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actLateStarts) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.inputDataDate + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        /// <summary>
        /// Checks actStartTotalFloats through actFinishIsDriving with the given comparer, and the first field that differs ends the
        /// walk with false.
        /// </summary>
        internal static bool EqualsBackwardPassOutputWithComparer(BackwardPassOutput @this, BackwardPassOutput that, IEqualityComparer comp, Unit unitVar)
        {
            // The walk starts at actStartTotalFloats. This overload does not read actLateStarts,
            // actLateFinishes, actLogicalLateStarts or inputDataDate.
            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.actStartTotalFloats, that.actStartTotalFloats))
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.actFinishTotalFloats, that.actFinishTotalFloats))
                {
                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.actDrivingDates, that.actDrivingDates))
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.relTotalFloats, that.relTotalFloats))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.relDrivingFloats, that.relDrivingFloats))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.actFloatIsFromProjectFinish, that.actFloatIsFromProjectFinish))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.actStartIsDriving, that.actStartIsDriving))
                                    {
                                        // actFinishIsDriving comes last, so the comparer's verdict
                                        // on it becomes the method's result directly.
                                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.actFinishIsDriving, that.actFinishIsDriving);
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Equivalence-relation equality over actLateFinishes through actFinishIsDriving, in order, so NaN-bearing fields still
        /// equal themselves. The first mismatch returns false without looking further.
        /// </summary>
        internal static bool EqualsBackwardPassOutput(BackwardPassOutput @this, BackwardPassOutput obj, Unit unitVar)
        {
            // This overload checks actLateFinishes and actLogicalLateStarts ahead of the comparer
            // overload's eight fields. actLateStarts and inputDataDate are not read.
            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actLateFinishes, obj.actLateFinishes))
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actLogicalLateStarts, obj.actLogicalLateStarts))
                {
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actStartTotalFloats, obj.actStartTotalFloats))
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actFinishTotalFloats, obj.actFinishTotalFloats))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actDrivingDates, obj.actDrivingDates))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.relTotalFloats, obj.relTotalFloats))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.relDrivingFloats, obj.relDrivingFloats))
                                    {
                                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actFloatIsFromProjectFinish, obj.actFloatIsFromProjectFinish))
                                        {
                                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actStartIsDriving, obj.actStartIsDriving))
                                            {
                                                // Reached only after nine fields have matched, so
                                                // actFinishIsDriving alone decides the result.
                                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actFinishIsDriving, obj.actFinishIsDriving);
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }
    }
}
