// Module Serialization: pane states and Gantt column layouts to and from the JSON text kept in the global settings.
using System;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;

namespace Da
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Serialization
    {
        /// <summary>
        /// The value read back from text, or ValueNone when the text is empty or is not JSON of
        /// that type; a bad setting thus falls back to the default instead of failing the start.
        /// </summary>
        internal static FSharpValueOption<T> tryDeserialize<T>(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return FSharpValueOption<T>.ValueNone;
            try
            {
                var value = JsonConvert.DeserializeObject<T>(text);
                return value == null ? FSharpValueOption<T>.ValueNone : FSharpValueOption<T>.NewValueSome(value);
            }
            catch (Exception ex) when (ex is JsonException || ex is ArgumentException || ex is InvalidCastException)
            {
                Serilog.Log.Warning(ex, "ignoring a setting that cannot be read as {type}", typeof(T).Name);
                return FSharpValueOption<T>.ValueNone;
            }
        }

        [CompilationMapping(SourceConstructFlags.Module)]
        public static class ScreenPaneState
        {
            public static string serialize(global::Da.Shared.ScreenPaneState state) => JsonConvert.SerializeObject(state);

            public static FSharpValueOption<global::Da.Shared.ScreenPaneState> deserialize(string text) =>
                tryDeserialize<global::Da.Shared.ScreenPaneState>(text);
        }

        [CompilationMapping(SourceConstructFlags.Module)]
        public static class GanttColumns
        {
            public static string serialize(global::Da.Shared.GanttColumn[] columns) => JsonConvert.SerializeObject(columns);

            public static FSharpValueOption<global::Da.Shared.GanttColumn[]> deserialize(string text) =>
                tryDeserialize<global::Da.Shared.GanttColumn[]>(text);
        }
    }
}
