using Da;
using Da.Shared;

public class StartTests
{
    [Fact]
    public void InitReadsPaneStatesAndGanttColumnsBackFromTheGlobalSettings()
    {
        using var app = new TestApp();
        var (fresh, _) = Program.init(app.Context);
        Assert.Equal(Program.defaultPaneState, fresh.paneStates.timeline);
        Assert.Empty(fresh.ganttColumns);
        Assert.True(fresh.processingDisplay.IsNoProcessing);
        Assert.True(fresh.dataset.IsNone);

        var collapsed = new ScreenPaneState(false, 120.0);
        Assert.True(Database.tryWriteGlobalSetting(app.Context.getConnection, "timeline pane state", Serialization.ScreenPaneState.serialize(collapsed)));
        Assert.True(Database.tryWriteGlobalSetting(app.Context.getConnection, "gantt pane state", "not json"));
        var (restored, cmd) = Program.init(app.Context);
        Assert.Equal(collapsed, restored.paneStates.timeline);
        Assert.Equal(Program.defaultPaneState, restored.paneStates.gantt);
        Assert.Single(cmd);
    }
}
