using Da;
using Drarotro.Scheduling;
using static Da.DelayCalculation;

/// <summary>Revisions of tests/Da.Tests/data loaded (rev1-3 unless named), and the analysis stages run on rev1-3.</summary>
public static class Revisions
{
    static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data");

    public static LoadedDataset Load(params string[] names) =>
        DatasetManagement.loadDataset(CancellationToken.None, (names.Length > 0 ? names : new[] { "rev1.xer", "rev2.xer", "rev3.xer" }).Select((name, i) =>
            new SnapshotToLoad(i, i, Types.ProjectInfoSDA.ofProjectInfo(Drarotro.XerParser.ParseProjectInfos(Path.Combine(Data, name)).ResultValue.Single()))).ToArray(), false);

    /// <summary>plant-b's three weekly revisions (data dates Mon 2024-03-04, 03-11, 03-18; minutes from Mon 03-04 00:00).</summary>
    public static readonly string[] PlantB = { "plant-b/rev1.xer", "plant-b/rev2.xer", "plant-b/rev3.xer" };

    public static Customization.CustomizedDataset Customized() => customizeDataset(analyzeStructure(Load()));
}

/// <summary>
/// Structure analysis and customization on rev1-3 (base date 2021-01-04; data dates 480, 3360, 4800 minutes). Activities
/// A1000..A1030 are 0..3; links by (successor, predecessor, type): 0 A1000-A1010 FS, 1 A1010-A1020 SS 8h, 2 A1010-A1030 FS
/// (rev3 only), 3 A1020-A1030 FF.
/// </summary>
public class AnalysisTests
{
    [Fact]
    public void TheDiffsCarryTheActualsAndTheRevisionsBetweenConsecutiveRevisions()
    {
        var diffs = Revisions.Customized().diffs.rawArrayUnsafe;
        // rev1 -> rev2: Start and Design start at 08:00 on the 4th, Build at 13:00 on the 5th; Design finishes at 12:00 on the 5th.
        Assert.Equal(new[] { (0, 480), (1, 480), (2, 2220) }, diffs[0].actualStarts.Select(e => (e.activityId, e.instant)));
        Assert.Equal(new[] { (0, 480), (1, 2160) }, diffs[0].actualFinishes.Select(e => (e.activityId, e.instant)));
        Assert.Equal(new[] { 2 }, diffs[0].activitiesInProgress);
        // Build's 21h left at rev2 is its 24h less the 3h worked since its start: no revision.
        Assert.Empty(diffs[0].revisions);
        // rev2 -> rev3: the new link, A1030's constraint, Build's remaining 21h where a day's work leaves 13h.
        Assert.Empty(diffs[1].actualStarts);
        Assert.Equal(new[] { (SyntheticEventKind.StructureChangedKind, 2), (SyntheticEventKind.ConstraintChangedKind, 3), (SyntheticEventKind.ForecastDurationChangedKind, 2) },
            diffs[1].revisions.Select(r => (r.kind, r.target)));
    }

    [Fact]
    public void ADiffsInputsStandAtItsOlderRevisionInTheUnifiedIdSpace()
    {
        var customized = Revisions.Customized();
        var inputs = createScheduleInputs(customized, 1);
        Assert.Equal(3360, inputs.dataDate);
        var build = inputs.activities.rawArrayUnsafe[2];
        Assert.Equal((128, 1260, 2220, int.MaxValue), (build.flags, build.remainingDuration, build.actualStart, build.actualFinish));
        var links = inputs.predecessorRelationships.rawArrayUnsafe;
        // Bits 31-29: active (100), with a lag (101), link 2 not in rev2 (000).
        Assert.Equal(new[] { 4, 5, 0, 4 }, links.Select(l => (int)((uint)l.numericPayloadX1 >> 29)));
        Assert.Equal(new[] { 0, 480, 0, 0 }, inputs.lags.rawArrayUnsafe);
        Assert.Equal(1, inputs.structure);
        Assert.Equal(new[] { 0, 1, 2, 3 }, inputs.topoSortedActivityIds);
    }
}
