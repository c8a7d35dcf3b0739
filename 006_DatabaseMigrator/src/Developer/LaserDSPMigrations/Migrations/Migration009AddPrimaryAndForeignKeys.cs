/*
 * Applies the embedded Migration009_Up SQL script to the database of the first connection string
 * only. It then restarts the CATEGORYID, MATERIALID, RECIPEID and STAMPID sequences at one past
 * the largest ID already in their tables. Down runs Migration009_Down on that same single database
 * and leaves the sequences as they are.
 */
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;
using NLog;

namespace DatabaseMigrator.Migrations
{
    [Migration(9)]
    class Migration009AddPrimaryAndForeignKeys : IMigration
    {
        static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public void Up(IDatabase database)
        {
            // Unlike the migrations that loop over every connection string, only the first one is
            // touched here.
            using (var connection = new FbConnection(database.ConnectionStrings.First()))
            {
                connection.Open();
                Logger.Debug($"Running Migration009_Up on {connection.Database}");

                var script = new FbScript(Properties.Resources.Migration009_Up);
                // Parse splits the script text into separate statements before they are appended
                // to the batch.
                script.Parse();

                var execution = new FbBatchExecution(connection);
                execution.AppendSqlStatements(script);
                // The true argument turns on auto-commit for the batch, so the statements are
                // committed as it runs.
                execution.Execute(true);

                long nextCategoryId;
                // COALESCE makes an empty table give 1; with a largest CATEGORYID of 41 the
                // sequence restarts at 42.
                using (var command = new FbCommand("SELECT COALESCE(MAX(CATEGORYID), 0) + 1 FROM CATEGORIES", connection))
                {
                    nextCategoryId = (long)command.ExecuteScalar();
                }
                // The value is spliced into the statement text. It is a long read just above, so
                // the text only ever holds digits.
                using (var command = new FbCommand($"ALTER SEQUENCE CATEGORYID_SEQ RESTART WITH {nextCategoryId}",
                    connection))
                {
                    command.ExecuteNonQuery();
                }

                // The same max-plus-one step is repeated for materials, recipes and stamps, so new
                // IDs drawn from each sequence start above every existing row.
                long nextMaterialId;
                using (var command = new FbCommand("SELECT COALESCE(MAX(MATERIALID), 0) + 1 FROM MATERIALS", connection))
                {
                    nextMaterialId = (long)command.ExecuteScalar();
                }
                using (var command = new FbCommand($"ALTER SEQUENCE MATERIALID_SEQ RESTART WITH {nextMaterialId}",
                    connection))
                {
                    command.ExecuteNonQuery();
                }

                long nextRecipeId;
                using (var command = new FbCommand("SELECT COALESCE(MAX(RECIPEID), 0) + 1 FROM RECIPES", connection))
                {
                    nextRecipeId = (long)command.ExecuteScalar();
                }
                using (var command = new FbCommand($"ALTER SEQUENCE RECIPEID_SEQ RESTART WITH {nextRecipeId}",
                    connection))
                {
                    command.ExecuteNonQuery();
                }

                long nextStampId;
                using (var command = new FbCommand("SELECT COALESCE(MAX(STAMPID), 0) + 1 FROM STAMPS", connection))
                {
                    nextStampId = (long)command.ExecuteScalar();
                }
                using (var command = new FbCommand($"ALTER SEQUENCE STAMPID_SEQ RESTART WITH {nextStampId}", connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Runs only the Down script; the sequence restarts done by Up are not reversed here.
        /// </summary>
        public void Down(IDatabase database)
        {
            using (var connection = new FbConnection(database.ConnectionStrings.First()))
            {
                connection.Open();
                Logger.Debug($"Running Migration009_Down on {connection.Database}");

                var script = new FbScript(Properties.Resources.Migration009_Down);
                script.Parse();

                var execution = new FbBatchExecution(connection);
                execution.AppendSqlStatements(script);
                execution.Execute(true);
            }
        }
    }
}
