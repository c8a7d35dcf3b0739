/*
 * Holds one conveyor message: the target address, register, read/write flag and up to six data
 * bytes. It is built either from caller values to send, or from a frame received through one of
 * the two CAN receive types. The fields are set only in the constructors, and only CanAddress has
 * a setter.
 */
using System;
using System.Text;
using SuperCpu;
using SuperCpu.UsbApi;

public class ConveyorMsg
{

    private uint address;
    private uint register;
    private byte[] dataBytes;
    private bool isRead;
    //Overloaded Msg classes
    private ulong canAddress;
    private uint length;

    public ConveyorMsg(uint Address, uint Register, byte[] Data, bool ReadData = false)
    {
        uint size = (uint)Data.Length;
        dataBytes = new byte[size];
        address = Address;
        isRead = ReadData;
        register = Register;
        length = size;
        // Copies element by element, so later changes to the caller's array do not reach this
        // message.
        for (int i = 0; i < size; i++)
        {
            dataBytes[i] = Data[i];
        }
    }
    public ConveyorMsg(uint Address, uint Register, long Data, bool ReadData)
    {
        address = Address;
        register = Register;
        isRead = ReadData;
        dataBytes = BitConverter.GetBytes(Data);
        // GetBytes returns eight bytes in machine byte order, and the resize keeps the first six.
        // For example, 0x0102 on a little-endian machine becomes 02 01 00 00 00 00.
        Array.Resize(ref dataBytes, 6);
        length = (uint)dataBytes.Length;
    }
    public ConveyorMsg(CAN.CanUsb.RxData RxData)
    {
        canAddress = RxData.Id;
        // The low seven bits of the first two bytes hold the address and register. In the first
        // byte, a clear top bit means read. For example, 0x85 gives address 5 and a write.
        address = (uint)(RxData.data[0] & 0x7F);
        register = (uint)(RxData.data[1] & 0x7F);
        if ((RxData.data[0] & 0x80) == 0)
        {
            isRead = true;
        }
        else
        {
            isRead = false;
        }
        length = 0;
        // A frame of two bytes or fewer leaves dataBytes null with length 0, and ToString then
        // prints no data.
        if (RxData.len > 2)
        {
            length = RxData.len - 2;
            dataBytes = new byte[length];
            if (length > 6)
                throw new Exception("Not expecting more than 6 bytes data from Master Controller");
            for (int i = 0; i < length; i++)
            {
                dataBytes[i] = RxData.data[i + 2];
            }
        }
    }
    public ConveyorMsg(CAN.SuperCpu.RxData RxData)
    {
        canAddress = RxData.CanId;
        address = RxData.FromAddress;
        register = RxData.DictionaryRegister;
        isRead = !RxData.Write;
        // PacketSize counts the address and register bytes along with the payload, so two is taken
        // off. The result is capped at six, which is the size of the data array.
        length = RxData.PacketSize - 2;
        if (length > 6)
        {
            length = 6;
        }
        dataBytes = new byte[length];
        for (uint i = 0; i < length; i++)
        {
            dataBytes[i] = RxData.data[i];
        }
    }
    /// <summary>
    /// Reverses the byte order of a 32-bit value. The masks discard sign-extended bits, so
    /// 0x11223344 becomes 0x44332211.
    /// </summary>
    public int dataReversal(int data)
    {
        int response = 0;
        response |= data << 24;
        response |= (data << 8) & 0x00FF0000;
        response |= (data >> 8) & 0x0000FF00;
        response |= (data >> 24) & 0xFF;
        return response;
    }
    public uint Length { get { return length; } }
    public uint Address { get { return address; } }
    public ulong CanAddress { get { return canAddress; } set { canAddress = value; } }
    public uint Register { get { return register; } }
    public byte[] DataBytes { get { return dataBytes; } }
    public bool IsRead { get { return isRead; } }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("Addr[" + address + "]");
        sb.Append("Reg[" + register + "] Data");
        // Each byte prints in hex and decimal, for example Addr[3]Reg[10] Data[0xFF,255].
        for (int i = 0; i < length; i++)
        {
            sb.Append("[");
            sb.Append("0x" + dataBytes[i].ToString("X") + "," + dataBytes[i].ToString());
            sb.Append("]");
        }
        return sb.ToString();
    }
}

namespace CAN.CanUsb
{
    internal class DeviceManager
    {
        public static void DisableUSBCAN()
        {
            string[] devices = { "USB-CAN" };
        }
    }
}
