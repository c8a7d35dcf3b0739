// Stand-in: the driver of the USB-CAN adapter (CAN.CanUsb.CAN_USB over the adapter's own library), which is not here.
// Two servos simulated on a SimulatedCanBus (stubs/ServoSimulation, addresses 100 and 101) stand on its bus. It hands
// the host's messages to them, and their frames to the host as the adapter delivers a frame: Id the sender's CAN id,
// data[0] the sender's address (bit 7, the host's write flag, clear), data[1] the register, then the data bytes;
// len counts them all. Compiled into ServoGUI, whose CanUsbBase it extends.
using System;
using System.Threading;
using CanController;
using ServoSimulation;
using SuperCpu.UsbApi;

namespace CAN.CanUsb
{
    public class RxData : IRxData
    {
        public uint Id;
        public byte[] data = new byte[8];
        public uint len;
    }

    public class RxDataEventArgs : EventArgs
    {
        public RxDataEventArgs(RxData rxData)
        {
            RxData = rxData;
        }

        public RxData RxData { get; }
    }

    public class CAN_USB : CanUsbBase
    {
        private readonly SimulatedCanBus bus = new SimulatedCanBus();
        private volatile bool open;

        public CAN_USB(int channel)
        {
            m_canChannel = channel;
            new SimulatedServo(bus, 100);
            new SimulatedServo(bus, 101);
        }

        /// <summary>
        /// Starts receiving: every 10 ms the frames on the bus are handed on (GotCanData), on a thread of the driver's.
        /// </summary>
        public override bool Open()
        {
            open = true;
            new Thread(() =>
            {
                while (open)
                {
                    CanBusMessage frame;
                    while (open && TryReceive(out frame))
                    {
                        MessagesRcvd++;
                        var rx = new RxData { Id = frame.FromAddress, len = frame.PacketSize };
                        rx.data[0] = frame.FromAddress;
                        rx.data[1] = frame.DictionaryRegister;
                        Array.Copy(frame.data, 0, rx.data, 2, frame.PacketSize - 2);
                        OnGotCanData(this, new RxDataEventArgs(rx));
                    }
                    Thread.Sleep(10);
                }
            }) { IsBackground = true, Name = "USB-CAN receiver" }.Start();
            return true;
        }

        public override void Close()
        {
            open = false;
        }

        public override void SendData(int can_address, uint receiving_device, uint registerNum, byte[] data, int data_size, bool read)
        {
            MessagesSent++;
            var frame = new CanBusMessage { CanId = (byte)can_address, DictionaryRegister = (byte)registerNum, Read = read, PacketSize = (byte)(Math.Min(data_size, 6) + 2) };
            Array.Copy(data, frame.data, frame.PacketSize - 2);
            lock (bus)
            {
                bus.Send(frame);
            }
        }

        public override void ReceiveData(int can_address, uint receiving_device, uint registerNum)
        {
        }

        private bool TryReceive(out CanBusMessage frame)
        {
            lock (bus)
            {
                return bus.TryReceive(out frame);
            }
        }
    }
}
