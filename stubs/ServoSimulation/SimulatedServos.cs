// Stand-in: the servo drives on the CAN bus and their firmware, which are not here. The stand-ins of the devices that
// reach the bus (the SuperCPU's CAN bridge in stubs/ControlService, a USB-CAN adapter) hand the host's frames to a
// SimulatedCanBus and carry the servos' frames back.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace ServoSimulation
{
    /// <summary>
    /// One CAN message between the host and a servo: the servo's address (the one it goes to, or comes from), the
    /// register, Length data bytes (at most 6); Read: the host asks for the register's value.
    /// </summary>
    public class CanFrame
    {
        public int Address;
        public byte Register;
        public bool Read;
        public byte[] Data = new byte[6];
        public int Length;
    }

    /// <summary>
    /// The bus: hands each frame of the host to the servo at its address, and queues the servos' frames for the host.
    /// </summary>
    public class SimulatedCanBus
    {
        public readonly List<SimulatedServo> Servos = new List<SimulatedServo>();
        private readonly ConcurrentQueue<CanFrame> toHost = new ConcurrentQueue<CanFrame>();

        public void Send(CanFrame frame)
        {
            foreach (SimulatedServo servo in Servos)
            {
                if (servo.Address == frame.Address)
                {
                    servo.Receive(frame);
                }
            }
        }

        public void Transmit(CanFrame frame)
        {
            toHost.Enqueue(frame);
        }

        public bool TryReceive(out CanFrame frame)
        {
            return toHost.TryDequeue(out frame);
        }
    }

    /// <summary>
    /// A servo drive: a register file of 6 bytes a register. A write stores its data bytes, a read request is
    /// answered with the register's 6 bytes.
    /// </summary>
    public class SimulatedServo
    {
        public readonly int Address;
        protected readonly SimulatedCanBus bus;
        protected readonly byte[][] registers = new byte[256][];

        public SimulatedServo(SimulatedCanBus bus, int address)
        {
            this.bus = bus;
            Address = address;
            for (int i = 0; i < registers.Length; i++)
            {
                registers[i] = new byte[6];
            }
            bus.Servos.Add(this);
        }

        public virtual void Receive(CanFrame frame)
        {
            if (frame.Read)
            {
                bus.Transmit(new CanFrame { Address = Address, Register = frame.Register, Data = (byte[])registers[frame.Register].Clone(), Length = 6 });
            }
            else
            {
                Array.Copy(frame.Data, registers[frame.Register], frame.Length);
            }
        }
    }
}
