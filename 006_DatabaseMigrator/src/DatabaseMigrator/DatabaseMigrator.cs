/*
 * Moves a database from its recorded migration version to a requested target, one migration at a
 * time, either up or down. After each step it records the new version in the database. A
 * migration's position in the list is its version number, so list index and version must agree.
 */
using System;
using System.Collections.Generic;
using NLog;

namespace DatabaseMigrator
{
    public class DatabaseMigrator
    {
        private readonly IList<IMigration> _migrations;

        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();


        public DatabaseMigrator(IList<IMigration> migrations)
        {
            _migrations = migrations;
        }


        public void Migrate(IDatabase database, uint finalUpMigration)
        {
            // The target must be a valid list index: with 24 migrations, only versions 0 to 23 are
            // accepted.
            if (finalUpMigration >= _migrations.Count)
                throw new NotImplementedException(
                    $"Can't migrate to version {finalUpMigration}; only {_migrations.Count} migrations are implemented");

            long initial;
            try
            {
                initial = database.GetLastUpMigrationVersion();
            }
            catch (DatabaseDoesNotExist)
            {
                Logger.Debug("Database does not exist");
                // -1 stands for no database, so an up run starts at migration 0.
                initial = -1;
            }

            // From 3 to 6 the direction is +1, count 3 and start 4, so Up runs on 4, 5 and 6. From
            // 6 to 3 the direction is -1, count 3 and start 6, so Down runs on 6, 5 and 4. Equal
            // versions give a count of 0 and no steps.
            var updown = Math.Sign(finalUpMigration - initial);
            var count = Math.Abs(finalUpMigration - initial);
            var start = (updown > 0) ? initial + 1 : initial;
            var upDirectionString = (updown > 0) ? "up" : (updown < 0 ? "down" : "null");

            Logger.Debug($"Will perform {count} {upDirectionString} migrations, starting with migration {start}");

            for (var i = 0; i < count; ++i)
            {
                var migrationNumber = (uint) (start + updown*i);
                Logger.Debug(
                    $"Step {i + 1} of {count}: migrating version {migrationNumber} {upDirectionString}");
                var migration = _migrations[(int) migrationNumber];
                uint versionAfterMigration;

                if (updown > 0)
                {
                    migration.Up(database);
                    versionAfterMigration = migrationNumber;
                }
                else
                {
                    migration.Down(database);
                    // Undoing migration n leaves the database at version n-1.
                    versionAfterMigration = migrationNumber - 1;     
                }

                // The version is written after every step, so an exception part way leaves the
                // last completed version recorded.
                database.SetMigrationVersion(versionAfterMigration);
            }
        }
    }
}
