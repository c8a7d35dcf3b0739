/*
 * Backs up every file of a Firebird database when constructed and can later restore those files
 * from the backups. The constructor pairs the database's file names with its connection strings by
 * position. It backs each file up to a timestamped file in the temp folder and maps the connection
 * string to that backup. A file that cannot be backed up, because access is denied or it does not
 * exist, is logged and skipped, so Restore touches only files that were backed up. Any other
 * Firebird error is rethrown and ends construction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Services;
using NLog;

namespace DatabaseMigrator
{
    public class FirebirdBackup : IBackup
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Contains only connection strings whose backup succeeded.
        /// </summary>
        private readonly IDictionary<string, string> _backupFilenames;

        public FirebirdBackup(FirebirdDatabase database)
        {
            // The two lists are enumerated separately and then indexed together, so they must
            // match in length and order.
            var originalFilenames = database.Filenames.ToList();
            var connectionStrings = database.ConnectionStrings.ToList();

            _backupFilenames = new Dictionary<string, string>();
            for (var i = 0; i < connectionStrings.Count; ++i)
            {
                var connectionString = connectionStrings[i];
                var originalFilename = originalFilenames[i];
                var backupFile = BackupFile(originalFilename);

                try
                {
                    Backup(connectionString, backupFile);
                    _backupFilenames[connectionString] = backupFile;
                }
                catch (FbException e)
                {
                    // A message containing CreateFile, or a missing original file, means the file
                    // cannot be backed up. Any partial backup file is deleted so it is never
                    // restored later.
                    if (e.Message.Contains("CreateFile") || !File.Exists(originalFilename)) //Access denied, or no such file
                    {
                        Logger.Info(e, "Can not backup database at {0}", originalFilename);
                        if (File.Exists(backupFile))
                            File.Delete(backupFile);
                    }
                    else
                    {
                        Logger.Error(e, "Failed to backup {0}", originalFilename);
                        throw;
                    }
                }
            }
        }

        private static void Backup(string connectionString, string filename)
        {
            var backup = new FbBackup
            {
                Options = FbBackupFlags.IgnoreLimbo
            };
            var backupFile = new FbBackupFile(filename, 2048);
            backup.BackupFiles.Add(backupFile);

            backup.ConnectionString = connectionString;
            backup.ServiceOutput += ServiceOutput;
            backup.Verbose = true;
            backup.Execute();
            // Success is judged by the backup file existing. A missing file raises a plain
            // Exception, which the constructor's FbException handler does not catch, so it always
            // propagates.
            if (File.Exists(filename))
                Logger.Info("Backed up database to {0}", filename);
            else
            {
                Logger.Error("Failed to create backup at {0}", filename);
                throw new Exception($"Failed to create backup at {filename}");
            }
        }

        private static void ServiceOutput(object sender, ServiceOutputEventArgs e)
        {
            Logger.Trace(e.Message);
        }

        private static void Restore(string connectionString, string filename)
        {
            // A missing backup is logged rather than thrown, so the remaining files are still
            // restored.
            if (!File.Exists(filename))
            {
                Logger.Error("Backup file {0} is missing; unable to restore", filename);
                return;
            }

            var restore = new FbRestore();

            var backupFile = new FbBackupFile(filename, 2048);
            restore.BackupFiles.Add(backupFile);

            restore.ConnectionString = connectionString;
            // Create together with Replace overwrites the current database file with the restored
            // copy.
            restore.Options = FbRestoreFlags.Create | FbRestoreFlags.Replace;
            restore.ServiceOutput += ServiceOutput;
            restore.Verbose = true;
            restore.Execute();
            Logger.Info("Restored database from {0}", filename);
        }

        public void Restore()
        {
            foreach (var kvp in _backupFilenames)
            {
                var connectionString = kvp.Key;
                var backupFile = kvp.Value;

                Restore(connectionString, backupFile);
            }
        }

        /// <summary>
        /// The name is the UTC time in yyyyMMddTHHmmss form, a hyphen, and the database file name
        /// with a gbk extension. Two backups of the same file within one second get the same name.
        /// </summary>
        private static string BackupFile(string filename)
        {
            //Backup to the user's temp folder for redundancy and idempotence
            var folder = Path.GetTempPath();
            var databaseFilename = Path.GetFileName(filename);
            var gbkFilename = Path.ChangeExtension(databaseFilename, "gbk");

            //But also include the current time for archival retrieval purposes when not idempotent (for example,
            //when a database is filled gradually during the day)
            var gbk = $"{DateTime.UtcNow:yyyyMMddTHHmmss}-{gbkFilename}";
            return Path.Combine(folder, gbk);
        }
    }
}
