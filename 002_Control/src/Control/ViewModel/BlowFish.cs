namespace Control.ViewModel
{
    /// <summary>The Blowfish cipher's key and initialisation vector, as the remote login sets them up.</summary>
    public class BlowFish
    {
        /// <summary>
        /// Set IV after constructing with the key. The constructor takes only the key.
        /// </summary>
        public BlowFish(byte[] key)
        {
        }

        public byte[] IV { get; set; }
    }
}
