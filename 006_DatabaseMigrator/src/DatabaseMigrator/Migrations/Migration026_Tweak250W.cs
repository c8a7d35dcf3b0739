/*
 * Step 26 assigns the stored Migration026 upgrade and downgrade scripts for FbScriptMigration.
 */
using DatabaseMigrator.Properties;

namespace DatabaseMigrator.Migrations
{
    [Migration(26)]
    internal class Migration026Tweak250W : FbScriptMigration
    {
        public Migration026Tweak250W()
        {
            UpScript = Resources.Migration026_Up;
            DownScript = Resources.Migration026_Down;
        }
    }
}
