/*
 * Tags a migration class with its version, which becomes its list position.
 */
using System;

namespace DatabaseMigrator
{
    public class MigrationAttribute : Attribute
    {
        public uint VersionNumber;

        public MigrationAttribute(uint versionNumber)
        {
            VersionNumber = versionNumber;
        }
    }
}
