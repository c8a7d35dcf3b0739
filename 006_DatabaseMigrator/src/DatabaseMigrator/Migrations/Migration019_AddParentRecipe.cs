/*
 * Step 19 pairs the stored Migration019 upgrade and downgrade scripts for FbScriptMigration to
 * run.
 */
using DatabaseMigrator.Properties;

namespace DatabaseMigrator.Migrations
{
    [Migration(19)]
    internal class Migration019AddParentRecipe : FbScriptMigration
    {
        public Migration019AddParentRecipe()
        {
            UpScript = Resources.Migration019_Up;
            DownScript = Resources.Migration019_Down;
        }
    }
}
