using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;
using FirebirdSql.Data.Services;
using System.Data;
using System.IO;
using NLog;

namespace DatabaseMigrator
{
    /// <summary>
    /// One standard file plus a custom file whose name is derived from it; the custom file is
    /// listed until migration 8 has been passed. All files are opened as embedded Firebird.
    /// </summary>
    public class FirebirdDatabase : IDatabase
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly string _filename;
        private const uint VersionWhenMergedIntoSingleFile = 8;
        /// <summary>
        /// Resolved once when the class is first used. A FileNotFoundException here reaches callers
        /// wrapped in a TypeInitializationException.
        /// </summary>
        private static readonly string _dllFilename = FbClientDllPath();

        public FirebirdDatabase(string standardFilename)
        {
            _filename = standardFilename;
        }

        /// <summary>
        /// Reads only the standard file. An empty DB_VERSION returns 0, the same value as having
        /// migration 0 applied.
        /// </summary>
        public uint GetLastUpMigrationVersion()
        {
            if (!File.Exists(_filename))
                throw new DatabaseDoesNotExist();
            using (var connection = new FbConnection(ConnectionString(_filename)))
            {
                connection.Open();
                //RDB$DB_KEY ends in the record number, least significant byte first: reversed, it sorts in insertion order
                using (var command = new FbCommand("SELECT FIRST 1 ID FROM DB_VERSION ORDER BY REVERSE(RDB$DB_KEY) DESC",
                    connection))
                {
                    var reader = command.ExecuteReader();
                    if (reader.Read())
                    {
                        return (uint) reader.GetInt32(0);
                    }
                }
            }
            return 0;
        }

        public IBackup Backup()
        {
            return new FirebirdBackup(this);
        }


        public IEnumerable<string> Filenames
        {
            get
            {
                //Even when the custom database version is set to 08, we still might not be up to migration 008
                //because we could be in a pre-008 (but post-002?) migration state.  So we unconditionally return
                //both filenames even when they are the same.
                yield return _filename;
                try
                {
                    // This opens the standard file on every enumeration, and ConnectionStrings
                    // enumerates it too. The test is strictly greater, so at exactly 8 the custom
                    // file is still listed.
                    if (GetLastUpMigrationVersion() > VersionWhenMergedIntoSingleFile)
                        yield break;
                }
                catch (DatabaseDoesNotExist)
                {
                }

                string customFilename;
                // Replace acts on the whole path. "Materials.fdb" becomes "MatCustom.fdb";
                // "MATERIALS.FDB" becomes "MATCUSTOM.FDB".
                if (_filename.Contains("aterials"))
                    customFilename = _filename.Replace("erials", "Custom");
                else if (_filename.Contains("MATERIALS"))
                    customFilename = _filename.Replace("ERIALS", "CUSTOM");
                else
                    throw new NotImplementedException("No rule to derive custom database filename");
                Logger.Debug("Custom database at {0}...", customFilename);
                yield return customFilename;
            }
        }

        /// <summary>
        /// Same order as Filenames, with the standard file first; FirebirdBackup pairs the two by
        /// position.
        /// </summary>
        public IEnumerable<string> ConnectionStrings => Filenames.Select(ConnectionString);

        private static string FbClientDllPath()
        {
            // Checked in this order, and the first existing file wins. If none exists,
            // FileNotFoundException is thrown.
            var dllLikelyLocations = new List<string>
            {
                //But for development, this dll may be in the same folder as the .exe
                Path.Combine(Path.GetDirectoryName(Assembly.GetCallingAssembly().Location), "fbclient.dll"),

                //Otherwise, try the old UCP1 installation directory
                @"C:\Program Files (x86)\ulsdb\fbclient.dll",

                @"C:\Program Files\ulsdb\fbclient.dll"
            };
            foreach (var dll in dllLikelyLocations)
            {
                if (File.Exists(dll))
                {
                    Logger.Debug("Using Firebird client library {0}", dll);
                    return dll;
                }
            }
            throw new FileNotFoundException();
        }

        /// <summary>
        /// Pooling is off, so disposing each connection releases the embedded database file.
        /// </summary>
        private static string ConnectionString(string filename)
        {
            return new FbConnectionStringBuilder
            {
                Database = filename,
                UserID = "SYSDBA",
                Password = "masterkey",
                Charset = FbCharset.Utf8.ToString(),//Allow ASCII-safe Encoding where invalid UTF8 was accepted by the PELVEBEX
                ServerType = FbServerType.Embedded,
                ClientLibrary = _dllFilename,
                IsolationLevel = IsolationLevel.Snapshot,

                //We don't want to connection pool the embedded Firebird single-user database
                Pooling = false
            }.ToString();
        }

        public void SetMigrationVersion(uint version)
        {
            Logger.Debug("Recording migration {0}...", version);
            // At version 8 or above, the loop stops after the first file, the standard one. Below
            // 8, every listed file gets a row.
            foreach (var connectionString in ConnectionStrings)
            {
                using (var connection = new FbConnection(connectionString))
                {
                    connection.Open();
                    Logger.Debug("Recording migration {0} in {1}", version, connection.Database);
                    using (var command =
                        new FbCommand("INSERT INTO DB_VERSION (ID, VERSIONSTRING) VALUES (@VERSION, @COMMENT)",
                            connection))
                    {
                        command.Parameters.Add("@VERSION", (int) version);
                        // Informational only; GetLastUpMigrationVersion reads only ID.
                        command.Parameters.Add("@COMMENT", $"{DateTime.Now:F}");
                        command.ExecuteNonQuery();
                    }

                    //From this version on there is only a single database file to record in
                    if (version >= VersionWhenMergedIntoSingleFile)
                        break;
                }
            }
        }
    }
}
