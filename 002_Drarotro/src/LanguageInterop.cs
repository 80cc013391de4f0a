/*
 * Static helpers turn F# option, value-option, result and CriticalPathType values into C#'s try
 * pattern, returning a bool and filling an out parameter. When the wanted case does not match,
 * each method returns false and sets the out value to its default, so a caller reads the payload
 * only after a true result.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using UtilFs;

namespace Drarotro
{
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public class LanguageInterop
  {
    public static bool IsSome<T>(FSharpValueOption<T> valueOption, out T someValue)
    {
      // Tag 0 is the ValueNone case.
      if (valueOption.Tag == 0)
      {
        someValue = default(T);
        return false;
      }
      someValue = valueOption.Item;
      return true;
    }

    public static bool IsSome<T>(FSharpOption<T> option, out T someValue)
    {
      // F# represents None as a null reference, so a null check is the none test.
      if (option == null)
      {
        someValue = default(T);
        return false;
      }
      someValue = option.Value;
      return true;
    }

    public static bool IsOk<a, b>(FSharpResult<a, b> result, out a okValue)
    {
      // Tag 1 is the Error case, and any other tag is read as Ok.
      if (result.Tag == 1)
      {
        okValue = default(a);
        return false;
      }
      okValue = result.ResultValue;
      return true;
    }

    public static bool IsError<a, b>(FSharpResult<a, b> result, out b errorValue)
    {
      if (result.Tag != 1)
      {
        errorValue = default(b);
        return false;
      }
      errorValue = result.ErrorValue;
      return true;
    }

    public static bool IsTotalFloatMinutesAtMost(CriticalPathType criticalPathType, out int thresholdValue)
    {
      // Any value that is not the longest-path case is cast to the threshold case, and its minutes
      // are read from item.
      if (criticalPathType is CriticalPathType._LongestPath)
      {
        thresholdValue = 0;
        return false;
      }
      thresholdValue = ((CriticalPathType.TotalFloatMinutesAtMost) criticalPathType).item;
      return true;
    }

    public static bool IsLongestPath(CriticalPathType criticalPathType)
    {
      return criticalPathType is CriticalPathType._LongestPath;
    }
  }
}
