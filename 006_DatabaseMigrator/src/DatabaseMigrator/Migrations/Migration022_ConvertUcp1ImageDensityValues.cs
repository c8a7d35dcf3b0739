/*
 * Step 22 hands FbScriptMigration the stored Migration022_UpToUCP2 script for upgrading and
 * Migration022_DownToUCP1 for downgrading.
 */
using DatabaseMigrator.Properties;

namespace DatabaseMigrator.Migrations
{
    [Migration(22)]
    internal class Migration022ConvertUcp1ImageDensityValues : FbScriptMigration
    {
        public Migration022ConvertUcp1ImageDensityValues()
        {
            UpScript = Resources.Migration022_UpToUCP2;
            DownScript = Resources.Migration022_DownToUCP1;
        }
    }
}
