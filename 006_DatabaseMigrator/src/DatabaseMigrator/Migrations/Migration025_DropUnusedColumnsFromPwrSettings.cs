/*
 * Step 25 gives FbScriptMigration the stored Migration025 upgrade and downgrade scripts, one for
 * each direction.
 */
using DatabaseMigrator.Properties;

namespace DatabaseMigrator.Migrations
{
    [Migration(25)]
    internal class Migration025DropUnusedColumnsFromPwrSettings : FbScriptMigration
    {
        public Migration025DropUnusedColumnsFromPwrSettings()
        {
            UpScript = Resources.Migration025_Up;
            DownScript = Resources.Migration025_Down;
        }
    }
}
