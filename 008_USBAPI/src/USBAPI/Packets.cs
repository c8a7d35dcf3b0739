using System;
using System.Runtime.InteropServices;

namespace SuperCpu.UsbApi
{
    /// <summary>
    /// A command to the SuperCPU: 512 bytes (UsbApi.PACKET_SZ), of which PayLoadLength bytes of PayLoad are used.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    unsafe public struct CommandPacket
    {
        public ProtocolID Protocol;
        public UInt16 Trans;
        public UInt16 CommandNumber;
        public UInt64 Arg1;
        public UInt64 Arg2;
        public UInt64 Arg3;
        public UInt64 Arg4;
        public UInt16 PayLoadLength;
        public fixed byte PayLoad[UsbApi.PACKET_PAYLOAD_SZ];
    }

    /// <summary>
    /// The SuperCPU's reply to a command: 512 bytes, the command's number and PayloadLength bytes of PayLoad.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, Size = UsbApi.PACKET_SZ)]
    unsafe public struct ResponsePacket
    {
        public UInt16 CommandNumber;
        public UInt16 PayloadLength;
        public fixed byte PayLoad[UsbApi.PACKET_PAYLOAD_SZ];
    }

    /// <summary>
    /// The FPGA's state in a status packet: commanded X and Y positions, moves done, state byte 0 (bit 7: running).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct StatusPage
    {
        public Int32 XCmdPositionFPGA;
        public Int32 YCmdPositionFPGA;
        public UInt32 MovesCount;
        public byte FPGAB0;
    }

    /// <summary>
    /// The SuperCPU's status: 512 bytes, the status page first.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, Size = UsbApi.PACKET_SZ)]
    public struct StatusPacket
    {
        public StatusPage Page;
    }

    /// <summary>
    /// One 10-byte entry of a smart device list reply: where the device is (3: behind the USB/CAN bridge) and its
    /// CAN address.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 10)]
    public struct SmartDeviceListQueryDevice
    {
        public byte Location;
        public byte Address;
    }

    /// <summary>
    /// The same 10-byte device entry read as a peripheral board: location, address, firmware major version and the
    /// info bits (1: drive fault, 13: I2T fault, 14: drive enabled).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 10)]
    public struct SMARTBOARD
    {
        public byte nLocation;
        public byte nAddress;
        public byte nMajorVersion;
        public UInt16 info1;
    }
}
