/*
 * Step 28 assigns the stored Migration028 upgrade and downgrade scripts for FbScriptMigration.
 */
using DatabaseMigrator.Properties;

namespace DatabaseMigrator.Migrations
{
    [Migration(28)]
    internal class Migration028New93Data : FbScriptMigration
    {
        public Migration028New93Data()
        {
            UpScript = Resources.Migration028_Up;
            DownScript = Resources.Migration028_Down;
        }
    }
}
