/*
 * Base class for migrations whose work is a pair of SQL scripts. A subclass sets UpScript and
 * DownScript, and Up or Down runs the matching script as a Firebird batch on each of the
 * database's connection strings in turn. A null script makes that direction a logged no-op. The
 * version shown in logs is read from the class's Migration attribute before the script is checked,
 * so a subclass without that attribute throws even when its script is null.
 */
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;
using NLog;

namespace DatabaseMigrator
{
    public class FbScriptMigration : IMigration
    {
        protected string UpScript;
        protected string DownScript;
        private enum MigrationDirection { Up=0, Down=1};

        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();


        private void Migrate(IDatabase database, MigrationDirection dir)
        {
            var version = GetType().GetCustomAttributes(typeof (MigrationAttribute), false).Cast<MigrationAttribute>().First().VersionNumber;
            string script = null;
            switch (dir)
            {
                case MigrationDirection.Up:
                    script = UpScript;
                    break;
                case MigrationDirection.Down:
                    script = DownScript;
                    break;
            }

            if (script == null)
            {
                Logger.Debug($"No migration {version} {dir} script");
                return;
            }

            // Each connection parses and runs the script separately; an exception on one file
            // stops the loop before the later files.
            foreach (var connectionString in database.ConnectionStrings)
            {
                using (var connection = new FbConnection(connectionString))
                {
                    connection.Open();
                    Logger.Debug($"Running migration {version} {dir} script on {connection.Database}");

                    //Firebird should transparently handle pre-encoded octet information in the SQL script
                    var fbScript = new FbScript(script);
                    fbScript.Parse();

                    var fbb = new FbBatchExecution(connection);
                    fbb.AppendSqlStatements(fbScript);

                    // The true argument asks the batch to commit its statements automatically.
                    fbb.Execute(true);
                }
            }
        }

        public void Up(IDatabase database)
        {
            Migrate(database, MigrationDirection.Up);
        }
        public void Down(IDatabase database)
        {
            Migrate(database, MigrationDirection.Down);
        }
    }
}
