using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Threading;
using CommonClasses;
using System.Drawing.Design;

namespace ServoGUI.SERVO
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MotorParams
    {
        public delegate void ConfigChangedHandler();  //required methods when handling this event
        public event ConfigChangedHandler OnConfigChanged;
        private void FireChanged()
        {
            if (OnConfigChanged != null) OnConfigChanged();  //if any listeneres, fire events to each
        }

        private AutoTuneParams autotuneParams = new AutoTuneParams();

        [Browsable(false)]
        public AutoTuneParams AutoTuneParams
        {
            get { return autotuneParams; }
        }

        #region motor setup

        /// <summary>
        /// Motor ports can be configured in three input modes:
        /// STANDALONE (motion profile generated firmware)
        /// FOLLOW -(outside pulse like encoder or step and direction)
        /// COMMAND (commands over RS232/CAN)
        /// </summary>
        private Servo.ServoModeEnum servoMode;

        [Category("2.0 Motor Setup"),
        DisplayName("2.01 ServoMode"),
        Description("FOLLOW_MODE will follow CPU quadrature input, COMMAND_MODE will accept can commands for movements")]
        public Servo.ServoModeEnum Servomode
        {
            set { if (servoMode != value) { servoMode = value; FireChanged(); } }
            get { return servoMode; }
        }


        private Servo.MotorTypeEnum motorType;

        [Category("2.0 Motor Setup"),
        DisplayName("2.02 Motor Type"),
        Description("Type of Motor. (Stepper of Brushless DC Motor")]
        public Servo.MotorTypeEnum MotorType
        {
            set { if (motorType != value) { motorType = value; FireChanged(); } }
            get { return motorType; }
        }

        private uint motorPoles;

        [Category("2.0 Motor Setup"),
        DisplayName("2.03 Motor Poles"),
        Description("Number of Poles in this motor (For BLDC motors only).")]
        public uint MotorPoles
        {
            set { if (motorPoles != value) { motorPoles = value; FireChanged(); } }
            get { return motorPoles; }
        }

        private uint encoderCtsPerRev;
        [Category("2.0 Motor Setup"),
        DisplayName("2.04 Encoder Counts Per Rev."),
        Description("This is the Optical Encoder Counts x 4 (for quadrature) mounted to MOTOR.")]
        public uint EncoderCountsPerRev
        {
            set { if (encoderCtsPerRev != value) { encoderCtsPerRev = value; FireChanged(); } }
            get { return encoderCtsPerRev; }
        }

        #endregion

        #region homing setup

        private uint homingTimeout;

        [Category("3.0 Homing Setup"),
        DisplayName("3.02 Homing Timeout. NOT USED"),
        Description("The number of seconds before Homing routine timeouts")]
        public uint HomingTimeout
        {
            set { if (homingTimeout != value) { homingTimeout = value; FireChanged(); } }
            get { return homingTimeout; }
        }

        private int homingPosition = 0;

        [Category("3.0 Homing Setup"),
        DisplayName("3.01 Homing Position."),
        Description("This is the final resting position after homing is completed, (go to Homing Flag, then relative move by the HomingFlagOffset, then set current position to this value")]
        public int HomingPosition
        {
            set { if (homingPosition != value) { homingPosition = value; FireChanged(); } }
            get { return homingPosition; }
        }

        private int homingFlagOffet = 0;

        [Category("3.0 Homing Setup"),
        DisplayName("3.03 Homing Flag Offset."),
        Description("After the Home flag is found, do a relative move by the amount set here, and then set current position to the HomingPosition")]
        public int HomingFlagOffset
        {
            set { if (homingFlagOffet != value) { homingFlagOffet = value; FireChanged(); } }
            get { return homingFlagOffet; }
        }

        private int homingMaxSeek = 1000000;

        [Category("3.0 Homing Setup"),
        DisplayName("3.04 Homing Max Seek"),
        Description("This controls homing direction & max distance before giving up.")]
        public int HomingMaxSeek
        {
            set { if (homingMaxSeek != value) { homingMaxSeek = value; FireChanged(); } }
            get { return homingMaxSeek; }
        }

        private uint homingSpeed;

        [Category("3.0 Homing Setup"),
        DisplayName("3.05 Homing Speed."),
        Description("This is the speed when homing the motor")]
        public uint HomingSpeed
        {
            set { if (homingSpeed != value) { homingSpeed = value; FireChanged(); } }
            get { return homingSpeed; }
        }

        #endregion

        #region trajectory generator

        //trajectory controller
        private double velocity = 10;

        [Category("1.0 Motor Params"),
        DisplayName("1.01 Velocity"),
        Description("This is the maximum velocity allowed when performing trajectory movements in inches per sec (in/sec).")]
        public double Velocity
        {
            set { if (velocity != value) { velocity = value; FireChanged(); } }
            get { return velocity; }
        }

        private uint acceleration = 10;

        [Category("1.0 Motor Params"),
        DisplayName("1.02 Acceleration"),
        Description("This is the acceleration and deceleration used when performing trajectory movements.")]
        public uint Acceleration
        {
            set { if (acceleration != value) { acceleration = value; FireChanged(); } }
            get { return acceleration; }
        }

        private uint jerk = 10;

        [Category("1.0 Motor Params"),
        DisplayName("1.03 Jerk"),
        Description("Jerk is the change in acceleration over time. Lower jerk to smooth motion")]
        public uint Jerk
        {
            set { if (jerk != value) { jerk = value; FireChanged(); } }
            get { return jerk; }
        }

        private double loopPeakCurrent = 10.0;

        [Category("1.0 Motor Params"),
        DisplayName("1.04 Peak Motor Current"),
        Description(" (0.0 to 25.0 Amps) This sets a hard limit on motor current, which will shutdown MOSFETS if breached. This is the best defense against a BLOWN motor to prevent mosfets from overheating. (NOTE: If the motor is making lots of noise, this value may be too low, and PWM will constantly turn on and off, making a humming noise)")]
        public double PeakCurrent
        {
            set { if (loopPeakCurrent != value) { loopPeakCurrent = value; FireChanged(); } }
            get { return loopPeakCurrent; }
        }

        private int maxDutyCycle = 50;

        [Category("1.0 Motor Params"),
        DisplayName("1.05 Max Duty Cycle"),
        Description("A value from 0 to 100%, by lowering the Maximum Duty Cycle, it decreases the maximum PWM duty cycle to mosfets, which will thereby lower the maximum current through motor). lowering duty cycle will increasing Motor life, and decrease temperature!, but will also lower maximum torque")]
        public int MaxDutyCycle
        {
            set
            {
                if (value < 0) value = 0;
                if (value > 100) value = 100;
                if (maxDutyCycle != value) { maxDutyCycle = value; FireChanged(); }
            }
            get { return maxDutyCycle; }
        }

        private double encCtsPerInch = 1;

        [Category("4.0 Misc"),
        DisplayName("4.01 Encoder Counts Per Inch"),
        Description("This is how many encoder counts the gantry moves per inch of travel (cts/inch) x1000 (so processor has decimal digits)")]
        public double EncoderCountsPerInch
        {
            set { encCtsPerInch = value; }
            get { return encCtsPerInch; }
        }

        [Category("4.0 Misc"),
        DisplayName("4.02 Servo Update Rate"),
        Description("This is how many Servo Update Loops occur per second (Hz)")]
        public double ServoUpdateRate
        {
            get { return 10000; }
        }

        private uint m_triggertime = 1000;

        [Category("4.0 Misc"),
        DisplayName("4.03 FPGA Trigger Time"),
        Description("Number of FPGA packets before we trigger on a FPGA_TRIGGER_TIME trigger event")]
        public uint TriggerTime
        {
            set { if (m_triggertime != value) { m_triggertime = value; FireChanged(); } }
            get { return m_triggertime; }
        }

        #endregion Motor Params

        #region limits

        //limits
        private uint followingError = 20;

        [Category("1.0 Motor Params"),
        DisplayName("1.06 Following Error"),
        Description("A value from 0 to 1000, if the abs(actualposition - commandedposition) >= Following Error, motor shuts down! If the motor does not track commanded position within this following error window, then most likely the motor is stuck, and should be shut down ASAP")]
        public uint FollowingError
        {
            set { if (followingError != value) { followingError = value; FireChanged(); } }
            get { return followingError; }
        }

        private double loopSettle = 2;

        [Category("1.0 Motor Params"),
        DisplayName("1.07 Settle Time"),
        Description("A value from 0 to 3.0 (Seconds), if the following error doesn't fall within the SettleWindow before SettleTime(milliseconds) the motor is shut down! (Normally indicates a stuck motor, or very poor PID tuning)")]
        public double SettleTime
        {
            set { if (loopSettle != value) { loopSettle = value; FireChanged(); } }
            get { return loopSettle; }
        }

        
        private uint loopSettleWindow = 20;

        [Category("1.0 Motor Params"),
        DisplayName("1.08 Settle Window"),
        Description("A value from 0 to 3000(encoder counts), The window for following error that cannot be breached for more then the SettleTime.")]
        public uint SettleWindow
        {
            set { if (loopSettleWindow != value) { loopSettleWindow = value; FireChanged(); } }
            get { return loopSettleWindow; }
        }

        #endregion Limits

        #region velocityloop

        //PID Loop
        private uint pidLoopPp = 200;

        [Category("1.0 Motor Params"),
        DisplayName("1.09 PID Loop P"),
        Description("The proportional value for the PID loop")]
        public uint PidP
        {
            set { if (pidLoopPp != value) { pidLoopPp = value; FireChanged(); } }
            get { return pidLoopPp; }
        }

        private uint pidLoopCi = 10;

        [Category("1.0 Motor Params"),
        DisplayName("1.10 PID Loop I"),
        Description("The integral value for the PID loop")]
        public uint PidI
        {
            set { if (pidLoopCi != value) { pidLoopCi = value; FireChanged(); } }
            get { return pidLoopCi; }
        }

        private uint pidLoopIL = 10000;

        [Category("1.0 Motor Params"),
        DisplayName("1.11 PID Loop I Limit"),
        Description("The integral limit for the PID loop (The running sum of error(the integral) will be clamped to the integral limit)")]
        public uint PidIL
        {
            set { if (pidLoopIL != value) { pidLoopIL = value; FireChanged(); } }
            get { return pidLoopIL; }
        }

        private uint pidLoopD = 0;

        [Category("1.0 Motor Params"),
        DisplayName("1.12 PID Loop D"),
        Description("The derivative value for the PID loop")]
        public uint PidD
        {
            set { if (pidLoopD != value) { pidLoopD = value; FireChanged(); } }
            get { return pidLoopD; }
        }

        //PID Feedforward
        private uint vff;

        [Category("1.0 Motor Params"),
        DisplayName("1.13 Velocity Feed Forward"),
        Description("The velocity feed forward for the PID loop")]
        public uint VelocityFeedForward
        {
            set { if (vff != value) { vff = value; FireChanged(); } }
            get { return vff; }
        }

        private uint aff;

        [Category("1.0 Motor Params"),
        DisplayName("1.14 Acceleration Feed Forward"),
        Description("The acceleration feed forward for the PID loop")]
        public uint AccelerationFeedForward
        {
            set { if (aff != value) { aff = value; FireChanged(); } }
            get { return aff; }
        }

        private uint dff;

        [Category("1.0 Motor Params"),
        DisplayName("1.15 Deceleration Feed Forward"),
        Description("The deceleration feed forward for the PID loop")]
        public uint DecelerationFeedForward
        {
            set { if (dff != value) { dff = value; FireChanged(); } }
            get { return dff; }
        }



        //Dual Loop PID
        private uint positionLoopKp = 0;

        [Category("1.0 Motor Params"),
        DisplayName("1.16 Dual Loop Kp"),
        Description("The Proportional Value for outer position loop on linear encoder, set to zero to disable the dual loop functionality")]
        public uint PositionLoopKp
        {
            set { if (positionLoopKp != value) { positionLoopKp = value; FireChanged(); } }
            get { return positionLoopKp; }
        }

        private uint positionLoopKi = 0;

        [Category("1.0 Motor Params"),
        DisplayName("1.17 Dual Loop Ki"),
        Description("The Integral Value for outer position control loop on linear encoder")]
        public uint PositionLoopKi
        {
            set { if (positionLoopKi != value) { positionLoopKi = value; FireChanged(); } }
            get { return positionLoopKi; }
        }

        private uint positionLoopIl;

        [Category("1.0 Motor Params"),
        DisplayName("1.18 Dual Loop Integral Limit"),
        Description("The Integral Limit for outer position control loop on linear encoder")]
        public uint PositionLoopIntegralLimit
        {
            set { if (positionLoopIl != value) { positionLoopIl = value; FireChanged(); } }
            get { return positionLoopIl; }
        }

        private uint positionLoopKd = 0;

        [Category("1.0 Motor Params"),
        DisplayName("1.19 Dual Loop Kd"),
        Description("The Deriviative Value for outer position control loop on linear encoder")]
        public uint PositionLoopKd
        {
            set { if (positionLoopKd != value) { positionLoopKd = value; FireChanged(); } }
            get { return positionLoopKd; }
        }

        private uint observerAlpha;

        [Category("1.0 Motor Params"),
        DisplayName("1.20 Observer Alpha"),
        Description("The Alpha for the Alpha Beta Observer to estimate position, velocity, and acceleration, if tuned badly will result in errors from Vff and Aff terms")]
        public uint ObserverAlpha
        {
            set { if (observerAlpha != value) { observerAlpha = value; FireChanged(); } }
            get { return observerAlpha; }
        }

        private uint observerBeta;

        [Category("1.0 Motor Params"),
        DisplayName("1.21 Observer Beta"),
        Description("The Beta for the Alpha Beta Observer to estimate position, velocity, and acceleration,, if tuned badly will result in errors from Vff and Aff terms")]
        public uint ObserverBeta
        {
            set { if (observerBeta != value) { observerBeta = value; FireChanged(); } }
            get { return observerBeta; }
        }

        #endregion VelocityLoop

        #region currentloop

        //FopTcPID Gains
        private uint currentLoopKp;

        [Category("1.0 Motor Params"),
        DisplayName("1.22 Current Loop Kp"),
        Description("The Proportional Value for current loop field oriented control")]
        public uint CurrentLoopKp
        {
            set { if (currentLoopKp != value) { currentLoopKp = value; FireChanged(); } }
            get { return currentLoopKp; }
        }

        private uint currentLoopKi = 0;

        [Category("1.0 Motor Params"),
        DisplayName("1.23 Current Loop Ki"),
        Description("The Integral Value for the current loop field oriented control")]
        public uint CurrentLoopKi
        {
            set { if (currentLoopKi != value) { currentLoopKi = value; FireChanged(); } }
            get { return currentLoopKi; }
        }

        private uint currentLoopIl;

        [Category("1.0 Motor Params"),
        DisplayName("1.24 Current Loop Integral Limit"),
        Description("The Integral Limit for the current loop field oriented control")]
        public uint CurrentLoopIntegralLimit
        {
            set { if (currentLoopIl != value) { currentLoopIl = value; FireChanged(); } }
            get { return currentLoopIl; }
        }

        private uint currentLoopD = 0;

        [Category("1.0 Motor Params"),
        DisplayName("1.25 Current Loop Derivative"),
        Description("The Derivative Term for the current loop field oriented control")]
        public uint CurrentLoopKd
        {
            set { if (currentLoopD != value) { currentLoopD = value; FireChanged(); } }
            get { return currentLoopD; }
        }

        //Status LEDS on Motors
        private LedModeConstants loopLedMode = LedModeConstants.LED_ERROR;

        [Category("1.0 Motor Params"),
        DisplayName("1.27 LED Mode"),
        Description("The onboard LEDs can be repurposed based on this setting")]
        public LedModeConstants LedsMode
        {
            set { if (loopLedMode != value) { loopLedMode = value; FireChanged(); } }
            get { return loopLedMode; }
        }

        private byte eAngle;

        [Category("1.0 Motor Params"),
        DisplayName("1.28 Electrical Angle"),
        Description("The electrical commutation angle which is set at the home position to properly commutate motor relative to encoder.")]
        public byte electricalAngle
        {
            set { if (eAngle != value) { eAngle = value; FireChanged(); } }
            get { return eAngle; }
        }

        #endregion CurrentLoop

        #region AutoTune Parameters

        private uint m_autoTuneStepResponseDistance = 1000;

        [Category("5.0 Auto Tune Parameters"),
        DisplayName("5.01 Auto Tune Step Response Distance"),
        Description("This is how many encoder counts for the AutoTune Step Response.")]
        public uint AutoTuneStepResponseDistance
        {
            set { m_autoTuneStepResponseDistance = value; }
            get { return m_autoTuneStepResponseDistance; }
        }

        private uint m_autoTuneStartPosition = 10000;

        [Category("5.0 Auto Tune Parameters"),
        DisplayName("5.02 Auto Tune Start Position"),
        Description("This is how many encoder counts to move for the AutoTune MServo Update Loops occur per second (Hz)")]
        public uint AutoTuneStartPosition
        {
            set { m_autoTuneStartPosition = value; }
            get { return m_autoTuneStartPosition; }
        }

        private uint m_autoTuneStopPosition = 100000;

        [Category("5.0 Auto Tune Parameters"),
        DisplayName("5.03 Auto Tune Stop Position"),
        Description("This is how many encoder counts to move for the AutoTune MServo Update Loops occur per second (Hz)")]
        public uint AutoTuneStopPosition
        {
            set { m_autoTuneStopPosition = value; }
            get { return m_autoTuneStopPosition; }
        }

        private uint m_autoTuneCaptureTime = 7;

        [Category("5.0 Auto Tune Parameters"),
        DisplayName("5.04 Auto Tune CaptureTime"),
        Description("value (0 to 255) If the calibration doesn't get to stop position increase this number, if calibration pausing too long between moves, decrease this number")]
        public uint AutoTuneCaptureTime
        {
            set { m_autoTuneCaptureTime = value; }
            get { return m_autoTuneCaptureTime; }
        }

        private uint m_autoTuneMaxFollowingError = 100000;

        [Category("5.0 Auto Tune Parameters"),
        DisplayName("5.05 Auto Tune Max Following Error"),
        Description("This is how many encoder counts to move for the AutoTune MServo Update Loops occur per second (Hz)")]
        public uint AutoTuneMaxFollowingError
        {
            set { m_autoTuneMaxFollowingError = value; }
            get { return m_autoTuneMaxFollowingError; }
        }
        
        public uint m_autoTuneEnableBits = 255;

        #endregion AutoTune Parameters

        #region Encoder Inputs

        //Encoder Setup
        private Servo.EncoderPort motor_encoder;

        [Category("6.0 Encoder Setup"),
        DisplayName("6.0 Motor Encoder Input Port"),
        Description("The board has 3 encoder inputs, Quadrature1, Quadrature2, and LS7183")]
        public Servo.EncoderPort MotorEncoderPort
        {
            set { if (motor_encoder != value) { motor_encoder = value; FireChanged(); } }
            get { return motor_encoder; }
        }

        private Servo.EncoderPort linear_encoder;

        [Category("6.0 Encoder Setup"),
        DisplayName("6.1 Linear Encoder Input Port"),
        Description("The board has 3 encoder inputs, Quadrature1, Quadrature2, and LS7183")]
        public Servo.EncoderPort LinearEncoderPort
        {
            set { if (linear_encoder != value) { linear_encoder = value; FireChanged(); } }
            get { return linear_encoder; }
        }

        private Servo.EncoderPort command_encoder;

        [Category("6.0 Encoder Setup"),
        DisplayName("6.2 Command Encoder Input Port"),
        Description("The board has 3 encoder inputs, Quadrature1, Quadrature2, and LS7183")]
        public Servo.EncoderPort CommandEncoderPort
        {
            set { if (command_encoder != value) { command_encoder = value; FireChanged(); } }
            get { return command_encoder; }
        }

        #endregion

        #region Test Data

        private int test1 = 0;

        [Category("7.0 Test Data"),
        DisplayName("7.0 Test Data 1"),
        Description("For internal firmware testing only!")]
        public int Test1
        {
            set { if (test1 != value) { test1 = value; FireChanged(); } }
            get { return test1; }
        }

        private int test2 = 0;

        [Category("7.0 Test Data"),
        DisplayName("7.1 Test Data 2"),
        Description("For internal firmware testing only!")]
        public int Test2
        {
            set { if (test2 != value) { test2 = value; FireChanged(); } }
            get { return test2; }
        }

        private int test3 = 0;

        [Category("7.0 Test Data"),
        DisplayName("7.2 Test Data 3"),
        Description("For internal firmware testing only!")]
        public int Test3
        {
            set { if (test3 != value) { test3 = value; FireChanged(); } }
            get { return test3; }
        }

        private int test4 = 0;

        [Category("7.0 Test Data"),
        DisplayName("7.3 Test Data 4"),
        Description("For internal firmware testing only!")]
        public int Test4
        {
            set { if (test4 != value) { test4 = value; FireChanged(); } }
            get { return test4; }
        }

        private int test5 = 0;

        [Category("7.0 Test Data"),
        DisplayName("7.4 Test Data 5"),
        Description("For internal firmware testing only!")]
        public int Test5
        {
            set { if (test5 != value) { test5 = value; FireChanged(); } }
            get { return test5; }
        }

        #endregion
    }
}
