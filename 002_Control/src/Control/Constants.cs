/*
 * Holds compile-time values shared across the Control namespace: file extensions for image,
 * vector, 3D and toolpath formats, folder and file names, a network discovery service name, a
 * port, and unit-conversion values. Since these are const, callers compile the values in.
 */
using System.Windows;

namespace Control
{	
	internal static class Constants
	{
        internal const string PngExtension = ".png";
        internal const string BmpExtension = ".bmp";
        internal const string EmfExtension = ".emf";
        internal const string TmpExtension = ".tmp";
        /// <summary>
        /// Despite its name, DatExtension is ".json".
        /// </summary>
        internal const string DatExtension = ".json";
        internal const string PdfExtension = ".pdf";
        internal const string DxfExtension = ".dxf";
        internal const string ThreeDSExtension = ".3ds";
        internal const string StlExtension = ".stl";
        internal const string ObjExtension = ".obj";
        internal const string LwoExtension = ".lwo";
        internal const string GCodeExtension = ".gcode";
        internal const string NCExtension = ".nc";
        internal const string NGCExtension = ".ngc";
        internal const string ImageCacheDir = "ImageCache";
        internal const string PelvebexBonjourServiceName = "PelvebexControl";
        /// <summary>
        /// These two bytes are the ASCII codes for '[' and ']'.
        /// </summary>
        internal const byte openingSquareBrace = 0x5B;
        internal const byte closingSquareBrace = 0x5D;
        internal const int IPPortNumber = 2223;
        internal const string Quote = "\"";
        /// <summary>
        /// Millimetres per inch. For example, 2 in × 25.4 = 50.8 mm.
        /// </summary>
        internal const double MMinInch = 25.4;
        internal const string ULSDATFolderName = "ULSDAT";
        internal const string serverIdFileName = "serverid.txt";
        /// <summary>
        /// This is the double-prime character, not the ASCII quote stored in Quote.
        /// </summary>
        internal const string InchSymbol = "″";
    }
}
