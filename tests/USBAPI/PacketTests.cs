/*
 * Checks the SuperCPU packet rules on UsbApi and its packet structures. It packs and unpacks CAN
 * records, checks the 47-record limit against the queue, checks the command packet's byte layout
 * and reads device entries from a raw payload.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Common;
using SuperCpu.UsbApi;
using Xunit;

namespace Tests.USBAPI
{
    /// <summary>
    /// The SuperCPU's packet rules: 512-byte packets, the command packet's fields, 10-byte CAN records (at most 47 a
    /// packet) and 10-byte device entries.
    /// </summary>
    public class PacketTests
    {
        [Fact]
        public void CanMessagesPackIntoTenByteRecordsAndBack()
        {
            var message = new CanBusMessage
            {
                PacketSize = 8, Transaction = 0x1F, CanId = 0x7F, Read = true, FromAddress = 0x55, DictionaryRegister = 0xAB,
                data = new byte[] { 1, 2, 3, 4, 5, 6 },
            };

            // Packing takes the messages out of the queue.
            byte[] bytes = UsbApi.PackCanBusMessages(new Queue<CanBusMessage>(new[] { message }));

            Assert.Equal(new byte[] { 0x8F, 0xFF, 0xD5, 0xAB, 1, 2, 3, 4, 5, 6 }, bytes);
            // Unpacking restores every field set above, so the packed form keeps all of them at
            // these values.
            CanBusMessage back = Assert.Single(UsbApi.UnPackCanBusMessages(bytes, 1));
            Assert.Equal(new object[] { (byte)8, (byte)0x1F, (byte)0x7F, true, (byte)0x55, (byte)0xAB },
                         new object[] { back.PacketSize, back.Transaction, back.CanId, back.Read, back.FromAddress, back.DictionaryRegister });
            Assert.Equal(message.data, back.data);
        }

        [Fact]
        public void APacketTakesAtMost47MessagesAndLeavesTheRestQueued()
        {
            var queue = new Queue<CanBusMessage>(Enumerable.Range(0, 50).Select(i => new CanBusMessage { CanId = (byte)i }));

            // 47 records of 10 bytes fill the payload exactly, so PACKET_PAYLOAD_SZ must be 470.
            Assert.Equal(UsbApi.PACKET_PAYLOAD_SZ, UsbApi.PackCanBusMessages(queue).Length);
            // Of the 50 messages queued, 47 are packed and 3 stay.
            Assert.Equal(3, queue.Count);
            byte[] rest = UsbApi.PackCanBusMessages(queue);
            Assert.Equal(new byte[] { 47, 48, 49 }, UsbApi.UnPackCanBusMessages(rest, 3).Select(m => m.CanId));
            // An empty queue packs to an empty array, not to an all-zero packet.
            Assert.Empty(UsbApi.PackCanBusMessages(queue));
        }

        [Fact]
        public unsafe void PacketsAre512BytesAndCommandFieldsSitWhereTheSuperCpuReadsThem()
        {
            Assert.Equal(512, Marshal.SizeOf(typeof(CommandPacket)));
            Assert.Equal(512, Marshal.SizeOf(typeof(ResponsePacket)));
            Assert.Equal(512, Marshal.SizeOf(typeof(StatusPacket)));

            CommandPacket first = UsbApi.MakeCommand(UsbEndpoint.Ep1, Command.Cmdhome, 1, 2, 3, 4, new byte[] { 9, 8, 7 });
            // A second identical call gets the next transaction number, which the check on bytes 4
            // and 5 relies on.
            byte[] bytes = Conversions.StructureToByteArray(UsbApi.MakeCommand(UsbEndpoint.Ep1, Command.Cmdhome, 1, 2, 3, 4, new byte[] { 9, 8, 7 }));

            Assert.Equal("CMDO", Encoding.ASCII.GetString(bytes, 0, 4));
            Assert.Equal(first.Trans + 1, bytes[4] | bytes[5] << 8);
            Assert.Equal((int)Command.Cmdhome, bytes[6] | bytes[7] << 8);
            // Argument 1 sits at byte 8 and argument 2 at byte 16.
            Assert.Equal(new byte[] { 1, 0, 0, 0, 0, 0, 0, 0, 2 }, bytes.Skip(8).Take(9));
            // Argument 4 sits at byte 32.
            Assert.Equal(4, bytes[32]);
            // Argument 3 sits at byte 40 as a 16-bit word, and the data bytes follow it from byte
            // 42.
            Assert.Equal(new byte[] { 3, 0, 9, 8, 7, 0 }, bytes.Skip(40).Take(6));
            // The endpoint chooses the protocol tag.
            Assert.Equal("DBGO", UsbApi.MakeCommand(UsbEndpoint.DataCollectionMasterSlave, Command.BridgeCanBus, 0, 0, 0, 0, null).Protocol.getID());

            byte[] entries = new byte[UsbApi.PACKET_PAYLOAD_SZ];
            // Entry 46 starts at 46 × 10 = 460, with its location in the first byte and its
            // address in the second.
            entries[460] = 3;
            entries[461] = 115;
            fixed (byte* p = entries)
            {
                SmartDeviceListQueryDevice last = UsbApi.ToStructureArray<SmartDeviceListQueryDevice>(p, 47)[46];
                Assert.Equal(new[] { 3, 115 }, new[] { (int)last.Location, last.Address });
            }
        }
    }
}
