using System.Runtime.InteropServices;

namespace PcUpgrader
{
    /// <summary>
    /// Gives the console modes (-shell, -cmd) a console: this is a windowed program, which Windows starts without one.
    /// </summary>
    public static class ConsoleManager
    {
        [DllImport("kernel32.dll")]
        static extern bool AllocConsole();

        public static void Show()
        {
            AllocConsole();
        }
    }
}
