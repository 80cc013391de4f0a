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
            int left = @this.fp;
            int right = obj.fp;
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
            left = @this.fq;
            right = obj.fq;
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
            left = @this.fr;
            right = obj.fr;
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
            left = @this.fs;
            right = obj.fs;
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
            int left = @this.fm;
            int right = obj.fm;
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
            left = @this.fn;
            right = obj.fn;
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
            left = @this.fo;
            right = obj.fo;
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
            int left = @this.fp;
            int right = objTemp.fp;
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
            left = @this.fq;
            right = objTemp.fq;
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
            left = @this.fr;
            right = objTemp.fr;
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
            left = @this.fs;
            right = objTemp.fs;
            if (left < right)
            {
                return -1;
            }
            return left > right ? 1 : 0;
        }

        /// <summary>
        /// A positive prior result is returned unchanged. Any other prior value is ignored, and the
        /// full field comparison runs from fm onward.
        /// </summary>
        internal static int CompareActivityInputsFrom(ActivityInputs @this, ActivityInputs objTemp, int prior, Unit unitVar)
        {
            if (prior > 0)
            {
                return prior;
            }
            int left = @this.fm;
            int right = objTemp.fm;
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
            left = @this.fn;
            right = objTemp.fn;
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
            left = @this.fo;
            right = objTemp.fo;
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
            c = -1640531527 + (@this.fs + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.fr + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.fq + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.fp + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.fo + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.fn + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.fm + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.fl + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.fk + ((c << 6) + (c >> 2)));
            return c;
        }

        /// <summary>
        /// Field-by-field equality over fk through fs that stops at the first mismatch. It covers
        /// the same nine fields the hash uses, so values that compare equal here also hash equally.
        /// </summary>
        internal static bool EqualsActivityInputs(ActivityInputs @this, ActivityInputs that, Unit unitVar)
        {
            if (@this.fk == that.fk)
            {
                if (@this.fl == that.fl)
                {
                    if (@this.fm == that.fm)
                    {
                        if (@this.fn == that.fn)
                        {
                            if (@this.fo == that.fo)
                            {
                                if (@this.fp == that.fp)
                                {
                                    if (@this.fq == that.fq)
                                    {
                                        if (@this.fr == that.fr)
                                        {
                                            return @this.fs == that.fs;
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
                if (@this.fk == obj.fk)
                {
                    if (@this.fl == obj.fl)
                    {
                        if (@this.fm == obj.fm)
                        {
                            if (@this.fn == obj.fn)
                            {
                                if (@this.fo == obj.fo)
                                {
                                    if (@this.fp == obj.fp)
                                    {
                                        if (@this.fq == obj.fq)
                                        {
                                            if (@this.fr == obj.fr)
                                            {
                                                return @this.fs == obj.fs;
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
            c = -1640531527 + (@this.hf + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.he + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.hd) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.hc) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.hb) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.ha) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.gz) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.gy) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.gx) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.gw) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.gv) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.gu) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.gt + ((c << 6) + (c >> 2)));
            return c;
        }

        /// <summary>
        /// Compares gx through hd with the supplied comparer and he and hf by value, stopping at
        /// the first mismatch.
        /// </summary>
        internal static bool EqualsForwardPassOutputWithComparer(ForwardPassOutput @this, ForwardPassOutput that, IEqualityComparer comp, Unit unitVar)
        {
            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.gx, that.gx))
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.gy, that.gy))
                {
                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.gz, that.gz))
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.ha, that.ha))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.hb, that.hb))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.hc, that.hc))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.hd, that.hd))
                                    {
                                        if (@this.he == that.he)
                                        {
                                            return @this.hf == that.hf;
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
            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.gw, obj.gw))
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.gx, obj.gx))
                {
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.gy, obj.gy))
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.gz, obj.gz))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.ha, obj.ha))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.hb, obj.hb))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.hc, obj.hc))
                                    {
                                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.hd, obj.hd))
                                        {
                                            if (@this.he == obj.he)
                                            {
                                                return @this.hf == obj.hf;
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
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.hr) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.hq) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.hp) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.ho) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.hn) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.hm) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.hl) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.hk) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.hj) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.hi) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.hh) + ((c << 6) + (c >> 2)));
            c = -1640531527 + (@this.hg + ((c << 6) + (c >> 2)));
            return c;
        }

        /// <summary>
        /// Checks hk through hr with the given comparer, and the first field that differs ends the
        /// walk with false.
        /// </summary>
        internal static bool EqualsBackwardPassOutputWithComparer(BackwardPassOutput @this, BackwardPassOutput that, IEqualityComparer comp, Unit unitVar)
        {
            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.hk, that.hk))
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.hl, that.hl))
                {
                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.hm, that.hm))
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.hn, that.hn))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.ho, that.ho))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.hp, that.hp))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.hq, that.hq))
                                    {
                                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.hr, that.hr);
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
            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.hi, obj.hi))
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.hj, obj.hj))
                {
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.hk, obj.hk))
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.hl, obj.hl))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.hm, obj.hm))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.hn, obj.hn))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.ho, obj.ho))
                                    {
                                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.hp, obj.hp))
                                        {
                                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.hq, obj.hq))
                                            {
                                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.hr, obj.hr);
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
