/*
 * Creates a starter recipe for each material in MATERIALS that does not have one yet, copying the
 * material's defaults and choosing up to three pens from the power and cut tables. All reads run
 * in a transaction on the first connection string, and all writes run in a separate transaction on
 * the second, so Up needs at least two strings. For each material it probes PWR_SETTINGS and
 * CUT_DATA per wavelength, builds a Pen list, then inserts one RECIPES row plus one PEN_SETTINGS
 * row per pen. Both transactions commit only after every material has been handled, and Down does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using NLog;

namespace DatabaseMigrator.Migrations
{
    [Migration(6)]
    public class Migration006CreateRecipes : IMigration
    {
        static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Order matters here: orphan pen rows are deleted and existing x000 recipes are collected
        /// before any insert, so the skip check only sees recipes that existed when the migration
        /// started.
        /// </summary>
        public void Up(IDatabase database)
        {
            // The strings are turned into a list so they can be indexed. With fewer than two, the
            // second index throws before anything is deleted or inserted.
            var connStrings = database.ConnectionStrings.ToList();
            // Ordering by MATERIALID makes recipes and their log lines come out in a fixed
            // sequence.
            const string select = @"SELECT MATERIALID, DEFAULTTHICKNESS, IMAGEDENSITY, VECTORMARKPPI, VECTORCUTPPI
                        FROM MATERIALS
                        ORDER BY MATERIALID";
            // Nobody had defined any explicit recipes yet, probably because they didn't know what it was/that they
            // needed to. So use these to create some that are similar settings to prior versions.
            using var selectConn = new FbConnection(connStrings[0]);
            selectConn.Open();
            // Every read of MATERIALS, PWR_SETTINGS and CUT_DATA below runs inside this
            // transaction.
            var selectTransaction = selectConn.BeginTransaction();
            using var updateConn = new FbConnection(connStrings[1]);
            updateConn.Open();
            // Every delete and insert below uses this transaction, so none of it is visible to
            // other connections until the Commit at the end.
            var updateTransaction = updateConn.BeginTransaction();
            // Removes PEN_SETTINGS rows whose RECIPEID has no RECIPES row. This stops a leftover
            // row under, say, 5000 from sitting beside the pens inserted below for a new recipe
            // 5000.
            using (var deleteCmd = new FbCommand(@"DELETE FROM PEN_SETTINGS WHERE RECIPEID NOT IN (SELECT RECIPEID FROM RECIPES)", updateConn,
                    updateTransaction))
            {
                deleteCmd.ExecuteNonQuery();
            }
            // Holds the material IDs that already own a recipe numbered materialId * 1000.
            var materialRecipesWeHaveAlready = new HashSet<int>();
            // Only IDs that are exact multiples of 1000 count: RECIPEID 5000 yields material 5,
            // while 5001 is ignored. The query runs in the write transaction, after the orphan
            // delete.
            using var selectExistingCmd = new FbCommand(@"SELECT RECIPEID/1000
                        FROM RECIPES
                        WHERE MOD(RECIPEID, 1000) = 0", updateConn, updateTransaction);
            var readerExisting = selectExistingCmd.ExecuteReader();
            while (readerExisting.Read())
            {
                materialRecipesWeHaveAlready.Add(readerExisting.GetInt32(0));
            }

            // This reader stays open for the whole per-material loop, and the probe queries inside
            // the loop use the same connection and transaction.
            using var cmd = new FbCommand(select, selectConn, selectTransaction);
            Logger.Trace("Select query: {0}", cmd.CommandText);
            
            var reader = cmd.ExecuteReader();

            Logger.Debug("Creating recipes...");
            // Upper bound of the LASERMODE values probed; each loop below tries 0, 1 and 2 in that
            // order.
            const int WAVELENGTH_CO2 = 2;

            while (reader.Read())
            {
                var materialId = reader.GetInt32(0);
                if (materialRecipesWeHaveAlready.Contains(materialId))
                {
                    // If we already have an x000 recipe - we must assume it's already valid and we don't want to
                    // corrupt it or otherwise mess up the user's hard work (or step on anything that calls itself
                    // "recipe 1000")
                    continue;
                }
                Logger.Debug("Creating recipe for {0}", materialId);
                // Only thickness is read as Int32. Density and both PPIs are read as Int16 and
                // passed unchanged to RECIPES, and the PPIs also go to the mark and cut pens.
                var defaultThickness = reader.GetInt32(1);
                var defaultImageDensity = reader.GetInt16(2);
                var defaultVectorMarkPpi = reader.GetInt16(3);
                var defaultVectorCutPpi = reader.GetInt16(4);
                // Recipe IDs follow the x000 scheme checked above: material 7 becomes recipe 7000.
                var recipeId = materialId * 1000;

                // Pens are appended in engrave, mark, cut order, so the list ends with zero to
                // three entries. That order also fixes the character order of the per-pen strings
                // below.
                var pens = new List<Pen>();
                // Lookup laser wavelength settings.
                var processLaserWavelengths = new Dictionary<PenProcess, char>
                {
                    { PenProcess.Engrave,  '*' },
                    { PenProcess.Mark,  '*' },
                    { PenProcess.Cut,  '*' },
                };

                // Engrave pen: the lowest wavelength with at least one PWR_SETTINGS row of
                // positive raster power and speed adds a black engrave pen. If none of 0 to 2
                // qualifies, no engrave pen is added.
                for (var wavelength = 0; wavelength <= WAVELENGTH_CO2; wavelength++)
                {
                    const string goQuery = @"SELECT COUNT(*)
                                    FROM PWR_SETTINGS
                                    WHERE MATERIALID = @MATERIALID
                                    AND LASERMODE = @WAVELENGTH
                                    AND RASTERPOWER > 0
                                    AND RASTERSPEED > 0";
                    using var cmdGo = new FbCommand(goQuery, selectConn, selectTransaction);
                    cmdGo.Parameters.AddWithValue("@MATERIALID", materialId);
                    Logger.Trace("Select query for material {0} wavelength {1}: {2}", materialId, wavelength, cmdGo.CommandText);
                    cmdGo.Parameters.AddWithValue("@WAVELENGTH", wavelength);
                    // COUNT(*) comes back boxed, so Convert.ToInt32 turns it into an int before
                    // the comparison.
                    var galvo = Convert.ToInt32(cmdGo.ExecuteScalar()) > 0;
                    if (galvo)
                    {
                        pens.Add(new Pen()
                        {
                            PenId = PenColor.Black,
                            Process = PenProcess.Engrave,
                        });
                        processLaserWavelengths[PenProcess.Engrave] = wavelength.SingleDecimalDigit();
                        // Stops at the first match, so a material with settings at both wavelength
                        // 0 and 2 gets engrave wavelength 0.
                        break;
                    }
                }
                // Mark pen: the same search on the vector mark power and speed columns. A hit adds
                // a blue pen carrying the material's vector mark PPI.
                for (var wavelength = 0; wavelength <= WAVELENGTH_CO2; wavelength++)
                {
                    const string vectorMarkQuery = @"SELECT COUNT(*)
                                    FROM PWR_SETTINGS
                                    WHERE MATERIALID = @MATERIALID
                                    AND LASERMODE = @WAVELENGTH
                                    AND VECTORMARKPOWER > 0
                                    AND VECTORMARKSPEED > 0";
                    using var vectorMarkCmd = new FbCommand(vectorMarkQuery, selectConn, selectTransaction);
                    vectorMarkCmd.Parameters.AddWithValue("@MATERIALID", materialId);
                    Logger.Trace("Select query for material {0} wavelength {1}: {2}", materialId, wavelength, vectorMarkCmd.CommandText);
                    vectorMarkCmd.Parameters.AddWithValue("@WAVELENGTH", wavelength);
                    var vectorMark = Convert.ToInt32(vectorMarkCmd.ExecuteScalar()) > 0;
                    if (vectorMark)
                    {
                        pens.Add(new Pen()
                        {
                            PenId = PenColor.Blue,
                            Process = PenProcess.Mark,
                            Ppi = defaultVectorMarkPpi
                        });
                        processLaserWavelengths[PenProcess.Mark] = wavelength.SingleDecimalDigit();
                        break;
                    }
                }
                // Cut pen: any CUT_DATA row for the material at a wavelength is enough. The lowest
                // such wavelength adds a red pen with the vector cut PPI.
                for (var wavelength = 0; wavelength <= WAVELENGTH_CO2; wavelength++)
                {
                    //vector cut
                    const string vectorCutQuery = @"SELECT DISTINCT CUTDEPTH
                                    FROM CUT_DATA
                                    WHERE MATERIALID = @MATERIALID
                                    AND LASERMODE = @WAVELENGTH";
                    using var vectorCutCmd = new FbCommand(vectorCutQuery, selectConn, selectTransaction);
                    vectorCutCmd.Parameters.AddWithValue("@MATERIALID", materialId);
                    Logger.Trace("Select query for material {0} wavelength {1}: {2}", materialId, wavelength, vectorCutCmd.CommandText);
                    vectorCutCmd.Parameters.AddWithValue("@WAVELENGTH", wavelength);
                    var vectorCutReader = vectorCutCmd.ExecuteReader();
                    if (vectorCutReader.Read())
                    {
                        pens.Add(new Pen()
                        {
                            PenId = PenColor.Red,
                            Process = PenProcess.Cut,
                            Ppi = defaultVectorCutPpi
                        });
                        processLaserWavelengths[PenProcess.Cut] = wavelength.SingleDecimalDigit();

                        // Because of DISTINCT, a second successful Read means at least two
                        // different depths. Depths {3} set the thickness to 3, while depths {3, 6}
                        // leave the MATERIALS default.
                        var cutDepth = vectorCutReader.GetInt32(0);
                        if (!vectorCutReader.Read()) // if there are multiple thicknesses, keep the material's default
                        {
                            defaultThickness = cutDepth;
                        }
                        break;
                    }
                }

                // Only the ten parameters vary per material. Every other column gets the same
                // fixed literal in every generated recipe, and RECIPENAME is left empty.
                const string stmt = @"INSERT INTO RECIPES (
                                    RECIPEID, MATERIALTHICKNESS, IMAGEDENSITY, VECTORCUTPPI, VECTORMARKPPI,
                                    PENLASERMODES, PENIDS, PENLASERSELECTS, PENPROCESSES, PENRECORDEXISTS,
                                    ENABLED, EXTENDED, CENTERIMAGE, COLORINVERTED, DITHERTYPE,
                                    FIELDX, FIELDY, FIXTURESIZE, FIXTURETYPE, LASERID1, LASERID2, LASERID3,
                                    RECIPENAME, MERGEPAGES, MIRRORED, PRINTDIREC, PRINTMODE, SUPERSPEED,
                                    RASTERADJUST, RASTERAIRSPEED, VECTORACCELERATION, VECTORCORNERERROR,
                                    DATESTAMP, VECTORCUTADJUST, VECTORCUTAIRSPEED,
                                    VECTORMARKADJUST, VECTORMARKAIRSPEED, VECTOROPTIMIZER, VECTORSIMPLIFICATION,
                                    RASTERSTROKEMARGIN, RASTERSTROKETYPE, READONLY, POWERTABLEID, REDUCTIONWIDTH,
                                    SIMMERPOWER, ROTARYDIAMETER, TAPERINDEX, TEXTURESCALE
                                ) VALUES (
                                    @RECIPEID, @MATERIALTHICKNESS, @IMAGEDENSITY, @VECTORCUTPPI, @VECTORMARKPPI,
                                    @PENLASERMODES, @PENIDS, @PENLASERSELECTS, @PENPROCESSES, @PENRECORDEXISTS,
                                    'T', 'F', 'F', 'F', '1',
                                    10160, 6096, 0, 0, 30, 26, 1,
                                    '', 0, 'F', 'D', 0, 'F',
                                    0, 0, 500, 5,
                                    '19700101000000', 0, 0,
                                    0, 0, 2, 3,
                                    0, '0', 'F', 0, 0,
                                    8000, 0, 0, 0
                                )";
                using var insertRecipe = new FbCommand(stmt, updateConn, updateTransaction);
                insertRecipe.Parameters.AddWithValue("@RECIPEID", recipeId);
                insertRecipe.Parameters.AddWithValue("@MATERIALTHICKNESS", defaultThickness);
                insertRecipe.Parameters.AddWithValue("@IMAGEDENSITY", defaultImageDensity);
                insertRecipe.Parameters.AddWithValue("@VECTORCUTPPI", defaultVectorCutPpi);
                insertRecipe.Parameters.AddWithValue("@VECTORMARKPPI", defaultVectorMarkPpi);
                // PENLASERMODES always has exactly three characters, one per process in this
                // order, even when pens is empty; with no pens found it is "***".
                var laserModeOrder = new List<PenProcess>
                {
                    PenProcess.Engrave, PenProcess.Mark, PenProcess.Cut
                };
                var penLaserModes = string.Join("", laserModeOrder.Select(p => processLaserWavelengths[p]));

                // Fill the old pen slots with PEN_SETTINGS table contents
                var pnIds = string.Join("", pens.Select(p => (int)p.PenId));
                var penLaserSelects = string.Join("", pens.Select(p => '7'));
                var penProcesses = string.Join("", pens.Select(p => p.PenProcessForRecipesTable));
                var penRecordExists = string.Join("", pens.Select(p => '1'));

                insertRecipe.Parameters.AddWithValue("@PENLASERMODES", penLaserModes);
                insertRecipe.Parameters.AddWithValue("@PENIDS", pnIds);
                insertRecipe.Parameters.AddWithValue("@PENLASERSELECTS", penLaserSelects);
                insertRecipe.Parameters.AddWithValue("@PENPROCESSES", penProcesses);
                insertRecipe.Parameters.AddWithValue("@PENRECORDEXISTS", penRecordExists);
                Logger.Trace("Insert recipe {0}: {1}", recipeId, insertRecipe.CommandText);
                // A failed insert is logged with every parameter value and rethrown, so the
                // commits at the end are never reached.
                try
                {
                    insertRecipe.ExecuteNonQuery();
                }
                catch (FbException e)
                {
                    Logger.Error(e, "Error while inserting RECIPEID={0}, MATERIALTHICKNESS={1}, IMAGEDENSITY={2}, VECTORCUTPPI={3}, VECTORMARKPPI={4}, PENLASERMODES={5}, PENIDS={6}, PENLASERSELECTS={7}, PENPROCESSES={8}, PENRECORDEXISTS={9}",
                        recipeId, defaultThickness, defaultImageDensity, defaultVectorCutPpi,
                        defaultVectorMarkPpi, penLaserModes, pnIds, penLaserSelects, penProcesses, penRecordExists);
                    throw;
                }

                // Adds one PEN_SETTINGS row per pen, keyed by the recipe ID and the pen's colour
                // value. Power, speed and the other settings are the same fixed literals for every
                // pen.
                foreach (var pen in pens)
                {
                    const string stmt2 = @"INSERT INTO PEN_SETTINGS (
                                        RECIPEID, PENID, AIRSPEED, DUTYCYCLE, FIBERFREQ, FIBERWAVE,
                                        KEEPINSIDE, KERFCOMP, KERFWIDTH, LASERSEL, NUMPULSES,
                                        PENMODE, PIERCEMODE, POWER1, POWER2, POWER3, PPI,
                                        REPEATCNT, SPEED, THICKNESS
                                    ) VALUES (
                                        @RECIPEID, @PENID, 0, 1, 0, 0,
                                        0, 0, 0, '7', 0,
                                        @PENMODE, 0, 100, 100, 100, @PPI,
                                        0, 100, 0
                                    )";
                    using var insertPen = new FbCommand(stmt2, updateConn, updateTransaction);
                    Logger.Trace("Insert recipe {0}, {1} pen: {2}", recipeId, pen.PenId, insertPen.CommandText);
                    insertPen.Parameters.AddWithValue("@RECIPEID", recipeId);
                    var penId = (int)pen.PenId;
                    insertPen.Parameters.AddWithValue("@PENID", penId);
                    // Engrave, mark and cut pens get PENMODE 1, 2 and 18 respectively.
                    insertPen.Parameters.AddWithValue("@PENMODE", pen.PenModeForPenSettingsTable);
                    // An engrave pen never has Ppi set, so its PPI is written as 0.
                    insertPen.Parameters.AddWithValue("@PPI", pen.Ppi);
                    try
                    {
                        insertPen.ExecuteNonQuery();
                    }
                    catch (FbException e)
                    {
                        Logger.Error(e, "Error while inserting RECIPEID={0}, PENID={1}, PENMODE={2}, PPI={3}",
                            recipeId, penId, pen.PenModeForPenSettingsTable, pen.Ppi);
                        throw;
                    }
                }
            }
            // The write transaction commits first. The read transaction made no changes, so its
            // commit only ends it.
            updateTransaction.Commit();
            selectTransaction.Commit();
        }

        /// <summary>
        /// These numeric values are what PenProcessForRecipesTable turns into one character per pen
        /// in PENPROCESSES.
        /// </summary>
        enum PenProcess
        {
            Engrave = 0,
            Mark = 1,
            Cut = 2,
        };

        /// <summary>
        /// These values are stored as pen IDs: joined into PENIDS and written to
        /// PEN_SETTINGS.PENID.
        /// </summary>
        enum PenColor
        {
            Black = 0,
            Red = 1,
            Blue = 4,
        };

        /// <summary>
        /// One pen chosen for a recipe. PenId and Process are always set, but Ppi only for mark and
        /// cut pens.
        /// </summary>
        class Pen
        {
            public PenColor PenId;
            public PenProcess Process;
            public int Ppi;

            public char PenProcessForRecipesTable => ((int)Process).SingleDecimalDigit();

            /// <summary>
            /// The default arm throws, and it can only be reached for a Process value outside the
            /// three defined members.
            /// </summary>
            public int PenModeForPenSettingsTable => Process switch
            {
                PenProcess.Engrave => 1,
                PenProcess.Mark => 2,
                PenProcess.Cut => 18,
                _ => throw new Exception()
            };
        };

        /// <summary>
        /// Nothing is undone: recipes and pen rows created by Up stay in place, and the orphan rows
        /// it deleted are not restored.
        /// </summary>
        public void Down(IDatabase database) { }
    }
}
