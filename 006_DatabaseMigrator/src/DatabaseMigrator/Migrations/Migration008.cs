/*
 * Merges the custom database into the standard one and can split it back out. Up first runs a
 * script on the standard database. It then copies every table of the custom database row by row
 * into the same-named standard table, marking each row ULSDEFINED = 'F', commits in one
 * transaction and drops the custom database. Down sets any existing custom file aside, recreates
 * the custom database from its schema script, copies back the standard rows marked 'F', then runs
 * a script on the standard database. Both directions take table and column lists from the custom
 * database's schema metadata.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DatabaseMigrator.Properties;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;
using NLog;

namespace DatabaseMigrator.Migrations
{
    [Migration(8)]
    public class Migration008MergeCustomDatabaseIntoStandardDatabase : IMigration
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Yields each table of type TABLE from the schema metadata, taking the name from item 2 of
        /// each row. DB_VERSION is skipped, compared case-insensitively through ToUpper. Being an
        /// iterator, it queries the connection only when enumeration starts.
        /// </summary>
        private static IEnumerable<string> TableNames(System.Data.Common.DbConnection db)
        {
            var tables = db.GetSchema("Tables", new [] {null, null, null, "TABLE"});
            for (var i = 0; i < tables.Rows.Count; ++i)
            {
                var name = (string) tables.Rows[i].ItemArray[2];

                if(name.ToUpper().Equals("DB_VERSION"))
                    continue;

                yield return name;
            }
        }

        /// <summary>
        /// Yields a table's column names from item 3 of each Columns metadata row, leaving out a
        /// column named exactly READONLY (case-sensitive). The same list drives both the SELECT and
        /// the INSERT, so their column orders match.
        /// </summary>
        private static IEnumerable<string> ColumnNames(System.Data.Common.DbConnection db, string tableName)
        {
            var columns = db.GetSchema("Columns", new [] {null, null, tableName});
            for (var i = 0; i < columns.Rows.Count; ++i)
            {
                var name = (string) columns.Rows[i].ItemArray[3];
                if (name != "READONLY")
                    yield return name;
            }
        }

        public void Up(IDatabase database)
        {
            var connectionStrings = database.ConnectionStrings.ToList();
            // Index 0 is the standard database and index 1 the custom one; with fewer than two
            // entries, this throws.
            var standardConnectionString = connectionStrings[0];
            var customConnectionString = connectionStrings[1];

            using (var standardConnection = new FbConnection(standardConnectionString))
            {
                standardConnection.Open();
                Logger.Debug("Running Migration008_Up on {0}", standardConnection.Database);
                // The script runs on the standard database before any copying. The inserts below
                // name ULSDEFINED, so the standard tables must have that column by then.
                var script = new FbScript(Resources.Migration008_Up);
                script.Parse();
                var execution = new FbBatchExecution(standardConnection);
                execution.AppendSqlStatements(script);
                execution.Execute();
                // One transaction on the standard connection covers every insert from every table,
                // so nothing is committed until all tables are copied.
                var transaction = standardConnection.BeginTransaction();
                using (var customConnection = new FbConnection(customConnectionString))
                {
                    customConnection.Open();

                    foreach (var tableName in TableNames(customConnection))
                    {
                        // Built once per table so that the SELECT, the INSERT text and the
                        // parameter loop all use the same column list.
                        var columnNames = ColumnNames(customConnection, tableName).ToList();


                        using (var command = new FbCommand
                        {
                            Connection = customConnection,
                            CommandText = "SELECT " + string.Join(", ", columnNames) + $" FROM {tableName}"
                        })
                        {
                            Logger.Trace("Selecting from {0}: {1}", command.Connection.Database, command.CommandText);

                            var reader = command.ExecuteReader();
                            // For a table T with columns A and B, this gives INSERT INTO T (A, B,
                            // ULSDEFINED) VALUES (@A, @B, 'F'). The literal 'F' is what Down later
                            // selects on.
                            var insertStatement = $"INSERT INTO {tableName} (" + string.Join(", ", columnNames) + ", ULSDEFINED) VALUES (" + string.Join(", ", columnNames.Select(name => $"@{name}")) + ", 'F')";
                            Logger.Trace("Inserting into {0}: {1}", standardConnection.Database, insertStatement);

                            while (reader.Read())
                            {
                                // A new command is built for each row and bound to the shared
                                // transaction, with one parameter per column filled from the
                                // reader's current row.
                                using (var insert = new FbCommand(insertStatement, standardConnection, transaction))
                                {
                                    foreach (var columnName in columnNames)
                                    {
                                        insert.Parameters.AddWithValue($"@{columnName}", reader[columnName]);
                                    }

                                    insert.ExecuteNonQuery();
                                }
                            }
                        }
                    }

                    customConnection.Close();
                }

                // Reached only after every table has been copied and the custom connection closed.
                transaction.Commit();
            }

            // Only IOException is caught and logged as a warning, leaving the merged data
            // committed; any other exception from the drop propagates.
            try
            {
                FbConnection.DropDatabase(customConnectionString);
            }
            catch (IOException e)
            {
                Logger.Warn(e, "Unable to delete {0}", customConnectionString);
            }
        }

        public void Down(IDatabase database)
        {
            var connectionStrings = database.ConnectionStrings.ToList();
            var standardConnectionString = connectionStrings[0];
            var customConnectionString = connectionStrings[1];
            // The custom file path is the second entry of Filenames; Skip(1).First() throws if
            // there are fewer than two.
            var customFilename = database.Filenames.Skip(1).First();

            if (File.Exists(customFilename))
            {
                // Keeps an existing custom file by moving it within its directory, prefixing its
                // file name with the UTC time in yyyyMMddTHHmmss form and a hyphen.
                var customFilenameWithoutExtension = Path.GetDirectoryName(customFilename) + Path.DirectorySeparatorChar + DateTime.UtcNow.ToString("yyyyMMddTHHmmss") + "-" + Path.GetFileName(customFilename);
                Logger.Debug("Renaming custom database at {0} to {1}", customFilename, customFilenameWithoutExtension);
                File.Move(customFilename, customFilenameWithoutExtension);
            }

            Logger.Debug("Creating custom database at {0}", customFilename);
            // Page size 4096, forced writes on, overwrite off. The rename above is what frees the
            // path for this call.
            FbConnection.CreateDatabase(customConnectionString, 4096, true, false);

            using (var customConnection = new FbConnection(customConnectionString))
            {
                customConnection.Open();
                Logger.Debug("Running Migration008_DownCustomSchema on {0}", customConnection.Database);
                // The custom schema is created first because the copy below takes its table and
                // column names from the new custom database, not from the standard one.
                var script = new FbScript(Resources.Migration008_DownCustomSchema);
                script.Parse();
                var execution = new FbBatchExecution(customConnection);
                execution.AppendSqlStatements(script);
                execution.Execute();
            }

            using (var standardConnection = new FbConnection(standardConnectionString))
            {
                standardConnection.Open();
                using (var customConnection = new FbConnection(customConnectionString))
                {
                    customConnection.Open();

                    // The transaction is on the custom connection, where the inserts go; the
                    // SELECTs on the standard connection run outside it.
                    var transaction = customConnection.BeginTransaction();

                    foreach (var tableName in TableNames(customConnection))
                    {
                        var columnNames = ColumnNames(customConnection, tableName).ToList();

                        // Only standard rows marked ULSDEFINED = 'F', the marker Up writes, are
                        // read. Only the custom table's columns are selected, so ULSDEFINED itself
                        // is copied only if the custom schema has it.
                        using (var command = new FbCommand
                        {
                            Connection = standardConnection,
                            CommandText = "SELECT " + string.Join(", ", columnNames) + $" FROM {tableName} WHERE ULSDEFINED = 'F'"
                        })
                        {
                            Logger.Trace($"Selecting from {command.Connection.Database}: {command.CommandText}");

                            var reader = command.ExecuteReader();
                            // Same shape as the insert in Up, but without the ULSDEFINED column.
                            var insertStatement = $"INSERT INTO {tableName} (" + string.Join(", ", columnNames) + ") VALUES (" + string.Join(", ", columnNames.Select(name => $"@{name}")) + ")";
                            Logger.Trace("Inserting into {0} {1}", customConnection.Database, insertStatement);

                            while (reader.Read())
                            {
                                using (var insert = new FbCommand(insertStatement, customConnection, transaction))
                                {
                                    foreach (var columnName in columnNames)
                                    {
                                        insert.Parameters.AddWithValue($"@{columnName}", reader[columnName]);
                                    }

                                    insert.ExecuteNonQuery();
                                }
                            }
                        }
                    }

                    transaction.Commit();
                }

                // Runs only after the copy has committed, so the rows are read before this script
                // changes the standard database.
                Logger.Debug("Running Migration008_Down on {0}", standardConnection.Database);
                var script = new FbScript(Resources.Migration008_Down);
                script.Parse();
                var execution = new FbBatchExecution(standardConnection);
                execution.AppendSqlStatements(script);
                execution.Execute();
            }
        }
    }
}
