/*
 * Binds a native 16-bit CRC function that takes a signed byte array and its length.
 */
using System.Runtime.InteropServices;

namespace Beltavel
{
	public class Crc
	{
		[DllImport("libupgrader.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern ushort CalculateCrc([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
			sbyte[] data, ushort len);
	}
}
