/*
 * Declares kernel32 P/Invoke entry points for reading and writing INI files, plus enums for
 * Z-calibration forms and movement modes.
 */
using System.Windows;
using System.Runtime.InteropServices;
using System.Text;

namespace Control.ViewModel
{
    public static class InfoFile
    {
        [DllImport("kernel32", SetLastError = true)]
        public static extern int WritePrivateProfileString(string section,
             string key, string s, string filePath);
        /// <summary>
        /// Copies the value into retVal, or def if the key is missing, truncated to size
        /// characters.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        public static extern int GetPrivateProfileString(string section,
                  string key, string def, StringBuilder retVal,
             int size, string filePath);
    }

    public enum ZCalFormType
    {
        Rotary,
        Lens,
        Table,
        TrainAF
    }

    public enum MovementMode
    {
        Movement = 1,
        Measurement = 2
    }
}
