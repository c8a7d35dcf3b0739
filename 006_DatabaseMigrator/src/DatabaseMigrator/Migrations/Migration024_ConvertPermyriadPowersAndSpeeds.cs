/*
 * Step 24 gives FbScriptMigration the stored Migration024 upgrade and downgrade scripts, one for
 * each direction.
 */
using DatabaseMigrator.Properties;

namespace DatabaseMigrator.Migrations
{
    [Migration(24)]
    internal class Migration024ConvertPermyriadPowersAndSpeeds : FbScriptMigration
    {
        public Migration024ConvertPermyriadPowersAndSpeeds()
        {
            UpScript = Resources.Migration024_Up;
            DownScript = Resources.Migration024_Down;
        }
    }
}
