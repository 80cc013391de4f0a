// Module Helpers: shared constants of the views (Helpers.Colors).
using Microsoft.FSharp.Core;

namespace Da
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Helpers
    {
        [CompilationMapping(SourceConstructFlags.Module)]
        public static class Colors
        {
            /// <summary>The neutral colour: project start and finish vertices, activities with no actual date.</summary>
            public static Da.Shared.Color gray { get; } = new Da.Shared.Color(128, 128, 128);
        }
    }
}
