/*
 * Simulates every version (diff) of a customized dataset in parallel and reports overall progress
 * as a percentage. For each diff, simulateDataset first tries a stored simulation from the
 * database. Otherwise it checks out scheduler inputs and outputs from a shared
 * ScheduleInputsOutputsCache, simulates, and disposes the releaser returned with them.
 * checkOutInputsAndOutputs reruns the schedule and WBS calculations only when the backward-pass
 * target or simulation pointer differs from the cached one. Progress is summed across periods in
 * one dictionary shared by all workers under a lock. Small comparable value types used by the
 * surrounding logic are also declared here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using UtilFs.Collections;
using Drarotro.Scheduling;

namespace Da {
  using static Types;
  using static Simulation;
  using static Customization;
  using static Drarotro.Scheduling.Engine;

  public static partial class DelayCalculation {
    /// <summary>
    /// Returns the inputs, the outputs kept per diffId and the shared WBS outputs, recomputing only
    /// what is stale. The cached outputs buffers are reused in place, so the cache entry is
    /// rewritten with the new target and pointer afterwards.
    /// </summary>
    internal static CachedScheduleInputsAndOutputs checkOutInputsAndOutputs(
      this ScheduleInputsOutputsCache cache,
      TimelineEventPtr ptr, PartitionedDataset dataset,
      BackwardPassTarget backwardPassTarget, Unit _u
    ) {
      // Inputs are checked out before the outputs are read, so the inputs refcount covers
      // everything handed back.
      var inputs = cache.checkOutInputs(dataset, ptr);
      (var cachedOutputs, var cachedTarget, var cachedSimPtr) = cache.outputsCache[ptr.diffId];
      var simPtr = TimelineModule.convertToSimPtr(dataset.simulatedDataset.diffSims, ptr);
      var someSimPtr = FSharpValueOption<SimulationPtr>.NewValueSome(simPtr);
      // The schedule is recomputed into the cached buffers when either the target or the
      // simulation pointer changed since the last checkout of this diffId.
      if (!cachedTarget.Equals(backwardPassTarget) || !cachedSimPtr.Equals(someSimPtr)) {
        schedule<UnifiedCalendarVersion>(backwardPassTarget, inputs, cachedOutputs.buffers, cachedOutputs.forwardPass, cachedOutputs.backwardPass);
      }
      // else: cache hit
      WbsOutputs wbsOutputs;
      // A single WbsOutputs object is created lazily from the loaded schedule and then reused for
      // every diff. Only its contents are recalculated below.
      if (cache.cachedWbsOutputs.IsValueSome) {
        wbsOutputs = cache.cachedWbsOutputs.Value;
      } else {
        wbsOutputs = createWbsOutputs(dataset.loadedDataset.schedule);
        cache.cachedWbsOutputs = FSharpValueOption<WbsOutputs>.NewValueSome(wbsOutputs);
      }
      // WBS staleness is tracked by the cache-wide cachedWbsOutputsPtr rather than per diff,
      // because the WbsOutputs object is shared.
      if (!cachedTarget.Equals(backwardPassTarget) || !cache.cachedWbsOutputsPtr.Equals(someSimPtr)) {
        calculateWbsOutputs<UnifiedCalendarVersion>(inputs, cachedOutputs, dataset.loadedDataset.schedule, simPtr, wbsOutputs);
        cache.cachedWbsOutputsPtr = someSimPtr;
      }
      // else: cache hit
      cache.outputsCache[ptr.diffId] = (cachedOutputs, backwardPassTarget, someSimPtr);
      // The releaser from syncOnDispose is bundled with the data. simulateDataset disposes it
      // after simulating.
      return new CachedScheduleInputsAndOutputs(inputs, cachedOutputs, wbsOutputs, syncOnDispose(cache, ptr));
    }

    /// <summary>
    /// Releases one checkout of a diff's inputs by decrementing its refcount under a lock on the
    /// cache.
    /// </summary>
    internal static void checkInInputs(
      this ScheduleInputsOutputsCache cache,
      int diffId, Unit _u = null
    ) {
      lock (cache) {
      (var inputs, var refcount, var cachedSimPtr) = cache.inputsCache[diffId];
      // A refcount of zero means there is no outstanding checkout, so the count never goes
      // negative.
      if (refcount == 0) { throw new Exception("attempting to check in for a diff that is not checked out"); }
      cache.inputsCache[diffId] = (inputs, refcount - 1, cachedSimPtr);
      }
    }

    /// <summary>
    /// Builds a per-diff callback that scales that diff's completed fraction by its share of all
    /// periods and reports the summed total. Example: with 4 diffs invNumPeriods is 0.25, and a
    /// diff at 0.5 contributes 0.125. Diffs sharing a period_id overwrite one entry.
    /// </summary>
    internal static FSharpFunc<double, Unit> periodFractionReporter(
      FSharpFunc<int, Unit> reportPercent, Dictionary<int, double> fractionCompleteByPeriod, double invNumPeriods, int periodId
    ) =>
      FuncConvert.FromAction<double>(fractionCompleted => {
        double total;
        // Workers call this concurrently, so the write and the sum happen together under the
        // dictionary lock.
        lock (fractionCompleteByPeriod) {
          fractionCompleteByPeriod[periodId] = fractionCompleted * invNumPeriods;
          total = fractionCompleteByPeriod.Values.Sum();
        }
        // The cast truncates, so a total of 0.999 reports 99.
        reportPercent.Invoke((int)(total * 100.0));
      });

    /** Computes delays for each version in the dataset. The calculation takes place
        in parallel for each version.
        All results are saved in the result structure */
    public static SimulatedDataset simulateDataset(ApplicationContext appCtx, System.Threading.CancellationToken token, ScheduleInputsOutputsCache inputsCache, BackwardPassTarget target, int nearCriticalMax, CacheMode cacheMode, FSharpFunc<int, Unit> reportPercent, CustomizedDataset dataset) {
      var stopwatch = Stopwatch.StartNew();
      reportPercent.Invoke(0);
      // Every period starts at 0.0 so the sum covers all periods from the first report.
      var fractionCompleteByPeriod = new Dictionary<int, double>();
      foreach (var diff in dataset.diffs.rawArrayUnsafe) {
        fractionCompleteByPeriod[diff.period_id] = 0.0;
      }
      // With zero diffs this is positive infinity, but then no reporter is ever created.
      var invNumPeriods = 1.0 / dataset.diffs.rawArrayUnsafe.Length;
      var simParams = new SimulationParameters(target, nearCriticalMax);
      var dbRead = new FSharpRef<long>(0L);
      // AsOrdered keeps results in diff order, so diffSims lines up with dataset.diffs.
      // WithCancellation stops the query with OperationCanceledException when the token is
      // cancelled.
      var diffSims = new TypedIndexArray<DiffSimulation>(dataset.diffs.AsParallel().AsOrdered().WithCancellation(token).Select(diff => {
        var reportDiffFraction = periodFractionReporter(reportPercent, fractionCompleteByPeriod, invNumPeriods, diff.period_id);
        // A null result means no stored simulation is available. dbRead is one ref cell shared by
        // all lookups, and its contents are later logged as milliseconds.
        var cachedSimulation = Database.tryLoadSimulation(appCtx, token, cacheMode, dataset, simParams, dbRead, diff);
        if (cachedSimulation != null) {
          // A loaded simulation counts as this diff's full share of progress.
          reportDiffFraction.Invoke(1.0);
          return cachedSimulation.Value;
        }
        (var inputs, var outputs, var wbsOutputs, var cacheReleaser) = inputsCache.checkOutInputsAndOutputs(dataset, diff, target);
        // The using block disposes the releaser even when simulate throws.
        using (cacheReleaser) {
          return Vers.simulate<UnifiedCalendarVersion>(diff, inputs, wbsOutputs, outputs, simParams, reportDiffFraction);
        }
      }).ToArray());
      Serilog.Log.Verbose("read cached simulations in {ms} ms", dbRead.contents);
      // 99 is reported before the optional database write, so 100 is reported only once caching
      // has finished.
      reportPercent.Invoke(99);
      if (!cacheMode.IsDisabled) {
        Database.cacheSimulationsIfNeeded(appCtx.database, dataset.forTimeline.loadedDataset, simParams, diffSims.rawArrayUnsafe);
      }
      reportPercent.Invoke(100);
      return new SimulatedDataset(dataset, dataset.projectInfoSynthetic, dataset.scheduleOptions, dataset.forTimeline, simParams, diffSims, stopwatch.Elapsed);
    }


    /* ----- Logic ----- */

    public struct VisitState : IEquatable<VisitState>, IStructuralEquatable, IComparable<VisitState>, IComparable, IStructuralComparable {
      /// <summary>
      /// Tag 0 is NotVisited, 1 is Visiting and 2 is Visited. ToString prints any other tag as
      /// "Visited".
      /// </summary>
      internal int _tag;

      internal VisitState(int tag) {
        _tag = tag;
      }

      public static VisitState NotVisited => new VisitState(0);
      public static VisitState Visiting => new VisitState(1);
      public static VisitState Visited => new VisitState(2);

      public int Tag => _tag;
      public bool IsNotVisited => Tag == 0;
      public bool IsVisiting => Tag == 1;
      public bool IsVisited => Tag == 2;

      public override string ToString() =>
        _tag switch {
          0 => "NotVisited",
          1 => "Visiting",
          _ => "Visited"
        };

      /// <summary>
      /// Orders by tag difference. For example, Visited compared with NotVisited gives 2 - 0 = 2.
      /// </summary>
      public int CompareTo(VisitState obj) => _tag == obj._tag ? 0 : _tag - obj._tag;
      public int CompareTo(object obj) => CompareTo((VisitState)obj);
      public int CompareTo(object obj, IComparer comp) => CompareTo((VisitState)obj);

      public int GetHashCode(IEqualityComparer comp) => _tag;
      public override int GetHashCode() => _tag;

      public bool Equals(object obj, IEqualityComparer comp) => obj is VisitState other && _tag == other._tag;
      public bool Equals(VisitState obj) => _tag == obj._tag;
      public override bool Equals(object obj) => obj is VisitState other && Equals(other);
    }

    /// <summary>
    /// A start index and length into some array, compared and hashed as a value.
    /// </summary>
    public struct SubArrayRef : IEquatable<SubArrayRef>, IStructuralEquatable, IComparable<SubArrayRef>, IComparable, IStructuralComparable {
      public int startIdx { get; }
      public int length { get; }

      public SubArrayRef(int startIdx, int length) {
        this.startIdx = startIdx;
        this.length = length;
      }

      public override string ToString() => $"{{ startIdx = {startIdx}\n  length = {length} }}";

      /// <summary>
      /// Orders by startIdx first, then by length. For example, (2,5) sorts before (3,1).
      /// </summary>
      public int CompareTo(SubArrayRef obj) {
        var byStart = startIdx.CompareTo(obj.startIdx);
        if (byStart != 0) { return byStart; }
        return length.CompareTo(obj.length);
      }
      public int CompareTo(object obj) => CompareTo((SubArrayRef)obj);
      public int CompareTo(object obj, IComparer comp) => CompareTo((SubArrayRef)obj);

      /// <summary>
      /// Combines length before startIdx. The comparer argument is ignored.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        int hash = 0;
        hash = Types.combineHash(hash, length);
        hash = Types.combineHash(hash, startIdx);
        return hash;
      }
      public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

      public bool Equals(object obj, IEqualityComparer comp) => obj is SubArrayRef other && Equals(other);
      public bool Equals(SubArrayRef obj) => startIdx == obj.startIdx && length == obj.length;
      public override bool Equals(object obj) => obj is SubArrayRef other && Equals(other);
    }

    /// <summary>
    /// Identifies a snapshot to load by two node ids plus its project info, with value equality and
    /// ordering.
    /// </summary>
    public sealed class SnapshotToLoad : IEquatable<SnapshotToLoad>, IStructuralEquatable, IComparable<SnapshotToLoad>, IComparable, IStructuralComparable {
      public int xerNodeId { get; }
      public int snapshotNodeId { get; }
      public ProjectInfoSDA projectInfo { get; }

      public SnapshotToLoad(int xerNodeId, int snapshotNodeId, ProjectInfoSDA projectInfo) {
        this.xerNodeId = xerNodeId;
        this.snapshotNodeId = snapshotNodeId;
        this.projectInfo = projectInfo;
      }

      public override string ToString() =>
        $"{{ xerNodeId = {xerNodeId}\n  snapshotNodeId = {snapshotNodeId}\n  projectInfo = {projectInfo} }}";

      public int CompareTo(SnapshotToLoad obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
      public int CompareTo(object obj) => CompareTo((SnapshotToLoad)obj);
      /// <summary>
      /// A null other sorts this instance after it. Ordering compares xerNodeId, then
      /// snapshotNodeId, then projectInfo using the supplied comparer.
      /// </summary>
      public int CompareTo(object obj, IComparer comp) {
        var other = (SnapshotToLoad)obj;
        if (other == null) { return 1; }
        var byXer = xerNodeId.CompareTo(other.xerNodeId);
        if (byXer != 0) { return byXer; }
        var bySnapshot = snapshotNodeId.CompareTo(other.snapshotNodeId);
        if (bySnapshot != 0) { return bySnapshot; }
        return projectInfo.CompareTo(other.projectInfo, comp);
      }

      public int GetHashCode(IEqualityComparer comp) {
        int hash = 0;
        hash = Types.combineHash(hash, projectInfo.GetHashCode(comp));
        hash = Types.combineHash(hash, snapshotNodeId);
        hash = Types.combineHash(hash, xerNodeId);
        return hash;
      }
      public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

      public bool Equals(object obj, IEqualityComparer comp) =>
        obj is SnapshotToLoad other
        && xerNodeId == other.xerNodeId
        && snapshotNodeId == other.snapshotNodeId
        && projectInfo.Equals(other.projectInfo, comp);
      /// <summary>
      /// Unlike the comparer overload, this compares projectInfo with its default Equals.
      /// </summary>
      public bool Equals(SnapshotToLoad obj) =>
        obj != null
        && xerNodeId == obj.xerNodeId
        && snapshotNodeId == obj.snapshotNodeId
        && projectInfo.Equals(obj.projectInfo);
      public override bool Equals(object obj) => obj is SnapshotToLoad other && Equals(other);
    }

    public abstract partial class LoadFailure : IEquatable<LoadFailure>, IStructuralEquatable {
      /// <summary>
      /// The internal constructor keeps subclasses within this assembly.
      /// </summary>
      internal LoadFailure() {
      }

      /// <summary>
      /// Wraps a schedule parse error as the ParseError case.
      /// </summary>
      public static LoadFailure NewParseError(Drarotro.XerParser.ParseScheduleError item) => new ParseError(item);
    }
  }
}
