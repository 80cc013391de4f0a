// DelayCalculation's analysis stages around the simulation: structure analysis (the revisions' relationships in one id
// space, each revision's structure, the snapshot fields the load leaves null), customization (a CustomizedDiff per pair of
// consecutive revisions with the revisions it carries) and the schedule inputs of a diff in the unified id space.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Drarotro;
using Drarotro.Scheduling;
using UtilFs.Collections;
using Da.Shared;
using static Da.Customization;

#nullable disable

namespace Da
{
    public static partial class DelayCalculation
    {
        /// <summary>
        /// The relationships of all revisions in one id space: a link is (predecessor, successor, type) in unified activity
        /// ids; its id is its index here, in (successor, predecessor, type) order, so each activity's predecessor links are
        /// one run of ScheduleInputs.predecessorRelationships. Links from or to a level-of-effort or WBS-summary activity are
        /// left out, as the engine's schedules leave them out.
        /// </summary>
        internal static (int pred, int succ, RelationshipType type)[] unifiedRelationships(TypedIndexArray<global::Types.ScheduleSnapshot> snapshots)
        {
            var links = new SortedSet<(int succ, int pred, int type)>();
            foreach (var snapshot in snapshots.rawArrayUnsafe)
                foreach (var (pred, succ, type, _) in linksOf(snapshot))
                    links.Add((succ, pred, (int)type));
            return links.Select(l => (l.pred, l.succ, (RelationshipType)l.type)).ToArray();
        }

        /// <summary>A revision's links in unified activity ids, with their lags (minutes).</summary>
        internal static IEnumerable<(int pred, int succ, RelationshipType type, int lag)> linksOf(global::Types.ScheduleSnapshot snapshot)
        {
            foreach (var preds in snapshot.parsedSchedule.Predecessors.rawArrayUnsafe)
                foreach (var link in preds)
                    if (!CalculationScheduleModule.isSummary(snapshot.parsedSchedule, link.PredecessorId) && !CalculationScheduleModule.isSummary(snapshot.parsedSchedule, link.SuccessorId))
                        yield return (snapshot.unifiedActivityIds.rawArrayUnsafe[link.PredecessorId], snapshot.unifiedActivityIds.rawArrayUnsafe[link.SuccessorId], link.Type, link.Lag);
        }

        /// <summary>
        /// The WBS nodes of all revisions in one id space, unified by their code path (the short codes from the root down,
        /// joined by '.'), in order of first appearance; and, per revision, the unified id of each of its nodes.
        /// </summary>
        internal static (List<string> paths, int[][] ids) unifiedWbsNodes(TypedIndexArray<global::Types.ScheduleSnapshot> snapshots)
        {
            var unified = new Dictionary<string, int>();
            var paths = new List<string>();
            var ids = snapshots.rawArrayUnsafe.Select(snapshot =>
            {
                var nodes = snapshot.parsedSchedule.WbsNodes.rawArrayUnsafe;
                string path(WbsNode node) => node.ParentNodeId.IsSome ? path(nodes[node.ParentNodeId.Item]) + "." + node.ShortCode : node.ShortCode;
                return nodes.Select(node =>
                {
                    string p = path(node);
                    if (!unified.TryGetValue(p, out int id)) { unified[p] = id = paths.Count; paths.Add(p); }
                    return id;
                }).ToArray();
            }).ToArray();
            return (paths, ids);
        }

        /// <summary>
        /// A revision's structure: topologicalPositions gives each activity its position in the revision's topological order (the activities
        /// the revision lacks first, by id, then its own in an order where every link runs forward); visualStructure draws the network as
        /// one vertex per activity of the revision, a run of two or more joined by links that are each their predecessor's
        /// only successor link and their successor's only predecessor link being one chain vertex, and one for the project
        /// finish.
        /// </summary>
        internal static ScheduleStructure.RevisionStructure analyzeRevisionStructure(global::Types.ScheduleSnapshot snapshot, int numActivities)
        {
            var present = new bool[numActivities];
            foreach (int id in snapshot.unifiedActivityIds.rawArrayUnsafe) present[id] = true;
            var succs = Enumerable.Range(0, numActivities).Select(_ => new List<int>()).ToArray();
            var numPreds = new int[numActivities];
            foreach (var (pred, succ, _, _) in linksOf(snapshot)) { succs[pred].Add(succ); numPreds[succ]++; }
            var order = Enumerable.Range(0, numActivities).Where(id => !present[id])
                .Concat(CalculationScheduleModule.topologicalOrder(snapshot.parsedSchedule).Select(id => snapshot.unifiedActivityIds.rawArrayUnsafe[id])).ToList();
            var position = new int[numActivities];
            for (int i = 0; i < order.Count; i++) position[order[i]] = i;
            var folded = new bool[numActivities];
            var nodes = new List<Trees.TreeNode>();
            foreach (int id in order.Where(id => present[id]))
            {
                if (folded[id]) continue;
                var chain = new List<int> { id };
                for (int last = id; succs[last].Count == 1 && numPreds[succs[last][0]] == 1; )
                {
                    last = succs[last][0];
                    folded[last] = true;
                    chain.Add(last);
                }
                nodes.Add(new Trees.TreeNode(chain.Count > 1 ? Trees.NodeType.NewSimpleChain(chain.Select(a => new Trees.ChainLink(a)).ToArray()) : Trees.NodeType.NewActivity(id)));
            }
            var vertices = nodes.Append(new Trees.TreeNode(Trees.NodeType.ProjectFinish)).ToArray();
            var visual = new ScheduleStructure.VisualStructure(new Trees.Tree(new TypedIndexArray<Trees.TreeNode>(vertices)),
                new NetworkRenderInputs(vertices.Select(_ => new VertexData(0, "")).ToArray()));
            return new ScheduleStructure.RevisionStructure(FSharpValueOption<ScheduleStructure.VisualStructure>.NewValueSome(visual), new TypedIndexArray<int>(position));
        }

        /// <summary>
        /// Structure analysis: the snapshots completed with the fields the load leaves null (activityWbsNodes, activityNames, lags, wbsNodeExists, wbsNodeNames; see
        /// Types.ScheduleSnapshot), cut into periods, and each revision's structure.
        /// </summary>
        public static StructureAnalyzedDataset analyzeStructure(LoadedDataset loaded)
        {
            if (loaded.snapshots.rawArrayUnsafe.Length < 2) throw new Exception("a dataset needs at least two revisions to be analyzed");
            var schedule = loaded.schedule;
            int numActivities = schedule.names.activityCodes.rawArrayUnsafe.Length;
            var links = unifiedRelationships(loaded.snapshots);
            var linkIds = new Dictionary<(int, int, RelationshipType), int>();
            for (int i = 0; i < links.Length; i++) linkIds[links[i]] = i;
            var nameIds = new Dictionary<string, int>();
            var names = schedule.names.activityNames.rawArrayUnsafe;
            for (int i = names.Length - 1; i >= 0; i--) nameIds[names[i]] = i;
            var (wbsPaths, wbsIds) = unifiedWbsNodes(loaded.snapshots);
            var snapshots = loaded.snapshots.rawArrayUnsafe.Select(s =>
            {
                var wbs = Enumerable.Repeat(int.MaxValue, numActivities).ToArray();
                var nameOf = Enumerable.Repeat(int.MaxValue, numActivities).ToArray();
                foreach (var activity in s.parsedSchedule.Activities.rawArrayUnsafe)
                {
                    int id = s.unifiedActivityIds.rawArrayUnsafe[activity.Id];
                    wbs[id] = wbsIds[s.id][activity.WbsId];
                    nameOf[id] = nameIds[activity.Name];
                }
                var lags = Enumerable.Repeat(int.MinValue, links.Length).ToArray();
                foreach (var (pred, succ, type, lag) in linksOf(s)) lags[linkIds[(pred, succ, type)]] = lag;
                var wbsExists = new bool[wbsPaths.Count];
                var wbsNodes = Enumerable.Repeat(int.MaxValue, wbsPaths.Count).ToArray();
                for (int node = 0; node < wbsIds[s.id].Length; node++) { wbsExists[wbsIds[s.id][node]] = true; wbsNodes[wbsIds[s.id][node]] = node; }
                return new global::Types.ScheduleSnapshot(s.id, s.parsedSchedule, s.unifiedActivityIds, s.dataDate, s.calendarVersionIds, s.activityConstraints, new TypedIndexArray<int>(wbs), s.actualStarts, s.actualFinishes,
                    new TypedIndexArray<int>(nameOf), new TypedIndexArray<int>(lags), s.activitySuspendResumeDates, new TypedIndexArray<bool>(wbsExists), new TypedIndexArray<int>(wbsNodes));
            }).ToArray();
            var completed = new LoadedDataset(loaded.loadTime, schedule, new TypedIndexArray<global::Types.ScheduleSnapshot>(snapshots), loaded.projectInfos);
            var periods = new PeriodizedDataset(completed, new TypedIndexArray<Period>(snapshots.Skip(1).Select((s, i) => new Period(snapshots[i], s)).ToArray()));
            return new StructureAnalyzedDataset(periods, completed, new TypedIndexArray<ScheduleStructure.RevisionStructure>(snapshots.Select(s => analyzeRevisionStructure(s, numActivities)).ToArray()));
        }

        /// <summary>
        /// The revisions between two consecutive snapshots, by kind then target (see AnnotatedSyntheticEvent): a link added
        /// or removed (StructureChanged, the link id) or whose lag changed (LagChanged, the link id); a calendar whose working
        /// time changed (CalendarEdited, its new version id); and, for an activity in both, a calendar of another name
        /// (CalendarReassigned), another type (ActivityTypeChanged), constraint (ConstraintChanged), an actual start or finish
        /// the older revision had that the newer one changes or drops (Actual...ImproperlyChanged), a remaining duration other
        /// than the older one less the working time spent since (ForecastDurationChanged, unfinished activities only), other
        /// suspend/resume dates (SuspendResumeChanged), WBS node (ActivityWbsNodeChanged) or name (ActivityNameChanged); the
        /// targets of these are activity ids. An activity added or removed changes the structure through its links.
        /// </summary>
        internal static AnnotatedSyntheticEvent[] revisionsBetween(global::Types.UnifiedSchedule<Calendars.ProcessedCalendar> schedule, global::Types.ScheduleSnapshot older, global::Types.ScheduleSnapshot newer)
        {
            var revisions = new List<AnnotatedSyntheticEvent>();
            void add(SyntheticEventKind kind, int target) => revisions.Add(new AnnotatedSyntheticEvent(kind, target));
            for (int link = 0; link < older.lags.rawArrayUnsafe.Length; link++)
            {
                int lag0 = older.lags.rawArrayUnsafe[link], lag1 = newer.lags.rawArrayUnsafe[link];
                if ((lag0 == int.MinValue) != (lag1 == int.MinValue)) add(SyntheticEventKind.StructureChangedKind, link);
                else if (lag0 != lag1) add(SyntheticEventKind.LagChangedKind, link);
            }
            var versions = schedule.calendarVersions.rawArrayUnsafe;
            var olderVersionOfName = older.calendarVersionIds.rawArrayUnsafe.GroupBy(v => versions[v].calendarName).ToDictionary(g => g.Key, g => g.First());
            foreach (int version in newer.calendarVersionIds.rawArrayUnsafe.Distinct())
                if (olderVersionOfName.TryGetValue(versions[version].calendarName, out int olderVersion) && olderVersion != version) add(SyntheticEventKind.CalendarEditedKind, version);
            var olderActivities = new Dictionary<int, Activity>();
            foreach (var activity in older.parsedSchedule.Activities.rawArrayUnsafe) olderActivities[older.unifiedActivityIds.rawArrayUnsafe[activity.Id]] = activity;
            foreach (var a1 in newer.parsedSchedule.Activities.rawArrayUnsafe)
            {
                int id = newer.unifiedActivityIds.rawArrayUnsafe[a1.Id];
                if (!olderActivities.TryGetValue(id, out var a0)) continue;
                var calendar1 = schedule.calendars.rawArrayUnsafe[newer.calendarVersionIds.rawArrayUnsafe[a1.CalendarId]];
                if (versions[older.calendarVersionIds.rawArrayUnsafe[a0.CalendarId]].calendarName != versions[newer.calendarVersionIds.rawArrayUnsafe[a1.CalendarId]].calendarName) add(SyntheticEventKind.CalendarReassignedKind, id);
                if (a0.ActivityType != a1.ActivityType) add(SyntheticEventKind.ActivityTypeChangedKind, id);
                if (!older.activityConstraints.rawArrayUnsafe[id].Equals(newer.activityConstraints.rawArrayUnsafe[id])) add(SyntheticEventKind.ConstraintChangedKind, id);
                int start0 = older.actualStarts.rawArrayUnsafe[id], start1 = newer.actualStarts.rawArrayUnsafe[id];
                if (start0 < int.MaxValue && start0 != start1) add(SyntheticEventKind.ActualStartImproperlyChangedKind, id);
                if (older.actualFinishes.rawArrayUnsafe[id] < int.MaxValue && older.actualFinishes.rawArrayUnsafe[id] != newer.actualFinishes.rawArrayUnsafe[id]) add(SyntheticEventKind.ActualFinishImproperlyChangedKind, id);
                if (newer.actualFinishes.rawArrayUnsafe[id] == int.MaxValue)
                {
                    int remaining0 = older.actualFinishes.rawArrayUnsafe[id] < int.MaxValue ? 0 : a0.RemainingDuration;
                    int from = Math.Max(start1, older.dataDate);
                    int spent = start1 < int.MaxValue && from < newer.dataDate ? calendar1.GetWorkingMinutesBetween(from, newer.dataDate) : 0;
                    if (a0.OriginalDuration != a1.OriginalDuration || a1.RemainingDuration != Math.Max(remaining0 - spent, 0)) add(SyntheticEventKind.ForecastDurationChangedKind, id);
                }
                bool suspended0 = older.activitySuspendResumeDates.TryGetValue(id, out var dates0), suspended1 = newer.activitySuspendResumeDates.TryGetValue(id, out var dates1);
                if (suspended0 != suspended1 || dates0 != dates1) add(SyntheticEventKind.SuspendResumeChangedKind, id);
                if (older.activityWbsNodes.rawArrayUnsafe[id] != newer.activityWbsNodes.rawArrayUnsafe[id]) add(SyntheticEventKind.ActivityWbsNodeChangedKind, id);
                if (older.activityNames.rawArrayUnsafe[id] != newer.activityNames.rawArrayUnsafe[id]) add(SyntheticEventKind.ActivityNameChangedKind, id);
            }
            revisions.Sort();
            return revisions.ToArray();
        }

        /// <summary>
        /// Customization: a diff per period (oldSnapshot its older snapshot, newSnapshot its newer one, newStructure the newer one's structure), with
        /// the actual starts and finishes the newer revision records and the older one lacks (actualStarts, actualFinishes, by instant), the
        /// activities in progress (activitiesInProgress, WithActivitiesInProgress), the revisions between them (revisions) and a description; the synthetic project info
        /// and the scheduling options are the latest revision's.
        /// </summary>
        public static CustomizedDataset customizeDataset(StructureAnalyzedDataset analyzed)
        {
            var loaded = analyzed.loadedDataset;
            var inProgress = new WithActivitiesInProgress(analyzed);
            var diffs = analyzed.periodizedDataset.periods.rawArrayUnsafe.Select((period, i) =>
            {
                var (older, newer) = (period.older, period.newer);
                var started = Enumerable.Range(0, newer.actualStarts.rawArrayUnsafe.Length).Where(id => newer.actualStarts.rawArrayUnsafe[id] < int.MaxValue && older.actualStarts.rawArrayUnsafe[id] == int.MaxValue);
                var finished = Enumerable.Range(0, newer.actualFinishes.rawArrayUnsafe.Length).Where(id => newer.actualFinishes.rawArrayUnsafe[id] < int.MaxValue && older.actualFinishes.rawArrayUnsafe[id] == int.MaxValue);
                var info = older.parsedSchedule.ProjectInfo;
                string desc = $"period {i + 1}: {info.ProjectId} {info.DataDate:yyyy-MM-dd HH:mm} -> {newer.parsedSchedule.ProjectInfo.ProjectId} {newer.parsedSchedule.ProjectInfo.DataDate:yyyy-MM-dd HH:mm}";
                return inProgress.Invoke(new CustomizedDiff(i, newer, older, analyzed.structures.rawArrayUnsafe[newer.id],
                    started.Select(id => new global::Types.ActivityStartedEvent(id, newer.actualStarts.rawArrayUnsafe[id])).OrderBy(e => e.instant).ToArray(),
                    finished.Select(id => new global::Types.ActivityFinishedEvent(id, newer.actualFinishes.rawArrayUnsafe[id])).OrderBy(e => e.instant).ToArray(),
                    null, revisionsBetween(loaded.schedule, older, newer), desc));
            }).ToArray();
            var latest = loaded.snapshots.rawArrayUnsafe[loaded.snapshots.rawArrayUnsafe.Length - 1];
            return new CustomizedDataset(analyzed, new TypedIndexArray<CustomizedDiff>(diffs), loaded.projectInfos[loaded.projectInfos.Length - 1], loaded.snapshots, latest.parsedSchedule.SchedulingOptions, analyzed.periodizedDataset);
        }

        /// <summary>The stages of an analysis, in order (CalculationProgress.StageName); a reanalysis runs the last two.</summary>
        internal static readonly string[] analysisStages = { "Analyzing the schedule structure", "Preparing the revisions", "Simulating the revisions", "Building the timeline" };

        /// <summary>The near-critical maximum (minutes) a dataset is first simulated with: a week of 8-hour days.</summary>
        internal const int defaultNearCriticalMax = 5 * 8 * 60;

        static void reportStage(IProgress<CalculationProgress> progress, int stage, int percent) =>
            progress?.Report(new CalculationProgress(stage + 1, analysisStages.Length, analysisStages[stage], percent));

        /// <summary>The partitioned dataset of a simulated one: its timeline by the scheme.</summary>
        public static PartitionedDataset partitionDataset(SimulatedDataset simulated, TimelinePartitionScheme scheme) =>
            new PartitionedDataset(simulated, simulated.projectInfoSynthetic, simulated.scheduleOptions, simulated.periodizedDataset, simulated.periodizedDataset.loadedDataset, TimelineModule.create(simulated, scheme));

        /// <summary>
        /// The analysis of a loaded dataset: structure analysis, customization, then simulateAndPartition; each stage is
        /// reported to progress, and a cancelled token ends it with an OperationCanceledException between stages (and within
        /// the simulation).
        /// </summary>
        public static PartitionedDataset analyzeDataset(global::Types.ApplicationContext appCtx, System.Threading.CancellationToken token, ScheduleInputsOutputsCache cache,
            Simulation.SimulationParameters simParams, CacheMode cacheMode, TimelinePartitionScheme scheme, IProgress<CalculationProgress> progress, LoadedDataset loaded)
        {
            reportStage(progress, 0, 0);
            var analyzed = analyzeStructure(loaded);
            token.ThrowIfCancellationRequested();
            reportStage(progress, 1, 0);
            var customized = customizeDataset(analyzed);
            token.ThrowIfCancellationRequested();
            return simulateAndPartition(appCtx, token, cache, simParams, cacheMode, scheme, progress, customized);
        }

        /// <summary>The last stages of an analysis, which a reanalysis (another target or near-critical maximum) runs alone: the simulation and the timeline.</summary>
        public static PartitionedDataset simulateAndPartition(global::Types.ApplicationContext appCtx, System.Threading.CancellationToken token, ScheduleInputsOutputsCache cache,
            Simulation.SimulationParameters simParams, CacheMode cacheMode, TimelinePartitionScheme scheme, IProgress<CalculationProgress> progress, CustomizedDataset customized)
        {
            reportStage(progress, 2, 0);
            var simulated = simulateDataset(appCtx, token, cache, simParams.target, simParams.nearCriticalMax, cacheMode, FuncConvert.FromAction<int>(percent => reportStage(progress, 2, percent)), customized);
            token.ThrowIfCancellationRequested();
            reportStage(progress, 3, 0);
            var partitioned = partitionDataset(simulated, scheme);
            reportStage(progress, 3, 100);
            return partitioned;
        }
    }
}
