/*
 * Byte-sized identifiers for the two domains, LCD and upgrader.
 */
namespace Beltavel
{
    public enum DomainIdType : byte
    {
        LCD_DOMAIN = 0,
        UPGRADER_DOMAIN = 1
    };
}
