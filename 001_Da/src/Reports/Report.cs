/*
 * Keeps static report values: a mutable integer and an empty range whose start and end both equal
 * DateTime.MinValue, built once.
 */
using System;
using System.Diagnostics;

namespace Da.Reports
{
    internal static class Report
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Da.Shared.TimescaleRange EmptyRange;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int State;

        static Report()
        {
            EmptyRange = new Da.Shared.TimescaleRange(DateTime.MinValue, DateTime.MinValue);
        }
    }
}
