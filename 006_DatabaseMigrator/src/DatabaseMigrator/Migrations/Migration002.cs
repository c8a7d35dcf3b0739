/*
 * Loads data into the standard database only, meaning the first connection string. It runs three
 * embedded SQL scripts over one connection in a fixed order: Data, then InfoLink, then ScratchPad.
 * Each script is parsed and executed as its own batch, so a failure stops the later ones from
 * running. Down makes no changes.
 */
using System.Linq;
using DatabaseMigrator.Properties;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;
using NLog;

namespace DatabaseMigrator.Migrations
{
    [Migration(2)]
    public class Migration002UseUcp1StandardData : IMigration
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public void Up(IDatabase database)
        {
            // First throws InvalidOperationException if no connection string is supplied.
            using (var connection = new FbConnection(database.ConnectionStrings.First()))
            {
                connection.Open();
                Logger.Debug($"Running Migration002_Data on {connection.Database}");
                var script = new FbScript(Resources.Migration002_Data);
                script.Parse();
                var execution = new FbBatchExecution(connection);
                execution.AppendSqlStatements(script);
                execution.Execute();

                Logger.Debug($"Running Migration002_InfoLink on {connection.Database}");
                var script2 = new FbScript(Resources.Migration002_InfoLink);
                script2.Parse();
                var execution2 = new FbBatchExecution(connection);
                execution2.AppendSqlStatements(script2);
                execution2.Execute();

                Logger.Debug($"Running Migration002_ScratchPad on {connection.Database}");
                var script3 = new FbScript(Resources.Migration002_ScratchPad);
                script3.Parse();
                var execution3 = new FbBatchExecution(connection);
                execution3.AppendSqlStatements(script3);
                execution3.Execute();
            }
        }

        /// <summary>
        /// Empty, so going down from version 2 leaves the loaded data in place.
        /// </summary>
        public void Down(IDatabase database)
        {
        }
    }
}
