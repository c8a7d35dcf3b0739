/*
 * Upgrade-only step 18: gives FbScriptMigration the stored Migration018_Up script and assigns no
 * downgrade script.
 */
using DatabaseMigrator.Properties;

namespace DatabaseMigrator.Migrations
{
    [Migration(18)]
    internal class Migration018FiberHz50000ForWaveform0 : FbScriptMigration
    {
        public Migration018FiberHz50000ForWaveform0()
        {
            UpScript = Resources.Migration018_Up;
        }
    }
}
