using Da;

/// <summary>
/// An application context as Program.run builds it, over a temporary application folder and no
/// window (the licence check is never reached from these tests).
/// </summary>
public sealed class TestApp : IDisposable
{
    public readonly string Directory = Path.Combine(Path.GetTempPath(), "da-tests-" + Guid.NewGuid().ToString("N"));
    public readonly Types.ApplicationContext Context;

    public TestApp()
    {
        var data = Path.Combine(Directory, "data");
        System.IO.Directory.CreateDirectory(Path.Combine(data, "cache-bin", "sim"));
        var metadata = new Types.DatabaseMetadata(
            Database.getConnectionStrings<string, string>(Path.Combine(data, "sda"), Path.Combine(data, "cache")),
            Path.Combine(data, "cache-bin", "ps"), Path.Combine(data, "cache-bin", "sim"));
        Environment.SetEnvironmentVariable("DA_APP_DIRECTORY", Directory);
        Context = new Types.ApplicationContext(new Framework.AppManager(KeyLibrary.Products.SDA, "test", "Da tests", "http://127.0.0.1/"), null, data, metadata);
        Assert.True(Database.createOrUpdateDatabases(metadata).IsOk);
    }

    public void Dispose()
    {
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        try { System.IO.Directory.Delete(Directory, true); } catch (IOException) { }
    }
}
