/*
 * Applies or reverts one schema step by running a stored SQL script against every connection
 * string the database supplies. Up and Down differ only in which resource script they use. For
 * each connection they open it, log its database name, parse the script into statements and run
 * them as one batch before the connection is disposed.
 */
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;
using NLog;
using DatabaseMigrator.Properties;

namespace DatabaseMigrator.Migrations
{
    [Migration(16)]
    public class Migration016ReplaceAirAssistCodeWithEnumeratedValue : IMigration
    {
        static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public void Up(IDatabase database)
        {
            foreach (var connectionString in database.ConnectionStrings)
            {
                using (var connection = new FbConnection(connectionString))
                {
                    connection.Open();
                    Logger.Debug($"Running Migration016_Up on {connection.Database}");

                    var script = new FbScript(Resources.Migration016_Up);
                    // Parsing splits the script text into separate statements, and the batch is
                    // filled from that result, so this has to happen before AppendSqlStatements.
                    script.Parse();

                    var batch = new FbBatchExecution(connection);
                    batch.AppendSqlStatements(script);
                    // Passing true turns on auto-commit for the batch's statements.
                    batch.Execute(true);
                }
            }
        }

        public void Down(IDatabase database)
        {
            foreach (var connectionString in database.ConnectionStrings)
            {
                using (var connection = new FbConnection(connectionString))
                {
                    connection.Open();
                    Logger.Debug($"Running Migration016_Down on {connection.Database}");

                    var script = new FbScript(Resources.Migration016_Down);
                    script.Parse();

                    var batch = new FbBatchExecution(connection);
                    batch.AppendSqlStatements(script);
                    batch.Execute(true);
                }
            }
        }
    }
}
