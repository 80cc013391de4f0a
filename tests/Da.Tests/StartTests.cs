/*
 * Tests how the program starts and stops against a TestApp that each test disposes. `init`
 * rebuilds pane states from stored global settings and falls back to the default when a value does
 * not parse. The cancel message cancels only a running session. The flush and close-logger async
 * steps feed the messages that finish shutdown, and exit stops answering once the model is marked
 * as shutting down.
 */
using Da;
using Da.Shared;
using Microsoft.FSharp.Control;

public class StartTests
{
    [Fact]
    public void InitReadsPaneStatesAndGanttColumnsBackFromTheGlobalSettings()
    {
        // Disposing the TestApp at the end of the test releases its context, including the
        // connection used to write global settings.
        using var app = new TestApp();
        var (fresh, _) = Program.init(app.Context);
        Assert.Equal(Program.defaultPaneState, fresh.paneStates.timeline);
        Assert.Empty(fresh.ganttColumns);
        Assert.True(fresh.processingDisplay.IsNoProcessing);
        Assert.True(fresh.dataset.IsNone);

        // Stores one valid serialized timeline state and one unparsable gantt value, so the second
        // `init` must read the first back and default the second.
        var collapsed = new ScreenPaneState(false, 120.0);
        Assert.True(Database.tryWriteGlobalSetting(app.Context.getConnection, "timeline pane state", Serialization.ScreenPaneState.serialize(collapsed)));
        Assert.True(Database.tryWriteGlobalSetting(app.Context.getConnection, "gantt pane state", "not json"));
        var (restored, cmd) = Program.init(app.Context);
        Assert.Equal(collapsed, restored.paneStates.timeline);
        Assert.Equal(Program.defaultPaneState, restored.paneStates.gantt);
        // A restored `init` returns exactly one command; the fresh `init` above is not checked for
        // commands.
        Assert.Single(cmd);
    }

    [Fact]
    public void CancelProcessingCancelsTheRunningSessionAndIsHarmlessWithoutOne()
    {
        using var app = new TestApp();
        var model = Program.init(app.Context).Item1;
        // With no session running there is nothing to cancel, and the message is a NoOp.
        Assert.True(Program.CancelCalculation.Instance.Invoke(model).IsNoOp);
        using (var session = model.cancellationSessionManager.StartSession())
        {
            // Inside a session the reply is still a NoOp, but the session's token is cancelled as
            // a side effect.
            Assert.True(Program.CancelCalculation.Instance.Invoke(model).IsNoOp);
            Assert.True(session.Token.IsCancellationRequested);
        }
        // A session started after the cancelled one is disposed gets a fresh token, so one
        // cancellation does not carry over to the next calculation.
        using var next = model.cancellationSessionManager.StartSession();
        Assert.False(next.Token.IsCancellationRequested);
    }

    [Fact]
    public void FlushLogsEndsInFlushLogsCompletedAndExitClosesTheLogsThenShutsDownOnce()
    {
        using var app = new TestApp();
        var m = Program.init(app.Context).Item1;
        // Blocks until the async step finishes; the null timeout and token arguments take the
        // defaults.
        var flushed = FSharpAsync.RunSynchronously(new Program.FlushLogsAsync(app.Context).Invoke(null), null, null);
        Assert.True(Program.FlushLogsCompleted.Instance.Invoke(flushed).IsFlushLogsCompleted);

        Assert.True(Program.ExitUnlessClosing.Instance.Invoke(m).IsExit);
        var closed = FSharpAsync.RunSynchronously(new Program.CloseLoggerAsync(app.Context).Invoke(null), null, null);
        Assert.True(Program.ShutDownMsg.Instance.Invoke(closed).IsShutDown);
        // Copies every field of `m` except `isShuttingDown` (the `true` argument), so only that
        // flag differs between the two exit checks.
        var closing = new Program.Model(m.title, m.paneStates, m.ganttColumns, m.processingDisplay, m.dataset, m.timelineListBox,
            m.reportTableOfContentsListBox, m.screen, m.isNetworkScreenEnabled, m.openProjectModel, true, m.cancellationSessionManager, m.calculationProgressVM);
        // Once shutting down, exit yields NoOp, so a second exit request cannot start shutdown
        // again.
        Assert.True(Program.ExitUnlessClosing.Instance.Invoke(closing).IsNoOp);
    }
}
