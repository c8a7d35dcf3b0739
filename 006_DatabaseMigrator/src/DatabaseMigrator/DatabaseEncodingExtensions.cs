/// <summary>
/// Maps 0–9 to its ASCII digit character, e.g. 7 becomes '7'.
/// </summary>
internal static class DatabaseEncodingExtensions
{
    public static char SingleDecimalDigit(this int unencoded)
    {
        //0x30 is ASCII 0
        var asciiCharacterCode = unencoded + 0x30;

        return (char) asciiCharacterCode;
    }
}
