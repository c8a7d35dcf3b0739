/*
 * Holds integer constants giving the counts of automation inputs and outputs.
 */
namespace Imported
{
	public static class autoportdefs
	{
        public const int NAUTOMATIONINPUTS = 6;
        public const int NAUTOMATIONOUTPUTS = 2;
        public const int AUTOMATION_NUMINPUTS = 10;
        public const int AUTOMATION_NUMOUTPUTS = 7;
        public const int AUTOMATION_NUMUSEROUTPUTS = 5;
    }
}
