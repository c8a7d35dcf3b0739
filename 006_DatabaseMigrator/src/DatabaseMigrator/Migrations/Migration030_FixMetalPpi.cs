/*
 * Upgrade-only step 30: gives FbScriptMigration the stored Migration030_Up script and nothing
 * else.
 */
using DatabaseMigrator.Properties;

namespace DatabaseMigrator.Migrations
{
    [Migration(30)]
    internal class Migration030FixMetalPpi : FbScriptMigration
    {
        public Migration030FixMetalPpi()
        {
            UpScript = Resources.Migration030_Up;
        }
    }
}
