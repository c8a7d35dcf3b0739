/*
 * Checks how ConveyorMsg reads a CAN message from each of the two sources, and how
 * Servo.HandleMessage decodes the status, error and trace registers from such messages. FromBridge
 * builds every bridge message as a write from address 100.
 */
using System;
using System.Linq;
using ServoGUI.SERVO;
using Xunit;

namespace Tests.ServoGUI
{
    /// <summary>
    /// How the servo tool reads what servos send: CAN messages as the SuperCPU's bridge and the USB-CAN adapter deliver
    /// them, and the registers Servo decodes from them.
    /// </summary>
    public class RegisterDecodingTests
    {
        static ConveyorMsg FromBridge(Servo.regs register, params byte[] data)
        {
            // PacketSize counts the address and register as well as the data, so 6 data bytes give
            // PacketSize 8, and ConveyorMsg reports Length 6.
            var rx = new CAN.SuperCpu.RxData { FromAddress = 100, DictionaryRegister = (uint)register, PacketSize = (uint)data.Length + 2, Write = true };
            data.CopyTo(rx.data, 0);
            return new ConveyorMsg(rx);
        }

        [Fact]
        public void MessagesFromTheBridgeAndTheAdapterNameSenderRegisterAndData()
        {
            ConveyorMsg bridged = FromBridge(Servo.regs.PIDP, 1, 2, 3, 4, 5, 6);
            Assert.Equal(new uint[] { 100, 5, 6 }, new[] { bridged.Address, bridged.Register, bridged.Length });
            Assert.False(bridged.IsRead);

            var adapter = new CAN.CanUsb.RxData { Id = 101, len = 6 };
            // In the adapter's frame, len 6 covers the address byte and the register byte, each
            // with bit 7 set, so 4 data bytes remain; the register is read back as 22.
            new byte[] { 0x80 | 101, 0x80 | 22, 9, 8, 7, 6 }.CopyTo(adapter.data, 0);
            var message = new ConveyorMsg(adapter);
            Assert.Equal(new uint[] { 101, 22, 4 }, new[] { message.Address, message.Register, message.Length });
            Assert.Equal(new byte[] { 9, 8, 7, 6 }, message.DataBytes);
            Assert.False(message.IsRead);               // bit 7 of the address: written
            adapter.data[0] = 101;
            Assert.True(new ConveyorMsg(adapter).IsRead);

            adapter.len = 9;                            // a CAN frame carries at most 6 data bytes after address and register
            // A plain Exception, not a subclass, is expected for a length past the frame.
            Assert.Throws<Exception>(() => new ConveyorMsg(adapter));
        }

        [Fact]
        public void StatusAndErrorsAreDecoded()
        {
            // A servo with no machine at address 100 is enough for decoding messages.
            var servo = new Servo(null, 100);
            // positive limit, home, enabled, in motion; calibrated, servo LED, triggered; 1024 → 25 A; -200 counts
            servo.HandleMessage(FromBridge(Servo.regs.STATUS_BITS, 0xA3, 0x49, 0x00, 0x04, 0x38, 0xFF));
            Assert.Equal(new[] { true, false, true, false, false, true, true }, new[] { servo.PosLimit, servo.NegLimit, servo.Home, servo.NearHome, servo.IndexPulse, servo.MotorEnabled, servo.InMotion });
            Assert.Equal(new[] { false, true, false, false, true, false, false, true }, new[] { servo.OverCurrent, servo.CalibrationComplete, servo.HomeComplete, servo.ErrorLed, servo.ServoLed, servo.CpuLed, servo.IsTraceBufferFull, servo.IsTraceTriggered });
            // Bytes 2 and 3, 0x00 0x04, are 1024 read little-endian.
            Assert.Equal(25f, servo.MotorCurrent);
            // Bytes 4 and 5, 0x38 0xFF, are 0xFF38, which as a signed 16-bit value is -200.
            Assert.Equal(-200, servo.TrackingError);

            servo.HandleMessage(FromBridge(Servo.regs.ERROR, 126, 57, 0, 0, 0, 0));
            Assert.True(servo.HasError);
            // The two set errors are listed one a line, joined by CRLF.
            Assert.Equal("SERVO_NOT_ENABLED\r\nFOLLOWING_ERROR", servo.ErrorString);
            // An all-clear error register resets the text.
            servo.HandleMessage(FromBridge(Servo.regs.ERROR, 0, 0, 0, 0, 0, 0));
            Assert.Equal("No Errors", servo.ErrorString);
        }

        [Fact]
        public void TheTraceIsReadOnceTheBufferFillsAndHandedOnWhenAllOfItIsIn()
        {
            // Trace data is handed on once one trace is complete, as NumTracesExpected is 1.
            var servo = new Servo(new Machine(MachineType.USB_CAN), 100) { NumTracesExpected = 1 };
            int handedOn = 0;
            servo.traceReceivedUpdate += () => handedOn++;
            servo.SetupTrace(0, (int)Servo.DataSourceType.LINEAR_ENCODER, 0, 0, 0, 2);

            // a full buffer that was full before is not a new trace
            servo.HandleMessage(FromBridge(Servo.regs.STATUS_BITS, 0, 0x03, 0, 0, 0, 0));
            Assert.False(servo.GotNewTraceData);
            // The full flag has to clear and be set again before a full buffer counts as a new
            // trace.
            servo.HandleMessage(FromBridge(Servo.regs.STATUS_BITS, 0, 0x01, 0, 0, 0, 0));
            servo.HandleMessage(FromBridge(Servo.regs.STATUS_BITS, 0, 0x03, 0, 0, 0, 0));
            for (int i = 0; i < 1024; i++)
            {
                byte[] value = BitConverter.GetBytes(-3 * i);
                // Each message carries the 16-bit sample index, low byte first, then the 32-bit
                // value -3 × index.
                servo.HandleMessage(FromBridge(Servo.regs.TRACEA_DATA, (byte)i, (byte)(i >> 8), value[0], value[1], value[2], value[3]));
            }
            Assert.Equal(0, handedOn);
            // All 1024 samples make the upload complete, yet the handler has not run.
            Assert.Equal(100f, servo.PercentTraceUploadComplete);
            servo.HandleMessage(FromBridge(Servo.regs.STATUS_BITS, 0, 0x03, 0, 0, 0, 0));
            // The next status message is what hands the finished trace on.
            Assert.Equal(1, handedOn);

            double[] time, a, b;
            servo.GetTraces(out time, out a, out b);
            Assert.Equal(Enumerable.Range(0, 1024).Select(i => -3.0 * i), a);
            Assert.Equal(0.2, time[1], 9);              // every second 100 µs tick, in ms
        }
    }
}
