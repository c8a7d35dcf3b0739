/*
 * Declares the contracts shared by migrations and their runner: a migration applies or reverts
 * itself against a database, and the database exposes connection strings, a version record and a
 * restorable backup.
 */
using System.Collections.Generic;

namespace DatabaseMigrator
{
    public interface IMigration
    {
        void Up(IDatabase database);
        void Down(IDatabase database);
    }

    public interface IDatabase
    {
        IEnumerable<string> Filenames { get; }
        IEnumerable<string> ConnectionStrings { get; }
        uint GetLastUpMigrationVersion();
        IBackup Backup();
        void SetMigrationVersion(uint version);
    }

    public interface IBackup
    {
        void Restore();
    }
}
