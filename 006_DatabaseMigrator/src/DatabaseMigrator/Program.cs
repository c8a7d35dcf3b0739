/*
 * Command-line entry point. It parses the options, sets the console log level, discovers the
 * migrations and opens the database by its full path. If the database is already at the target it
 * stops there; otherwise it takes a backup and migrates, restoring the backup if the migration
 * throws.
 */
using System;
using System.IO;
using System.Linq;
using NLog;
using NLog.Config;
using clipr;

namespace DatabaseMigrator
{
    class Program
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        //Returns:  exit code: -1 if unable to migrate before actually starting to, -2 if migration/attempted recovery process failed (try restoring your own backup)
        private static int Main(string[] args)
        {
            // Answered from the raw arguments before parsing. The printed value is the highest
            // version, one less than the migration count.
            if (args.Contains("--max-db-version"))
            {
                Console.WriteLine(MigrationsFramework.Migrations.Count - 1);
                return 0;
            }

            var commandLineOptions = new Options();
            var parser = new CliParser<Options>(commandLineOptions);

            try
            {
                parser.StrictParse(args);
            }
            catch (clipr.Core.ParserExit)
            {
                // A parser exit is reported as success.
                return 0;
            }

            // For example, -vv gives Debug and no -v gives Warn.
            var minLogLevel = (commandLineOptions.Verbosity >= 3)
                    ? LogLevel.Trace
                    : ((commandLineOptions.Verbosity == 2) ? LogLevel.Debug : (commandLineOptions.Verbosity == 1) ? LogLevel.Info : LogLevel.Warn);
            SimpleConfigurator.ConfigureForConsoleLogging(minLogLevel);

            var filename = Path.GetFullPath(commandLineOptions.DatabaseFilename);
            Logger.Debug($"Migrating standard database at {filename}...");
            Logger.Debug($"Migrating to version {commandLineOptions.Migration}...");

            var migrator = new DatabaseMigrator(MigrationsFramework.Migrations);
            var standardDatabase = new FirebirdDatabase(filename);

            IBackup backup = null;
            try
            {
                // This is also the first probe of the file. A missing file raises
                // DatabaseDoesNotExist, which skips both the shortcut and the backup, and Migrate
                // then treats the database as version -1.
                if (standardDatabase.GetLastUpMigrationVersion() == commandLineOptions.Migration)
                {
                    Logger.Info($"Already at {commandLineOptions.Migration}; migration was trivially successful");
                    return 0;
                }
                if (!commandLineOptions.NoBackup)
                    backup = standardDatabase.Backup();
            }
            catch (DatabaseDoesNotExist)
            {
                Logger.Debug($"No database at {filename}, so no backups");
            }
            catch (Exception e)
            {
                // Any other setup error, including a failed backup, aborts before any migration
                // runs.
                Logger.Fatal(e, "Error during setup: {0}; migration aborted before it started: {1}", e.Message, e.StackTrace);
                return -1;
            }

            try
            {
                migrator.Migrate(standardDatabase, commandLineOptions.Migration);
                Logger.Info("Migration to version {0} was successful", commandLineOptions.Migration);
            }
            catch (Exception e)
            {
                Logger.Fatal(e, "Migration to version {0} was unsuccessful: {1}: {2}",
                    commandLineOptions.Migration, e.Message, e.StackTrace);
                // The backup is null when it was skipped or the database did not exist, and then
                // nothing is restored.
                backup?.Restore();

                return -2;
            }
            return 0;
        }
    }
}
