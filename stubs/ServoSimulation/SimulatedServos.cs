// Stand-in: the servo drives on the CAN bus and their firmware, which are not here. The stand-ins of the devices that
// reach the bus (the SuperCPU's CAN bridge in stubs/ControlService, the USB-CAN adapter in stubs/CanUsb) hand the host's
// frames to a SimulatedCanBus and carry the servos' frames back.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SuperCpu.UsbApi;

namespace ServoSimulation
{
    /// <summary>
    /// The bus: hands each CAN message of the host to the servo at its address (CanId; Read: the host asks for the
    /// register's value), and queues the servos' messages (from FromAddress, 6 data bytes) for the host.
    /// The servos run when the host sends or looks for frames, catching up with the time since.
    /// </summary>
    public class SimulatedCanBus
    {
        public readonly List<SimulatedServo> Servos = new List<SimulatedServo>();
        private readonly ConcurrentQueue<CanBusMessage> toHost = new ConcurrentQueue<CanBusMessage>();

        public void Send(CanBusMessage frame)
        {
            foreach (SimulatedServo servo in Servos)
            {
                if (servo.Address == frame.CanId)
                {
                    servo.Receive(frame);
                }
            }
        }

        internal void Transmit(CanBusMessage frame)
        {
            toHost.Enqueue(frame);
        }

        public bool TryReceive(out CanBusMessage frame)
        {
            foreach (SimulatedServo servo in Servos)
            {
                servo.Update();
            }
            return toHost.TryDequeue(out frame);
        }
    }

    /// <summary>
    /// A servo drive (registers and commands as ServoGUI's Servo.cs uses them): a register file of 6 bytes a register,
    /// a position loop that moves a simulated motor, a trace recorder, and reports of its status and positions every
    /// 50 ms. A write stores its data bytes (COMMAND and DATA_COMMAND writes are carried out), a read request is
    /// answered with the register's 6 bytes. Positions count encoder counts; the loop runs every 100 µs. In follow mode
    /// the commanded position is the one the FPGA of the board it sits on feeds it (Follow). It tunes its gains, and
    /// drives the motor open loop for tests.
    /// </summary>
    public class SimulatedServo
    {
        private enum Register
        {
            Command = 0, DataCommand = 1, Velocity = 2, Acceleration = 3, Jerk = 4, PidP = 5, PidI = 6, PidIL = 7,
            PidD = 8, Vff = 9, AutoTuneError = 10, FollowingError = 11, SettleTime = 12, SettleWindow = 13,
            FirmwareVersion = 14, Error = 15, MaxCurrent = 16, MaxDutyCycle = 17, LedMode = 19, TraceA = 20,
            TraceB = 21, ActualPosition = 22, CommandedPosition = 23, StatusBits = 24, MotorPoles = 26,
            EncoderCountsPerRev = 27, ServoMode = 28, HomingSpeed = 31, HomingTimeout = 32, AutoTuneStepDistance = 33,
            AutoTuneStartPosition = 34, AutoTuneStopPosition = 35, AutoTuneCaptureTime = 36,
            AutoTuneMaxFollowingError = 37, EncoderCountsPerInch = 38, AutoTuneEnableBits = 39, Aff = 40,
            TriggerTime = 47, MotorPosition = 51, HomingMaxSeek = 52, TraceC = 54, TraceD = 55, DualKp = 56,
            DualKi = 57, DualIL = 58, DualKd = 59, ObserverAlpha = 71, ObserverBeta = 72, TuneParams = 73,
            CurrentKp = 74, CurrentKi = 75, CurrentIL = 76, CurrentKd = 77, Dff = 78, SweepTestFrequency = 79,
            SweepSampleFrequency = 80, SweepTorque = 81, SweepMagnitude = 82, SweepPhase = 83,
        }

        private enum Command
        {
            ServoOn = 7, ServoOff = 8, Calibrate = 9, ClearErrors = 11, SaveSettings = 12, GotoApplication = 13,
            StopMotion = 14, ReadAll = 15,
        }

        private enum DataCommand
        {
            CycleMotor = 0, AbsoluteMove = 1, RelativeMove = 2, SetTriggerType = 8, SetADataType = 9, SetBDataType = 10,
            SetDataTime = 11, SetDataReadAddress = 12, HomeAxis = 13, AutoTuneAxis = 14, SetEncoder = 15, StepMove = 16,
            CalibrateAxis = 17, SetCDataType = 18, SetDDataType = 19, SetOpenLoopStartFrequency = 20,
            SetOpenLoopStopFrequency = 21, OpenLoopFrequency = 22, OpenLoopStep = 23, OpenLoopSweepFrequency = 24,
        }

        private enum Trigger
        {
            MotionStart = 0, PositiveLimitHigh = 1, NearHomeLow = 8, Immediate = 9, ServoTurnOn = 10, OpenLoopStart = 12,
            FpgaTriggerTime = 20,
        }

        private enum Source
        {
            MotorEncoder = 1, LinearEncoder, CommandEncoder, CommandPosition, Velocity, Acceleration, MotorCurrent, Torque,
            FollowingError, FpgaFeedForward = 77,
        }

        private enum OpenLoop
        {
            Off, Step, Frequency, SweepFrequency,
        }

        /// <summary>
        /// An auto-tune variable (Servo.autoTuneVariableName): each tuned gain has its range, test value, enable flag
        /// and best value.
        /// </summary>
        private enum Tune
        {
            Min, Max, Test, Enable, Best,
        }

        private const byte ServoNotEnabled = 126;
        private const byte FollowingErrorFault = 57;
        private const byte NoAutoTuneVariablesEnabled = 170;
        private const int FollowMode = 0;
        private const int TrialsPerGain = 10;
        private const int SweepFrequencies = 10;
        private const int TicksPerSecond = 10000;
        private const int ReportTicks = 500;
        private const int TraceSize = 1024;
        private const double Travel = 1000000;
        private const double HomeWidth = 200;
        private const double CountsPerSecond2PerAmp = 1e6;

        /// <summary>
        /// The registers READ_ALL answers with: the settings, the firmware version and the errors; the encoder counts
        /// per inch first, which the host needs to read the velocity.
        /// </summary>
        private static readonly int[] Parameters = new[] { (int)Register.EncoderCountsPerInch }
            .Concat(Enumerable.Range(2, 8)).Concat(Enumerable.Range(11, 9)).Concat(Enumerable.Range(25, 26)).Concat(new[] { 52 })
            .Concat(Enumerable.Range(56, 4)).Concat(Enumerable.Range(66, 7)).Concat(Enumerable.Range(74, 5)).Distinct().ToArray();

        private static readonly Register[] TraceRegisters = { Register.TraceA, Register.TraceB, Register.TraceC, Register.TraceD };

        /// <summary>
        /// The register each auto-tune type (Servo.autoTuneRegisterType) tunes; the slew rate has none (0).
        /// </summary>
        private static readonly Register[] TunedRegisters =
        {
            Register.PidP, Register.PidI, Register.PidIL, Register.PidD, Register.DualKp, Register.DualKi, Register.DualIL,
            Register.DualKd, Register.Vff, Register.Aff, Register.Dff, Register.ObserverAlpha, Register.ObserverBeta, 0,
            Register.CurrentKp, Register.CurrentKi, Register.CurrentIL, Register.CurrentKd,
        };

        public readonly int Address;
        private readonly SimulatedCanBus bus;
        private readonly byte[][] registers = new byte[256][];
        private byte[][] flash;
        private readonly long started = Stopwatch.GetTimestamp();
        private long ticks;
        private long lastReport;

        private double position;
        private double velocity;
        private double current;
        private double commanded;
        private double target;
        private double cycleFrom;
        private bool enabled;
        private bool moving;
        private bool cycling;
        private bool homing;
        private bool calibrated;
        private bool homed;

        private Trigger trigger;
        private readonly Source[] sources = new Source[4];
        private readonly int[,] trace = new int[4, TraceSize];
        private int divider = 1;
        private bool armed;
        private bool triggered;
        private long triggerTick;
        private int samples;
        private int readAddress;
        private bool moveStarted;
        private bool servoTurnedOn;
        private long armedTick;

        private readonly ConcurrentQueue<long[]> feed = new ConcurrentQueue<long[]>();
        private long fpgaStartTick = long.MinValue;
        private double commandVelocity;

        private readonly int[,] tuning = new int[TunedRegisters.Length, 5];
        private readonly Queue<int[]> trials = new Queue<int[]>();
        private int[] gains;
        private double bestError;
        private bool applyBest;

        private OpenLoop openLoop;
        private double torque;
        private double startFrequency;
        private double stopFrequency;
        private long openLoopTick;
        private double phase;
        private bool openLoopStarted;

        public SimulatedServo(SimulatedCanBus bus, int address)
        {
            this.bus = bus;
            Address = address;
            for (int i = 0; i < registers.Length; i++)
            {
                registers[i] = new byte[6];
            }
            // The settings the drive leaves the factory with: 10 in/s at 2540 counts per inch, a loop settling in
            // about 0.1 s, 4 A peak current.
            Set(Register.Velocity, 1270);
            Set(Register.Acceleration, 1000);
            Set(Register.Jerk, 1000);
            Set(Register.PidP, 200);
            Set(Register.PidI, 10);
            Set(Register.PidIL, 10000);
            Set(Register.PidD, 20);
            Set(Register.FollowingError, 20000);
            Set(Register.SettleTime, 200);
            Set(Register.SettleWindow, 20);
            registers[(int)Register.FirmwareVersion] = new byte[] { 1, 2, 3, 0, 0, 0 };
            Set(Register.MaxCurrent, 4000);
            Set(Register.MaxDutyCycle, 50);
            Set(Register.LedMode, 1);
            Set(Register.MotorPoles, 8);
            Set(Register.EncoderCountsPerRev, 2000);
            Set(Register.ServoMode, 2);
            Set(Register.HomingSpeed, 1000);
            Set(Register.HomingTimeout, 10000);
            Set(Register.AutoTuneStepDistance, 1000);
            Set(Register.AutoTuneStartPosition, 10000);
            Set(Register.AutoTuneStopPosition, 100000);
            Set(Register.AutoTuneCaptureTime, 7);
            Set(Register.AutoTuneMaxFollowingError, 100000);
            Set(Register.EncoderCountsPerInch, 2540000);
            Set(Register.AutoTuneEnableBits, 255);
            Set(Register.TriggerTime, 1000);
            Set(Register.HomingMaxSeek, 1000000);
            Set(Register.CurrentKp, 100);
            Set(Register.CurrentKi, 10);
            Set(Register.CurrentIL, 1000);
            flash = registers.Select(r => (byte[])r.Clone()).ToArray();
            bus.Servos.Add(this);
        }

        private int Get(Register register)
        {
            return BitConverter.ToInt32(registers[(int)register], 0);
        }

        private void Set(Register register, int value)
        {
            Array.Copy(BitConverter.GetBytes(value), registers[(int)register], 4);
        }

        public void Receive(CanBusMessage frame)
        {
            Update();
            if (frame.Read)
            {
                Transmit(frame.DictionaryRegister);
                return;
            }
            byte[] data = new byte[6];
            Array.Copy(frame.data, data, Math.Min(frame.PacketSize - 2, 6));
            registers[frame.DictionaryRegister] = data;
            if (frame.DictionaryRegister == (int)Register.TuneParams && data[0] < TunedRegisters.Length && data[1] <= (int)Tune.Best)
            {
                // [type, variable, value]
                tuning[data[0], data[1]] = BitConverter.ToInt32(data, 2);
            }
            else if (frame.DictionaryRegister == (int)Register.Command)
            {
                Execute((Command)data[0]);
            }
            else if (frame.DictionaryRegister == (int)Register.DataCommand)
            {
                // a 24-bit signed argument
                Execute((DataCommand)data[0], (data[1] | data[2] << 8 | data[3] << 16) << 8 >> 8);
            }
        }

        /// <summary>
        /// Sends a register's value; a trace register's holds the sample at the read address: its index, its value.
        /// </summary>
        private void Transmit(int register)
        {
            byte[] data = (byte[])registers[register].Clone();
            int channel = Array.IndexOf(TraceRegisters, (Register)register);
            if (channel >= 0)
            {
                int index = Math.Max(0, Math.Min(TraceSize - 1, readAddress));
                data = new byte[] { (byte)index, (byte)(index >> 8) }.Concat(BitConverter.GetBytes(trace[channel, index])).ToArray();
            }
            bus.Transmit(new CanBusMessage { FromAddress = (byte)Address, DictionaryRegister = (byte)register, data = data, PacketSize = 8 });
        }

        private void Execute(Command command)
        {
            switch (command)
            {
                case Command.ServoOn:
                    if (registers[(int)Register.Error].Take(4).All(b => b == 0))
                    {
                        enabled = true;
                        servoTurnedOn = true;
                    }
                    break;
                case Command.ServoOff:
                    enabled = false;
                    trials.Clear();
                    break;
                case Command.Calibrate:
                    calibrated = true;
                    break;
                case Command.ClearErrors:
                    registers[(int)Register.Error] = new byte[6];
                    Transmit((int)Register.Error);
                    break;
                case Command.SaveSettings:
                    flash = registers.Select(r => (byte[])r.Clone()).ToArray();
                    break;
                case Command.GotoApplication:
                    // a restart: the settings saved, the motor off, no errors, no trace
                    for (int i = 0; i < registers.Length; i++)
                    {
                        registers[i] = (byte[])flash[i].Clone();
                    }
                    registers[(int)Register.Error] = new byte[6];
                    enabled = false;
                    trials.Clear();
                    armed = false;
                    triggered = false;
                    samples = 0;
                    break;
                case Command.StopMotion:
                    target = commanded;
                    cycling = false;
                    openLoop = OpenLoop.Off;
                    trials.Clear();
                    break;
                case Command.ReadAll:
                    foreach (int register in Parameters)
                    {
                        Transmit(register);
                    }
                    break;
            }
        }

        private void Execute(DataCommand command, int value)
        {
            switch (command)
            {
                case DataCommand.CycleMotor:
                    cycleFrom = commanded;
                    Move(commanded + value, true);
                    break;
                case DataCommand.AbsoluteMove:
                    Move(value, false);
                    break;
                case DataCommand.RelativeMove:
                    Move(commanded + value, false);
                    break;
                case DataCommand.HomeAxis:
                    homing = Move(0, false);
                    break;
                case DataCommand.StepMove:
                    if (Move(value, false))
                    {
                        commanded = target;
                    }
                    break;
                case DataCommand.SetEncoder:
                    position = commanded = target = value;
                    break;
                case DataCommand.CalibrateAxis:
                    calibrated = true;
                    break;
                case DataCommand.SetTriggerType:
                    trigger = (Trigger)value;
                    break;
                case DataCommand.SetADataType:
                case DataCommand.SetBDataType:
                case DataCommand.SetCDataType:
                case DataCommand.SetDDataType:
                    int channel = command == DataCommand.SetADataType ? 0 : command == DataCommand.SetBDataType ? 1 : command == DataCommand.SetCDataType ? 2 : 3;
                    sources[channel] = (Source)value;
                    break;
                case DataCommand.SetDataTime:
                    // the last of a trace's setup: the recorder waits for its trigger
                    divider = Math.Max(1, value);
                    armed = true;
                    triggered = false;
                    samples = 0;
                    moveStarted = false;
                    servoTurnedOn = false;
                    openLoopStarted = false;
                    armedTick = ticks;
                    break;
                case DataCommand.SetDataReadAddress:
                    readAddress = value;
                    break;
                case DataCommand.AutoTuneAxis:
                    StartTuning(value);
                    break;
                case DataCommand.SetOpenLoopStartFrequency:
                    startFrequency = value / 100.0;
                    break;
                case DataCommand.SetOpenLoopStopFrequency:
                    stopFrequency = value / 100.0;
                    break;
                case DataCommand.OpenLoopStep:
                case DataCommand.OpenLoopFrequency:
                case DataCommand.OpenLoopSweepFrequency:
                    // a torque in mA, held or as a sine running from the start to the stop frequency, for a trace's length
                    if (!enabled)
                    {
                        Fault(ServoNotEnabled);
                        break;
                    }
                    openLoop = command == DataCommand.OpenLoopStep ? OpenLoop.Step
                        : command == DataCommand.OpenLoopFrequency ? OpenLoop.Frequency : OpenLoop.SweepFrequency;
                    torque = value / 1000.0;
                    openLoopTick = ticks;
                    phase = 0;
                    openLoopStarted = true;
                    moving = cycling = false;
                    break;
            }
        }

        /// <summary>
        /// Auto-tuning (count 0) or a sweep (count trials a gain): each enabled gain is tried at evenly spaced values of
        /// its range, the others at their best; a trial is a step of AUTOTUNE_STEPDIST run through the loop model for
        /// 0.1 s, its error the integral of the following error (counts × ms). Auto-tuning keeps what is better in the
        /// gain's register.
        /// </summary>
        private void StartTuning(int count)
        {
            trials.Clear();
            gains = new int[TunedRegisters.Length];
            for (int type = 0; type < gains.Length; type++)
            {
                bool tuned = tuning[type, (int)Tune.Enable] != 0 && TunedRegisters[type] != 0;
                gains[type] = tuned ? tuning[type, (int)Tune.Best] : TunedRegisters[type] == 0 ? 0 : Get(TunedRegisters[type]);
                int n = count > 0 ? count : TrialsPerGain;
                for (int i = 0; tuned && i < n; i++)
                {
                    int min = tuning[type, (int)Tune.Min], max = tuning[type, (int)Tune.Max];
                    trials.Enqueue(new[] { type, min + (int)((long)(max - min) * i / Math.Max(1, n - 1)) });
                }
            }
            if (trials.Count == 0)
            {
                Fault(NoAutoTuneVariablesEnabled);
            }
            applyBest = count == 0;
            bestError = TrialError(gains);
        }

        /// <summary>
        /// The next trial: its test value, its error, and a better value as the best.
        /// </summary>
        private void RunTrial()
        {
            int[] trial = trials.Dequeue();
            int[] test = (int[])gains.Clone();
            test[trial[0]] = trial[1];
            double error = TrialError(test);
            SendTuning(trial[0], Tune.Test, trial[1]);
            Set(Register.AutoTuneError, (int)Math.Min(int.MaxValue, Math.Round(error)));
            Transmit((int)Register.AutoTuneError);
            if (error < bestError)
            {
                bestError = error;
                gains = test;
                SendTuning(trial[0], Tune.Best, trial[1]);
                if (applyBest)
                {
                    Set(TunedRegisters[trial[0]], trial[1]);
                    Transmit((int)TunedRegisters[trial[0]]);
                }
            }
        }

        private void SendTuning(int type, Tune variable, int value)
        {
            registers[(int)Register.TuneParams] = new[] { (byte)type, (byte)variable }.Concat(BitConverter.GetBytes(value)).ToArray();
            Transmit((int)Register.TuneParams);
        }

        private double TrialError(int[] test)
        {
            const double dt = 1.0 / TicksPerSecond;
            double distance = Get(Register.AutoTuneStepDistance);
            double motor = 0, speed = 0, error = 0;
            for (int tick = 0; tick < TicksPerSecond / 10; tick++)
            {
                speed += Current(distance - motor, speed, test[0], test[3]) * CountsPerSecond2PerAmp * dt;
                motor += speed * dt;
                error += Math.Abs(distance - motor) * dt * 1000;
            }
            return error;
        }

        /// <summary>
        /// The loop's torque current: a natural frequency from the proportional gain, damping from the derivative gain,
        /// limited to MAXCURRENT.
        /// </summary>
        private double Current(double error, double speed, int kp, int kd)
        {
            double naturalFrequency = Math.Min(2000, 7 * Math.Sqrt(Math.Max(0, kp)));
            double damping = 0.2 + Math.Max(0, kd) / 100.0;
            double peak = Get(Register.MaxCurrent) / 1000.0;
            double acceleration = naturalFrequency * naturalFrequency * error - 2 * damping * naturalFrequency * speed;
            return Math.Max(-peak, Math.Min(peak, acceleration / CountsPerSecond2PerAmp));
        }

        /// <summary>
        /// The FPGA of the board ran a step at the timestamp (Stopwatch): its position on this servo's axis (quarter
        /// mils) and when it started running. A servo in follow mode takes the position as its command when its loop
        /// gets there.
        /// </summary>
        public void Follow(long timestamp, int position, long fpgaStarted)
        {
            feed.Enqueue(new[] { Tick(timestamp), position, Tick(fpgaStarted) });
        }

        private long Tick(long timestamp)
        {
            return (timestamp - started) * TicksPerSecond / Stopwatch.Frequency;
        }

        /// <summary>
        /// Starts a move of the commanded position to the target (within the travel); refused with an error while
        /// the motor is off.
        /// </summary>
        private bool Move(double to, bool cycle)
        {
            if (!enabled)
            {
                Fault(ServoNotEnabled);
                return false;
            }
            target = Math.Max(-Travel, Math.Min(Travel, to));
            moving = true;
            cycling = cycle;
            homing = false;
            moveStarted = true;
            return true;
        }

        private void Fault(byte code)
        {
            byte[] errors = registers[(int)Register.Error];
            if (Array.IndexOf(errors, code, 0, 4) >= 0)
                return;
            int free = Array.IndexOf(errors, (byte)0, 0, 4);
            if (free >= 0)
                errors[free] = code;
            Transmit((int)Register.Error);
        }

        /// <summary>
        /// Runs the servo loop up to now (at most a second of it: time the host leaves the bus alone longer is
        /// skipped), then reports status and positions if 50 ms have passed since the last report, and runs the next
        /// auto-tune trial.
        /// </summary>
        public void Update()
        {
            long now = Tick(Stopwatch.GetTimestamp());
            ticks = Math.Max(ticks, now - TicksPerSecond);
            for (; ticks < now; ticks++)
            {
                Step();
            }
            if (ticks - lastReport >= ReportTicks)
            {
                lastReport = ticks;
                Set(Register.ActualPosition, (int)Math.Round(position));
                Set(Register.MotorPosition, (int)Math.Round(position));
                Set(Register.CommandedPosition, (int)Math.Round(commanded));
                registers[(int)Register.StatusBits] = StatusBits();
                foreach (Register register in new[] { Register.StatusBits, Register.ActualPosition, Register.CommandedPosition, Register.MotorPosition })
                {
                    Transmit((int)register);
                }
                if (trials.Count > 0)
                {
                    RunTrial();
                }
            }
        }

        /// <summary>
        /// One 100 µs tick: the commanded position runs towards the target at the set velocity (VELOCITY × 20 counts
        /// per second), or in follow mode to the FPGA's position; the motor follows it with the loop's gains, or takes
        /// the open-loop test's torque; then the trace recorder.
        /// </summary>
        private void Step()
        {
            const double dt = 1.0 / TicksPerSecond;
            double last = commanded;
            long[] fpga;
            while (feed.TryPeek(out fpga) && fpga[0] <= ticks && feed.TryDequeue(out fpga))
            {
                fpgaStartTick = fpga[2];
                if (enabled && Get(Register.ServoMode) == FollowMode && openLoop == OpenLoop.Off)
                {
                    commanded = target = fpga[1] * (Get(Register.EncoderCountsPerInch) / 4e6);
                }
            }
            if (!enabled)
            {
                commanded = target = position;
                velocity = current = 0;
                moving = cycling = false;
                openLoop = OpenLoop.Off;
            }
            else
            {
                if (moving)
                {
                    double step = Math.Max(1, Get(Register.Velocity) * 20) * dt;
                    if (Math.Abs(target - commanded) > step)
                    {
                        commanded += Math.Sign(target - commanded) * step;
                    }
                    else
                    {
                        commanded = target;
                        if (cycling)
                        {
                            Move(cycleFrom, true);
                            cycleFrom = commanded;
                        }
                        else
                        {
                            moving = false;
                            homed |= homing;
                        }
                    }
                }
                if (openLoop != OpenLoop.Off)
                {
                    RunOpenLoop(dt);
                }
                else
                {
                    current = Current(commanded - position, velocity, Get(Register.PidP), Get(Register.PidD));
                }
                velocity += current * CountsPerSecond2PerAmp * dt;
                position += velocity * dt;
                int limit = Get(Register.FollowingError);
                if (limit > 0 && Math.Abs(commanded - position) > limit)
                {
                    enabled = false;
                    Fault(FollowingErrorFault);
                }
            }
            commandVelocity = (commanded - last) / dt;

            if (armed && !triggered && IsTriggered())
            {
                triggered = true;
                triggerTick = ticks;
            }
            if (triggered && samples < TraceSize && (ticks - triggerTick) % divider == 0)
            {
                for (int channel = 0; channel < 4; channel++)
                {
                    trace[channel, samples] = Sample(sources[channel]);
                }
                samples++;
            }
        }

        /// <summary>
        /// The open-loop test's torque current this tick: held, or a sine whose frequency runs from the start to the stop
        /// frequency. It lasts a trace's length (a sweep then reports what it found); the loop then holds the motor
        /// where it is.
        /// </summary>
        private void RunOpenLoop(double dt)
        {
            double length = TraceSize * divider * dt;
            double time = (ticks - openLoopTick) * dt;
            double peak = Get(Register.MaxCurrent) / 1000.0;
            phase += 2 * Math.PI * (startFrequency + (stopFrequency - startFrequency) * time / length) * dt;
            current = Math.Max(-peak, Math.Min(peak, torque * (openLoop == OpenLoop.Step ? 1 : Math.Sin(phase))));
            commanded = target = position;
            if (time >= length)
            {
                if (openLoop == OpenLoop.SweepFrequency)
                {
                    ReportSweep(Math.Min(peak, torque));
                }
                openLoop = OpenLoop.Off;
            }
        }

        /// <summary>
        /// The sweep's results at frequencies from its start to its stop frequency, each ×100: the frequency, the sample
        /// rate, the torque (mA), the amplitude (counts) and the phase (degrees) of the motor's answer: a mass that the
        /// current accelerates (CountsPerSecond2PerAmp).
        /// </summary>
        private void ReportSweep(double amps)
        {
            for (int i = 0; i < SweepFrequencies; i++)
            {
                double frequency = startFrequency + (stopFrequency - startFrequency) * i / (SweepFrequencies - 1);
                double omega = 2 * Math.PI * Math.Max(0.01, frequency);
                double[] values = { frequency, TicksPerSecond / (double)divider, amps * 1000, amps * CountsPerSecond2PerAmp / (omega * omega), -180 };
                for (int n = 0; n < values.Length; n++)
                {
                    Set(Register.SweepTestFrequency + n, (int)Math.Min(int.MaxValue, Math.Round(values[n] * 100)));
                    Transmit((int)Register.SweepTestFrequency + n);
                }
            }
        }

        private bool IsTriggered()
        {
            switch (trigger)
            {
                case Trigger.MotionStart:
                    return moveStarted;
                case Trigger.Immediate:
                    return true;
                case Trigger.ServoTurnOn:
                    return servoTurnedOn;
                case Trigger.OpenLoopStart:
                    return openLoopStarted;
                case Trigger.FpgaTriggerTime:
                    // TRIGGER_TIME × 10 µs after the FPGA started a motion, since the trace was armed
                    return fpgaStartTick >= armedTick && ticks >= fpgaStartTick + Get(Register.TriggerTime) / 10;
                default:
                    // the limit and home sensors going high (1-4) or low (5-8)
                    if (trigger < Trigger.PositiveLimitHigh || trigger > Trigger.NearHomeLow)
                        return false;
                    int bit = 0x80 >> ((int)trigger - 1) % 4;
                    return ((StatusBits()[0] & bit) != 0) == (trigger < Trigger.PositiveLimitHigh + 4);
            }
        }

        /// <summary>
        /// A trace sample. The host works velocity and acceleration out of the positions it gets for them.
        /// </summary>
        private int Sample(Source source)
        {
            switch (source)
            {
                case Source.MotorEncoder:
                case Source.LinearEncoder:
                case Source.Velocity:
                case Source.Acceleration:
                    return (int)Math.Round(position);
                case Source.CommandEncoder:
                case Source.CommandPosition:
                    return (int)Math.Round(commanded);
                case Source.MotorCurrent:
                case Source.Torque:
                    return (int)Math.Round(current * 1000);
                case Source.FollowingError:
                    return (int)Math.Round(commanded - position);
                case Source.FpgaFeedForward:
                    // the command's velocity, in counts per 10 ms
                    return (int)Math.Round(commandVelocity / 100);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// STATUS_BITS: sensors and motor state, LEDs and trace state, the motor current (×25/1024 A) and the tracking
        /// error. The home flag sits at position 0, the limit switches at the ends of the travel, the index pulse once
        /// a revolution; the CPU LED blinks once a second.
        /// </summary>
        private byte[] StatusBits()
        {
            bool error = registers[(int)Register.Error].Take(4).Any(b => b != 0);
            int countsPerRev = Math.Max(1, Get(Register.EncoderCountsPerRev) & 0xFFFF);
            double peak = Get(Register.MaxCurrent) / 1000.0;
            int sensors = (position >= Travel ? 0x80 : 0) | (position <= -Travel ? 0x40 : 0) | (Math.Abs(position) < HomeWidth ? 0x20 : 0)
                | (Math.Abs(position) < 10 * HomeWidth ? 0x10 : 0) | (Math.Abs(Math.IEEERemainder(position, countsPerRev)) < 5 ? 0x08 : 0)
                | (error ? 0x04 : 0) | (enabled ? 0x02 : 0) | (moving || Math.Abs(velocity) > 10 ? 0x01 : 0);
            int state = (enabled && Math.Abs(current) >= peak ? 0x80 : 0) | (calibrated ? 0x40 : 0) | (homed ? 0x20 : 0) | (error ? 0x10 : 0)
                | (enabled ? 0x08 : 0) | (ticks / TicksPerSecond % 2 == 0 ? 0x04 : 0) | (samples == TraceSize ? 0x02 : 0) | (triggered ? 0x01 : 0);
            int raw = (int)(Math.Abs(current) * 1024 / 25);
            short tracking = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, commanded - position));
            return new[] { (byte)sensors, (byte)state, (byte)raw, (byte)(raw >> 8), (byte)tracking, (byte)(tracking >> 8) };
        }
    }
}
