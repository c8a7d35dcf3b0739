// Stand-in: the driver of the USB-CAN adapter (CAN.CanUsb.CAN_USB over the adapter's own library), which is not here.
// Two servos simulated on a SimulatedCanBus (stubs/ServoSimulation, addresses 100 and 101) stand on its bus. It hands
// the host's messages to them, and their frames to the host as the adapter delivers a frame: Id the sender's CAN id,
// data[0] the sender's address (bit 7, the host's write flag, clear), data[1] the register, then the data bytes;
// len counts them all. Compiled into ServoGUI, whose CanUsbBase it extends.
using System;
using System.Threading;
using CanController;
using ServoSimulation;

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
                    CanFrame frame;
                    while (open && TryReceive(out frame))
                    {
                        MessagesRcvd++;
                        var rx = new RxData { Id = (uint)frame.Address, len = (uint)frame.Length + 2 };
                        rx.data[0] = (byte)frame.Address;
                        rx.data[1] = frame.Register;
                        Array.Copy(frame.Data, 0, rx.data, 2, frame.Length);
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
            var frame = new CanFrame { Address = can_address, Register = (byte)registerNum, Read = read, Length = Math.Min(data_size, 6) };
            Array.Copy(data, frame.Data, frame.Length);
            lock (bus)
            {
                bus.Send(frame);
            }
        }

        public override void ReceiveData(int can_address, uint receiving_device, uint registerNum)
        {
        }

        private bool TryReceive(out CanFrame frame)
        {
            lock (bus)
            {
                return bus.TryReceive(out frame);
            }
        }
    }
}
