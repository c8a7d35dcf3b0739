/*
 * Corrects the SHOULDERPROFILE value of the STAMPS row with STAMPID 1 in the standard database,
 * using a single UPDATE over one connection.
 */
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using NLog;

namespace DatabaseMigrator.Migrations
{
    [Migration(10)]
    public class Migration010FixNormalStampRecord : IMigration
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public void Up(IDatabase database)
        {
            using (var connection = new FbConnection(database.ConnectionStrings.First()))
            {
                connection.Open();
                // The update matches only while the row still holds the exact old value, so
                // running it again, or against a row already changed, affects nothing.
                using (var command = new FbCommand(@"UPDATE STAMPS
                    SET SHOULDERPROFILE='000100300300410410540540620620770770880'
                    WHERE STAMPID=1
                    AND SHOULDERPROFILE='00010300300410410540540620620770770880'", connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        public void Down(IDatabase database)
        {
            //Nothing - the earlier version is wrong and there's no need to restore it.
        }
    }
}
