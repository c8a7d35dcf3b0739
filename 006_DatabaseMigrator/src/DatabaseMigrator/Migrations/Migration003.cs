/*
 * Runs the embedded Migration003_Up SQL script on every database in the connection string list, in
 * list order. Each database gets its own connection, which is opened and disposed separately. Down
 * does nothing.
 */
using System.Linq;
using DatabaseMigrator.Properties;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;
using NLog;

namespace DatabaseMigrator.Migrations
{
    [Migration(3)]
    public class Migration003DeleteBadData : IMigration
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public void Up(IDatabase database)
        {
            var connectionStrings = database.ConnectionStrings.ToList();
            // An empty list makes Up a no-op. If the script fails on one database, the loop stops
            // before the later ones.
            foreach (var connectionString in connectionStrings)
            {
                using (var connection = new FbConnection(connectionString))
                {
                    connection.Open();
                    Logger.Debug($"Running Migration003_Up on {connection.Database}");
                    var script = new FbScript(Resources.Migration003_Up);
                    script.Parse();
                    var execution = new FbBatchExecution(connection);
                    execution.AppendSqlStatements(script);
                    execution.Execute();
                }
            }
        }

        public void Down(IDatabase database)
        {
        }
    }
}
