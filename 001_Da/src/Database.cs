// Module Database: the two SQLite files (sda: global settings and stored datasets; cache: cached simulations), their schema and migrations, global settings, and the simulation cache's entry points.
using System;
using System.Linq;
using System.Threading;
using Microsoft.Data.Sqlite;
using Microsoft.FSharp.Core;

namespace Da
{
    /// <summary>
    /// Each file carries its schema version in PRAGMA user_version; createOrUpdateDatabases brings
    /// both files from the version they have to the last one, one migration at a time. All values go
    /// into SQL as parameters.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Database
    {
        /// <summary>
        /// Migrations of the `sda` file: entry i takes the file from version i to i + 1.
        /// global_settings: one text value per key (pane states, Gantt columns). stored_datasets and
        /// stored_dataset_snapshots: named sets of revisions (the projects of XER files) that the
        /// open-project dialog lists, in their order.
        /// </summary>
        internal static readonly string[][] sdaMigrations = new[]
        {
            new[]
            {
                @"CREATE TABLE global_settings (
                    key TEXT NOT NULL PRIMARY KEY,
                    value TEXT NOT NULL)",
                @"CREATE TABLE stored_datasets (
                    id TEXT NOT NULL PRIMARY KEY,
                    name TEXT NOT NULL,
                    created_utc TEXT NOT NULL)",
                @"CREATE TABLE stored_dataset_snapshots (
                    dataset_id TEXT NOT NULL REFERENCES stored_datasets (id) ON DELETE CASCADE,
                    position INTEGER NOT NULL,
                    file_path TEXT NOT NULL,
                    xer_project_id INTEGER NOT NULL,
                    project_id TEXT NOT NULL,
                    project_name TEXT NOT NULL,
                    data_date TEXT NOT NULL,
                    PRIMARY KEY (dataset_id, position))",
            },
        };

        /// <summary>
        /// Migrations of the `cache` file. simulations: one row per simulated pair of revisions,
        /// keyed by the dataset, the simulation parameters (backward-pass target, near-critical
        /// maximum) and the diff; the simulation itself is the file file_name in cache-bin/sim.
        /// </summary>
        internal static readonly string[][] cacheMigrations = new[]
        {
            new[]
            {
                @"CREATE TABLE simulations (
                    dataset_key TEXT NOT NULL,
                    target TEXT NOT NULL,
                    near_critical_max INTEGER NOT NULL,
                    diff_id INTEGER NOT NULL,
                    file_name TEXT NOT NULL,
                    created_utc TEXT NOT NULL,
                    PRIMARY KEY (dataset_key, target, near_critical_max, diff_id))",
            },
        };

        /// <summary>
        /// The connection strings of the `sda` and `cache` files at the given paths (any value whose
        /// text is a path). Opening a connection creates a missing file.
        /// </summary>
        public static Types.ConnectionStrings getConnectionStrings<TDatabaseFile, TCacheFile>(TDatabaseFile databaseFile, TCacheFile cacheDatabaseFile)
        {
            static string connectionString(string path) =>
                new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadWriteCreate }.ToString();

            return new Types.ConnectionStrings(connectionString(databaseFile.ToString()), connectionString(cacheDatabaseFile.ToString()));
        }

        /// <summary>An open connection with foreign keys enforced; the caller disposes it.</summary>
        public static SqliteConnection openConnection(string connectionString)
        {
            var connection = new SqliteConnection(connectionString);
            connection.Open();
            using (var pragma = connection.CreateCommand())
            {
                pragma.CommandText = "PRAGMA foreign_keys = ON";
                pragma.ExecuteNonQuery();
            }
            return connection;
        }

        /// <summary>The schema version the file carries (0 for a new file).</summary>
        internal static int getSchemaVersion(SqliteConnection connection)
        {
            using var command = connection.CreateCommand();
            command.CommandText = "PRAGMA user_version";
            return Convert.ToInt32(command.ExecuteScalar());
        }

        /// <summary>
        /// Runs the migrations the file lacks, each in its own transaction together with the new
        /// version number, so a failed migration leaves the file at the version before it. A file
        /// newer than this program knows is left alone.
        /// </summary>
        internal static void migrate(string connectionString, string[][] migrations)
        {
            using var connection = openConnection(connectionString);
            for (int version = getSchemaVersion(connection); version < migrations.Length; version++)
            {
                using var transaction = connection.BeginTransaction();
                foreach (var statement in migrations[version])
                {
                    using var command = connection.CreateCommand();
                    command.Transaction = transaction;
                    command.CommandText = statement;
                    command.ExecuteNonQuery();
                }
                using (var setVersion = connection.CreateCommand())
                {
                    // PRAGMA takes no parameters; the number is the program's own constant.
                    setVersion.Transaction = transaction;
                    setVersion.CommandText = "PRAGMA user_version = " + (version + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    setVersion.ExecuteNonQuery();
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Creates both files if missing and brings their schemas up to date. Returns the error
        /// instead of throwing, so the program can still put up its window.
        /// </summary>
        public static FSharpResult<Unit, Exception> createOrUpdateDatabases(Types.DatabaseMetadata databaseMetadata)
        {
            try
            {
                migrate(databaseMetadata.connectionStrings.sda, sdaMigrations);
                migrate(databaseMetadata.connectionStrings.cache, cacheMigrations);
                return FSharpResult<Unit, Exception>.NewOk(null);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "could not create or update the databases");
                return FSharpResult<Unit, Exception>.NewError(ex);
            }
        }

        /// <summary>
        /// Stores value under key in the `sda` file's global settings, replacing any earlier value.
        /// False (and a log entry) when it could not be written.
        /// </summary>
        public static bool tryWriteGlobalSetting(FSharpFunc<Unit, SqliteConnection> getConnection, string key, string value)
        {
            try
            {
                using var connection = getConnection.Invoke(null);
                using var command = connection.CreateCommand();
                command.CommandText =
                    "INSERT INTO global_settings (key, value) VALUES ($key, $value) " +
                    "ON CONFLICT (key) DO UPDATE SET value = excluded.value";
                command.Parameters.AddWithValue("$key", key);
                command.Parameters.AddWithValue("$value", value ?? "");
                command.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "could not write the global setting {key}", key);
                return false;
            }
        }

        /// <summary>
        /// The value stored under key in the `sda` file's global settings; ValueNone when there is
        /// none or it could not be read.
        /// </summary>
        public static FSharpValueOption<string> tryReadGlobalSetting(FSharpFunc<Unit, SqliteConnection> getConnection, string key)
        {
            try
            {
                using var connection = getConnection.Invoke(null);
                using var command = connection.CreateCommand();
                command.CommandText = "SELECT value FROM global_settings WHERE key = $key";
                command.Parameters.AddWithValue("$key", key);
                return command.ExecuteScalar() is string value
                    ? FSharpValueOption<string>.NewValueSome(value)
                    : FSharpValueOption<string>.ValueNone;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "could not read the global setting {key}", key);
                return FSharpValueOption<string>.ValueNone;
            }
        }

        /// <summary>
        /// The stored datasets, newest first, each with its revisions in their order. A revision
        /// comes back with the fields the table keeps (file, XER project id, project id and name,
        /// data date); the others are left at their defaults, and loading the set reads the
        /// project from its file again. An empty list (and a log entry) when they cannot be read.
        /// </summary>
        public static DatasetManagement.StoredDataset[] tryReadStoredDatasets(FSharpFunc<Unit, SqliteConnection> getConnection)
        {
            try
            {
                using var connection = getConnection.Invoke(null);
                var snapshots = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Types.ProjectInfoSDA>>();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT dataset_id, file_path, xer_project_id, project_id, project_name, data_date " +
                        "FROM stored_dataset_snapshots ORDER BY dataset_id, position";
                    using var reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        if (!snapshots.TryGetValue(reader.GetString(0), out var revisions))
                            snapshots[reader.GetString(0)] = revisions = new System.Collections.Generic.List<Types.ProjectInfoSDA>();
                        revisions.Add(new Types.ProjectInfoSDA(reader.GetInt32(2), reader.GetString(1), reader.GetString(3), reader.GetString(4),
                            parseStoredDate(reader.GetString(5)), default, FSharpValueOption<DateTime>.ValueNone, FSharpValueOption<DateTime>.ValueNone,
                            FSharpValueOption<int>.ValueNone, Drarotro.CriticalPathType.LongestPath));
                    }
                }
                var datasets = new System.Collections.Generic.List<DatasetManagement.StoredDataset>();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT id, name, created_utc FROM stored_datasets ORDER BY created_utc DESC";
                    using var reader = command.ExecuteReader();
                    while (reader.Read())
                        datasets.Add(new DatasetManagement.StoredDataset(Guid.Parse(reader.GetString(0)), reader.GetString(1), parseStoredDate(reader.GetString(2)),
                            snapshots.TryGetValue(reader.GetString(0), out var revisions) ? revisions.ToArray() : Array.Empty<Types.ProjectInfoSDA>()));
                }
                return datasets.ToArray();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "could not read the stored datasets");
                return Array.Empty<DatasetManagement.StoredDataset>();
            }
        }

        /// <summary>Stores the dataset and its revisions, in their order, in one transaction.</summary>
        public static void storeDataset(FSharpFunc<Unit, SqliteConnection> getConnection, DatasetManagement.StoredDataset dataset)
        {
            using var connection = getConnection.Invoke(null);
            using var transaction = connection.BeginTransaction();
            using (var command = connection.CreateCommand())
            {
                command.Transaction = transaction;
                command.CommandText = "INSERT INTO stored_datasets (id, name, created_utc) VALUES ($id, $name, $created)";
                command.Parameters.AddWithValue("$id", dataset.id.ToString());
                command.Parameters.AddWithValue("$name", dataset.name ?? "");
                command.Parameters.AddWithValue("$created", formatStoredDate(dataset.created));
                command.ExecuteNonQuery();
            }
            for (int position = 0; position < dataset.snapshots.Length; position++)
            {
                var revision = dataset.snapshots[position];
                using var command = connection.CreateCommand();
                command.Transaction = transaction;
                command.CommandText =
                    "INSERT INTO stored_dataset_snapshots (dataset_id, position, file_path, xer_project_id, project_id, project_name, data_date) " +
                    "VALUES ($id, $position, $file, $xerId, $projectId, $projectName, $dataDate)";
                command.Parameters.AddWithValue("$id", dataset.id.ToString());
                command.Parameters.AddWithValue("$position", position);
                command.Parameters.AddWithValue("$file", revision.containingFile);
                command.Parameters.AddWithValue("$xerId", revision.xerId);
                command.Parameters.AddWithValue("$projectId", revision.projectId ?? "");
                command.Parameters.AddWithValue("$projectName", revision.projectName ?? "");
                command.Parameters.AddWithValue("$dataDate", formatStoredDate(revision.dataDate));
                command.ExecuteNonQuery();
            }
            transaction.Commit();
        }

        /// <summary>Removes the stored dataset with the given id; its revisions go with it (ON DELETE CASCADE).</summary>
        public static void removeStoredDataset(FSharpFunc<Unit, SqliteConnection> getConnection, Guid id)
        {
            using var connection = getConnection.Invoke(null);
            using var command = connection.CreateCommand();
            command.CommandText = "DELETE FROM stored_datasets WHERE id = $id";
            command.Parameters.AddWithValue("$id", id.ToString());
            command.ExecuteNonQuery();
        }

        internal static string formatStoredDate(DateTime date) => date.ToString("o", System.Globalization.CultureInfo.InvariantCulture);

        internal static DateTime parseStoredDate(string text) =>
            DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind);

        /// <summary>
        /// The key a dataset's simulations are saved under: a SHA-256 over each revision's file content, project id and data
        /// date, in the dataset's order (a simulation's ids and instants depend on all the revisions). Computed once per
        /// loaded dataset.
        /// </summary>
        internal static string datasetKey(DelayCalculation.LoadedDataset dataset) =>
            datasetKeys.GetValue(dataset, loaded =>
            {
                using var sha = System.Security.Cryptography.SHA256.Create();
                using var hashInput = new System.IO.MemoryStream();
                using (var writer = new System.IO.BinaryWriter(hashInput, System.Text.Encoding.UTF8, true))
                {
                    writer.Write(simulationFormat);
                    foreach (var revision in loaded.projectInfos)
                    {
                        writer.Write(sha.ComputeHash(System.IO.File.ReadAllBytes(revision.containingFile)));
                        writer.Write(revision.projectId ?? "");
                        writer.Write(revision.dataDate.Ticks);
                    }
                }
                return Convert.ToHexString(sha.ComputeHash(hashInput.ToArray()));
            });

        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<DelayCalculation.LoadedDataset, string> datasetKeys =
            new System.Runtime.CompilerServices.ConditionalWeakTable<DelayCalculation.LoadedDataset, string>();

        /// <summary>The version of the saved simulation's form (writeSimulation); part of the dataset key.</summary>
        const int simulationFormat = 2;

        static string targetText(Drarotro.Scheduling.Engine.BackwardPassTarget target) =>
            target is Drarotro.Scheduling.Engine.BackwardPassTarget.Activity activity ? "activity " + activity.Item : "project finish";

        static SqliteCommand simulationQuery(SqliteConnection connection, string sql, string key, Simulation.SimulationParameters simParams, int diffId)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            command.Parameters.AddWithValue("$key", key);
            command.Parameters.AddWithValue("$target", targetText(simParams.target));
            command.Parameters.AddWithValue("$max", simParams.nearCriticalMax);
            command.Parameters.AddWithValue("$diff", diffId);
            return command;
        }

        /// <summary>
        /// The simulation of diff under simParams saved by an earlier run of the same dataset, or
        /// None (null) when there is none or cacheMode says not to read. dbRead accumulates the
        /// milliseconds spent reading.
        /// </summary>
        public static FSharpOption<Simulation.DiffSimulation> tryLoadSimulation(Types.ApplicationContext appCtx, CancellationToken token,
            DelayCalculation.CacheMode cacheMode, Customization.CustomizedDataset dataset, Simulation.SimulationParameters simParams,
            FSharpRef<long> dbRead, Customization.CustomizedDiff diff)
        {
            if (cacheMode.IsDisabled) return null;
            token.ThrowIfCancellationRequested();
            var watch = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                using var connection = openConnection(appCtx.database.connectionStrings.cache);
                using var command = simulationQuery(connection, "SELECT file_name FROM simulations " +
                    "WHERE dataset_key = $key AND target = $target AND near_critical_max = $max AND diff_id = $diff", datasetKey(dataset.structureAnalyzed.loadedDataset), simParams, diff.period_id);
                string file = command.ExecuteScalar() is string name ? System.IO.Path.Combine(appCtx.database.savedSimDirectory, name) : null;
                if (file == null || !System.IO.File.Exists(file)) return null;
                using var reader = new System.IO.BinaryReader(System.IO.File.OpenRead(file));
                return FSharpOption<Simulation.DiffSimulation>.Some(readSimulation(reader, diff));
            }
            catch (Exception ex) when (!(ex is OperationCanceledException))
            {
                Serilog.Log.Warning(ex, "could not read the saved simulation of {diff}", diff.description);
                return null;
            }
            finally
            {
                lock (dbRead) { dbRead.contents += watch.ElapsedMilliseconds; }
            }
        }

        /// <summary>
        /// Saves the simulations of a dataset under simParams, those not saved yet, into the `cache` file (a row each) and
        /// cache-bin/sim (a file each, writeSimulation). What cannot be saved is logged and left out: the analysis goes on.
        /// </summary>
        public static void cacheSimulationsIfNeeded(Types.DatabaseMetadata database, DelayCalculation.LoadedDataset dataset,
            Simulation.SimulationParameters simParams, Simulation.DiffSimulation[] simulations)
        {
            try
            {
                string key = datasetKey(dataset);
                System.IO.Directory.CreateDirectory(database.savedSimDirectory);
                using var connection = openConnection(database.connectionStrings.cache);
                foreach (var simulation in simulations)
                {
                    using (var exists = simulationQuery(connection, "SELECT COUNT(*) FROM simulations " +
                        "WHERE dataset_key = $key AND target = $target AND near_critical_max = $max AND diff_id = $diff", key, simParams, simulation.diff.period_id))
                    {
                        if (Convert.ToInt32(exists.ExecuteScalar()) > 0) continue;
                    }
                    string name = Guid.NewGuid().ToString("N") + ".sim";
                    using (var writer = new System.IO.BinaryWriter(System.IO.File.Create(System.IO.Path.Combine(database.savedSimDirectory, name))))
                    {
                        writeSimulation(writer, simulation);
                    }
                    using var insert = simulationQuery(connection, "INSERT OR IGNORE INTO simulations (dataset_key, target, near_critical_max, diff_id, file_name, created_utc) " +
                        "VALUES ($key, $target, $max, $diff, $file, $created)", key, simParams, simulation.diff.period_id);
                    insert.Parameters.AddWithValue("$file", name);
                    insert.Parameters.AddWithValue("$created", formatStoredDate(DateTime.UtcNow));
                    insert.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Warning(ex, "could not save the simulations");
            }
        }

        /// <summary>A simulation in the compact form the cache saves: every field but the diff, in declaration order.</summary>
        internal static void writeSimulation(System.IO.BinaryWriter w, Simulation.DiffSimulation sim)
        {
            void write<T>(T[] items, Action<T> item) { w.Write(items.Length); foreach (var x in items) item(x); }
            write(sim.events.rawArrayUnsafe, e =>
            {
                w.Write(e.instant);
                w.Write((byte)e.detail.Tag);
                switch (e.detail)
                {
                    case Simulation.SimulationEventDetail.ScheduleRevised d: w.Write(d.Item); break;
                    case Simulation.SimulationEventDetail.SyntheticActualStart d: w.Write(d.Item.activityId); w.Write(d.Item.instant); break;
                    case Simulation.SimulationEventDetail.SyntheticActualFinish d: w.Write(d.Item.activityId); w.Write(d.Item.instant); break;
                    case Simulation.SimulationEventDetail.DataDateAdvanced d: w.Write(d.Item); break;
                    case Simulation.SimulationEventDetail.StartJump d: w.Write(d.Item.activityId); w.Write(d.Item.isPostponement); w.Write(d.Item.isPartialDriver); break;
                    case Simulation.SimulationEventDetail.FinishJump d: w.Write(d.Item.activityId); w.Write(d.Item.isPostponement); w.Write(d.Item.isPartialDriver); break;
                    case Simulation.SimulationEventDetail.EarlyActual d:
                        w.Write(d.Item.activityId); w.Write(d.Item.forecast); w.Write(d.Item.workingTimeDelta);
                        w.Write(d.Item.isStart); w.Write(d.Item.forcedStart); w.Write(d.Item.hasImpact); break;
                    case Simulation.SimulationEventDetail.Interval d:
                        w.Write(d.Item.activityId); w.Write((byte)d.Item.status); w.Write((byte)d.Item.criticality.Tag);
                        w.Write(d.Item.criticality is Simulation.Criticality.NearCritical near ? near.Item : 0); break;
                }
            });
            w.Write(sim.firstGoEventIdx);
            w.Write(sim.numGoEvents);
            write(sim.scheduleRevisionEvents, e =>
            {
                w.Write(e.Item1);
                write(e.Item2.revisions, r => { w.Write((byte)r.kind.Tag); w.Write(r.target); write(r.sortValues, w.Write); });
                w.Write(e.Item2.targetFinish);
            });
            write(sim.syntheticActualStarts, e => { w.Write(e.activityId); w.Write(e.instant); });
            write(sim.syntheticActualFinishes, e => { w.Write(e.activityId); w.Write(e.instant); });
            foreach (int figure in new[] { sim.switchToSDAModeEventIdx, sim.switchToP6ModeEventIdx, sim.initialTargetFinish, sim.targetFinishAfterGo, sim.finalTargetFinish,
                sim.totalNumRevisions, sim.revisionImpact, sim.maxProjectFinish, sim.maxActivityFloat })
                w.Write(figure);
            write(sim.consumptionIntervals, c => { w.Write(c.activityId); w.Write(c.start); w.Write(c.finish); });
        }

        /// <summary>A simulation as writeSimulation saved it, for diff.</summary>
        internal static Simulation.DiffSimulation readSimulation(System.IO.BinaryReader r, Customization.CustomizedDiff diff)
        {
            T[] read<T>(Func<T> item) { var items = new T[r.ReadInt32()]; for (int i = 0; i < items.Length; i++) items[i] = item(); return items; }
            var kinds = new[] { SyntheticEventKind.StructureChangedKind, SyntheticEventKind.CalendarEditedKind, SyntheticEventKind.CalendarReassignedKind,
                SyntheticEventKind.ActivityTypeChangedKind, SyntheticEventKind.ConstraintChangedKind, SyntheticEventKind.ActualStartImproperlyChangedKind,
                SyntheticEventKind.ActualFinishImproperlyChangedKind, SyntheticEventKind.ForecastDurationChangedKind, SyntheticEventKind.SuspendResumeChangedKind,
                SyntheticEventKind.ActivityWbsNodeChangedKind, SyntheticEventKind.ActivityNameChangedKind, SyntheticEventKind.LagChangedKind };
            var events = read(() =>
            {
                int instant = r.ReadInt32();
                Simulation.SimulationEventDetail detail;
                switch (r.ReadByte())
                {
                    case 0: detail = Simulation.SimulationEventDetail.NewScheduleRevised(r.ReadInt32()); break;
                    case 1: detail = Simulation.SimulationEventDetail.NewSyntheticActualStart(new Types.ActivityStartedEvent(r.ReadInt32(), r.ReadInt32())); break;
                    case 2: detail = Simulation.SimulationEventDetail.NewSyntheticActualFinish(new Types.ActivityFinishedEvent(r.ReadInt32(), r.ReadInt32())); break;
                    case 3: detail = Simulation.SimulationEventDetail.NewDataDateAdvanced(r.ReadInt32()); break;
                    case 4: detail = Simulation.SimulationEventDetail.SwitchToSDAMode; break;
                    case 5: detail = Simulation.SimulationEventDetail.SwitchToP6Mode; break;
                    case 6: detail = Simulation.SimulationEventDetail.NewStartJump(new Simulation.StartJump(r.ReadInt32(), r.ReadBoolean(), r.ReadBoolean())); break;
                    case 7: detail = Simulation.SimulationEventDetail.NewFinishJump(new Simulation.FinishJump(r.ReadInt32(), r.ReadBoolean(), r.ReadBoolean())); break;
                    case 8: detail = Simulation.SimulationEventDetail.NewEarlyActual(new Simulation.EarlyActual(r.ReadInt32(), r.ReadInt32(), r.ReadInt32(), r.ReadBoolean(), r.ReadBoolean(), r.ReadBoolean())); break;
                    default:
                        int activityId = r.ReadInt32();
                        var status = (Simulation.IntervalStatus)r.ReadByte();
                        int tag = r.ReadByte(), near = r.ReadInt32();
                        detail = Simulation.SimulationEventDetail.NewInterval(new Simulation.ActivityInterval(activityId, status,
                            tag == 0 ? Simulation.Criticality.Critical : tag == 1 ? Simulation.Criticality.NewNearCritical(near) : Simulation.Criticality.NonCritical));
                        break;
                }
                return new Simulation.SimulationEvent(instant, detail);
            });
            int firstGo = r.ReadInt32(), numGo = r.ReadInt32();
            var batches = read(() => (r.ReadInt32(), new Simulation.ScheduleRevisionBatch(read(() => new AnnotatedSyntheticEvent(kinds[r.ReadByte()], r.ReadInt32(), read(r.ReadInt32))), r.ReadInt32())));
            var starts = read(() => new Types.ActivityStartedEvent(r.ReadInt32(), r.ReadInt32()));
            var finishes = read(() => new Types.ActivityFinishedEvent(r.ReadInt32(), r.ReadInt32()));
            var figures = Enumerable.Range(0, 9).Select(_ => r.ReadInt32()).ToArray();
            var intervals = read(() => new Simulation.DurationConsumptionInterval(r.ReadInt32(), r.ReadInt32(), r.ReadInt32()));
            return new Simulation.DiffSimulation(diff, new UtilFs.Collections.TypedIndexArray<Simulation.SimulationEvent>(events), firstGo, numGo, batches, starts, finishes,
                figures[0], figures[1], figures[2], figures[3], figures[4], figures[5], figures[6], figures[7], figures[8], intervals);
        }
    }
}
