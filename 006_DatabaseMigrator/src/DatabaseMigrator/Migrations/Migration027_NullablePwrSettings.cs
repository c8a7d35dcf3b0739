/*
 * Step 27 assigns the stored Migration027 upgrade and downgrade scripts for FbScriptMigration to
 * run.
 */
using DatabaseMigrator.Properties;

namespace DatabaseMigrator.Migrations
{
    [Migration(27)]
    internal class Migration027NullablePwrSettings : FbScriptMigration
    {
        public Migration027NullablePwrSettings()
        {
            UpScript = Resources.Migration027_Up;
            DownScript = Resources.Migration027_Down;
        }
    }
}
