/*
 * Finds migrations by reflection: every type in the loaded assemblies with exactly one Migration
 * attribute is sorted by version. The versions are checked to form the unbroken sequence 0, 1, 2
 * and so on, and each type is created with its parameterless constructor. The resulting list index
 * equals the version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DatabaseMigrator
{
    public class DatabaseDoesNotExist : Exception
    {
        public DatabaseDoesNotExist()
        {
        }
    }

    public class DiscontinuityOfMigrations : Exception
    {
        public DiscontinuityOfMigrations(string message) : base(message)
        {
        }
    }

    public class MigrationsFramework
    {
        /// <summary>
        /// Recomputed on every read, so each access scans the assemblies again and creates new
        /// instances.
        /// </summary>
        public static List<IMigration> Migrations
        {
            get
            {
                var migrationTypes = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(assembly => assembly.GetTypes(), (assembly, type) => new {assembly, type})
                    .Select(e => new {e, attributes = e.type.GetCustomAttributes(typeof (MigrationAttribute), false).Cast<MigrationAttribute>()})
                    .Where(e => e.attributes.Count() == 1)
                    .Select(e => new {e, version = e.attributes.First().VersionNumber})
                    .OrderBy(e => e.version)
                    .Select(e => new {e.version, e.e.e.type})
                    .ToList();

                var index = 0;
                foreach (var m in migrationTypes)
                {
                    // Versions 0, 1, 3 fail at index 2 as missing; 0, 1, 1 fail at index 2 as a
                    // duplicate.
                    if (m.version > index)
                        throw new DiscontinuityOfMigrations($"Missing version {index}");
                    if (m.version < index)
                        throw new DiscontinuityOfMigrations($"Duplicate version {index}");
                    ++index;
                }

                // A marked type that does not implement IMigration makes the cast throw.
                return migrationTypes
                    .Select(m => Activator.CreateInstance(m.type))
                    .Cast<IMigration>()
                    .ToList();
            }
        }
    }
}
