/*
 * Command-line options parsed by clipr. Two positional arguments give the database file path and
 * the target migration number, and named flags control verbosity, skipping the backup and printing
 * the highest supported version.
 */
using clipr;

namespace DatabaseMigrator
{
    [ApplicationInfo(Description = "Migrate UCP2 database up or down.")]
    public class Options
    {
        [PositionalArgument(0, MetaVar = "FILENAME", Description = "PELVEBEX materials database.")]
        public string DatabaseFilename { get; set; }

        [PositionalArgument(1, MetaVar = "MIGRATION_NUMBER", Description = "Final up migration to apply.")]
        public uint Migration { get; set; }

        /// <summary>
        /// Each -v raises the count; Program maps 1, 2 and 3 or more to Info, Debug and Trace, and
        /// anything else to Warn.
        /// </summary>
        [NamedArgument('v', "verbose", Action = ParseAction.Count,
            Description = "Increase number of debug messages.")]
        public int Verbosity { get; set; }

        [NamedArgument('b', "no-backup", Action = ParseAction.StoreTrue,
            Description =
                "Skip making a backup before the migrations, for speedier operation while debugging")]
        public bool NoBackup { get;
            set; }

        /// <summary>
        /// Program looks for this flag in the raw arguments before parsing and returns early.
        /// </summary>
        [NamedArgument("max-db-version", Action = ParseAction.StoreTrue,
            Description =
                "Print the latest supported database migration, and exit")]
        public bool MaxDbVersion { get; set; }
    }
}
