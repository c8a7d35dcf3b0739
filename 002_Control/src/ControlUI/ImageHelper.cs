using System.Linq;

namespace Control
{
    public static class ImageHelper
    {
        private static readonly byte[] pngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        /// <summary>Whether the bytes begin as a PNG file does.</summary>
        public static bool IsPNG(byte[] bytes)
        {
            return bytes != null && bytes.Length > pngSignature.Length && bytes.Take(pngSignature.Length).SequenceEqual(pngSignature);
        }
    }
}
