/*
 * Drives the open-project dialog's `update` with messages and runs the commands it returns, then
 * checks either the resulting model or the external message the dialog emits. `Run` executes a
 * command and waits for its first message. `Step` applies a message and then feeds that command's
 * reply back through `update`. `Open` starts every test from an empty model with dropped paths
 * under the data folder. `Load` extracts what a command sends out of the dialog. Each test owns a
 * `TestApp` and disposes it through `using`, so stored datasets persist only within one test.
 */
using System.Collections.Concurrent;
using Da;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Da.DatasetManagement;
using Cmd = Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.DatasetManagement.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>;

/// <summary>The open-project dialog's update over tests/Da.Tests/data (rev1-3: one project's revisions; broken.xer: a bad calendar; loop/: a revision whose links form a loop).</summary>
public class OpenDatasetTests
{
    /// <summary>
    /// Resolved against the test binary's base directory, so the data folder must be present beside
    /// the built tests.
    /// </summary>
    static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data");

    /// <summary>Runs the command (on the thread pool or here) and gives the one message it sends.</summary>
    static Msg Run(Cmd cmd)
    {
        // Subscriptions may call the dispatcher from another thread, hence a blocking collection
        // rather than a plain list.
        var sent = new BlockingCollection<Msg>();
        foreach (var sub in cmd) sub.Invoke(FuncConvert.FromAction<Msg>(sent.Add));
        // Only the first message is taken and any later ones are ignored; an empty command, or one
        // that never dispatches, fails here after 60 seconds.
        Assert.True(sent.TryTake(out var msg, TimeSpan.FromSeconds(60)));
        return msg;
    }

    /// <summary>The message, then what its command sends back, through update.</summary>
    static OpenProjectModel Step(TestApp app, OpenProjectModel model, Msg msg)
    {
        // The second `update` uses `next`, not `model`, so state set by the first message is kept;
        // the second command is discarded and never run.
        var (next, cmd) = update(app.Context, msg, model);
        return update(app.Context, Run(cmd), next).Item1;
    }

    /// <summary>
    /// Paths are joined to the data folder, so "." drops the folder itself.
    /// </summary>
    static OpenProjectModel Open(TestApp app, params string[] names) =>
        Step(app, emptyOpenProjectModel, Msg.NewFileDropsForFiles(names.Select(n => Path.Combine(Data, n)).ToArray()));

    /// <summary>
    /// Root nodes of other types are skipped.
    /// </summary>
    static IEnumerable<OpenedXerFile> openedFiles(OpenProjectModel model) => model.rootNodes.OfType<OpenedXerFile>();

    /// <summary>
    /// Fails unless the command's single message is `Msg.External`; the model returned by `update`
    /// is dropped.
    /// </summary>
    static ExternalMsg Load(TestApp app, OpenProjectModel model, Msg msg) =>
        Assert.IsType<Msg.External>(Run(update(app.Context, msg, model).Item2)).Item;

    [Fact]
    public void AFolderAddsItsXerFilesWithTheirProjectsAndAFileThatCannotBeReadIsReported()
    {
        using var app = new TestApp();
        var model = Open(app, ".", "missing.xer");
        // Only the four top-level files are listed, not the one under loop/, and `missing.xer`
        // adds no entry.
        Assert.Equal(new[] { "broken.xer", "rev1.xer", "rev2.xer", "rev3.xer" }, openedFiles(model).Select(f => f.displayPath));
        // `broken.xer` still opens with a snapshot; its bad calendar surfaces only on
        // `LoadDataset`.
        Assert.All(openedFiles(model), f => Assert.Equal("PRJ-A", Assert.Single(f.snapshots).projectInfo.projectId));
        // One snapshot per readable file, none duplicated, and the missing file counts as the one
        // fatal error.
        Assert.Equal((4, 0, 1), (model.numSnapshots, model.numDuplicateSnapshots, model.numFatalErrors));
        Assert.Contains("missing.xer", model.processingMessage.Value);
        Assert.False(model.isBusy);
        Assert.True(model.caption.IsReviewRevisions);
    }

    [Fact]
    public void RemovingAProjectNamingTheSetAndCancelling()
    {
        using var app = new TestApp();
        var model = Open(app, "rev1.xer", "rev2.xer");
        // The node id of the second file's only snapshot.
        var rev2 = openedFiles(model).Last().snapshots[0].nodeId;
        // `RemoveProjectSelected` acts on the selection, so the node must be selected first;
        // removing it clears the selection.
        model = update(app.Context, Msg.NewNodeSelectionChanged(rev2, true), model).Item1;
        model = update(app.Context, Msg.RemoveProjectSelected, model).Item1;
        Assert.Equal("rev1.xer", Assert.Single(openedFiles(model)).displayPath);
        Assert.Equal(1, model.numSnapshots);
        Assert.True(model.selectedNodeId.IsNone);

        model = update(app.Context, Msg.NewAnalysisSetNameChanged("Tower"), model).Item1;
        Assert.Equal("Tower", model.analysisSetName);
        Assert.True(Load(app, model, Msg.CancelDialog).IsCanceled);
    }

    [Fact]
    public void LoadDatasetSendsDatasetLoadedWithTheRevisionsInDataDateOrder()
    {
        using var app = new TestApp();
        // Files dropped in the order rev3, rev1, rev2.
        var model = update(app.Context, Msg.NewAnalysisSetNameChanged("Tower"), Open(app, "rev3.xer", "rev1.xer", "rev2.xer")).Item1;
        var loaded = Assert.IsType<ExternalMsg.DatasetLoaded>(Load(app, model, Msg.LoadDataset));
        Assert.Equal("Tower", loaded.datasetName);
        var dataset = loaded.Item3;
        // Revisions come out sorted by data date (days 4, 6, 7), not in drop order, and their ids
        // are assigned in that order.
        Assert.Equal(new[] { 4, 6, 7 }, dataset.projectInfos.Select(p => p.dataDate.Day));
        Assert.Equal(new[] { 0, 1, 2 }, dataset.snapshots.Select(s => s.id));
        var schedule = dataset.schedule;
        Assert.Equal(new DateTime(2021, 1, 4), schedule.baseDate);
        Assert.Equal(new[] { "A1000", "A1010", "A1020", "A1030" }, schedule.names.activityCodes);
        Assert.Equal("Standard 5x8", Assert.Single(schedule.calendarVersions).calendarName);
        var (rev1, rev2) = (dataset.snapshots.rawArrayUnsafe[0], dataset.snapshots.rawArrayUnsafe[1]);
        // Schedule times are minutes from `baseDate`: 2*1440 + 8*60 = 3360, which is Jan 6 08:00.
        Assert.Equal(2 * 1440 + 8 * 60, rev2.dataDate);
        // `int.MaxValue` stands where rev1 has no actual start for activity index 2; rev2 gives it
        // 1440 + 780 = 2220 (Jan 5 13:00).
        Assert.Equal(int.MaxValue, rev1.actualStarts.rawArrayUnsafe[2]);
        Assert.Equal(1440 + 13 * 60, rev2.actualStarts.rawArrayUnsafe[2]);
        Assert.Equal(1440 + 12 * 60, rev2.actualFinishes.rawArrayUnsafe[1]);
        // Activity 3's constraint differs between rev2 and rev3.
        Assert.NotEqual(rev2.activityConstraints.rawArrayUnsafe[3], dataset.snapshots.rawArrayUnsafe[2].activityConstraints.rawArrayUnsafe[3]);
    }

    [Fact]
    public void ABrokenFileSendsErrorOccurred()
    {
        using var app = new TestApp();
        var error = Assert.IsType<ExternalMsg.ErrorOccurred>(Load(app, Open(app, "broken.xer"), Msg.LoadDataset));
        Assert.Contains("calendar Standard 5x8", error.Item.Message);
    }

    [Fact]
    public void ARevisionWhoseLinksFormALoopIsRefusedWithErrorOccurred()
    {
        using var app = new TestApp();
        var error = Assert.IsType<ExternalMsg.ErrorOccurred>(Load(app, Open(app, "loop/harb7-loop-2022-03-14.xer"), Msg.LoadDataset));
        Assert.Contains("CycleDetected", error.Item.Message);
    }

    [Fact]
    public void AStoredDatasetIsListedAfterReopeningTheDatabaseQuickSelectedAndRemoved()
    {
        using var app = new TestApp();
        var model = update(app.Context, Msg.NewAnalysisSetNameChanged("Tower"), Open(app, "rev2.xer", "rev1.xer")).Item1;
        var first = Assert.IsType<ExternalMsg.DatasetLoaded>(Load(app, model, Msg.LoadDataset));
        // Closes pooled SQLite connections, so the next `LoadDialog` reads the stored dataset
        // through a newly opened connection.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();

        // `LoadDialog`'s command reads the stored datasets and `Step` applies its reply.
        model = Step(app, emptyOpenProjectModel, Msg.LoadDialog);
        var stored = Assert.Single(model.storedDatasets);
        Assert.Equal((first.datasetId, "Tower"), (stored.id, stored.name));
        // Stored snapshots keep data-date order even though rev2 was dropped first.
        Assert.Equal(new[] { 4, 6 }, stored.snapshots.Select(p => p.dataDate.Day));

        model = update(app.Context, Msg.NewSelectedStoredDatasetIdxChanged(0), model).Item1;
        Assert.True(model.caption.IsChooseStoredDataset);
        var again = Assert.IsType<ExternalMsg.DatasetLoaded>(Load(app, model, Msg.QuickSelectDataset));
        Assert.Equal((first.datasetId, 2), (again.datasetId, again.Item3.snapshots.rawArrayUnsafe.Length));

        // Removal is checked both in the model and by reading the database directly.
        model = Step(app, model, Msg.RemoveDatasetSelected);
        Assert.Empty(model.storedDatasets);
        Assert.Empty(Database.tryReadStoredDatasets(app.Context.getConnection));
    }
}
