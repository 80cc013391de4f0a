using System;
using System.Threading;
using Microsoft.FSharp.Core;

namespace Drarotro
{
    public static partial class XerParser
    {
        /// <summary>An XER id: a plain integer, parsed as parseInt does.</summary>
        internal static int parseId(ReadOnlySpan<char> entry) => int.Parse(entry);

        /// <summary>Compares fields 2 to 8 of the statistics; the caller has compared the first.</summary>
        internal static int jn(XerParser.AdvancedScheduleFeatureStats @this, XerParser.AdvancedScheduleFeatureStats obj, Unit unitVar)
        {
            int order = @this.numExternalRelationships.CompareTo(obj.numExternalRelationships);
            if (order == 0) order = @this.numActivitiesWithExternalStartOrFinish.CompareTo(obj.numActivitiesWithExternalStartOrFinish);
            if (order == 0) order = @this.numSuspendedActivities.CompareTo(obj.numSuspendedActivities);
            if (order == 0) order = @this.usesNonstandardProgressedSchedulingMode.CompareTo(obj.usesNonstandardProgressedSchedulingMode);
            if (order == 0) order = @this.usesNonstandardStartToStartLagMode.CompareTo(obj.usesNonstandardStartToStartLagMode);
            if (order == 0) order = @this.usesNonstandardLagCalendarMode.CompareTo(obj.usesNonstandardLagCalendarMode);
            return order != 0 ? order : @this.usesExternalRelationships.CompareTo(obj.usesExternalRelationships);
        }

        /// <summary>A positive prior result of the first field stands; otherwise fields 2 to 8 decide.</summary>
        internal static int jp(XerParser.AdvancedScheduleFeatureStats @this, XerParser.AdvancedScheduleFeatureStats obj, int prior, Unit unitVar) =>
            prior > 0 ? prior : jn(@this, obj, null);

        internal static Schedule parseScheduleInternal(CancellationToken token, XerParser.RunningStatistics running, XerParser.Options options, ProjectInfo projectInfo) =>
            throw new NotImplementedException("issue 3: read XER files");
    }
}
