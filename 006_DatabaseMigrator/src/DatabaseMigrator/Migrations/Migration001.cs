/*
 * Moves the standard and custom databases to or from version 1 by running one embedded SQL script
 * on each. Up and Down both treat connection string index 0 as the standard database and index 1
 * as the custom one. They run the matching Standard and Custom script on each, through a fresh
 * connection that is disposed before the next one opens. The standard database is always handled
 * first, so if its script fails, the custom script is never run.
 */
using System.Linq;
using DatabaseMigrator.Properties;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;
using NLog;

namespace DatabaseMigrator.Migrations
{
    [Migration(1)]
    public class Migration001MakeStandardAndCustomDatabasesHaveTheSameSchema : IMigration
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public void Up(IDatabase database)
        {
            // Needs at least two connection strings; with fewer, the indexing below throws.
            var connectionStrings = database.ConnectionStrings.ToList();
            var standardConnectionString = connectionStrings[0];
            var customConnectionString = connectionStrings[1];

            using (var connection = new FbConnection(standardConnectionString))
            {
                connection.Open();
                Logger.Debug($"Running Migration001_StandardUp script on {connection.Database}");
                // The script is parsed into separate statements, which are then executed as one
                // batch on the open connection.
                var script = new FbScript(Resources.Migration001_StandardUp);
                script.Parse();
                var execution = new FbBatchExecution(connection);
                execution.AppendSqlStatements(script);
                execution.Execute();
            }

            using (var connection = new FbConnection(customConnectionString))
            {
                connection.Open();
                Logger.Debug($"Running Migration001_CustomUp script on {connection.Database}");
                var script = new FbScript(Resources.Migration001_CustomUp);
                script.Parse();
                var execution = new FbBatchExecution(connection);
                execution.AppendSqlStatements(script);
                execution.Execute();
            }
        }

        public void Down(IDatabase database)
        {
            // Down mirrors Up with the Down scripts and keeps the same standard-then-custom order.
            var connectionStrings = database.ConnectionStrings.ToList();
            var standardConnectionString = connectionStrings[0];
            var customConnectionString = connectionStrings[1];

            using (var connection = new FbConnection(standardConnectionString))
            {
                connection.Open();
                Logger.Debug($"Running Migration001_StandardDown script on {connection.Database}");
                var script = new FbScript(Resources.Migration001_StandardDown);
                script.Parse();
                var execution = new FbBatchExecution(connection);
                execution.AppendSqlStatements(script);
                execution.Execute();
            }

            using (var connection = new FbConnection(customConnectionString))
            {
                connection.Open();
                Logger.Debug($"Running Migration001_CustomDown script on {connection.Database}");
                var script = new FbScript(Resources.Migration001_CustomDown);
                script.Parse();
                var execution = new FbBatchExecution(connection);
                execution.AppendSqlStatements(script);
                execution.Execute();
            }
        }
    }
}
