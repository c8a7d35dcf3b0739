/*
 * Copies structures to and from raw byte arrays through the marshaller, so packets can travel as
 * plain bytes.
 */
using System;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace Common
{
    public class Conversions
    {

        public static T ByteArrayToStructure<T>(byte[] bytes) where T : struct
        {
            // Pinning stops the collector from moving the array while the marshaller reads it;
            // bytes must hold at least the marshalled size of T.
            GCHandle bytesPinned = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            T structure = (T)Marshal.PtrToStructure(bytesPinned.AddrOfPinnedObject(), typeof(T));
            bytesPinned.Free();
            return structure;
        }

        public static byte[] StructureToByteArray<T>(T str)
        {
            int size = Marshal.SizeOf(str);
            byte[] buffer = new byte[size];

            // An unmanaged buffer of exactly the marshalled size is filled, copied out and freed.
            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(str, ptr, false);
            Marshal.Copy(ptr, buffer, 0, size);
            Marshal.FreeHGlobal(ptr);

            return buffer;
        }


    }
}
