/*
 * Provides one shared placeholder ImpulseData and a process-wide integer counter for the
 * scheduling code.
 */
using System.Collections.Generic;
using static Drarotro.Scheduling.Engine;
using UtilFs.Collections;

namespace Impulses
{
    internal static class ImpulseDefaults
    {
        /// <summary>
        /// A single instance serves every caller, so its dictionary and set are shared and any
        /// change to them shows everywhere.
        /// </summary>
        internal static readonly ImpulseData DefaultImpulse = new ImpulseData(
            int.MaxValue,
            int.MaxValue,
            int.MaxValue,
            new Dictionary<int, int>(),
            TypedIndexArray<bool>.Empty,
            TypedIndexArray<bool>.Empty,
            TypedIndexArray<bool>.Empty,
            TypedIndexArray<bool>.Empty,
            new HashSet<int>(),
            TypedIndexArray<bool>.Empty);

        /// <summary>
        /// Static int field, so it starts at zero.
        /// </summary>
        internal static int Counter;
    }
}
