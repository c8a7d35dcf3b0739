/*
 * Step 31 supplies the stored Migration031 upgrade and downgrade scripts to FbScriptMigration.
 */
using DatabaseMigrator.Properties;

namespace DatabaseMigrator.Migrations
{
    [Migration(31)]
    internal class Migration031150W93Data : FbScriptMigration
    {
        public Migration031150W93Data()
        {
            UpScript = Resources.Migration031_Up;
            DownScript = Resources.Migration031_Down;
        }
    }
}
