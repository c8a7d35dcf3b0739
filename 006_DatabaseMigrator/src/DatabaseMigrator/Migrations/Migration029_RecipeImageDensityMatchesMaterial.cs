/*
 * Upgrade-only step 29: assigns the stored Migration029_Up script to FbScriptMigration and sets no
 * downgrade script.
 */
using DatabaseMigrator.Properties;

namespace DatabaseMigrator.Migrations
{
    [Migration(29)]
    internal class Migration029RecipeImageDensityMatchesMaterial : FbScriptMigration
    {
        public Migration029RecipeImageDensityMatchesMaterial()
        {
            UpScript = Resources.Migration029_Up;
        }
    }
}
