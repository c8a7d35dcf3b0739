/*
 * Creates the two Firebird databases for version 0: the standard one at the first connection
 * string and the custom one at the second, replacing any files already there. Each database is
 * then opened in turn, and its embedded schema script is parsed and run as one batch. On Windows,
 * each file is then given an access list that grants full control to the built-in System Operators
 * and Users groups. Down cannot be used, because it always throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using DatabaseMigrator.Properties;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;
using NLog;

namespace DatabaseMigrator.Migrations
{
    [Migration(0)]
    public class Migration000Migration0CreateStandardAndCustomFirebirdDatabases : IMigration
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Always throws NotImplementedException, since there is no version below 0 to return to.
        /// </summary>
        public void Down(IDatabase database)
        {
            throw new NotImplementedException("Achievement unlocked! Against all odds, invoked code that is impossible to invoke: downgrading from database version 0.");
        }

        public void Up(IDatabase database)
        {
            // The list must hold at least two entries. Index 0 is the standard database and index
            // 1 the custom one; with fewer entries, the indexing below throws
            // ArgumentOutOfRangeException.
            var connectionStrings = database.ConnectionStrings.ToList();
            Logger.Debug("Connection strings: " + string.Join(", ", connectionStrings));
            var standardConnectionString = connectionStrings[0];
            var customConnectionString = connectionStrings[1];

            Logger.Debug($"Creating standard database at {standardConnectionString}");
            // overwrite: true replaces any file already at that location, so rerunning version 0
            // discards the existing data.
            FbConnection.CreateDatabase(standardConnectionString, overwrite: true);
            Logger.Debug($"Creating custom database at {customConnectionString}");
            FbConnection.CreateDatabase(customConnectionString, overwrite: true);

            // One access list is built and applied to both files, and it holds only the two Allow
            // rules below.
            FileSecurity fileSecurity = new FileSecurity();
            fileSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinSystemOperatorsSid, null), FileSystemRights.FullControl, AccessControlType.Allow));
            fileSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.FullControl, AccessControlType.Allow));

            //Firebird isn't really a database - it just opens a "db file", and I can't get the FbConnection object to give me the "db file". So I keep it locally.
            string standardFilename;
            using (var standardConnection = new FbConnection(standardConnectionString))
            {
                // The path is read before Open so it is still at hand after the using block
                // disposes the connection, which is when the ACL is applied.
                standardFilename = standardConnection.Database;
                standardConnection.Open();
                Logger.Debug($"Running Migration000_Schema on {standardConnection.Database}");
                var script = new FbScript(Resources.Migration000_Schema);
                script.Parse();
                var execution = new FbBatchExecution(standardConnection);
                execution.AppendSqlStatements(script);
                execution.Execute();
            }

            // ACLs are set only on Windows NT platforms; on any other platform this step is
            // skipped.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                File.SetAccessControl(standardFilename, fileSecurity);

            string customFilename;
            // Same sequence as for the standard database, but with the custom schema script.
            using (var customConnection = new FbConnection(customConnectionString))
            {
                customFilename = customConnection.Database;
                customConnection.Open();
                Logger.Debug($"Running Migration000_CustomSchema on {customConnection.Database}");
                var script = new FbScript(Resources.Migration000_CustomSchema);
                script.Parse();
                var execution = new FbBatchExecution(customConnection);
                execution.AppendSqlStatements(script);
                execution.Execute();
            }

            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                File.SetAccessControl(customFilename, fileSecurity);
        }
    }
}
