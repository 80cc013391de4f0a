// Customization: the customized dataset (revisions prepared for simulation) and one customized diff per pair of consecutive revisions.
using System;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

#nullable disable

namespace Da
{
    public static class Customization
    {
        /// <summary>
        /// The changes from one revision (csf) to the next (cse): period_id the diff's (and period's) index, csg the
        /// newer revision's structure, csh / csi the actual starts / finishes that the newer revision records and the older
        /// one lacks (by instant), csj the activities in progress at the newer revision (DelayCalculation.afu), csk the
        /// revisions (synthetic events) between them, by kind then target (DelayCalculation.revisionsBetween), csl a
        /// description for logs (DelayCalculation.simulateDataset). DelayCalculation.customizeDataset makes them.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class CustomizedDiff
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public int period_id { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public Types.ScheduleSnapshot cse { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public Types.ScheduleSnapshot csf { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)] public ScheduleStructure.alc csg { get; }
            [CompilationMapping(SourceConstructFlags.Field, 4)] public Types.ActivityStartedEvent[] csh { get; }
            [CompilationMapping(SourceConstructFlags.Field, 5)] public Types.ActivityFinishedEvent[] csi { get; }
            [CompilationMapping(SourceConstructFlags.Field, 6)] public int[] csj { get; }
            [CompilationMapping(SourceConstructFlags.Field, 7)] public AnnotatedSyntheticEvent[] csk { get; }
            [CompilationMapping(SourceConstructFlags.Field, 8)] public string csl { get; }

            public CustomizedDiff(int period_id, Types.ScheduleSnapshot cse, Types.ScheduleSnapshot csf, ScheduleStructure.alc csg, Types.ActivityStartedEvent[] csh, Types.ActivityFinishedEvent[] csi, int[] csj, AnnotatedSyntheticEvent[] csk, string csl) {
                this.period_id = period_id;
                this.cse = cse;
                this.csf = csf;
                this.csg = csg;
                this.csh = csh;
                this.csi = csi;
                this.csj = csj;
                this.csk = csk;
                this.csl = csl;
            }

            public override string ToString() => $"CustomizedDiff {period_id}: {csl}";
        }

        /// <summary>
        /// The dataset prepared for simulation: bzk the structure-analyzed dataset, the diffs, a synthetic project info
        /// standing for the whole dataset, bzn the customized snapshots, the scheduling options, and the periodized
        /// dataset that the timeline is built on.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class CustomizedDataset
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public DelayCalculation.StructureAnalyzedDataset bzk { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public TypedIndexArray<CustomizedDiff> diffs { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public Types.ProjectInfoSDA projectInfoSynthetic { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)] public TypedIndexArray<Types.ScheduleSnapshot> bzn { get; }
            [CompilationMapping(SourceConstructFlags.Field, 4)] public Drarotro.SchedulingOptions scheduleOptions { get; }
            [CompilationMapping(SourceConstructFlags.Field, 5)] public DelayCalculation.PeriodizedDataset forTimeline { get; }

            public CustomizedDataset(DelayCalculation.StructureAnalyzedDataset bzk, TypedIndexArray<CustomizedDiff> diffs, Types.ProjectInfoSDA projectInfoSynthetic, TypedIndexArray<Types.ScheduleSnapshot> bzn, Drarotro.SchedulingOptions scheduleOptions, DelayCalculation.PeriodizedDataset forTimeline) {
                this.bzk = bzk;
                this.diffs = diffs;
                this.projectInfoSynthetic = projectInfoSynthetic;
                this.bzn = bzn;
                this.scheduleOptions = scheduleOptions;
                this.forTimeline = forTimeline;
            }
        }
    }
}
