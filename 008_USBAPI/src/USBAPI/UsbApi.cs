/*
 * Provides packet helpers for the SuperCPU USB protocol. It stores a four-character protocol tag
 * inline in packets and builds command packets with per-endpoint transaction ids. It bit-packs CAN
 * bus messages into ten-byte records and unpacks them, and reinterprets raw bytes as arrays of
 * unmanaged structures. Event argument classes carry status and command results, with their error
 * code and text, to listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Windows;
using Common;
using CommonCS;

namespace SuperCpu.UsbApi
{
    /// <summary>
    /// 
    /// This is the common structure for a protocol ID in SuperCPU.
    /// 
    /// </summary>
    /// 
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    unsafe public struct ProtocolID
    {
        /// <summary>
        /// Stored inline, so it takes exactly four bytes of any packet that embeds ProtocolID.
        /// </summary>
        public fixed byte ProtocolIdentifier[4];

        /// <summary>
        /// Copies bytes as characters up to the first zero byte, then appends the two-character
        /// text backslash-zero and stops. Bytes C, M, D, 0 give CMD followed by that text; four
        /// nonzero bytes give four characters with no suffix.
        /// </summary>
        public string getID()
        {
            string strID = "";

            StringBuilder sb = new StringBuilder("", 5);

            fixed (byte* b = ProtocolIdentifier)
            {
                for (int i = 0; i < 4; ++i)
                {
                    if (b[i] != 0)
                    {
                        sb.Append((char)b[i]);
                    }
                    else
                    {
                        sb.Append("\\0");
                        break;
                    }
                }
            }

            strID = sb.ToString();

            return strID;
        }

        /// <summary>
        /// Writes the low byte of each of the first four characters and drops any extra characters.
        /// A string shorter than four characters, including null (which becomes an empty builder),
        /// makes the indexer throw.
        /// </summary>
        unsafe public void setID(string strID)
        {
            StringBuilder sb = new StringBuilder(strID);

            fixed (byte* b = ProtocolIdentifier)
            {
                for (int i = 0; i < 4; ++i)
                {
                    b[i] = (byte)sb[i];
                }
            }
        }
    }

    public class UsbApi
    {
        public const ulong FOPEN_APPEND = 11105;

        public const ulong FOPEN_READ = 114;

        public const ulong FOPEN_RAPPEND = 11122;

        public const ulong FOPEN_WAPPEND = 11127;

        /// <summary>
        /// Size of command packets and response packets
        /// </summary>
        public const int PACKET_SZ = 512;

        /// <summary>
        /// Size of the Pay Load in command packets
        /// </summary>
        public const int PACKET_PAYLOAD_SZ = 470;

        /// <summary>
        /// Maps the endpoint to the tag written into command packets; any endpoint other than Ep1
        /// or Ep3 yields null.
        /// </summary>
        public static string GetProtocol(UsbEndpoint EndPoint)
        {
            if (EndPoint == UsbEndpoint.Ep1)
            {
                return "CMDO";
            }
            else if (EndPoint == UsbEndpoint.Ep3)
            {
                return "DBGO";
            }
            return null;
        }

        /// <summary>
        /// Convert an array of bytes into an array of tm-502 device entries
        /// </summary>
        unsafe static public SmartDeviceListQueryDevice[] ToStructureArray(byte[] bytes, int count)
        {
            Int32 i;
            SmartDeviceListQueryDevice[] entries = new SmartDeviceListQueryDevice[count];

            fixed (byte* rawData = bytes)
            {
                for (i = 0; i < entries.Length; ++i)
                {
                    entries[i] = ((SmartDeviceListQueryDevice*)rawData)[i];
                }
            }

            return entries;
        }

        /// <summary>
        /// Same reinterpretation over a raw pointer, which must stay valid for count elements.
        /// </summary>
        unsafe static public T[] ToStructureArray<T>(byte* bytes, int count) where T : unmanaged
        {
            Int32 i;
            T[] entries = new T[count];
            
            for (i = 0; i < entries.Length; ++i)
            {
                entries[i] = ((T*)bytes)[i];
            }

            return entries;
        }

        /// <summary>
        /// Unpack messages received from the SuperCPU
        /// </summary>
        static public CanBusMessage[] UnPackCanBusMessages(byte[] bytes, int numMessages)
        {
            // Each message takes ten bytes from r*10. The high nibble of byte 0 is PacketSize. Its
            // low nibble plus the top bit of byte 1 form the five-bit Transaction, and the rest of
            // byte 1 is CanId. The top bit of byte 2 is Read, with FromAddress below it. Byte 3 is
            // the register and bytes 4 to 9 are data. For 0x35, 0x81 this gives PacketSize 3,
            // Transaction (5<<1)|1 = 11 and CanId 1.
            CanBusMessage[] cmo = new CanBusMessage[numMessages];

            for (int r = 0; r < numMessages; ++r)
            {
                int q = r * 10;

                CanBusMessage m = new CanBusMessage();

                m.PacketSize = (byte)(bytes[q] >> 4);
                m.Transaction = (byte)((bytes[q] & 0x0F) << 1);
                m.Transaction |= (byte)(bytes[q + 1] >> 7);
                m.CanId = (byte)(bytes[q + 1] & 0x7F);
                m.Read = ((bytes[q + 2] & 0x80) == 0x80) ? true : false;
                m.FromAddress = (byte)(bytes[q + 2] & 0x7F);
                m.DictionaryRegister = bytes[q + 3];

                for (int j = 0; j < 6; ++j)
                {
                    m.data[j] = bytes[q + j + 4];
                }

                cmo[r] = m;
            }

            return cmo;
        }

        /// <summary>
        /// Pack messages to be sent to the SuperCPU
        /// </summary>
        static public byte[] PackCanBusMessages( Queue<CanBusMessage> messages )
        {
            ushort numMessages;
            byte[] packet;

            // Takes at most 47 messages, since 47 ten-byte records fill 470 bytes, the value of
            // PACKET_PAYLOAD_SZ; the rest stay queued for a later call.
            numMessages = messages.Count > 47 ? (ushort)47 : (ushort)messages.Count;

            packet = new byte[numMessages * 10];

            for (int i = 0; i < numMessages; ++i)
            {
                int q = i * 10;

                CanBusMessage m = messages.Dequeue();

                // Fields are ORed in without masking, so PacketSize must fit in four bits,
                // Transaction in five, and CanId and FromAddress in seven.
                packet[q] |= (byte)(m.PacketSize << 4);
                packet[q] |= (byte)(m.Transaction >> 1);
                packet[q + 1] |= (byte)(m.Transaction << 7);
                packet[q + 1] |= m.CanId;
                packet[q + 2] |= (byte)((m.Read) ? 0x80 : 0x00);
                packet[q + 2] |= m.FromAddress;
                packet[q + 3] |= m.DictionaryRegister;

                for (int r = 0; r < 6; ++r)
                {
                    packet[q + r + 4] = m.data[r];
                }
            }

            return packet;
        }

        /// <summary>
        /// Both instances share TransactionId's static counter, so Ep1 and Ep3 commands draw ids
        /// from one sequence.
        /// </summary>
        static TransactionId m_Ep1TransactionId = new TransactionId();
        static TransactionId m_Ep3TransactionId = new TransactionId();

        /// <summary>
        /// Takes the transaction id first, then fills the tag and arguments and copies payload byte
        /// by byte, setting PayLoadLength to its length; a null payload leaves the length at zero.
        /// An endpoint with no tag makes setID throw after the id has been used.
        /// </summary>
        unsafe public static CommandPacket MakeCommand(UsbEndpoint endpoint, Command command, UInt64 arg1, UInt64 arg2, UInt64 arg3, UInt64 arg4, byte[] payload)
        {
            CommandPacket cmd = new CommandPacket();

            cmd.Trans = (endpoint == UsbEndpoint.Ep1) ? m_Ep1TransactionId.Get() : m_Ep3TransactionId.Get();
            cmd.CommandNumber = (UInt16)command;
            cmd.Protocol.setID(GetProtocol(endpoint));
            cmd.Arg1 = arg1;
            cmd.Arg2 = arg2;
            cmd.Arg3 = arg3;
            cmd.Arg4 = arg4;
            cmd.PayLoadLength = 0;

            if (payload != null)
            {
                cmd.PayLoadLength = (UInt16)payload.Length;

                for (UInt32 i = 0; i < payload.Length; ++i)
                {
                    cmd.PayLoad[i] = payload[i];
                }
            }

            return cmd;
        }

        /// <summary>
        /// HttpTransfer treats these codes in a reply header as the device being gone.
        /// </summary>
        public static bool IsDisconnectCode(LibusbError error)
        {
            return error == LibusbError.LIBUSB_ERROR_NO_DEVICE ||
                    error == LibusbError.LIBUSB_ERROR_IO ||
                    error == LibusbError.LIBUSB_TRANSFER_NO_DEVICE ||
                    error == LibusbError.LIBUSB_TRANSFER_STALL;
        }

    }

    /// <summary>
    /// This is an instance of a can Bus messages
    /// </summary>
    public class CanBusMessage
    {
        public byte PacketSize = 0;
        /// <summary>
        /// Carries five bits in the packed layout, and PacketSize carries four.
        /// </summary>
        public byte Transaction = 0;
        public byte CanId = 0;                // 7 bits
        public bool Read = false;             // 1 bit
        public byte FromAddress = 0;          // 7 bits
        public byte DictionaryRegister = 0;   // 8 bits
        public byte[] data = new byte[6];     // 48 bits
    }

    /// <summary>
    /// Event class for passing StatusPacket information from SuperCPU
    /// to any parties interested.
    /// </summary>
    public class StatusPacketEventArgs : EventArgs
    {
        public StatusPacket StatusPacket { get; private set; }
        public int ErrorCode { get; private set; }
        public string Error { get; private set; }

        public StatusPacketEventArgs( StatusPacket statusPacket, int errorcode, string error)
        {
            StatusPacket = statusPacket;
            this.ErrorCode = errorcode;
            this.Error = error;
        }
    }

    /// <summary>
    /// Event class for passing ResponsePacket information from SuperCPU
    /// to any parties interested.
    /// </summary>
    public class CommandResponseEventArgs : EventArgs
    {
        public ResponsePacket ResponsePacket { get; private set; }
        public int ErrorCode { get; private set; }
        public string Error { get; private set; }

        public CommandResponseEventArgs(ResponsePacket responsePacket, int errorcode, string error)
        {
            ResponsePacket = responsePacket;
            this.ErrorCode = errorcode;
            this.Error = error;
        }
    }

    public class ConnectionChangedEventArgs : EventArgs
    {
        public bool Connected { get; private set; }

        public ConnectionChangedEventArgs(bool connected)
        {
            this.Connected = connected;
        }
    }
}
