/*
 * Runs the migrator on fresh database files and checks the results. The cases are a new database
 * built to version 31, backups before an upgrade unless -b is given, a full downgrade and back,
 * and a restore after a failed step. Bad targets, bad files, the verbose flags' log levels and the
 * usage text are checked too. Each test takes its folder and file names from one GUID, and Scalar
 * opens the migrated files directly to read rows, sequences and columns.
 */
using System;
using System.IO;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

namespace Tests.DatabaseMigrator
{
    /// <summary>Runs DatabaseMigrator.exe, as the README starts it, on database files in a fresh temporary folder
    /// against embedded Firebird, and reads the results with the same embedded engine.</summary>
    public class DatabaseMigratorTests : IDisposable
    {
        /// <summary>
        /// One GUID per test instance names the folder, both database files and the backups, so
        /// tests do not share files and Dispose finds only its own backups.
        /// </summary>
        readonly string _id = Guid.NewGuid().ToString("N");
        readonly string _dir;
        readonly string _standard;
        readonly string _custom;

        /// <summary>
        /// Only the folder is created here; the standard file is made by the first migration.
        /// </summary>
        public DatabaseMigratorTests()
        {
            _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), _id)).FullName;
            _standard = Path.Combine(_dir, $"Materials{_id}.fdb");
            _custom = Path.Combine(_dir, $"MatCustom{_id}.fdb");
        }

        public void Dispose()
        {
            // Recursive, so both database files go with the folder.
            Directory.Delete(_dir, true);
            // Backups go to the temp folder, named after the database files.
            foreach (var backup in Directory.GetFiles(Path.GetTempPath(), $"*{_id}.gbk"))
                File.Delete(backup);
        }

        (int ExitCode, string Output) Migrate(string options, uint target) =>
            ProgramRunner.Run("DatabaseMigrator.exe", $"{options} \"{_standard}\" {target}");

        /// <summary>
        /// On a non-zero exit, the migrator's output becomes the failure message.
        /// </summary>
        void AssertMigrated(string options, uint target)
        {
            var (exitCode, output) = Migrate(options, target);
            Assert.True(exitCode == 0, output);
        }

        void AssertVersion(uint version)
        {
            // -v is needed because without a flag the migrator prints nothing, so the "Already at"
            // line would not show.
            var (exitCode, output) = Migrate("-v", version);
            Assert.Equal(0, exitCode);
            Assert.Contains($"Already at {version}", output);
        }

        static object Scalar(string file, string sql)
        {
            // Embedded Firebird through the same fbclient.dll the migrator uses. With pooling off,
            // disposing the connection closes the file before the next migrator run.
            var connectionString = new FbConnectionStringBuilder
            {
                Database = file, UserID = "SYSDBA", Password = "masterkey", Charset = "UTF8",
                ServerType = FbServerType.Embedded, Pooling = false,
                ClientLibrary = ProgramRunner.PathOf("fbclient.dll"),
            }.ToString();
            using (var connection = new FbConnection(connectionString))
            {
                connection.Open();
                using (var command = new FbCommand(sql, connection))
                    return command.ExecuteScalar();
            }
        }

        [Fact]
        public void MaxDbVersionPrintsTheLastMigration()
        {
            var (exitCode, output) = ProgramRunner.Run("DatabaseMigrator.exe", "--max-db-version");

            Assert.Equal(0, exitCode);
            // Trim drops the line end after the number.
            Assert.Equal("31", output.Trim());
        }

        [Fact]
        public void NewDatabaseIsCreatedAndMigratedToTheLastVersion()
        {
            // The standard file does not exist yet, so this run creates it before migrating.
            AssertMigrated("", 31);

            AssertVersion(31);
            Assert.False(File.Exists(_custom), "the custom file is merged and dropped at 8");
            // 6 writes a default recipe per material into the custom file, 8 merges them as user-defined rows.
            Assert.Equal(3, Convert.ToInt32(Scalar(_standard, "SELECT COUNT(*) FROM RECIPES WHERE ULSDEFINED = 'F'")));
            Assert.Equal(3, Convert.ToInt32(Scalar(_standard, "SELECT COUNT(*) FROM PEN_SETTINGS WHERE RECIPEID = 1000")));
            // 9 restarts the sequences after the highest id; 10 mends stamp 1; 23 stores the Ω.
            Assert.Equal(99001001L, Scalar(_standard, "SELECT GEN_ID(RECIPEID_SEQ, 0) FROM RDB$DATABASE"));
            Assert.Equal("000100300300410410540540620620770770880",
                Scalar(_standard, "SELECT SHOULDERPROFILE FROM STAMPS WHERE STAMPID = 1"));
            Assert.EndsWith("Wolverine 250 Ω", (string) Scalar(_standard, "SELECT INFOLINK FROM MATERIALS WHERE MATERIALID = 1"));
        }

        [Fact]
        public void UpgradeBacksUpEveryFileFirstUnlessToldNot()
        {
            // Stopping at 7 keeps the separate custom file, which holds the three default recipes.
            AssertMigrated("", 7);
            Assert.Equal(3, Convert.ToInt32(Scalar(_custom, "SELECT COUNT(*) FROM RECIPES")));

            var (exitCode, output) = Migrate("-v", 8);
            Assert.True(exitCode == 0, output);
            // -v shows the backup line, and the backup's name ends with the database file's name
            // plus .gbk.
            Assert.Contains($"Backed up database to {Path.GetTempPath()}", output);
            Assert.Contains($"-MatCustom{_id}.gbk", output);
            Assert.False(File.Exists(_custom));

            // At 8 the custom file is still listed but gone: the backup skips it. 9 restarts a sequence of an empty table too.
            Scalar(_standard, "DELETE FROM STAMPS");
            (exitCode, output) = Migrate("-v", 9);
            Assert.True(exitCode == 0, output);
            // At 9 only the standard file is backed up.
            Assert.Contains($"-Materials{_id}.gbk", output);

            (exitCode, output) = Migrate("-v -b", 10);
            Assert.True(exitCode == 0, output);
            Assert.DoesNotContain("Backed up", output);
            AssertVersion(10);
        }

        [Fact]
        public void DowngradeRunsEveryDownAndTheDatabaseGoesUpAgain()
        {
            AssertMigrated("-b", 31);

            // Target 0 runs every down migration from 31.
            AssertMigrated("", 0);
            AssertVersion(0);
            // 8 down brings the custom file back with the user-defined rows.
            Assert.Equal(3, Convert.ToInt32(Scalar(_custom, "SELECT COUNT(*) FROM RECIPES")));

            AssertMigrated("-b", 31);
            AssertVersion(31);
            Assert.False(File.Exists(_custom));
            Assert.Equal(3, Convert.ToInt32(Scalar(_standard, "SELECT COUNT(*) FROM RECIPES")));
        }

        [Fact]
        public void FailuresRestoreTheBackupOrStopBeforeStarting()
        {
            AssertMigrated("-b", 12);
            Scalar(_standard, "UPDATE RECIPES SET DATESTAMP = 'not a date'");

            // 13 runs, 14 cannot convert the date stamps: the backup taken at 12 comes back.
            var (exitCode, output) = Migrate("-v", 14);
            // Only the low byte of the exit code is compared: 254 for a failed migration, 255 for
            // a setup error.
            Assert.Equal(254, exitCode & 0xFF);
            Assert.Contains("Restored database from", output);
            AssertVersion(12);
            // No ISDEFAULT column remains on RECIPES after the restore.
            Assert.Equal(0, Convert.ToInt32(Scalar(_standard,
                "SELECT COUNT(*) FROM RDB$RELATION_FIELDS WHERE RDB$RELATION_NAME = 'RECIPES' AND RDB$FIELD_NAME = 'ISDEFAULT'")));

            (exitCode, output) = Migrate("", 40);
            Assert.Equal(254, exitCode & 0xFF);
            Assert.Contains("only 32 migrations are implemented", output);

            // A file that is not a database fails before any migration starts.
            File.WriteAllText(_standard, "not a database");
            (exitCode, output) = Migrate("", 1);
            Assert.Equal(255, exitCode & 0xFF);
            Assert.Contains("Error during setup", output);
        }

        [Fact]
        public void EachVerboseFlagShowsOneMoreLogLevel()
        {
            AssertMigrated("-b", 9);

            // With no flag, nothing is logged.
            Assert.Equal("", Migrate("", 9).Output);
            var info = Migrate("-v", 9).Output;
            Assert.Contains("|INFO|", info);
            Assert.DoesNotContain("|DEBUG|", info);
            // Two flags, long or short, add DEBUG but not TRACE.
            var debug = Migrate("--verbose -v", 9).Output;
            Assert.Contains("|DEBUG|", debug);
            Assert.DoesNotContain("|TRACE|", debug);
            // Three flags in one argument show TRACE too.
            Assert.Contains("|TRACE|", Migrate("-vvv", 10).Output);
        }

        [Fact]
        public void BadArgumentsPrintUsageAndHelpPrintsTheOptions()
        {
            // A file with no target is a bad argument, giving exit code 2 and the usage line.
            var (exitCode, output) = ProgramRunner.Run("DatabaseMigrator.exe", "Materials.fdb");
            Assert.Equal(2, exitCode);
            Assert.Contains("Usage: DatabaseMigrator", output);

            (exitCode, output) = ProgramRunner.Run("DatabaseMigrator.exe", "-h");
            Assert.Equal(0, exitCode);
            Assert.Contains("Migrate UCP2 database up or down.", output);
        }
    }
}
