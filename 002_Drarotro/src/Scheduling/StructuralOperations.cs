using Microsoft.FSharp.Core;
using System.Collections;
using System.Collections.Generic;
using UtilFs.Collections;

namespace Drarotro.Scheduling
{
    internal static class StructuralOperations
    {
        /// <summary>
        /// Breaks ties on fp, fq, fr and fs, in that order, once the leading fields are equal. The
        /// first differing field decides, and the result is always -1, 0 or 1.
        /// </summary>
        internal static int CompareActivityInputsTail(ActivityInputs @this, ActivityInputs obj, Unit unitVar)
        {
            // Uses explicit less-than and greater-than tests rather than subtraction, so extreme
            // values such as int.MinValue against 1 cannot overflow and flip the sign.
            int left = @this.constraintPayload;
            int right = obj.constraintPayload;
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
            left = @this.remainingDuration;
            right = obj.remainingDuration;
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
            left = @this.actualStart;
            right = obj.actualStart;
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
            // This is the last field, so its comparison is returned directly, and equal values
            // yield 0.
            left = @this.actualFinish;
            right = obj.actualFinish;
            if (left < right)
            {
                return -1;
            }
            return left > right ? 1 : 0;
        }

        /// <summary>
        /// Orders inputs by fm, then fn, then fo, and hands any remaining tie to
        /// CompareActivityInputsTail. Moving a field changes the sort order for every caller that
        /// relies on it.
        /// </summary>
        internal static int CompareActivityInputs(ActivityInputs @this, ActivityInputs obj, Unit unitVar)
        {
            int left = @this.calendarId;
            int right = obj.calendarId;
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
            left = @this.numericPayloadX3;
            right = obj.numericPayloadX3;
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
            left = @this.firstSuccessorRelationship;
            right = obj.firstSuccessorRelationship;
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
            // Reached only when fm, fn and fo all match. The Unit argument is passed as null,
            // which is how F# represents its unit value.
            return CompareActivityInputsTail(@this, obj, null);
        }

        /// <summary>
        /// Same field order and -1/0/1 results as CompareActivityInputsTail. The two must stay in
        /// step, or the two compare entry points will disagree on ties.
        /// </summary>
        internal static int CompareActivityInputsTailUnchecked(ActivityInputs @this, ActivityInputs objTemp, Unit unitVar)
        {
            int left = @this.constraintPayload;
            int right = objTemp.constraintPayload;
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
            left = @this.remainingDuration;
            right = objTemp.remainingDuration;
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
            left = @this.actualStart;
            right = objTemp.actualStart;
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
            left = @this.actualFinish;
            right = objTemp.actualFinish;
            if (left < right)
            {
                return -1;
            }
            return left > right ? 1 : 0;
        }

        /// <summary>
        /// A non-zero prior result is returned unchanged. A zero prior means the earlier fields tie,
        /// and the full field comparison runs from fm onward.
        /// </summary>
        internal static int CompareActivityInputsFrom(ActivityInputs @this, ActivityInputs objTemp, int prior, Unit unitVar)
        {
            if (prior != 0)
            {
                return prior;
            }
            int left = @this.calendarId;
            int right = objTemp.calendarId;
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
            left = @this.numericPayloadX3;
            right = objTemp.numericPayloadX3;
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
            left = @this.firstSuccessorRelationship;
            right = objTemp.firstSuccessorRelationship;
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
            // Only reached when fm, fn and fo are equal, so the tail decides the rest.
            return CompareActivityInputsTailUnchecked(@this, objTemp, null);
        }

        /// <summary>
        /// Folds all nine fields from fs back to fk into one hash, so equal inputs always hash
        /// equally. The field order is part of the value, and reordering the steps changes every
        /// hash.
        /// </summary>
        internal static int HashActivityInputs(ActivityInputs @this, Unit unitVar)
        {
            // Seed is 0. With fs = 5, the first step gives -1640531527 + 5 + 0 = -1640531522.
            int c = 0;
            // Integer arithmetic here wraps on overflow in the default unchecked context, which
            // the mixing relies on. c >> 2 is an arithmetic shift, so a negative c stays negative.
            c = -1640531527 + (@this.actualFinish + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.actualStart + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.remainingDuration + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.constraintPayload + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.firstSuccessorRelationship + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.numericPayloadX3 + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.calendarId + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.flags + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.id + ((c << 6) + (c >> 2)));
            return c;
        }

        /// <summary>
        /// Field-by-field equality over fk through fs that stops at the first mismatch. It covers
        /// the same nine fields the hash uses, so values that compare equal here also hash equally.
        /// </summary>
        internal static bool EqualsActivityInputs(ActivityInputs @this, ActivityInputs that, Unit unitVar)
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

        internal static bool EqualsActivityInputsObject(ActivityInputs @this, ActivityInputs obj, Unit unitVar)
        {
            if (obj != null)
            {
                if (@this.id == obj.id)
                {
                    if (@this.flags == obj.flags)
                    {
                        if (@this.calendarId == obj.calendarId)
                        {
                            if (@this.numericPayloadX3 == obj.numericPayloadX3)
                            {
                                if (@this.firstSuccessorRelationship == obj.firstSuccessorRelationship)
                                {
                                    if (@this.constraintPayload == obj.constraintPayload)
                                    {
                                        if (@this.remainingDuration == obj.remainingDuration)
                                        {
                                            if (@this.actualStart == obj.actualStart)
                                            {
                                                return @this.actualFinish == obj.actualFinish;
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
        /// Same fold as the input hash, running from hf down to gt. Fields gu through hd go through
        /// the supplied comparer, so the hash follows that comparer's notion of equality, while gt,
        /// he and hf are mixed in as plain ints.
        /// </summary>
        internal static int HashForwardPassOutput(IEqualityComparer comp, ForwardPassOutput @this, Unit unitVar)
        {
            int c = 0;
            // Starting from c = 0, a hf of 1 yields -1640531526 after this step.
            c = -1640531527 + (@this.postALAPProjectFinish + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.projectFinish + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actAlternativeFinishes) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actStatuses) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actStartHasImpulse) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actHasImpulse) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.relDrivenByActual) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.relHasImpulse) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.relLogicalDates) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actLogicalStarts) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actEarlyFinishes) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actEarlyStarts) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.inputDataDate + ((c << 6) + (c >> 2)));
            return c;
        }

        /// <summary>
        /// Compares gx through hd with the supplied comparer and he and hf by value, stopping at
        /// the first mismatch.
        /// </summary>
        internal static bool EqualsForwardPassOutputWithComparer(ForwardPassOutput @this, ForwardPassOutput that, IEqualityComparer comp, Unit unitVar)
        {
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
        /// equal to themselves, so the check stays reflexive. It covers gw through hd, then he and
        /// hf by value.
        /// </summary>
        internal static bool EqualsForwardPassOutput(ForwardPassOutput @this, ForwardPassOutput obj, Unit unitVar)
        {
            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actLogicalStarts, obj.actLogicalStarts))
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.relLogicalDates, obj.relLogicalDates))
                {
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.relHasImpulse, obj.relHasImpulse))
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.relDrivenByActual, obj.relDrivenByActual))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actHasImpulse, obj.actHasImpulse))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actStartHasImpulse, obj.actStartHasImpulse))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actStatuses, obj.actStatuses))
                                    {
                                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.actAlternativeFinishes, obj.actAlternativeFinishes))
                                        {
                                            if (@this.projectFinish == obj.projectFinish)
                                            {
                                                return @this.postALAPProjectFinish == obj.postALAPProjectFinish;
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
        /// Folds hr back to hh through the comparer, then mixes hg in as a plain int. The step
        /// order fixes the resulting value.
        /// </summary>
        internal static int HashBackwardPassOutput(IEqualityComparer comp, BackwardPassOutput @this, Unit unitVar)
        {
            int c = 0;
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actFinishIsDriving) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actStartIsDriving) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actFloatIsFromProjectFinish) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.relDrivingFloats) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.relTotalFloats) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actDrivingDates) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actFinishTotalFloats) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actStartTotalFloats) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actLogicalLateStarts) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actLateFinishes) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.actLateStarts) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.inputDataDate + ((c << 6) + (c >> 2)));
            return c;
        }

        /// <summary>
        /// Checks hk through hr with the given comparer, and the first field that differs ends the
        /// walk with false.
        /// </summary>
        internal static bool EqualsBackwardPassOutputWithComparer(BackwardPassOutput @this, BackwardPassOutput that, IEqualityComparer comp, Unit unitVar)
        {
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
        /// Equivalence-relation equality over hi through hr, in order, so NaN-bearing fields still
        /// equal themselves. The first mismatch returns false without looking further.
        /// </summary>
        internal static bool EqualsBackwardPassOutput(BackwardPassOutput @this, BackwardPassOutput obj, Unit unitVar)
        {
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
