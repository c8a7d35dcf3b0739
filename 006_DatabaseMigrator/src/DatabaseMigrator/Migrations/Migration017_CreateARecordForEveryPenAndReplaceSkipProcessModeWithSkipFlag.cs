/*
 * Moves recipes to one PEN_SETTINGS row per pen, then runs a stored script on each connection. Up
 * first expands the per-recipe character strings into rows, one pen position at a time, and only
 * afterwards runs its resource script, so that script sees the new rows. Down runs only its
 * reverse script and does not repeat the row creation.
 */
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;
using NLog;
using DatabaseMigrator.Properties;

namespace DatabaseMigrator.Migrations
{
    [Migration(17)]
    public class Migration017CreateARecordForEveryPenAndReplaceSkipProcessModeWithSkipFlag : IMigration
    {
        static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Reverts only through the stored script, using the same per-connection parse-and-batch
        /// steps as the second half of Up.
        /// </summary>
        public void Down(IDatabase database)
        {
            foreach (var connectionString in database.ConnectionStrings)
            {
                using (var connection = new FbConnection(connectionString))
                {
                    connection.Open();
                    Logger.Debug($"Running Migration017_Down on {connection.Database}");

                    var script = new FbScript(Resources.Migration017_Down);
                    script.Parse();

                    var batch = new FbBatchExecution(connection);
                    batch.AppendSqlStatements(script);
                    batch.Execute(true);
                }
            }
        }

        /// <summary>
        /// Format template whose {0} is a 1-based character position shared by PENIDS,
        /// PENLASERSELECTS and PENPROCESSES, and each selected recipe yields one row for that pen.
        /// The PENIDS character is read as a hex digit 0-F giving PENID 0-15, and any other
        /// character gives NULL. The process character is remapped to new mode codes (0 becomes 1,
        /// 1 becomes 2, 2 becomes 18, 5 becomes 33, 6 becomes 34, 3 and 4 stay) and also picks
        /// which recipe PPI and air speed column is copied, with 0 otherwise. Recipes whose PENIDS
        /// is shorter than the position are skipped, and NOT EXISTS prevents a second row for a
        /// recipe and pen that already has one.
        /// </summary>
        private const string CreatePenRecordsSqlTemplate = @"
            INSERT INTO PEN_SETTINGS (
                RECIPEID,
                PENID,
                LASERSEL,
                PENMODE,
                PPI,
                THICKNESS,
                AIRSPEED,
                DUTYCYCLE, FIBERFREQ, FIBERWAVE,
                KEEPINSIDE, KERFCOMP, KERFWIDTH, NUMPULSES,
                PIERCEMODE, POWER1, POWER2, POWER3,
                REPEATCNT, SPEED
            )
            SELECT
                r.RECIPEID,
                CASE SUBSTRING(r.PENIDS FROM {0} FOR 1)
                    WHEN '0' THEN 0
                    WHEN '1' THEN 1
                    WHEN '2' THEN 2
                    WHEN '3' THEN 3
                    WHEN '4' THEN 4
                    WHEN '5' THEN 5
                    WHEN '6' THEN 6
                    WHEN '7' THEN 7
                    WHEN '8' THEN 8
                    WHEN '9' THEN 9
                    WHEN 'A' THEN 10
                    WHEN 'B' THEN 11
                    WHEN 'C' THEN 12
                    WHEN 'D' THEN 13
                    WHEN 'E' THEN 14
                    WHEN 'F' THEN 15
                    ELSE NULL
                END,
                CAST(SUBSTRING(r.PENLASERSELECTS FROM {0} FOR 1) AS SMALLINT),
                CASE SUBSTRING(r.PENPROCESSES FROM {0} FOR 1)
                    WHEN '0' THEN 1  /* MD_RASTER/RASTONLY: Auto raster */
                    WHEN '1' THEN 2  /* MD_VECTMARK/VECTONLY: Auto vector mark */
                    WHEN '2' THEN 18 /* MD_VECTCUT/CUTVECT: Auto vector cut */
                    WHEN '3' THEN 3  /* MD_NOPRINT: obsolete skip */
                    WHEN '4' THEN 4  /* MD_REGMARK/FIDUCIAL: Registration */
                    WHEN '5' THEN 33 /* MD_CUSTOMR/CUSTRAST: Manual raster */
                    WHEN '6' THEN 34 /* MD_CUSTOMV/CUSTVECT: Manual vector */
                    ELSE NULL
                END,
                CASE SUBSTRING(r.PENPROCESSES FROM {0} FOR 1)
                    WHEN '1' THEN r.VECTORMARKPPI
                    WHEN '2' THEN r.VECTORCUTPPI
                    ELSE 0
                END,
                MATERIALTHICKNESS,
                CASE SUBSTRING(r.PENPROCESSES FROM {0} FOR 1)
                    WHEN '0' THEN r.RASTERAIRSPEED
                    WHEN '1' THEN r.VECTORMARKAIRSPEED
                    WHEN '2' THEN r.VECTORCUTAIRSPEED
                    ELSE 0
                END,
                1, 0, 0,
                0, 0, 0, 0,
                0, 100, 100, 100,
                0, 100
            FROM RECIPES r
            WHERE CHAR_LENGTH(r.PENIDS) >= {0}
            AND NOT EXISTS (
                SELECT 1
                FROM PEN_SETTINGS
                WHERE RECIPEID=r.RECIPEID
                AND PENID=CASE SUBSTRING(r.PENIDS FROM {0} FOR 1)
                    WHEN '0' THEN 0
                    WHEN '1' THEN 1
                    WHEN '2' THEN 2
                    WHEN '3' THEN 3
                    WHEN '4' THEN 4
                    WHEN '5' THEN 5
                    WHEN '6' THEN 6
                    WHEN '7' THEN 7
                    WHEN '8' THEN 8
                    WHEN '9' THEN 9
                    WHEN 'A' THEN 10
                    WHEN 'B' THEN 11
                    WHEN 'C' THEN 12
                    WHEN 'D' THEN 13
                    WHEN 'E' THEN 14
                    WHEN 'F' THEN 15
                    ELSE NULL
                END
            )
            ";

        public void Up(IDatabase database)
        {
            foreach (var connectionString in database.ConnectionStrings)
            {
                using (var connection = new FbConnection(connectionString))
                {
                    connection.Open();

                    // Positions 1 to 16 match the sixteen hex pen ids the template can decode, and
                    // each pass is a separate statement on the same open connection.
                    for (var i = 1; i <= 16; ++i)
                    {
                        // Example: with i = 2 and a recipe whose PENIDS is "3A" and PENPROCESSES
                        // is "02", the inserted row has PENID 10, PENMODE 18, PPI from
                        // VECTORCUTPPI and AIRSPEED from VECTORCUTAIRSPEED, while a recipe with
                        // PENIDS "3" is skipped at this position.
                        var sql = string.Format(CreatePenRecordsSqlTemplate, i);
                        new FbCommand(sql, connection).ExecuteNonQuery();
                    }

                    // Logged only after the pen rows are inserted, just before the resource script
                    // runs.
                    Logger.Debug($"Running Migration017_Up on {connection.Database}");

                    var script = new FbScript(Resources.Migration017_Up);
                    script.Parse();

                    var batch = new FbBatchExecution(connection);
                    batch.AppendSqlStatements(script);
                    batch.Execute(true);
                }
            }
        }
    }
}
