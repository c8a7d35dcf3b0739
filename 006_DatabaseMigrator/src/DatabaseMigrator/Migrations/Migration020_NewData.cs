/*
 * Supplies the stored Migration020 upgrade and downgrade scripts to FbScriptMigration as step 20.
 */
using DatabaseMigrator.Properties;

namespace DatabaseMigrator.Migrations
{
    [Migration(20)]
    internal class Migration020NewData : FbScriptMigration
    {
        public Migration020NewData()
        {
            UpScript = Resources.Migration020_Up;
            DownScript = Resources.Migration020_Down;
        }
    }
}
