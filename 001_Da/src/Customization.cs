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
        /// The changes from one revision (oldSnapshot) to the next (newSnapshot): period_id the diff's (and period's) index, newStructure the
        /// newer revision's structure, actualStarts / actualFinishes the actual starts / finishes that the newer revision records and the older
        /// one lacks (by instant), activitiesInProgress the activities in progress at the newer revision (DelayCalculation.WithActivitiesInProgress), revisions the
        /// revisions (synthetic events) between them, by kind then target (DelayCalculation.revisionsBetween), description a
        /// description for logs (DelayCalculation.simulateDataset). DelayCalculation.customizeDataset makes them.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class CustomizedDiff
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public int period_id { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public Types.ScheduleSnapshot newSnapshot { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public Types.ScheduleSnapshot oldSnapshot { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)] public ScheduleStructure.RevisionStructure newStructure { get; }
            [CompilationMapping(SourceConstructFlags.Field, 4)] public Types.ActivityStartedEvent[] actualStarts { get; }
            [CompilationMapping(SourceConstructFlags.Field, 5)] public Types.ActivityFinishedEvent[] actualFinishes { get; }
            [CompilationMapping(SourceConstructFlags.Field, 6)] public int[] activitiesInProgress { get; }
            [CompilationMapping(SourceConstructFlags.Field, 7)] public AnnotatedSyntheticEvent[] revisions { get; }
            [CompilationMapping(SourceConstructFlags.Field, 8)] public string description { get; }

            public CustomizedDiff(int period_id, Types.ScheduleSnapshot newSnapshot, Types.ScheduleSnapshot oldSnapshot, ScheduleStructure.RevisionStructure newStructure, Types.ActivityStartedEvent[] actualStarts, Types.ActivityFinishedEvent[] actualFinishes, int[] activitiesInProgress, AnnotatedSyntheticEvent[] revisions, string description) {
                this.period_id = period_id;
                this.newSnapshot = newSnapshot;
                this.oldSnapshot = oldSnapshot;
                this.newStructure = newStructure;
                this.actualStarts = actualStarts;
                this.actualFinishes = actualFinishes;
                this.activitiesInProgress = activitiesInProgress;
                this.revisions = revisions;
                this.description = description;
            }

            public override string ToString() => $"CustomizedDiff {period_id}: {description}";
        }

        /// <summary>
        /// The dataset prepared for simulation: the structure-analyzed dataset, the diffs, a synthetic project info
        /// standing for the whole dataset, the customized snapshots, the scheduling options, and the periodized
        /// dataset that the timeline is built on.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class CustomizedDataset
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)] public DelayCalculation.StructureAnalyzedDataset structureAnalyzed { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)] public TypedIndexArray<CustomizedDiff> diffs { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)] public Types.ProjectInfoSDA projectInfoSynthetic { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)] public TypedIndexArray<Types.ScheduleSnapshot> snapshots { get; }
            [CompilationMapping(SourceConstructFlags.Field, 4)] public Drarotro.SchedulingOptions scheduleOptions { get; }
            [CompilationMapping(SourceConstructFlags.Field, 5)] public DelayCalculation.PeriodizedDataset forTimeline { get; }

            public CustomizedDataset(DelayCalculation.StructureAnalyzedDataset structureAnalyzed, TypedIndexArray<CustomizedDiff> diffs, Types.ProjectInfoSDA projectInfoSynthetic, TypedIndexArray<Types.ScheduleSnapshot> snapshots, Drarotro.SchedulingOptions scheduleOptions, DelayCalculation.PeriodizedDataset forTimeline) {
                this.structureAnalyzed = structureAnalyzed;
                this.diffs = diffs;
                this.projectInfoSynthetic = projectInfoSynthetic;
                this.snapshots = snapshots;
                this.scheduleOptions = scheduleOptions;
                this.forTimeline = forTimeline;
            }
        }
    }
}
