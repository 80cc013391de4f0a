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
  /// Structural comparison, hashing and equality for ActivityConstraint and TimeConversionFactors.
  /// The case number is the union tag, so every method must keep the same tag-to-case mapping.
  /// </summary>
  internal static class ComparisonHelpers
  {
    /// <summary>
    /// Orders first by tag, then by payload. Date cases compare their DateTime directly. The tuple
    /// cases use F# generic comparison, so both elements and the optional second constraint take
    /// part.
    /// </summary>
    internal static int CompareActivityConstraints(ActivityConstraint @this, ActivityConstraint obj, Unit unitVar0)
    {
      int num = @this._tag;
      int num2 = obj._tag;
      // Cases 0 and 7 carry no payload, so two constraints with the same tag and no data compare
      // as equal (0).
      if (num == num2)
      {
        switch (@this.Tag)
        {
        case 0:
          break;
        case 1:
          {
            ActivityConstraint.StartOn startOn = (ActivityConstraint.StartOn)@this;
            ActivityConstraint.StartOn startOn2 = (ActivityConstraint.StartOn)((object)obj);
            IComparer genericComparer = LanguagePrimitives.GenericComparer;
            return DateTime.Compare(startOn.item, startOn2.item);
          }
        case 2:
          {
            ActivityConstraint.FinishOn finishOn = (ActivityConstraint.FinishOn)@this;
            ActivityConstraint.FinishOn finishOn2 = (ActivityConstraint.FinishOn)((object)obj);
            IComparer genericComparer = LanguagePrimitives.GenericComparer;
            return DateTime.Compare(finishOn.item, finishOn2.item);
          }
        case 3:
          {
            ActivityConstraint.MandatoryStart mandatoryStart = (ActivityConstraint.MandatoryStart)@this;
            ActivityConstraint.MandatoryStart mandatoryStart2 = (ActivityConstraint.MandatoryStart)((object)obj);
            IComparer genericComparer = LanguagePrimitives.GenericComparer;
            return DateTime.Compare(mandatoryStart.item, mandatoryStart2.item);
          }
        case 4:
          {
            ActivityConstraint.MandatoryFinish mandatoryFinish = (ActivityConstraint.MandatoryFinish)@this;
            ActivityConstraint.MandatoryFinish mandatoryFinish2 = (ActivityConstraint.MandatoryFinish)((object)obj);
            IComparer genericComparer = LanguagePrimitives.GenericComparer;
            return DateTime.Compare(mandatoryFinish.item, mandatoryFinish2.item);
          }
        case 5:
          {
            ActivityConstraint.EarlyDate earlyDate = (ActivityConstraint.EarlyDate)@this;
            ActivityConstraint.EarlyDate earlyDate2 = (ActivityConstraint.EarlyDate)((object)obj);
            IComparer genericComparer = LanguagePrimitives.GenericComparer;
            ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> item = earlyDate.item;
            ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> item2 = earlyDate2.item;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>>>(genericComparer, item, item2);
          }
        case 6:
          {
            ActivityConstraint.LateDate lateDate = (ActivityConstraint.LateDate)@this;
            ActivityConstraint.LateDate lateDate2 = (ActivityConstraint.LateDate)((object)obj);
            IComparer genericComparer = LanguagePrimitives.GenericComparer;
            ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> item = lateDate.item;
            ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> item2 = lateDate2.item;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>>>(genericComparer, item, item2);
          }
        case 7:
          break;
        default:
          return 0;
        }
        return 0;
      }
      // A different tag decides the order by case position. For example, StartOn (1) against
      // LateDate (6) gives 1 - 6 = -5, so only the sign is meaningful.
      return num - num2;
    }

    /// <summary>
    /// Same ordering as CompareActivityConstraints, but the tuple cases use the caller's comparer.
    /// This lets an outer structural comparison pass its own comparer down into nested constraints.
    /// </summary>
    internal static int CompareActivityConstraintsWith(IComparer comp, ActivityConstraint @this, ActivityConstraint objTemp, Unit unitVar0)
    {
      int num = @this._tag;
      int num2 = objTemp._tag;
      if (num == num2)
      {
        switch (@this.Tag)
        {
        case 0:
          break;
        case 1:
          {
            ActivityConstraint.StartOn startOn = (ActivityConstraint.StartOn)@this;
            ActivityConstraint.StartOn startOn2 = (ActivityConstraint.StartOn)((object)objTemp);
            return DateTime.Compare(startOn.item, startOn2.item);
          }
        case 2:
          {
            ActivityConstraint.FinishOn finishOn = (ActivityConstraint.FinishOn)@this;
            ActivityConstraint.FinishOn finishOn2 = (ActivityConstraint.FinishOn)((object)objTemp);
            return DateTime.Compare(finishOn.item, finishOn2.item);
          }
        case 3:
          {
            ActivityConstraint.MandatoryStart mandatoryStart = (ActivityConstraint.MandatoryStart)@this;
            ActivityConstraint.MandatoryStart mandatoryStart2 = (ActivityConstraint.MandatoryStart)((object)objTemp);
            return DateTime.Compare(mandatoryStart.item, mandatoryStart2.item);
          }
        case 4:
          {
            ActivityConstraint.MandatoryFinish mandatoryFinish = (ActivityConstraint.MandatoryFinish)@this;
            ActivityConstraint.MandatoryFinish mandatoryFinish2 = (ActivityConstraint.MandatoryFinish)((object)objTemp);
            return DateTime.Compare(mandatoryFinish.item, mandatoryFinish2.item);
          }
        case 5:
          {
            ActivityConstraint.EarlyDate earlyDate = (ActivityConstraint.EarlyDate)@this;
            ActivityConstraint.EarlyDate earlyDate2 = (ActivityConstraint.EarlyDate)((object)objTemp);
            ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> item = earlyDate.item;
            ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> item2 = earlyDate2.item;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>>>(comp, item, item2);
          }
        case 6:
          {
            ActivityConstraint.LateDate lateDate = (ActivityConstraint.LateDate)@this;
            ActivityConstraint.LateDate lateDate2 = (ActivityConstraint.LateDate)((object)objTemp);
            ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> item = lateDate.item;
            ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> item2 = lateDate2.item;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>>>(comp, item, item2);
          }
        case 7:
          break;
        default:
          return 0;
        }
        return 0;
      }
      return num - num2;
    }

    /// <summary>
    /// Mixes the payload hash with the tag, so equal dates under different tags usually hash apart.
    /// Cases 0, 7 and unknown tags hash to the tag itself.
    /// </summary>
    internal static int HashActivityConstraint(IEqualityComparer comp, ActivityConstraint @this, Unit unitVar0)
    {
      int result = 0;
      switch (@this.Tag)
      {
      case 0:
        break;
      case 1:
        {
          ActivityConstraint.StartOn startOn = (ActivityConstraint.StartOn)@this;
          // The result is -1640531527 + (h + (tag << 6) + (tag >> 2)), using unchecked int
          // arithmetic that wraps on overflow. For tag 1 the added part is 64 + 0. For tag 5 it is
          // 320 + 1 = 321.
          result = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, startOn.item) + (1 << 6) + (1 >> 2));
          return result;
        }
      case 2:
        {
          ActivityConstraint.FinishOn finishOn = (ActivityConstraint.FinishOn)@this;
          result = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, finishOn.item) + (2 << 6) + (2 >> 2));
          return result;
        }
      case 3:
        {
          ActivityConstraint.MandatoryStart mandatoryStart = (ActivityConstraint.MandatoryStart)@this;
          result = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, mandatoryStart.item) + (3 << 6) + (3 >> 2));
          return result;
        }
      case 4:
        {
          ActivityConstraint.MandatoryFinish mandatoryFinish = (ActivityConstraint.MandatoryFinish)@this;
          result = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, mandatoryFinish.item) + (4 << 6) + (4 >> 2));
          return result;
        }
      case 5:
        {
          ActivityConstraint.EarlyDate earlyDate = (ActivityConstraint.EarlyDate)@this;
          result = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>>>(comp, earlyDate.item) + (5 << 6) + (5 >> 2));
          return result;
        }
      case 6:
        {
          ActivityConstraint.LateDate lateDate = (ActivityConstraint.LateDate)@this;
          result = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>>>(comp, lateDate.item) + (6 << 6) + (6 >> 2));
          return result;
        }
      case 7:
        break;
      default:
        return @this._tag;
      }
      return @this._tag;
    }

    /// <summary>
    /// Equality that must agree with HashActivityConstraint, so equal values hash alike. A tag
    /// mismatch is always false. The tuple cases defer to the supplied comparer.
    /// </summary>
    internal static bool ActivityConstraintsEqualWith(ActivityConstraint @this, ActivityConstraint that, IEqualityComparer comp, Unit unitVar0)
    {
      int num = @this._tag;
      int num2 = that._tag;
      // Tags 0 and 7 have no fields, so a matching tag alone means equal.
      if (num == num2)
      {
        switch (@this.Tag)
        {
        case 0:
          break;
        case 1:
          {
            ActivityConstraint.StartOn startOn = (ActivityConstraint.StartOn)@this;
            ActivityConstraint.StartOn startOn2 = (ActivityConstraint.StartOn)((object)that);
            return startOn.item.Equals(startOn2.item);
          }
        case 2:
          {
            ActivityConstraint.FinishOn finishOn = (ActivityConstraint.FinishOn)@this;
            ActivityConstraint.FinishOn finishOn2 = (ActivityConstraint.FinishOn)((object)that);
            return finishOn.item.Equals(finishOn2.item);
          }
        case 3:
          {
            ActivityConstraint.MandatoryStart mandatoryStart = (ActivityConstraint.MandatoryStart)@this;
            ActivityConstraint.MandatoryStart mandatoryStart2 = (ActivityConstraint.MandatoryStart)((object)that);
            return mandatoryStart.item.Equals(mandatoryStart2.item);
          }
        case 4:
          {
            ActivityConstraint.MandatoryFinish mandatoryFinish = (ActivityConstraint.MandatoryFinish)@this;
            ActivityConstraint.MandatoryFinish mandatoryFinish2 = (ActivityConstraint.MandatoryFinish)((object)that);
            return mandatoryFinish.item.Equals(mandatoryFinish2.item);
          }
        case 5:
          {
            ActivityConstraint.EarlyDate earlyDate = (ActivityConstraint.EarlyDate)@this;
            ActivityConstraint.EarlyDate earlyDate2 = (ActivityConstraint.EarlyDate)((object)that);
            ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> item = earlyDate.item;
            ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> item2 = earlyDate2.item;
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>>>(comp, item, item2);
          }
        case 6:
          {
            ActivityConstraint.LateDate lateDate = (ActivityConstraint.LateDate)@this;
            ActivityConstraint.LateDate lateDate2 = (ActivityConstraint.LateDate)((object)that);
            ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> item = lateDate.item;
            ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> item2 = lateDate2.item;
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>>>(comp, item, item2);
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
    /// A null argument is never equal. The tuple cases use F# ER equality, under which NaN equals
    /// NaN inside the tuple. This keeps Equals consistent with hashing for use as a dictionary key.
    /// </summary>
    internal static bool ActivityConstraintsEqual(ActivityConstraint @this, ActivityConstraint obj, Unit unitVar0)
    {
      if (obj != null)
      {
        ActivityConstraint activityConstraint = obj;
        int num = @this._tag;
        int num2 = activityConstraint._tag;
        if (num == num2)
        {
          switch (@this.Tag)
          {
          case 0:
            break;
          case 1:
            {
              ActivityConstraint.StartOn startOn = (ActivityConstraint.StartOn)@this;
              ActivityConstraint.StartOn startOn2 = (ActivityConstraint.StartOn)((object)activityConstraint);
              return startOn.item.Equals(startOn2.item);
            }
          case 2:
            {
              ActivityConstraint.FinishOn finishOn = (ActivityConstraint.FinishOn)@this;
              ActivityConstraint.FinishOn finishOn2 = (ActivityConstraint.FinishOn)((object)activityConstraint);
              return finishOn.item.Equals(finishOn2.item);
            }
          case 3:
            {
              ActivityConstraint.MandatoryStart mandatoryStart = (ActivityConstraint.MandatoryStart)@this;
              ActivityConstraint.MandatoryStart mandatoryStart2 = (ActivityConstraint.MandatoryStart)((object)activityConstraint);
              return mandatoryStart.item.Equals(mandatoryStart2.item);
            }
          case 4:
            {
              ActivityConstraint.MandatoryFinish mandatoryFinish = (ActivityConstraint.MandatoryFinish)@this;
              ActivityConstraint.MandatoryFinish mandatoryFinish2 = (ActivityConstraint.MandatoryFinish)((object)activityConstraint);
              return mandatoryFinish.item.Equals(mandatoryFinish2.item);
            }
          case 5:
            {
              ActivityConstraint.EarlyDate earlyDate = (ActivityConstraint.EarlyDate)@this;
              ActivityConstraint.EarlyDate earlyDate2 = (ActivityConstraint.EarlyDate)((object)activityConstraint);
              ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> item = earlyDate.item;
              ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>> item2 = earlyDate2.item;
              return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ValueTuple<EarlyDateConstraint, FSharpValueOption<LateDateConstraint>>>(item, item2);
            }
          case 6:
            {
              ActivityConstraint.LateDate lateDate = (ActivityConstraint.LateDate)@this;
              ActivityConstraint.LateDate lateDate2 = (ActivityConstraint.LateDate)((object)activityConstraint);
              ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> item = lateDate.item;
              ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>> item2 = lateDate2.item;
              return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ValueTuple<LateDateConstraint, FSharpValueOption<EarlyDateConstraint>>>(item, item2);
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
      return false;
    }

    /// <summary>
    /// Field-by-field equality of ec, ed, ee and ef with ER semantics: two NaNs count as equal, and
    /// NaN never equals a number. It stops at the first field that differs.
    /// </summary>
    internal static bool TimeConversionFactorsEqual(TimeConversionFactors @this, TimeConversionFactors obj, Unit unitVar0)
    {
      double num = @this.HoursPerDay;
      double num2 = obj.HoursPerDay;
      bool flag;
      if (num == num2)
      {
        flag = true;
      }
      else if (num != num)
      {
        flag = !(num2 == num2);
      }
      else
      {
        flag = false;
      }
      if (flag)
      {
        num = @this.HoursPerWeek;
        num2 = obj.HoursPerWeek;
        bool flag2;
        if (num == num2)
        {
          flag2 = true;
        }
        else if (num != num)
        {
          flag2 = !(num2 == num2);
        }
        else
        {
          flag2 = false;
        }
        if (flag2)
        {
          num = @this.HoursPerMonth;
          num2 = obj.HoursPerMonth;
          bool flag3;
          if (num == num2)
          {
            flag3 = true;
          }
          else if (num != num)
          {
            flag3 = !(num2 == num2);
          }
          else
          {
            flag3 = false;
          }
          if (flag3)
          {
            num = @this.HoursPerYear;
            num2 = obj.HoursPerYear;
            if (num == num2)
            {
              return true;
            }
            if (num != num)
            {
              return !(num2 == num2);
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

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public enum ActivityStatus : byte
  {
    Unstarted,
    InProgress = 1,
    Complete = 2
  }
}
