/*
 * Supplies the stored Migration021 upgrade and downgrade scripts to FbScriptMigration as step 21.
 */
using DatabaseMigrator.Properties;

namespace DatabaseMigrator.Migrations
{
    [Migration(21)]
    internal class Migration021NewData : FbScriptMigration
    {
        public Migration021NewData()
        {
            UpScript = Resources.Migration021_Up;
            DownScript = Resources.Migration021_Down;
        }
    }
}
