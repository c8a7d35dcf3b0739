using DatabaseMigrator.Properties;

namespace DatabaseMigrator.Migrations
{
    /// <summary>
    ///     Replace all Wolverine 250 W with Wolverine 250 \u03A9 in the LT05 and LS05 class
    ///     data sheets, to correctly encode the character Ω in the complicated coded character set
    ///     jiggery-pokery of Firebird.
    /// </summary>
    [Migration(23)]
    class Migration023Wolverine250W : FbScriptMigration
    {
        /// <summary>
        /// Both scripts are set, so this migration can run up as well as down.
        /// </summary>
        public Migration023Wolverine250W()
        {
            UpScript = Resources.Migration023_Up;
            DownScript = Resources.Migration023_Down;
        }
    }
}
