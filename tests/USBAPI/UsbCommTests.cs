using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using SuperCpu.UsbApi;
using Xunit;

namespace Tests.USBAPI
{
    /// <summary>
    /// UsbComm as 005's servo tool uses it, through HttpTransfer to the control-service stand-in, which each test
    /// starts on 127.0.0.1:2223 (where HttpTransfer looks), with serverid.txt in place so that HttpTransfer logs in.
    /// </summary>
    public class UsbCommTests : IDisposable
    {
        ControlServiceProcess controlService;
        readonly UsbComm usb = new UsbComm();
        readonly BlockingCollection<bool> connectionChanges = new BlockingCollection<bool>();

        public UsbCommTests()
        {
            StartControlService();
            usb.UsbConnectionChanged += (sender, args) => connectionChanges.Add(args.Connected);
        }

        void StartControlService()
        {
            controlService = new ControlServiceProcess();
        }

        void StopControlService()
        {
            controlService.Dispose();
        }

        bool NextConnectionChange()
        {
            bool connected;
            Assert.True(connectionChanges.TryTake(out connected, 10000), "no connection change");
            return connected;
        }

        void Connect()
        {
            Assert.True(usb.OpenUsb());
            Assert.True(NextConnectionChange());
            Assert.True(usb.UsbConnected);
        }

        static CommandPacket Bridge(params CanBusMessage[] messages)
        {
            // The command goes to endpoint 3 with all four arguments 0, and the messages are
            // packed as its payload.
            return UsbApi.MakeCommand(UsbEndpoint.DataCollectionMasterSlave, Command.BridgeCanBus, 0, 0, 0, 0, UsbApi.PackCanBusMessages(new Queue<CanBusMessage>(messages)));
        }

        static unsafe CanBusMessage[] Received(ResponsePacket response)
        {
            // PayLoad is a fixed buffer, so the bytes are copied one at a time up to
            // PayloadLength, which is why the method is unsafe.
            byte[] bytes = new byte[response.PayloadLength];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = response.PayLoad[i];
            // Entries are 10 bytes long, and integer division drops any trailing partial entry;
            // for example, a 45-byte payload unpacks as 4 messages.
            return UsbApi.UnPackCanBusMessages(bytes, bytes.Length / 10);
        }

        [Fact]
        public void CommandsGetTheirResponses()
        {
            Connect();
            // This writes 1, 2, 3, 4 to register 5 of node 101, then reads that register back in
            // the same bridged command.
            var write = new CanBusMessage { PacketSize = 6, CanId = 101, DictionaryRegister = 5, data = new byte[] { 1, 2, 3, 4, 0, 0 } };
            var read = new CanBusMessage { PacketSize = 2, CanId = 101, DictionaryRegister = 5, Read = true };

            ResponsePacket response = usb.Command(UsbEndpoint.DataCollectionMasterSlave, Bridge(write, read));

            Assert.Equal((ushort)Command.BridgeCanBus, response.CommandNumber);
            // the servos also report their status and positions on their own
            CanBusMessage reply = Assert.Single(Received(response), m => m.DictionaryRegister == 5);
            Assert.Equal(101, reply.FromAddress);
            Assert.Equal(5, reply.DictionaryRegister);
            Assert.Equal(8, reply.PacketSize);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 0, 0 }, reply.data);
        }

        StatusPage ReadStatus()
        {
            var statuses = new BlockingCollection<StatusPacketEventArgs>();
            usb.ReadStatus(args => statuses.Add(args));
            StatusPacketEventArgs status;
            Assert.True(statuses.TryTake(out status, 10000), "no status");
            // Any nonzero error code fails the test here, so callers get a page only from a good
            // reply.
            Assert.Equal(0, status.ErrorCode);
            return status.StatusPacket.Page;
        }

        /// <summary>
        /// Motion packets as stubs/Engraver makes them: control word (bits 0-1 X, 2-3 Y direction: 1 positive,
        /// 2 negative), X and Y positions a step, steps, dwell a step in 20 ns ticks (32 bits); 16-bit words, LE.
        /// </summary>
        static byte[] MotionPackets(int count, int control, int x, int y, int steps, int dwellTicks)
        {
            // Each packet is seven 16-bit words, 14 bytes. The 32-bit dwell is split low word
            // first, and the last word is 0.
            int[] words = { control, x, y, steps, dwellTicks & 0xffff, dwellTicks >> 16, 0 };
            var packets = new byte[14 * count];
            for (int i = 0; i < packets.Length; i++)
                packets[i] = (byte)(words[i % 14 / 2] >> (i % 2 * 8));
            return packets;
        }

        StatusPage WaitForFpgaStop()
        {
            StatusPage page;
            var watch = Stopwatch.StartNew();
            // The loop polls every 50 ms while FPGAB0's top bit is set, which the status test
            // treats as running. It gives up after 10 s, and the assert then catches an FPGA that
            // is still busy.
            while ((page = ReadStatus()).FPGAB0 >= 0x80 && watch.ElapsedMilliseconds < 10000)
                System.Threading.Thread.Sleep(50);
            Assert.Equal(0, page.FPGAB0);
            return page;
        }

        [Fact]
        public void StatusPageFollowsTheMotionPacketsSent()
        {
            Connect();
            // Clearing the FIFO first keeps packets left from an earlier run out of the counts
            // checked below.
            usb.FifoClear();
            // Control 1 steps X in the positive direction 400 times, then control 8 (bits 2-3 = 2)
            // steps Y in the negative direction 100 times, 500 moves in all. At 50000 ticks of 20
            // ns, each step dwells 1 ms, so the first status read is expected to land mid-run.
            Assert.True(usb.Ep2OutBulkSend(MotionPackets(400, 1, 1, 0, 1, 50000).Concat(MotionPackets(100, 8, 0, 1, 1, 50000)).ToArray()));
            usb.StartFPGA();

            StatusPage page = ReadStatus();
            Assert.True(page.FPGAB0 >= 0x80, "FPGA not running");
            // Mid-run, fewer than 500 moves are done and X has not yet reached 400.
            Assert.InRange(page.MovesCount, 0u, 499u);
            Assert.InRange(page.XCmdPositionFPGA, 0, 399);

            page = WaitForFpgaStop();
            // When the run has finished, there are 500 moves, X is at +400 and Y is at -100.
            Assert.Equal(500u, page.MovesCount);
            Assert.Equal(400, page.XCmdPositionFPGA);
            Assert.Equal(-100, page.YCmdPositionFPGA);
        }

        [Fact]
        public unsafe void DeviceListNamesTheTwoServosBehindTheBridge()
        {
            Connect();

            ResponsePacket response = usb.Command(UsbEndpoint.DataCollectionMasterSlave, Command.SmartDeviceListQuery, 0, 0, 0, 0);
            SmartDeviceListQueryDevice[] devices = UsbApi.ToStructureArray<SmartDeviceListQueryDevice>(response.PayLoad, 47);

            // Only location-3 entries are compared, in order, and the raw device list must agree
            // with the one from PeripheralDevices.
            Assert.Equal(new[] { 100, 101 }, devices.Where(d => d.Location == 3).Select(d => (int)d.Address));
            Assert.Equal(new[] { 100, 101 }, usb.PeripheralDevices().Where(d => d.nLocation == 3).Select(d => (int)d.nAddress));
        }

        [Fact]
        public void DisconnectionsAreReportedFromTheNoDeviceCodeAndFromTheLostControlService()
        {
            Connect();

            // A control service that has not opened the USB device answers "no device".
            StopControlService();
            // A fresh process is started so that the next command reaches a service that replies
            // with the no-device code instead of timing out.
            StartControlService();
            var noDevice = Assert.Throws<UsbCommException>(() => usb.Command(UsbEndpoint.Ep1, Command.Cmdhome, 1, 1, 0, 0));
            Assert.Contains("LIBUSB_ERROR_NO_DEVICE", noDevice.Message);
            // The error reply itself drops the connection, and this is reported as a single change
            // to false.
            Assert.False(NextConnectionChange());
            Assert.False(usb.UsbConnected);

            Connect();
            // With no service running, the command gets no HTTP reply and fails as Timeout.
            StopControlService();
            var timeout = Assert.Throws<UsbCommException>(() => usb.Command(UsbEndpoint.Ep1, Command.Cmdhome, 1, 1, 0, 0));
            Assert.Contains("Timeout", timeout.Message);
            Assert.False(NextConnectionChange());
            Assert.False(usb.UsbConnected);
        }

        [Fact]
        public void AStatusReplyCutShortComesWithAnErrorCode()
        {
            // Stopping the service frees port 2223 for this test's own listener.
            StopControlService();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:2223/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (HttpListenerException) { return; }
                    // The command name is the first '&'-separated part of the query.
                    string command = context.Request.Url.Query.TrimStart('?').Split('&')[0];
                    // GetProtocolVersion gets an empty JSON array, USB_GetStatus gets a header
                    // promising 512 payload bytes followed by fewer, and every other command gets
                    // a zero error code.
                    byte[] reply = Encoding.UTF8.GetBytes(command == "GetProtocolVersion" ? "[]"
                        // the header promises a 512-byte packet that the reply cuts short
                        : command == "USB_GetStatus" ? "{\"Error\":\"\",\"ErrorCode\":0,\"PayloadSize\":512}!@#$" + new string('\0', 100)
                        : "{\"Error\":\"\",\"ErrorCode\":\"0\"}");
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            try
            {
                Connect();
                var statuses = new BlockingCollection<StatusPacketEventArgs>();
                usb.ReadStatus(args => statuses.Add(args));
                StatusPacketEventArgs status;
                Assert.True(statuses.TryTake(out status, 10000), "no status");
                // The short reply still reaches the callback, and it carries -99 instead of a
                // page.
                Assert.Equal((int)LibusbError.LIBUSB_ERROR_OTHER, status.ErrorCode);
            }
            finally
            {
                // Closing the listener makes GetContext throw HttpListenerException, which ends
                // the serving thread.
                listener.Close();
            }
        }

        public void Dispose()
        {
            // UsbComm is cleaned up before the service it talks to stops.
            usb.Cleanup();
            StopControlService();
        }
    }
}
