/*
 * Implements ordering, hashing and equality for ActivityConstraint values and NaN-aware equality
 * for TimeConversionFactors, followed by the public scheduling enums. Each ActivityConstraint
 * routine first compares the integer tags, and only when they match does it cast both arguments to
 * the same nested case and inspect their payloads. Tags 1 to 4 hold a single DateTime, while tags
 * 5 and 6 hold a value tuple that goes to F# generic comparison, hashing or equality. Tags 0 and 7
 * are never cast, so two values sharing either tag always compare as 0, test equal and hash alike.
 * The comparer-taking variants pass their IComparer or IEqualityComparer into the tuple calls; the
 * others use LanguagePrimitives.GenericComparer or ER equality.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Drarotro;
using Drarotro.Scheduling;

namespace Drarotro.Internal
{
  /// <summary>
  /// Holds no state; every method is a static function of its arguments.
  /// </summary>
  internal static class ComparisonHelpers
  {
    internal static int CompareActivityConstraints(ActivityConstraint @this, ActivityConstraint obj, Unit unitVar0)
    {
      // The raw tags decide between different cases, so a tag 2 constraint sorts after any tag 1
      // constraint whatever their dates are.
      int thisTag = @this._tag;
      int otherTag = obj._tag;
      if (thisTag == otherTag)
      {
        switch (@this.Tag)
        {
        // Tags 0 and 7 break out of the switch to the final return 0, so all constraints with one
        // of these tags rank equal.
        case 0:
          break;
        case 1:
          {
            ActivityConstraint.StartOn startOn = (ActivityConstraint.StartOn)@this;
            ActivityConstraint.StartOn otherStartOn = (ActivityConstraint.StartOn)obj;
            // DateTime.Compare looks only at ticks, so two values for the same instant that differ
            // only in Kind order as equal.
            return DateTime.Compare(startOn.item, otherStartOn.item);
          }
        case 2:
          {
            ActivityConstraint.FinishOn finishOn = (ActivityConstraint.FinishOn)@this;
            ActivityConstraint.FinishOn otherFinishOn = (ActivityConstraint.FinishOn)obj;
            return DateTime.Compare(finishOn.item, otherFinishOn.item);
          }
        case 3:
          {
            ActivityConstraint.MandatoryStart mandatoryStart = (ActivityConstraint.MandatoryStart)@this;
            ActivityConstraint.MandatoryStart otherMandatoryStart = (ActivityConstraint.MandatoryStart)obj;
            return DateTime.Compare(mandatoryStart.item, otherMandatoryStart.item);
          }
        case 4:
          {
            ActivityConstraint.MandatoryFinish mandatoryFinish = (ActivityConstraint.MandatoryFinish)@this;
            ActivityConstraint.MandatoryFinish otherMandatoryFinish = (ActivityConstraint.MandatoryFinish)obj;
            return DateTime.Compare(mandatoryFinish.item, otherMandatoryFinish.item);
          }
        case 5:
          {
            ActivityConstraint.EarlyDate earlyDate = (ActivityConstraint.EarlyDate)@this;
            ActivityConstraint.EarlyDate otherEarlyDate = (ActivityConstraint.EarlyDate)obj;
            // F# generic comparison works through the tuple from left to right. The first elements
            // decide unless they are equal, and then the optional seconds decide, with ValueNone
            // ordering before ValueSome.
            IComparer genericComparer = LanguagePrimitives.GenericComparer;
            ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> thisConstraints = earlyDate.item;
            ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> otherConstraints = otherEarlyDate.item;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>>>(genericComparer, thisConstraints, otherConstraints);
          }
        case 6:
          {
            ActivityConstraint.LateDate lateDate = (ActivityConstraint.LateDate)@this;
            ActivityConstraint.LateDate otherLateDate = (ActivityConstraint.LateDate)obj;
            IComparer genericComparer = LanguagePrimitives.GenericComparer;
            ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> thisConstraints = lateDate.item;
            ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> otherConstraints = otherLateDate.item;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>>>(genericComparer, thisConstraints, otherConstraints);
          }
        case 7:
          break;
        // Any tag outside the listed cases also yields 0 without looking at payloads.
        default:
          return 0;
        }
        return 0;
      }
      // Only reached when the tags differ, for example tag 1 against tag 5 gives 1 - 5 = -4, so
      // the tag 1 value sorts first.
      return thisTag - otherTag;
    }

    /// <summary>
    /// Same ordering as CompareActivityConstraints, except that the tuple cases use the caller's
    /// comp. A custom comparer therefore affects only tag 5 and 6 payloads, and date cases still go
    /// through DateTime.Compare.
    /// </summary>
    internal static int CompareActivityConstraintsWith(IComparer comp, ActivityConstraint @this, ActivityConstraint other, Unit unitVar0)
    {
      int thisTag = @this._tag;
      int otherTag = other._tag;
      if (thisTag == otherTag)
      {
        // The tags already match at this point, so casting other to the nested type chosen by
        // @this.Tag picks the same case for both.
        switch (@this.Tag)
        {
        case 0:
          break;
        case 1:
          {
            ActivityConstraint.StartOn startOn = (ActivityConstraint.StartOn)@this;
            ActivityConstraint.StartOn otherStartOn = (ActivityConstraint.StartOn)other;
            return DateTime.Compare(startOn.item, otherStartOn.item);
          }
        case 2:
          {
            ActivityConstraint.FinishOn finishOn = (ActivityConstraint.FinishOn)@this;
            ActivityConstraint.FinishOn otherFinishOn = (ActivityConstraint.FinishOn)other;
            return DateTime.Compare(finishOn.item, otherFinishOn.item);
          }
        case 3:
          {
            ActivityConstraint.MandatoryStart mandatoryStart = (ActivityConstraint.MandatoryStart)@this;
            ActivityConstraint.MandatoryStart otherMandatoryStart = (ActivityConstraint.MandatoryStart)other;
            return DateTime.Compare(mandatoryStart.item, otherMandatoryStart.item);
          }
        case 4:
          {
            ActivityConstraint.MandatoryFinish mandatoryFinish = (ActivityConstraint.MandatoryFinish)@this;
            ActivityConstraint.MandatoryFinish otherMandatoryFinish = (ActivityConstraint.MandatoryFinish)other;
            return DateTime.Compare(mandatoryFinish.item, otherMandatoryFinish.item);
          }
        case 5:
          {
            ActivityConstraint.EarlyDate earlyDate = (ActivityConstraint.EarlyDate)@this;
            ActivityConstraint.EarlyDate otherEarlyDate = (ActivityConstraint.EarlyDate)other;
            ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> thisConstraints = earlyDate.item;
            ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> otherConstraints = otherEarlyDate.item;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>>>(comp, thisConstraints, otherConstraints);
          }
        case 6:
          {
            ActivityConstraint.LateDate lateDate = (ActivityConstraint.LateDate)@this;
            ActivityConstraint.LateDate otherLateDate = (ActivityConstraint.LateDate)other;
            ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> thisConstraints = lateDate.item;
            ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> otherConstraints = otherLateDate.item;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>>>(comp, thisConstraints, otherConstraints);
          }
        case 7:
          break;
        default:
          return 0;
        }
        return 0;
      }
      return thisTag - otherTag;
    }

    /// <summary>
    /// Hashes with the supplied comparer. Each payload case adds the payload hash, a fixed constant
    /// and (tag &lt;&lt; 6) + (tag &gt;&gt; 2), so equal payloads under different tags still hash
    /// differently. Keep this in step with ActivityConstraintsEqualWith: values it reports equal
    /// must hash alike.
    /// </summary>
    internal static int HashActivityConstraint(IEqualityComparer comp, ActivityConstraint @this, Unit unitVar0)
    {
      switch (@this.Tag)
      {
      // Tags 0 and 7 skip hashing and return _tag itself, giving 0 and 7, which matches the
      // equality routines treating all such values as equal.
      case 0:
        break;
      case 1:
        {
          ActivityConstraint.StartOn startOn = (ActivityConstraint.StartOn)@this;
          // For tag 1 the extra term is (1 << 6) + (1 >> 2) = 64 + 0, so the result is the
          // constant plus the DateTime hash plus 64.
          return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, startOn.item) + (1 << 6) + (1 >> 2));
        }
      case 2:
        {
          ActivityConstraint.FinishOn finishOn = (ActivityConstraint.FinishOn)@this;
          // For tag 2 the term is 128 + 0; tag 3 gives 192 + 0 and tag 4 gives 256 + 1.
          return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, finishOn.item) + (2 << 6) + (2 >> 2));
        }
      case 3:
        {
          ActivityConstraint.MandatoryStart mandatoryStart = (ActivityConstraint.MandatoryStart)@this;
          return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, mandatoryStart.item) + (3 << 6) + (3 >> 2));
        }
      case 4:
        {
          ActivityConstraint.MandatoryFinish mandatoryFinish = (ActivityConstraint.MandatoryFinish)@this;
          return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, mandatoryFinish.item) + (4 << 6) + (4 >> 2));
        }
      case 5:
        {
          ActivityConstraint.EarlyDate earlyDate = (ActivityConstraint.EarlyDate)@this;
          // For tag 5 the term is 320 + 1 = 321; tag 6 below gives 384 + 1 = 385.
          return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>>>(comp, earlyDate.item) + (5 << 6) + (5 >> 2));
        }
      case 6:
        {
          ActivityConstraint.LateDate lateDate = (ActivityConstraint.LateDate)@this;
          return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>>>(comp, lateDate.item) + (6 << 6) + (6 >> 2));
        }
      case 7:
        break;
      default:
        return @this._tag;
      }
      return @this._tag;
    }

    /// <summary>
    /// Equality that returns false as soon as the tags differ and otherwise compares payloads, with
    /// the caller's comp used for the tuple cases. Both arguments must be non-null; only
    /// ActivityConstraintsEqual checks its second argument for null.
    /// </summary>
    internal static bool ActivityConstraintsEqualWith(ActivityConstraint @this, ActivityConstraint that, IEqualityComparer comp, Unit unitVar0)
    {
      int thisTag = @this._tag;
      int otherTag = that._tag;
      if (thisTag == otherTag)
      {
        switch (@this.Tag)
        {
        // Tags 0 and 7 fall through to the final return true, since these cases carry nothing to
        // compare.
        case 0:
          break;
        case 1:
          {
            ActivityConstraint.StartOn startOn = (ActivityConstraint.StartOn)@this;
            ActivityConstraint.StartOn otherStartOn = (ActivityConstraint.StartOn)that;
            // DateTime.Equals compares ticks only, which agrees with the DateTime.Compare ordering
            // used by the compare routines.
            return startOn.item.Equals(otherStartOn.item);
          }
        case 2:
          {
            ActivityConstraint.FinishOn finishOn = (ActivityConstraint.FinishOn)@this;
            ActivityConstraint.FinishOn otherFinishOn = (ActivityConstraint.FinishOn)that;
            return finishOn.item.Equals(otherFinishOn.item);
          }
        case 3:
          {
            ActivityConstraint.MandatoryStart mandatoryStart = (ActivityConstraint.MandatoryStart)@this;
            ActivityConstraint.MandatoryStart otherMandatoryStart = (ActivityConstraint.MandatoryStart)that;
            return mandatoryStart.item.Equals(otherMandatoryStart.item);
          }
        case 4:
          {
            ActivityConstraint.MandatoryFinish mandatoryFinish = (ActivityConstraint.MandatoryFinish)@this;
            ActivityConstraint.MandatoryFinish otherMandatoryFinish = (ActivityConstraint.MandatoryFinish)that;
            return mandatoryFinish.item.Equals(otherMandatoryFinish.item);
          }
        case 5:
          {
            ActivityConstraint.EarlyDate earlyDate = (ActivityConstraint.EarlyDate)@this;
            ActivityConstraint.EarlyDate otherEarlyDate = (ActivityConstraint.EarlyDate)that;
            ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> thisConstraints = earlyDate.item;
            ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> otherConstraints = otherEarlyDate.item;
            // Whether NaN counts as equal to NaN inside the tuple depends on the comp supplied by
            // the caller.
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>>>(comp, thisConstraints, otherConstraints);
          }
        case 6:
          {
            ActivityConstraint.LateDate lateDate = (ActivityConstraint.LateDate)@this;
            ActivityConstraint.LateDate otherLateDate = (ActivityConstraint.LateDate)that;
            ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> thisConstraints = lateDate.item;
            ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> otherConstraints = otherLateDate.item;
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>>>(comp, thisConstraints, otherConstraints);
          }
        case 7:
          break;
        default:
          return true;
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Default equality: a null obj gives false. Otherwise it runs the same tag-then-payload test
    /// as ActivityConstraintsEqualWith, but checks tuple payloads with ER equality instead of a
    /// caller's comparer.
    /// </summary>
    internal static bool ActivityConstraintsEqual(ActivityConstraint @this, ActivityConstraint obj, Unit unitVar0)
    {
      if (obj != null)
      {
        int thisTag = @this._tag;
        int otherTag = obj._tag;
        if (thisTag == otherTag)
        {
          switch (@this.Tag)
          {
          case 0:
            break;
          case 1:
            {
              ActivityConstraint.StartOn startOn = (ActivityConstraint.StartOn)@this;
              ActivityConstraint.StartOn otherStartOn = (ActivityConstraint.StartOn)obj;
              return startOn.item.Equals(otherStartOn.item);
            }
          case 2:
            {
              ActivityConstraint.FinishOn finishOn = (ActivityConstraint.FinishOn)@this;
              ActivityConstraint.FinishOn otherFinishOn = (ActivityConstraint.FinishOn)obj;
              return finishOn.item.Equals(otherFinishOn.item);
            }
          case 3:
            {
              ActivityConstraint.MandatoryStart mandatoryStart = (ActivityConstraint.MandatoryStart)@this;
              ActivityConstraint.MandatoryStart otherMandatoryStart = (ActivityConstraint.MandatoryStart)obj;
              return mandatoryStart.item.Equals(otherMandatoryStart.item);
            }
          case 4:
            {
              ActivityConstraint.MandatoryFinish mandatoryFinish = (ActivityConstraint.MandatoryFinish)@this;
              ActivityConstraint.MandatoryFinish otherMandatoryFinish = (ActivityConstraint.MandatoryFinish)obj;
              return mandatoryFinish.item.Equals(otherMandatoryFinish.item);
            }
          case 5:
            {
              ActivityConstraint.EarlyDate earlyDate = (ActivityConstraint.EarlyDate)@this;
              ActivityConstraint.EarlyDate otherEarlyDate = (ActivityConstraint.EarlyDate)obj;
              ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> thisConstraints = earlyDate.item;
              ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> otherConstraints = otherEarlyDate.item;
              // GenericEqualityERIntrinsic takes no comparer and applies ER equality, the
              // reflexive form in which NaN equals NaN.
              return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>>>(thisConstraints, otherConstraints);
            }
          case 6:
            {
              ActivityConstraint.LateDate lateDate = (ActivityConstraint.LateDate)@this;
              ActivityConstraint.LateDate otherLateDate = (ActivityConstraint.LateDate)obj;
              ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> thisConstraints = lateDate.item;
              ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> otherConstraints = otherLateDate.item;
              return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>>>(thisConstraints, otherConstraints);
            }
          case 7:
            break;
          default:
            return true;
          }
          return true;
        }
        // Both are non-null but their tags differ, so they are unequal.
        return false;
      }
      return false;
    }

    /// <summary>
    /// Field-by-field equality of the HoursPer* factors with ER semantics: two NaNs count as equal, and
    /// NaN never equals a number. It stops at the first field that differs.
    /// </summary>
    internal static bool TimeConversionFactorsEqual(TimeConversionFactors @this, TimeConversionFactors obj, Unit unitVar0)
    {
      // HoursPerDay is tested first, and each later field is read only if every earlier one
      // matched.
      double thisHours = @this.HoursPerDay;
      double otherHours = obj.HoursPerDay;
      bool hoursPerDayEqual;
      if (thisHours == otherHours)
      {
        hoursPerDayEqual = true;
      }
      else if (thisHours != thisHours)
      {
        // Reached only when the values differ and thisHours is NaN. The result is true only when
        // otherHours is NaN too, so NaN against NaN gives true and NaN against 8.0 gives false.
        hoursPerDayEqual = !(otherHours == otherHours);
      }
      else
      {
        // thisHours is a number that differs from otherHours, whether otherHours is another number
        // or NaN, so the factors are unequal.
        hoursPerDayEqual = false;
      }
      if (hoursPerDayEqual)
      {
        thisHours = @this.HoursPerWeek;
        otherHours = obj.HoursPerWeek;
        bool hoursPerWeekEqual;
        if (thisHours == otherHours)
        {
          hoursPerWeekEqual = true;
        }
        else if (thisHours != thisHours)
        {
          hoursPerWeekEqual = !(otherHours == otherHours);
        }
        else
        {
          hoursPerWeekEqual = false;
        }
        if (hoursPerWeekEqual)
        {
          thisHours = @this.HoursPerMonth;
          otherHours = obj.HoursPerMonth;
          bool hoursPerMonthEqual;
          if (thisHours == otherHours)
          {
            hoursPerMonthEqual = true;
          }
          else if (thisHours != thisHours)
          {
            hoursPerMonthEqual = !(otherHours == otherHours);
          }
          else
          {
            hoursPerMonthEqual = false;
          }
          if (hoursPerMonthEqual)
          {
            // HoursPerYear is the last field, so its outcome is returned directly instead of being
            // stored in a flag.
            thisHours = @this.HoursPerYear;
            otherHours = obj.HoursPerYear;
            if (thisHours == otherHours)
            {
              return true;
            }
            if (thisHours != thisHours)
            {
              return !(otherHours == otherHours);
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

namespace Drarotro
{
  /// <summary>
  /// TaskDependent takes the implicit value 0, so default(ActivityType) is TaskDependent.
  /// Renumbering a member would change the integer that any stored or cast value maps to.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public enum ActivityType
  {
    TaskDependent,
    StartMilestone = 1,
    FinishMilestone = 2,
    LevelOfEffort = 3,
    WBSSummary = 4,
    ResourceDependent = 5,
    ProjectStart = 6,
    ProjectFinish = 7
  }

  /// <summary>
  /// Base takes the implicit value 0, so default(CalendarType) is Base.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public enum CalendarType
  {
    Base,
    Project = 1,
    Resource = 2
  }

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public enum LagCalendarMode
  {
    PredActivity,
    SuccActivity = 1,
    TwentyFourHour = 2,
    ProjectDefault = 3
  }

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public enum PercentCompleteType
  {
    Duration,
    Physical = 1,
    Units = 2
  }

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public enum ProgressedSchedulingMode
  {
    RetainedLogic,
    ProgressOverride = 1,
    ActualDates = 2
  }

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public enum RelationshipType
  {
    FS,
    SS = 1,
    FF = 2,
    SF = 3
  }

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public enum StartToStartLagMode
  {
    EarlyStart,
    ActualStart = 1
  }
}

namespace Drarotro.Scheduling
{
  /// <summary>
  /// ASAP takes the implicit value 0, so an uninitialized ActivityConstraintType field reads as
  /// ASAP.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public enum ActivityConstraintType
  {
    ASAP,
    MS = 1,
    MF = 2,
    SOOA = 3,
    FOOA = 4,
    ALAP = 5
  }

  /// <summary>
  /// Stored as a byte, so any added member must stay within 0 to 255. Unstarted is 0 and is
  /// therefore the default.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public enum ActivityStatus : byte
  {
    Unstarted,
    InProgress = 1,
    Complete = 2
  }
}
