// Stand-in: the SuperCPU board, simulated: it answers command packets and status reads from its state — the devices
// on its CAN bridge (simulated servos, stubs/ServoSimulation), the motion FIFO and the FPGA that runs it, the X/Y
// positions, which it feeds to the X and Y servos, and the packet compression switch (no laser is simulated).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Common;
using ServoSimulation;
using SuperCpu.UsbApi;

namespace ControlService
{
    class SimulatedSuperCpu
    {
        const byte BridgedLocation = 3;       // smart device list: a device behind the USB/CAN bridge
        const int MotionPacketSize = 14;        // the packet stubs/Engraver describes and makes
        const double MachineTicksPerSecond = 50e6;
        const long MinMachineTicks = 500;       // a packet's shortest run (002 vmdefs.MIN_MACHINE_TICKS)

        private readonly SimulatedCanBus CanBus = new SimulatedCanBus();
        private readonly SimulatedServo[] axes;       // X and Y
        private readonly Queue<byte> fifo = new Queue<byte>();
        private readonly Stopwatch fpgaClock = new Stopwatch();   // runs while the FPGA runs
        private long fpgaStarted;           // Stopwatch timestamp of its start
        private byte[] packet;              // the motion packet the FPGA runs
        private long packetStart;           // when it started, in machine ticks since the FPGA started
        private int stepsRun;               // of its steps
        private bool packetCompression;
        private int x;
        private int y;
        private uint movesCount;

        public SimulatedSuperCpu()
        {
            axes = new[] { new SimulatedServo(CanBus, 100), new SimulatedServo(CanBus, 101) };
        }

        unsafe public ResponsePacket Execute(CommandPacket command)
        {
            RunFpga();
            byte[] payload = new byte[command.PayLoadLength];
            for (int i = 0; i < payload.Length; i++)
            {
                payload[i] = command.PayLoad[i];
            }

            byte[] reply = new byte[0];
            switch ((Command)command.CommandNumber)
            {
                case Command.SmartDeviceListQuery:
                    reply = CanBus.Servos.SelectMany(servo => Conversions.StructureToByteArray(new SmartDeviceListQueryDevice { Location = BridgedLocation, Address = (byte)servo.Address })).ToArray();
                    break;
                case Command.BridgeCanBus:
                    reply = BridgeCanBus(payload);
                    break;
                case Command.Cmdpacketcompress:
                    packetCompression = command.Arg1 != 0;
                    break;
                case Command.Cmdlaser:      // taken; no laser is simulated
                    break;
                case Command.Cmdhome:
                    if (command.Arg1 != 0)
                    {
                        x = 0;
                    }
                    if (command.Arg2 != 0)
                    {
                        y = 0;
                    }
                    break;
                case Command.Cmdfifoclear:
                    fifo.Clear();
                    packet = null;
                    break;
                case Command.Cmdbulkdata:
                    foreach (byte b in payload)
                    {
                        fifo.Enqueue(b);
                    }
                    break;
                case Command.Cmdstartfpga:
                    if (!fpgaClock.IsRunning)
                    {
                        packetStart = 0;
                        fpgaClock.Restart();
                        fpgaStarted = Stopwatch.GetTimestamp();
                    }
                    break;
            }

            var response = new ResponsePacket { CommandNumber = command.CommandNumber, PayloadLength = (UInt16)reply.Length };
            for (int i = 0; i < reply.Length; i++)
            {
                response.PayLoad[i] = reply[i];
            }
            return response;
        }

        /// <summary>
        /// Hands the CAN messages of a bridge command to the bus, and packs what the devices sent (at most 47).
        /// </summary>
        private byte[] BridgeCanBus(byte[] payload)
        {
            foreach (CanBusMessage message in UsbApi.UnPackCanBusMessages(payload, payload.Length / 10))
            {
                CanBus.Send(message);
            }

            // Towards the host the flag bit is the write flag: set on a message that carries data.
            var received = new Queue<CanBusMessage>();
            CanBusMessage frame;
            while (received.Count < 47 && CanBus.TryReceive(out frame))
            {
                frame.Read = true;
                received.Enqueue(frame);
            }
            return UsbApi.PackCanBusMessages(received);
        }

        public StatusPacket Status()
        {
            RunFpga();
            return new StatusPacket
            {
                Page = new StatusPage { XCmdPositionFPGA = x, YCmdPositionFPGA = y, MovesCount = movesCount, FPGAB0 = (byte)(fpgaClock.IsRunning ? 0x80 : 0) },
            };
        }

        /// <summary>
        /// The FPGA runs the FIFO's motion packets, each step after its dwell, and stops when the FIFO is empty. A
        /// packet: control word (bits 0-1 X, 2-3 Y direction: 1 positive, 2 negative), X and Y positions a step,
        /// steps (read only with packet compression on), dwell a step in machine ticks (32 bits); 16-bit words, LE.
        /// Each step's positions go to the X and Y servos, with the time it is due.
        /// </summary>
        private void RunFpga()
        {
            while (fpgaClock.IsRunning)
            {
                if (packet == null)
                {
                    if (fifo.Count < MotionPacketSize)
                    {
                        fpgaClock.Reset();
                        return;
                    }
                    packet = new byte[MotionPacketSize];
                    for (int i = 0; i < packet.Length; i++)
                    {
                        packet[i] = fifo.Dequeue();
                    }
                    stepsRun = 0;
                }

                int steps = packetCompression ? Word(3) : 1;
                long dwell = Word(4) | (long)Word(5) << 16;
                long now = (long)(fpgaClock.Elapsed.TotalSeconds * MachineTicksPerSecond);
                int due = dwell == 0 ? steps : (int)Math.Min(steps, (now - packetStart) / dwell);
                for (; stepsRun < due; stepsRun++)
                {
                    x += Move(Word(0), Word(1));
                    y += Move(Word(0) >> 2, Word(2));
                    long time = fpgaStarted + (long)((packetStart + (stepsRun + 1) * dwell) / MachineTicksPerSecond * Stopwatch.Frequency);
                    axes[0].Follow(time, x, fpgaStarted);
                    axes[1].Follow(time, y, fpgaStarted);
                }
                long end = packetStart + Math.Max(steps * dwell, MinMachineTicks);
                if (due < steps || now < end)
                {
                    return;
                }
                movesCount++;
                packetStart = end;
                packet = null;
            }
        }

        private int Word(int index)
        {
            return packet[2 * index] | packet[2 * index + 1] << 8;
        }

        private static int Move(int direction, int positions)
        {
            return (direction & 3) == 1 ? positions : (direction & 3) == 2 ? -positions : 0;
        }
    }
}
