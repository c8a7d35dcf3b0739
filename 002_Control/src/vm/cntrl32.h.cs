/*
 * Holds a single constant, the HTTP protocol version number, fixed at 8.
 */
namespace Imported
{
	public static class controlhttpprotocolversion
	{
        public const int HTTP_PROTOCOL_VERSION = 8;
    }
}
