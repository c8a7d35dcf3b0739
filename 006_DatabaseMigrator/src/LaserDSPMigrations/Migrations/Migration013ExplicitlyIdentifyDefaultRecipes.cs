/*
 * Runs the embedded Migration013_Up script on every database in the connection strings, and
 * Migration013_Down on each when reverting. Each database gets its own connection, which is closed
 * as soon as its script finishes.
 */
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;
using NLog;

namespace DatabaseMigrator.Migrations
{
    [Migration(13)]
    public class Migration013ExplicitlyIdentifyDefaultRecipes : IMigration
    {
        static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public void Up(IDatabase database)
        {
            // Databases are processed one after another. A failure stops the loop, and those
            // already processed keep the changes.
            foreach (string connectionString in database.ConnectionStrings)
            {
                using (var connection = new FbConnection(connectionString))
                {
                    connection.Open();
                    Logger.Debug($"Running Migration013_Up on {connection.Database}");

                    var script = new FbScript(Properties.Resources.Migration013_Up);
                    script.Parse();

                    var execution = new FbBatchExecution(connection);
                    execution.AppendSqlStatements(script);
                    // The batch runs in auto-commit mode, so statements are committed as the batch
                    // runs.
                    execution.Execute(true);
                }
            }
        }

        public void Down(IDatabase database)
        {
            // The reverse step follows the same pattern with the Down script.
            foreach (string connectionString in database.ConnectionStrings)
            {
                using (var connection = new FbConnection(connectionString))
                {
                    connection.Open();
                    Logger.Debug($"Running Migration013_Down on {connection.Database}");

                    var script = new FbScript(Properties.Resources.Migration013_Down);
                    script.Parse();

                    var execution = new FbBatchExecution(connection);
                    execution.AppendSqlStatements(script);
                    execution.Execute(true);
                }
            }
        }
    }
}
