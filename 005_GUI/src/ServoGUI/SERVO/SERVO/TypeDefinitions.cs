using System;

namespace ServoGUI.SERVO
{
    /// <summary>
    /// Global constants
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Get a handle on Pi
        /// </summary>
        public const double Pi = 3.141592654;

        /// <summary>
        /// Some constants that are used in the servo and supercpu classs, also here to make it accessible to users of this API
        /// </summary>
        public const int TRACESIZE = 1024;  // number of varS words that comprise a full trace buffer
    }

    /// <summary>
    /// Define what needs to be done
    /// </summary>
    public interface IMachine
    {
        /// <summary>
        /// all the servo references
        /// </summary>
        Servo[] ServoList { get; }

        /// <summary>
        /// Event fires when a new servo is created
        /// </summary>
        event EventHandler ServoAdded;

        /// <summary>
        /// True if the machine is simulating
        /// </summary>
        bool Simulation { get; }

        /// <summary>
        /// Give the machine a name
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Start - go online
        /// </summary>
        bool Start();

        /// <summary>
        /// shutdown - also set the machine offline.
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Reset the machine
        /// </summary>
        void Reset();

        string StatusString { get; }

        string ErrorString { get; }

        /// <summary>
        /// what the F/W rev of the machine is
        /// </summary>
        string FWVersion { get; }

        /// <summary>
        /// How many packets have been transmitted.  Used for diagnostics
        /// </summary>
        /// <returns>number of packets sent since SuperCPU powered up</returns>
        UInt32 MasterComCount { get; }    
        
        /// <summary>
        /// Actual serial firmware programmer
        /// </summary>
        void DownloadFirmware(string fileName);
        
        /// <summary>
        /// Utility function that gets the total number of packets received on CAN Bus.
        /// </summary>
        /// <returns>number of packets received on CAN Bus since CPU powered up</returns>
        Int64 GetCANRxCount();
        
        /// <summary>
        /// Utility function that gets the total number of packets transmitted on CAN Bus.
        /// </summary>
        /// <returns>number of packets transmitted on CAN Bus since CPU powered up</returns>
        Int64 GetCANTxCount();

        /// <summary>
        /// Called by servo if it needs to set an error in the machine
        /// </summary>
        UInt16 GetError();

        /// <summary>
        /// pass a message to the machine for transport over the comm link
        /// </summary>
        void send(ConveyorMsg msg);

        /// <summary>
        /// Starts tracing on multiple servos simultaneously, to make sure all servos measurements are synchronized
        /// </summary>
        void StartTrace();

        /// <summary>
        /// Assuming that the trace has been set up and triggered, wait for trace to complete, than
        /// read data from all servos in the machine that are set up and triggered to trace
        /// </summary>
        void GetTrace(out double[] time, out int[] encoder);

        /// <summary>
        /// The address is an int here, while IServo.Address is a uint, so callers must convert
        /// between the two.
        /// </summary>
        int GetMotorError(int motorAddress);

        void HandleMessage(ConveyorMsg msg);

        void ClearErrors();

        /// <summary>
        /// Get the CanBus to shut down so it can't hurt
        /// </summary>
        void StopCanBus();

        /// <summary>
        /// Get the CanBus to start up if stopped
        /// </summary>
        void StartCanBus();
    }

    /// <summary>
    /// Operations for a single axis. Operations that must be coordinated across axes, such as
    /// synchronized tracing, belong to IMachine.
    /// </summary>
    public interface IServo
    {
        string Name { get; set;  }
        string FWVersion { get; }
        uint Address { get; set; }

        float PercentTraceUploadComplete { get; }

        MotorParams MotorParameters { get; set; }

        bool MotorEnabled { get; set; }

        /// <summary>
        /// This property is write-only, so an IServo cannot hand its machine back out through this
        /// interface.
        /// </summary>
        IMachine TheMachine { set; }

        bool InMotion { get; }
        bool OverCurrent { get; }

        bool CalibrationComplete { get; }
        bool HomeComplete { get; }

        bool PosLimit { get; }
        bool NegLimit { get; }
        bool Home { get; }
        bool NearHome { get; }
        bool IndexPulse { get; }

        bool ErrorLed { get; }
        bool ServoLed { get; }
        bool CpuLed { get; }

        bool GotNewTraceData { get; set; }

        int EncoderPosition { get; set; }
        int CommandedPosition { get; }

        float MotorCurrent { get; }
        int TrackingError { get; }

        bool HasError { get; }
        string ErrorString { get; }

        bool IsTraceTriggered { get; }
        bool IsTraceBufferFull { get; }

        void Reset();

        /// <summary>
        /// Dispose is declared here without IDisposable, so a using statement cannot take an IServo
        /// directly. Dispose must be called explicitly.
        /// </summary>
        void Dispose();

        void DownloadFirmware(string fileName);

        /// <summary>
        /// Called by servo to get all the motor params
        /// You'd better get the motor params before sending them off to an HL user
        /// </summary>
        void GetMotorParams();

        /// <summary>
        /// This writes the params back to the servo. Calling GetMotorParams first keeps unchanged
        /// values from being overwritten with stale ones.
        /// </summary>
        void SetMotorParams();

        void Cycle(double value);

        /// <summary>
        /// Move this servo to a specified position
        /// </summary>
        void MoveAbsoluteStart(double position);

        /// <summary>
        /// move a specified number of units, + or -
        /// </summary>
        void MoveRelativeStart(double position);

        /// <summary>
        /// Move this servo to a specified position
        /// </summary>
        void MoveVelocityStart(double position);

        void SetEncoder(double position);

        /// <summary>
        /// Move this servo to a specified position
        /// </summary>
        void StepPosition(double position);

        /// <summary>
        /// Sends a home command to the servo, to clear errors and make sure it's using the right set of parameters
        /// </summary>
        void HomeAxis();

        /// <summary>
        /// Sends a calibrate command to the servo, doesn't clear errors, or change anything else
        /// </summary>
        void CalibrateAxis();

        /// <summary>
        /// tunetype and count are plain ints and are not checked against any enum in this
        /// interface.
        /// </summary>
        void AutoTune(int tunetype, int count);

        /// <summary>
        /// Polls the connection to a motor until done or the specified timeout.
        /// </summary>
        void WaitMoveDone(int msTimeout);
        
        void Stop();

        /// <summary>
        /// Calibrate the motor to get the ADC to range from - max to + max current
        /// what's left over when done is an index pulse offset and a few system parameters
        /// </summary>
        void CalibrateMotor();

        /// <summary>
        /// Instructs the servo to trace on four data streams simultaneously, with a sample done every specified number
        /// of servo loops.
        /// The exact sample frequency is based on servo frequency selected when board is first started.
        /// A trigger can be specified based on operations such as command change, full/error, encoder zero crossing, TBD
        /// </summary>
        /// <param name="trig">specify which source will trace the first data input</param>
        /// <param name="src_a">how to get the first input</param>
        /// <param name="src_b">data to follow on trigger 2</param>
        /// <param name="src_c">data to follow on trigger 3</param>
        /// <param name="src_d">data to follow on trigger 4</param>
        /// <param name="time">number of sample times between data points</param>
        void SetupTrace(int trig, int src_a, int src_b, int src_c, int src_d, int time);

        /// <summary>
        /// GetTrace and GetTraces call this internally, so call it directly only to fetch data
        /// without building the arrays.
        /// </summary>
        void ReadTraceData();

        /// <summary>
        /// This starts tracing on this servo alone. Use IMachine.StartTrace when several servos
        /// must sample in step.
        /// </summary>
        void StartTrace();

        /// <summary>
        /// returns a time array with generated time, and a data array with data.  Data can be anything passed in see SetupTrace, next to last arg.
        /// used in supercpu class, to all the trace data trace from all the machines on the can bus.  Calls ReadTraceData internally
        /// </summary>
        void GetTrace(out double[] time, out int[] data);

        /// <summary>
        /// returns a time array with generated time, and a 2 data arrays with data.  Data can be anything passed in see SetupTrace
        /// used in supercpu class, to all the trace data trace from all the machines on the can bus.  Calls ReadTraceData internally
        /// </summary>
        void GetTraces(out double[] time, out double[] dataA, out double[] dataB);


        /// <summary>
        /// Gets the error word for the servo, for diagnostics.
        /// </summary>
        int GetError();

        void ClearError();

        void HandleMessage(ConveyorMsg msg);

        void GotoCommandMode();

        void GotoFollowMode();

    }

    public enum MachineType
    {
        /// <summary>
        /// USB_CAN is 0, so an unassigned MachineType field or default(MachineType) reads as
        /// USB_CAN.
        /// </summary>
        USB_CAN,
        SuperCPU
    };

    /// <summary>
    /// constants to make programmer more clear
    /// </summary>
    public enum DirectionConstants
    {
        /// <summary>
        /// CW is 0 and CCW is 1. default(DirectionConstants) is therefore CW.
        /// </summary>
        CW,
        CCW
    };

    /// <summary>
    /// constants to make programmer more clear
    /// </summary>
    public enum LedModeConstants
    {
        /// <summary>
        /// The members up to LED_COMPARATORS take implicit values 0 through 10. Inserting or
        /// reordering any of them shifts every later value, which matters wherever these numbers
        /// are stored or sent as raw ints.
        /// </summary>
        LED_ALWAYS,
        LED_ERROR,
        LED_MOTION,
        LED_SENSORS,
        LED_MOVES,
        LED_SERVO,
        LED_VELMOVE,
        LED_INTERRUPTS,
        LED_SERVOFREQ,
        LED_TRACEFREQ,
        LED_COMPARATORS,
        /// <summary>
        /// The explicit 30 keeps this value fixed whatever is added above it. Values 11 through 29
        /// have no name, so casting them yields an unnamed LedModeConstants value.
        /// </summary>
        LED_EMERGENCY =30
    };


}
