/*
 * Wraps F# value options for C# callers. VNone and VSome build the two cases, the dictionary
 * lookups turn TryGetValue into a value option, and getOrElse unwraps one with a fallback.
 */
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace UtilFs
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class General
  {
    public static FSharpValueOption<T> VNone<T>() => FSharpValueOption<T>.ValueNone;

    public static FSharpValueOption<T> VSome<T>(T value) => FSharpValueOption<T>.NewValueSome(value);

    /// <summary>TryGetValue as a value option.</summary>
    public static FSharpValueOption<V> tryGetValueOption<K, V>(IDictionary<K, V> dictionary, K key) =>
      dictionary.TryGetValue(key, out V value) ? VSome(value) : VNone<V>();

    /// <summary>
    /// Forwards to tryGetValueOption, so a concrete Dictionary gives the same result as any
    /// IDictionary.
    /// </summary>
    public static FSharpValueOption<V> tryGetDictionaryValue<K, V>(Dictionary<K, V> dictionary, K key) =>
      tryGetValueOption(dictionary, key);
  }

  [CompilationMapping(SourceConstructFlags.Module)]
  public static class ValueOption
  {
    /// <summary>
    /// Tag 0 is the ValueNone case, so an empty option yields defaultValue and a filled one yields
    /// its Item; for example, getOrElse(0, VSome(5)) is 5.
    /// </summary>
    public static T getOrElse<T>(T defaultValue, FSharpValueOption<T> option) =>
      option.Tag == 0 ? defaultValue : option.Item;
  }
}
