using System;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

namespace SuperCpu.UsbApi
{
    /// <summary>
    /// The SuperCPU's USB connection: commands, status pages, motion data for the FPGA and the list of devices behind
    /// it, carried by the control service's USB tunnel (HttpTransfer). The tunnel's replies and connection changes
    /// are handed to a Dispatcher that runs on a thread of its own, so they arrive whatever loop the caller runs.
    /// </summary>
    public class UsbComm
    {
        private readonly ITransfer transfer;
        private bool stopped;

        public event EventHandler<ConnectionChangedEventArgs> UsbConnectionChanged;

        public bool UsbConnected { get; private set; }

        public UsbComm()
        {
            Dispatcher dispatcher = null;
            var ready = new ManualResetEventSlim();
            new Thread(() =>
            {
                dispatcher = Dispatcher.CurrentDispatcher;
                ready.Set();
                Dispatcher.PushFrame(new DispatcherFrame());   // Dispatcher.Run(), which Mono runs on one thread only
            }) { IsBackground = true, Name = "UsbComm dispatcher" }.Start();
            ready.Wait();

            // Without the control service there is no USB device either.
            transfer = new HttpTransfer(dispatcher, httpConnected => { if (!httpConnected) SetUsbConnected(false); }, SetUsbConnected);
        }

        private void SetUsbConnected(bool connected)
        {
            if (connected == UsbConnected)
            {
                return;
            }
            UsbConnected = connected;
            UsbConnectionChanged?.Invoke(this, new ConnectionChangedEventArgs(connected));
        }

        /// <summary>
        /// Asks the control service for the USB device; true when it answered. UsbConnectionChanged tells the result.
        /// </summary>
        public bool OpenUsb()
        {
            if (stopped)
            {
                transfer.Start();
                stopped = false;
            }
            return transfer.OpenConnection(SetUsbConnected);
        }

        public void CloseUsb()
        {
            transfer.CloseConnection(SetUsbConnected);
            SetUsbConnected(false);
        }

        /// <summary>
        /// Stops the transfer's threads; OpenUsb starts them again.
        /// </summary>
        public void Cleanup()
        {
            transfer.Cleanup();
            stopped = true;
        }

        public ResponsePacket Command(UsbEndpoint endpoint, CommandPacket command)
        {
            return transfer.Command(endpoint, command);
        }

        public ResponsePacket Command(UsbEndpoint endpoint, Command command, UInt64 arg1, UInt64 arg2, UInt64 arg3, UInt64 arg4, byte[] payload = null)
        {
            return transfer.Command(endpoint, command, arg1, arg2, arg3, arg4, payload);
        }

        public void ReadStatus(Action<StatusPacketEventArgs> action)
        {
            transfer.ReadStatus(action);
        }

        public void FifoClear()
        {
            Command(UsbEndpoint.Ep1, SuperCpu.UsbApi.Command.Cmdfifoclear, 0, 0, 0, 0);
        }

        public void StartFPGA()
        {
            Command(UsbEndpoint.Ep1, SuperCpu.UsbApi.Command.Cmdstartfpga, 0, 0, 0, 0);
        }

        public void HomeXY()
        {
            Command(UsbEndpoint.Ep1, SuperCpu.UsbApi.Command.Cmdhome, 1, 1, 0, 0);
        }

        /// <summary>
        /// Sends motion data to the FPGA's FIFO, a command payload at a time; false when the SuperCPU refused it.
        /// </summary>
        public bool Ep2OutBulkSend(byte[] data)
        {
            try
            {
                for (int sent = 0; sent < data.Length; sent += UsbApi.PACKET_PAYLOAD_SZ)
                {
                    Command(UsbEndpoint.Ep1, SuperCpu.UsbApi.Command.Cmdbulkdata, 0, 0, 0, 0, data.Skip(sent).Take(UsbApi.PACKET_PAYLOAD_SZ).ToArray());
                }
            }
            catch (UsbCommException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The devices the SuperCPU knows, from its smart device list.
        /// </summary>
        unsafe public SMARTBOARD[] PeripheralDevices()
        {
            ResponsePacket response = Command(UsbEndpoint.DataCollectionMasterSlave, SuperCpu.UsbApi.Command.SmartDeviceListQuery, 0, 0, 0, 0);
            return UsbApi.ToStructureArray<SMARTBOARD>(response.PayLoad, response.PayloadLength / sizeof(SMARTBOARD));
        }
    }
}
