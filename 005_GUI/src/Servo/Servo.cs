/*
 * Drives one servo axis on a shared bus. It builds ConveyorMsg frames addressed to this servo,
 * hands them to the IMachine transport, and decodes the replies in HandleMessage into cached
 * fields and the MotorParams object. Outgoing data takes one of two forms: a raw register write of
 * 1, 2 or 4 little-endian bytes, or a DATA_COMMAND frame holding a command byte plus three value
 * bytes. Reads are only requests, and their answers arrive later through HandleMessage, which
 * raises RegisterUpdate for each recognised register. Trace capture runs in stages: SetupTrace
 * clears and configures the four sample buffers, a STATUS_BITS reply detects the rising edge of
 * the buffer-full bit, and each later status reply calls ReadMissingData to re-request absent
 * samples until every index is flagged, when traceReceivedUpdate fires.
 */
namespace ServoGUI.SERVO
{
    using System;
    using System.IO;
    using System.IO.Ports;
    using global::ServoGUI.Widgets;
    using System.Text;
    using System.Windows.Forms;
    using ServoGUI.SERVO;
    
    /// <summary>
    /// Property values reflect the last reply HandleMessage decoded, not the live device state,
    /// because most cached fields are written only there. Most send paths call Machine.send without
    /// a null check, so Machine must be supplied through the two-argument constructor or TheMachine
    /// before they are used.
    /// </summary>
    public class Servo : IServo
    {
        
        /// <summary>
        /// Raised only by the EncoderPosition setter; an ACTUAL_POSITION reply writes the position
        /// field directly and does not raise it.
        /// </summary>
        public event PositionChangedEventhandler PosChanged;
        
        /// <summary>
        /// Raised at the end of HandleMessage for every register that matched a case, and once by
        /// ClearMotorParams with regs.VELOCITY as a general refresh signal.
        /// </summary>
        public event RegisterUpdateEventhandler RegisterUpdate;

        /// <summary>
        /// A public delegate field rather than an event, so outside code can replace or invoke it
        /// directly; OnServoDiscovered invokes it with empty EventArgs when it is set.
        /// </summary>
        public EventHandler ServoDiscoveredEventHandler;
        
        /// <summary>
        /// Carries text for TUNE_PARAMS replies whose variable is the best or test value, and the
        /// full exception text when decoding such a reply throws.
        /// </summary>
        public event AutoTuneMessageUpdate autoMessageUpdate;
        
        /// <summary>
        /// Fires once per capture, on the status reply in which ReadMissingData first finds no
        /// sample missing on any channel.
        /// </summary>
        public event TraceReceived traceReceivedUpdate;
        
        /// <summary>
        /// Local mirror of the device configuration: HandleMessage fills it from replies, and
        /// SetMotorParams sends it out. The MotorParameters setter replaces the whole object.
        /// </summary>
        private MotorParams motorParams = new MotorParams();
        
        /// <summary>
        /// Stays at this marker text until a FIRMWARE_VERSION reply is decoded.
        /// </summary>
        private string fwVersion = "NOTREAD";
        
        /// <summary>
        /// The four slots are filled from bytes 0 to 3 of an ERROR reply, so each holds 0 to 255
        /// even though the type is ushort; ErrorString turns them into names.
        /// </summary>
        private ushort[] motorErrorCodes = new ushort[4];
        
        private ushort[] oldMotorErrorCodes = new ushort[4];
        
        /// <summary>
        /// Sample buffers indexed by the sample number carried in each TRACEx_DATA reply.
        /// ClearTraceData fills them with 999, so that value remains wherever no reply has arrived.
        /// </summary>
        private int[] TraceA = new int[Constants.TRACESIZE];
        
        private int[] TraceB = new int[Constants.TRACESIZE];
        
        private int[] TraceC = new int[Constants.TRACESIZE];
        
        private int[] TraceD = new int[Constants.TRACESIZE];
        
        /// <summary>
        /// Per-index received flags. ReadMissingData and ReadTraceData re-request only indices
        /// whose flag is false on some channel, and SetupTrace presets every flag of an unused
        /// channel to true so it is never requested.
        /// </summary>
        private bool[] TraceA_Rcvd = new bool[Constants.TRACESIZE];
        
        private bool[] TraceB_Rcvd = new bool[Constants.TRACESIZE];
        
        private bool[] TraceC_Rcvd = new bool[Constants.TRACESIZE];
        
        private bool[] TraceD_Rcvd = new bool[Constants.TRACESIZE];

        /// <summary>
        /// These hold the last SWEEP_* replies, each already divided by 100, and
        /// WriteSweepDataToFile appends them as one CSV row.
        /// </summary>
        private double SweepTestFreq = 0;
        private double SweepSampleFreq = 0;
        private double SweepTorque = 0;
        private double SweepMagnitude = 0;
        private double SweepPhase = 0;

        /// <summary>
        /// Null until either the Name setter assigns it or the Name getter computes a default from
        /// the address.
        /// </summary>
        private string name;
        
        private uint address;
        
        /// <summary>
        /// Set on the rising edge of the trace-buffer-full bit; while it is true, every STATUS_BITS
        /// reply calls ReadMissingData.
        /// </summary>
        private bool FillTrace = false;

        /// <summary>
        /// Scan cursor that persists between ReadMissingData calls, so each call resumes just past
        /// the index where the previous one stopped.
        /// </summary>
        private int rereadCount = 0;
        
        /// <summary>
        /// Holds the last second status byte seen in a STATUS_BITS reply.
        /// </summary>
        private int oldStatus = 0;
        
        private bool positivelimit = false;
        
        private bool negativelimit = false;
        
        private bool home = false;
        
        private bool nearhome = false;
        
        private bool indexpulse = false;
        
        private bool overcurrent = false;
        
        private bool calibrationComplete;
        
        private bool homeComplete;
        
        private bool errorLed;
        
        private bool servoLed;
        
        private bool cpuLed;
        
        /// <summary>
        /// Decoded from status bytes 2 and 3 as (raw × 25) / 1024.
        /// </summary>
        private float motorCurrent;
        
        /// <summary>
        /// Decoded from status bytes 4 and 5 as a signed 16-bit value.
        /// </summary>
        private short trackingError;
        
        /// <summary>
        /// Written by two paths: bit 2 of STATUS_BITS byte 0 and any nonzero byte in an ERROR
        /// reply. Whichever reply arrives last decides HasError.
        /// </summary>
        private bool errorFlag;
        
        private bool motorEnabled;
        
        private bool inMotion;
        
        /// <summary>
        /// Shared by ActualPosition and EncoderPosition; written by ACTUAL_POSITION replies and by
        /// the EncoderPosition setter.
        /// </summary>
        private int position;
        
        private int motor_position;
        
        private int commanded_position;
        
        private bool TraceTriggered;
        
        /// <summary>
        /// Bit 1 of the second status byte; compared against OldTraceBufferFull to find the start
        /// of a new capture.
        /// </summary>
        private bool TraceBufferFull;
        
        /// <summary>
        /// Sample spacing that GetTraces scales by 1000 for the time axis. It stays 1 until
        /// SetupTrace sets it to time × 0.0001.
        /// </summary>
        private double TraceTime = 1f;
        
        /// <summary>
        /// Starts true, so a buffer that is already full in the very first status reply is not
        /// treated as a new capture; only a false-to-true transition sets FillTrace.
        /// </summary>
        private bool OldTraceBufferFull = true;
        
        /// <summary>
        /// Backing flag for GotNewTraceData; set true on the buffer-full rising edge.
        /// </summary>
        private bool m_gotNewTraceData = false;
        
        /// <summary>
        /// Counters of TRACEx_DATA replies, feeding PercentTraceUploadComplete. Every reply
        /// increments them, including duplicates and out-of-range indices. SetupTrace resets them
        /// to zero, or to TRACESIZE for an unused channel.
        /// </summary>
        private int NumTraceARcvd = 0;
        
        private int NumTraceBRcvd = 0;
        
        private int NumTraceCRcvd = 0;
        
        private int NumTraceDRcvd = 0;
        
        /// <summary>
        /// Enabled at the end of SetMotorParams and switched off by its own first Tick 500 ms
        /// later; toggling Enabled is its only effect here.
        /// </summary>
        private global::System.Windows.Forms.Timer timerParams = new global::System.Windows.Forms.Timer();
        
        private bool inPosition = false;
        
        private double stopPosition = 0;
        
        /// <summary>
        /// Set by Dispose and polled by ThreadCycle after every state step. Nothing resets it, so
        /// once it is set ThreadCycle exits after its first step.
        /// </summary>
        private bool CycleDoneRequest = false;
        
        /// <summary>
        /// Public field overwritten by each AUTOTUNE_ERR reply with the 32-bit value reinterpreted
        /// as unsigned.
        /// </summary>
        public uint AutoTuneBestError;
        
        /// <summary>
        /// Transport used for every send; it stays null after the parameterless constructor until
        /// TheMachine is assigned.
        /// </summary>
        private IMachine Machine;
        
        /// <summary>
        /// Number of active trace channels; PercentTraceUploadComplete multiplies it by TRACESIZE
        /// to get the total number of samples expected.
        /// </summary>
        private int numTracesExpected;
        
        public delegate void PositionChangedEventhandler(object sender, int position);
        
        /// <summary>
        /// HandleMessage calls it with the raw register number cast to regs, so the value is always
        /// one that matched a case of its switch.
        /// </summary>
        public delegate void RegisterUpdateEventhandler(regs registerNum);
        
        public delegate void AutoTuneMessageUpdate(string msg);

        public delegate void TraceReceived();
        
        /// <summary>
        /// Trace source selectors, passed as plain ints to SetupTrace for channels A to D. EMPTY's
        /// value of 0 is what SetupTrace treats as an unused channel.
        /// </summary>
        public enum DataSourceType
        {
            EMPTY = 0,
            MOTOR_ENCODER,
            LINEAR_ENCODER,
            COMMAND_ENCODER,
            COMMAND_POSITION,
            VELOCITY,
            ACCELERATION,
            MOTOR_CURRENT,
            TORQUE,
            FOLLOWING_ERROR,
            COMM_ANGLE,
            PHASE_ADVANCE,
            INTEGRATOR,
            POSLIM,
            NEGLIM,
            HOMLIM,
            NEARLIM,
            CURRENT_TRIP,
            DUTY_CYCLE1,
            DUTY_CYCLE2,
            DUTY_CYCLE3,
            DUTY_CYCLE4,
            SERVO_TIMER,
            COMMANDED_VELOCITY,
            COMMANDED_ACCELERATION,
            KPTERM,
            KITERM,
            KDTERM,
            KVFFTERM,
            KAFFTERM,
            PHASEA_CURRENT,
            PHASEB_CURRENT,
            PHASEC_CURRENT,
            PHASED_CURRENT,
            PHASEAB_CURRENT,
            PHASECD_CURRENT,
            AB_SETPOINT,
            CD_SETPOINT,
            TIMER_REGISTER,
            TORQUED_IN,
            TORQUEQ_IN,
            TORQUED_OUT,
            TORQUEQ_OUT,
            OBSERVER_POS,
            OBSERVER_VEL,
            OBSERVER_ACC,
            TEST1,
            TEST2,
            TEST3,
            TEST4,
            TEST5,
            TEST6,
            TEST7,
            TEST8,
            EXECUTION_STATE,
            LAST_ERROR_CODE,
            COMPARATOR1,
            COMPARATOR2,
            COMPARATOR3,
            DL_PI_OUTPUT,
            DL_PI_ERROR,
            DL_KPTERM,
            DL_KITERM,
            DL_KDTERM,
            DL_INTEGRATOR,
            DL_POS_FEEDFORWARD,
            RAW_PHASE,
            VFF_AND_AFF,
            IQ_ERROR,
            ID_ERROR,
            UART1_BYTES_RCVD,
            UART1_ERRORS,
            UART2_BYTES_RCVD,
            UART2_ERRORS,
            FPGA_STATUS,
            FPGA_ERROR,
            FPGA_PKT_COUNT,
            FPGA_FEED_FORWARD,
            RAW_A_CURRENT,
            RAW_B_CURRENT,
            RAW_C_CURRENT,
            RAW_D_CURRENT,
            MOTOR_ENABLED,
            IN_MOTION,
            CALIBRATION_COMPLETE,
            HOME_COMPLETE,
            CAN_REGISTER,
            CAN_RCV_COUNT,
            CAN_TX_COUNT,
        }
        
        /// <summary>
        /// Written as a single byte to the motor, linear and command encoder port registers.
        /// HandleMessage casts the byte back without a range check, so an unknown number becomes an
        /// unnamed enum value.
        /// </summary>
        public enum EncoderPort
        {
            QUADRATURE1 = 0,
            FPGA_UART,
            LS7183,
        }
        
        /// <summary>
        /// Explicit numbers are compared with the bytes of an ERROR reply, and GetErrorString uses
        /// the enum name as display text. A byte with no matching member, such as 2, prints as its
        /// number, because Enum.ToString falls back to the numeric value.
        /// </summary>
        public enum errorCodes
        {
            NO_ERROR = 0,
            PROCESSOR_RESET = 1,
            NVM_UNABLE_TO_SAVE = 3,
            FIRMWARE_ERROR = 4,
            MATH_TRAP_ERROR = 5,
            DMAC_TRAP_ERROR = 6,
            INVALID_DICT_ENTRY = 8,
            DICT_DATA_MISMATCH = 9,
            DICT_INVALID_INDEX = 10,
            DICT_INVALID_DATA = 11,
            DICT_DATA_EXCEEDS_CAN_SIZE = 12,
            DICT_IS_READONLY = 13,
            DICT_IS_WRITEONLY = 14,
            DICT_DATA_IS_CORRUPT = 15,
            DICT_DOES_NOT_EXIST = 16,
            DICT_SIZE_TOO_BIG = 17,
            CAN_RX_BUFFER_OVERFLOW = 20,
            CAN_TX_TIMEOUT = 21,
            UNKNOWN_CAN_ID = 22,
            CAN_TXMSG_ABORTED = 23,
            CAN_TXMSG_ERROR_TX = 24,
            CAN_TXMSG_LOST_ARB = 25,
            CAN_ADDRESS_CHANGED = 26,
            ENCODER_READING_ERROR = 30,
            ENCODER_SETUP_ERROR = 31,
            ENCODER_READING_MAXED = 32,
            ENCODER_SKIPPED = 33,
            ENCODER_SLIPPAGE = 34,
            CALIBRATION_FAILED = 35,
            NO_CURRENT_DETECTED = 36,
            UNEXPECTED_CURRENT_READING = 37,
            CURRENT_SENSORA_BAD = 38,
            CURRENT_SENSORB_BAD = 39,
            CURRENT_SENSORC_BAD = 40,
            CURRENT_SENSORD_BAD = 41,
            DATA_COMMAND_INVALID_FOR_SLAVE = 47,
            DATA_COMMAND_NO_COMMAND_STORED = 48,
            WRONG_SERVO_MODE = 49,
            COMMAND_INVALID_FOR_SLAVE = 50,
            MOVE_OUTSIDE_OF_BOUNDS = 51,
            ALREADY_HOMING = 52,
            NOT_IN_BOOTLAODER = 53,
            EXTERNAL_DISABLE = 54,
            FOLLOWING_ERROR = 57,
            NOT_CALIBRATED = 58,
            NOT_CONFIGURED = 59,
            NOT_SERVOED = 60,
            BAD_PEAK_I_SETTING = 61,
            SERVO_STARVING = 62,
            MOTOR_STALLED = 63,
            OVER_CURRENT_PROTECT = 64,
            HALLS_SATURATED = 65,
            HALLS_NO_SIGNAL = 66,
            RESET_POWERUP = 69,
            RESET_BROWNOUT = 70,
            RESET_IDLE = 71,
            RESET_SLEEP = 72,
            RESET_WATCHDOG_TIMEOUT = 73,
            RESET_SOFTWARE_ENABLE = 74,
            RESET_SOFTWARE_RESET = 75,
            RESET_MCLR_RESET = 76,
            RESET_VREGS = 77,
            RESET_CONFIG_MM = 78,
            RESET_ILLEGAL_OPCODE = 79,
            RESET_TRAP_CONFLICT = 80,
            FLASH_CHECKSUM_FAIL = 90,
            EXCEEDED_RESERVED_FLASH = 91,
            FLASH_FAILED_TO_READ_SLAVES = 92,
            FLASH_WRITE_ERROR = 93,
            FLASH_READ_ERROR = 94,
            FLASH_SAVED_PARAMETERS = 95,
            HOMING_FAILED = 100,
            HOMING_BAD_NEG_LIM = 101,
            HOMING_BAD_POS_LIM = 102,
            HOMING_BAD_HOME_LIM = 103,
            HOMING_UNEXPECTED_NEGLIM = 104,
            HOMING_UNEXPECTED_POSLIM = 105,
            HOMING_MOTOR_STUCK = 106,
            HOMING_WRONG_DIRECTION = 107,
            HOMING_ERROR_TIMEOUT = 108,
            HOMING_HOMEFLAG_NOT_FOUND = 109,
            TRAJECTORY_BUFFER_FULL = 118,
            TRAJECTORY_CHECKSUM_FAIL = 119,
            TRAJECTORY_FAILED = 120,
            TRAJECTORY_BUFFER_EMPTY = 121,
            SENSOR_NOT_CALIBRATED = 125,
            SERVO_NOT_ENABLED = 126,
            ACCELERATION_IS_NULL = 127,
            VELOCITY_IS_NULL = 128,
            PROPORTION_IS_NULL = 129,
            SERVO_ERR_UNDER_CURRENT = 130,
            SERVO_ERR_OVER_CURRENT = 131,
            SERVO_ERR_SETTLE_TIMEOUT = 132,
            SERVO_ALREADY_MOVING = 133,
            MOTORPOLES_IS_NULL = 134,
            SERVO_STOP_ERROR = 135,
            FOLLOWMODE_STARTUP_ERR = 136,
            COLLIDED_WITH_NEGLIM = 140,
            COLLIDED_WITH_POSLIM = 141,
            COLLIDED_WITH_HOMEFLAG = 142,
            BAD_ENCODER_COUNT = 150,
            BAD_MOTOR_DIRECTION = 151,
            IN_BOOTLOADER_MODE = 163,
            NO_AUTOTUNE_VARS_ENABLED = 170,
            AUTOTUNE_OUTSIDE_BOUNDS = 171,
            BAD_TUNING_INDEX = 172,
            BAD_TUNING_VARIABLE = 173,
            BAD_TUNING_SETUP = 174,
            PWM_OUT_OF_RANGE = 180,
            INDEX_OUT_OF_BOUNDS = 181,
            TORQUE_TOO_HIGH = 182,
            UART1_CHECKSUM = 190,
            UART2_CHECKSUM = 191,
            UART1_SEQUENCE = 192,
            UART2_SEQUENCE = 193,
            UART1_ERROR = 194,
            UART2_ERROR = 195,
            FPGA_ERROR_FLAG = 200,
            FPGA_PAUSED_FLAG = 201,
            DECELERATING = 205,
            DECELERATING_COMPLETE = 206,
            DECELERATE_TOO_FAST = 207,
            DECELERATE_STOPPED = 208,
            FPGA_PROBLEM = 209,
            UNEXPECTED_FE = 210,
        }
        
        /// <summary>
        /// Members are numbered implicitly from zero, and that number is the register id sent in
        /// every ConveyorMsg and matched in HandleMessage. Inserting or reordering a member
        /// renumbers every member after it.
        /// </summary>
        public enum regs
        {
            COMMAND = 0,
            DATA_COMMAND,
            VELOCITY,
            ACCELERATION,
            JERK,
            PIDP,
            PIDI,
            PIDIL,
            PIDD,
            VFF,
            AUTOTUNE_ERR,
            FOLLOWING_ERR,
            SETTLE_TIME,
            SETTLE_WINDOW,
            FIRMWARE_VERSION,
            ERROR,
            MAXCURRENT,
            MAXDUTYCYCLE,
            ELECTRICAL_ANGLE,
            LED_MODE,
            TRACEA_DATA,
            TRACEB_DATA,
            ACTUAL_POSITION,
            COMMANDED_POSITION,
            STATUS_BITS,
            MOTOR_TYPE,
            MOTOR_POLES,
            ENC_CTS_PER_REV,
            SERVO_MODE,
            HOMING_FLAG_OFFSET,
            HOMING_POSITION,
            HOMING_SPEED,
            HOMING_TIMEOUT,
            AUTOTUNE_STEPDIST,
            AUTOTUNE_STARTPOS,
            AUTOTUNE_STOPPOS,
            AUTOTUNE_CAPTURE_TIME,
            AUTOTUNE_MAX_FOL_ERR,
            ENC_CTS_PER_INCH,
            AUTOTUNE_ENABLE_BITS,
            AFF,
            PIDP_RANGE,
            PIDI_RANGE,
            PIDIL_RANGE,
            PIDD_RANGE,
            VFF_RANGE,
            AFF_RANGE,
            TRIGGER_TIME,
            MOTOR_ENCODER_PORT,
            LINEAR_ENCODER_PORT,
            COMMAND_ENCODER_PORT,
            MOTOR_POSITION,
            HOMING_MAX_SEEK,
            LAST_COMMAND_EXECUTED,
            TRACEC_DATA,
            TRACED_DATA,
            DUAL_KP,
            DUAL_KI,
            DUAL_IL,
            DUAL_KD,
            FIRMWARE_ADDRESS, 
            DATA_TO_FLASH,
            VERIFIED_DATA,
            FLASH_ERASE_IS_STARTED,
            FLASH_PAGE_IS_ERASED,
            BOOTLOADER_VERSION,
            TEST_1,
            TEST_2,
            TEST_3,
            TEST_4,
            TEST_5,
            OBSERVER_ALPHA,
            OBSERVER_BETA,
            TUNE_PARAMS,
            CURRENT_KP,
            CURRENT_KI,
            CURRENT_IL,
            CURRENT_KD,
            DFF,
            SWEEP_TESTFREQ, 
            SWEEP_SAMPLE_FREQ, 
            SWEEP_TORQUE, 
            SWEEP_MAGNITUDE, 
            SWEEP_PHASE, 
            LASTINDEX
        }

        /// <summary>
        /// Selects the first byte of a DATA_COMMAND frame; the next three bytes carry the low 24
        /// bits of the argument. Numbering is implicit, so the declaration order fixes each code.
        /// </summary>
        private enum dataCommands
        {
            //target is axis
            CYCLE_MOTOR = 0,
            ABS_MOVE,
            REL_MOVE,
            VEL_MOVE,
            STORE_COMMAND,
            RUN_STORED_COMMAND,
            COORDINATED_REL_MOVE,
            COORDINATED_START,
            SET_TRIGGER_TYPE, 
            SET_A_DATATYPE,
            SET_B_DATATYPE, 
            SET_DATA_TIME,
            SET_DATA_READ_ADDR,
            HOME_AXIS,
            AUTOTUNE_AXIS,
            SET_ENCODER,
            STEP_MOVE,
            CALIBRATE_AXIS,
            SET_C_DATATYPE, 
            SET_D_DATATYPE,
            SET_OPEN_LOOP_START_FREQ,
            SET_OPEN_LOOP_STOP_FREQ,
            OPEN_LOOP_FREQ,
            OPEN_LOOP_STEP, 
            OPEN_LOOP_SWEEP_FREQ
        }

        /// <summary>
        /// Each value is sent as the single payload byte of a write to regs.COMMAND; numbering is
        /// implicit from zero.
        /// </summary>
        public enum commands
        {
            //target is always 0
            BLUETOGGLE = 0,
            REDTOGGLE,
            BLUELEDON,
            BLUELEDOFF,
            REDLEDON,
            REDLEDOFF,
            CHECK_ACK,
            SERVO_ON,
            SERVO_OFF,
            CALIBRATE,
            GOTO_BOOTLOADER,
            CLEAR_ERRORS,
            SAVE_SETTINGS,
            GOTO_APPLICATION,
            STOP_MOTION,
            READ_ALL
        }

        /// <summary>
        /// Numbered implicitly from zero; SetupTrace takes the trigger as a plain int, so callers
        /// pass the cast number.
        /// </summary>
        public enum TriggerType
        {
            MOTION_START = 0,
            POSLIM_HIGH,
            NEGLIM_HIGH,
            HOME_LIM_HIGH,
            NEAR_LIM_HIGH,
            POSLIM_LOW,
            NEGLIM_LOW,
            HOME_LIM_LOW,
            NEAR_LIM_LOW,
            IMMEDIATE,
            SERVO_TURN_ON,
            FE_GREATER_TEST1,
            OPEN_LOOP_START,
            UART_POS_CHANGE,
            ON_FOLLOW_MODE,
            ON_COMMAND_MODE,
            ON_HOMING_MODE,
            ON_CALIB_MODE,
            FOLLOWING_ERROR,
            FPGA_ERROR,
            FPGA_TRIGGER_TIME
        }
        
        public enum MotorDirectionEnum
        {
            REVERSE = 0,
            FORWARD,
        }
        
        /// <summary>
        /// Written as one byte to regs.SERVO_MODE by GotoCommandMode, GotoFollowMode and
        /// SetMotorParams, and cast back from the SERVO_MODE reply.
        /// </summary>
        public enum ServoModeEnum
        {
            FOLLOW_MODE = 0,
            UNUSED_FOLLOW_MODE_WITH_TRACE,
            COMMAND_MODE,
            UNUSED_COMMAND_MODE_WITH_TRACE,
            HOMING_MODE,
            CALIBRATE_MODE,
            TUNING_MODE,
            OPEN_LOOP_MODE,
        }
        
        /// <summary>
        /// Sent as one byte to regs.MOTOR_TYPE and cast back unchecked from the reply.
        /// </summary>
        public enum MotorTypeEnum
        {
            BRUSHLESS = 0,
            BRUSHLESS_DUAL_LOOP,
            BRUSHLESS_FOC,
            STEPPER,
        }
        
        /// <summary>
        /// Becomes the first byte of each TUNE_PARAMS frame. SetTuningParams walks every member in
        /// declaration order, and HandleMessage casts the first reply byte back to this type.
        /// </summary>
        public enum autoTuneRegisterType
        {
            AUTOTUNE_KP = 0,
            AUTOTUNE_KI,
            AUTOTUNE_IL,
            AUTOTUNE_KD,
            AUTOTUNE_DUAL_KP,
            AUTOTUNE_DUAL_KI,
            AUTOTUNE_DUAL_IL,
            AUTOTUNE_DUAL_KD,
            AUTOTUNE_VFF,
            AUTOTUNE_AFF,
            AUTOTUNE_DFF,
            AUTOTUNE_ALPHA,
            AUTOTUNE_BETA,
            AUTOTUNE_SLEW_RATE,
            AUTOTUNE_CURR_KP,
            AUTOTUNE_CURR_KI,
            AUTOTUNE_CURR_IL,
            AUTOTUNE_CURR_KD
        }
        
        /// <summary>
        /// Becomes the second byte of a TUNE_PARAMS frame and also indexes currVals in
        /// WriteAutoParam. AUTOTUNE_ENABLE's value of 3 is repeated as a literal in the disabled
        /// branch of that method.
        /// </summary>
        public enum autoTuneVariableName
        {
            AUTOTUNE_MIN = 0,
            AUTOTUNE_MAX,
            AUTOTUNE_TESTVAL,
            AUTOTUNE_ENABLE,
            AUTOTUNE_BESTVAL
        }
        
#region  "Setup and parameters"

        
        /// <summary>
        /// Leaves Machine null, address 0 and the timer unhooked. GetMotorParams returns at once
        /// for address 0, but other send methods need TheMachine to be set first.
        /// </summary>
        public Servo()
        {
        }
        
        /// <summary>
        /// Stores the transport and bus address and wires the parameter timer; it sends nothing to
        /// the device.
        /// </summary>
        public Servo(Machine _Machine, uint _address)
        {
            // Stays false until GetMotorParams issues its READ_ALL request.
            HasMotorParams = false;
            Machine = _Machine;
            this.address = _address;
            
            for (int i = 0; i < 4; i++)
            {
                this.oldMotorErrorCodes[i] = 0;
            }

            // A Windows Forms timer raises Tick on the thread that owns the message loop, so the
            // tick handler needs a running UI message pump.
            timerParams.Interval = 500;
            timerParams.Enabled = false;
            timerParams.Tick += new EventHandler(timerParams_Tick);
        }
        
        /// <summary>
        /// Write-only property that lets a servo built with the parameterless constructor be
        /// attached to a transport later.
        /// </summary>
        public IMachine TheMachine
        {
            set
            {
                this.Machine = value;
            }
        }
        
        #endregion//Setup and parameters
        
        /// <summary>
        /// Returns Name, so the first call may compute and cache the default axis name.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
#region "Managing the Servos"
        
        /// <summary>
        /// Sends GOTO_APPLICATION, waits 100 ms, then requests a full register read; the replies
        /// arrive later through HandleMessage.
        /// </summary>
        public void Reset()
        {
            ConveyorMsg msg = new ConveyorMsg(this.Address, (uint)regs.COMMAND, new byte[] {
                        ((byte)(commands.GOTO_APPLICATION))}, false);

            Machine.send(msg);

            // Blocks the calling thread for 100 ms between the command and the READ_ALL request.
            System.Threading.Thread.Sleep(100);
            GetMotorParams();
        }
        
        /// <summary>
        /// Only raises CycleDoneRequest so that a running ThreadCycle loop stops; it releases no
        /// other resources.
        /// </summary>
        public void Dispose()
        {
            CycleDoneRequest = true;
        }
        
        /// <summary>
        /// Set true by GetMotorParams as soon as the READ_ALL request is sent, before any reply has
        /// arrived.
        /// </summary>
        public bool HasMotorParams { get; set; }
        
        /// <summary>
        /// Lazily picks a default from the bus address and caches it. Once cached, the name does
        /// not follow later changes to Address.
        /// </summary>
        public string Name
        {
            get
            {
                if ((this.name == null))
                {
                    // Addresses 100 to 103 map to the four fixed axis names; any other address
                    // gives, for example, "unknown (7)" for address 7.
                    if ((this.address == 100))
                    {
                        this.name = "X-Axis";
                    }
                    else if ((this.address
                                == 101))
                    {
                        this.name = "Y-Axis";
                    }
                    else if ((this.address == 102))
                    {
                        this.name = "Z-Axis";
                    }
                    else if ((this.address == 103))
                    {
                        this.name = "R-Axis";
                    }
                    else
                    {
                        this.name = "unknown (" + this.address.ToString() + ")";
                    }
                }

                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        
        public string FWVersion
        {
            get
            {
                return this.fwVersion;
            }
        }
        
        public uint Address
        {
            get
            {
                return this.address;
            }
            set
            {
                this.address = value;
            }
        }
        
        /// <summary>
        /// Assigning a new object immediately pushes the whole configuration to the device through
        /// SetMotorParams, but only when Machine is already set.
        /// </summary>
        public MotorParams MotorParameters
        {
            get
            {
                return this.motorParams;
            }
            set
            {
                this.motorParams = value;
                if (Machine != null)
                {
                    SetMotorParams();
                }
            }
        }
        
        /// <summary>
        /// Disables the timer on its first tick, making it a one-shot 500 ms flag.
        /// </summary>
        private void timerParams_Tick(object sender, EventArgs e)
        {
            timerParams.Enabled = false;
        }

        /// <summary>
        /// If Machine is null the request is silently dropped; otherwise the device receives a
        /// SAVE_SETTINGS command byte.
        /// </summary>
        public void SaveSettingsToFlash()
        {
            ConveyorMsg msg = new ConveyorMsg(this.address, (uint)regs.COMMAND, new byte[] {
                        ((byte)(commands.SAVE_SETTINGS))}, false);
            if (Machine != null)
            {
                Machine.send(msg);
            }
        }
        
        /// <summary>
        /// The getter reports bit 1 of the last STATUS_BITS reply. The setter only sends SERVO_ON
        /// or SERVO_OFF and leaves the cached flag alone, so the getter changes only after the next
        /// status reply.
        /// </summary>
        public bool MotorEnabled
        {
            get
            {
                return motorEnabled;
            }
            set
            {

                ConveyorMsg msg;
                
                if (value)
                {
                    msg = new ConveyorMsg(this.address, (uint)regs.COMMAND, new byte[] {
                        ((byte)(commands.SERVO_ON))}, false);
                }
                else
                {
                    msg = new ConveyorMsg(this.address, (uint)regs.COMMAND, new byte[] {
                        ((byte)(commands.SERVO_OFF))}, false);
                }
                if (Machine != null)
                {
                    Machine.send(msg);
                }
            }
        }
        
        public bool InMotion
        {
            get
            {
                return this.inMotion;
            }
        }
        
        /// <summary>
        /// Shares its field with ActualPosition. The setter changes the local value and raises
        /// PosChanged without sending anything; SetEncoder is the path that reaches the device.
        /// </summary>
        public int EncoderPosition
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
                if(PosChanged!=null)
                    PosChanged(this, position);
              
            }
        }
        
        /// <summary>
        /// Dereferences Machine without a check. HasError and ErrorString keep their old values
        /// until the next ERROR or STATUS_BITS reply.
        /// </summary>
        public void ClearError()
        {

            ConveyorMsg msg;
            msg = new ConveyorMsg(this.address, (uint)regs.COMMAND, new byte[] {
                        ((byte)(commands.CLEAR_ERRORS))}, false);
            this.Machine.send(msg);
        }
        
        public bool InPosition
        {
            set
            {
                this.inPosition = value;
            }
            get
            {
                return this.inPosition;
            }
        }
        
        public double StopPosition
        {
            get
            {
                return this.stopPosition;
            }
            set
            {
                this.stopPosition = value;
            }
        }
        
        public bool IsTraceTriggered
        {
            get
            {
                return this.TraceTriggered;
            }
        }
        
        public bool IsTraceBufferFull
        {
            get
            {
                return this.TraceBufferFull;
            }
        }
        
        public bool HasError
        {
            get
            {
                return this.errorFlag;
            }
        }
        
        /// <summary>
        /// Builds one line per error slot from the four cached codes; returns a fixed text when
        /// errorFlag is clear.
        /// </summary>
        public string ErrorString
        {
            get
            {
                int cnt = 0;
                if ((this.errorFlag == false))
                {
                    return "No Errors";
                }
                else
                {
                    string code1 = GetErrorString(((errorCodes)motorErrorCodes[0]));
                    string code2 = GetErrorString(((errorCodes)motorErrorCodes[1]));
                    string code3 = GetErrorString(((errorCodes)motorErrorCodes[2]));
                    string code4 = GetErrorString(((errorCodes)motorErrorCodes[3]));

                    if (code1.Length > 0)
                    {
                        cnt++;
                    }
                    if (code2.Length > 0)
                    {
                        cnt++;
                    }
                    if (code3.Length > 0)
                    {
                        cnt++;
                    }
                    if (code4.Length > 0)
                    {
                        cnt++;
                    }
                    StringBuilder builder = new StringBuilder();
                    builder.Append(code1);
                    // cnt starts as the number of non-empty names and drops after each slot,
                    // adding CRLF while it stays positive. For codes 5,0,9,0: cnt is 2, a CRLF
                    // follows the first name, and none follows the empty second or the third,
                    // giving "MATH_TRAP_ERROR" CRLF "DICT_DATA_MISMATCH".
                    cnt--;
                    if (cnt > 0)
                        builder.Append("\r\n");

                    builder.Append(code2);
                    cnt--;
                    if (cnt > 0)
                        builder.Append("\r\n");

                    builder.Append(code3);
                    cnt--;
                    if (cnt > 0)
                        builder.Append("\r\n");

                    builder.Append(code4);
                    cnt--;
                    if (cnt > 0)
                        builder.Append("\r\n");
                    
                    return builder.ToString();
                }
            }
            
        }
        
        /// <summary>
        /// Delegates the whole firmware transfer to the transport; this servo's address is not
        /// passed.
        /// </summary>
        public void DownloadFirmware(string fileName)
        {            
            this.Machine.DownloadFirmware(fileName);
        }
        
        /// <summary>
        /// Sends an empty payload and is the only sender here that passes true as the last
        /// ConveyorMsg argument. The value comes back later through HandleMessage.
        /// </summary>
        public void ReadRegister(regs r)
        {
            
            ConveyorMsg msg = new ConveyorMsg(this.address, (uint)r, new byte[0], true);


            this.Machine.send(msg);
            
        }
        
        /// <summary>
        /// Sends CALIBRATE_AXIS as a DATA_COMMAND with three zero bytes; CalibrateMotor instead
        /// sends the CALIBRATE byte to the COMMAND register.
        /// </summary>
        public void CalibrateAxis()
        {
            ConveyorMsg msg;
            byte[] val = new byte[4];
            val[0] = 0;
            val[1] = 0;
            val[2] = 0;
            val[3] = 0;


            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {(byte)dataCommands.CALIBRATE_AXIS, val[0], val[1], val[2] }, false);
            this.Machine.send(msg);

        }
        
        /// <summary>
        /// Updates the local mode before writing the register, so the cached mode assumes the write
        /// succeeded until a SERVO_MODE reply says otherwise.
        /// </summary>
        public void GotoCommandMode()
        {
            this.motorParams.Servomode = Servo.ServoModeEnum.COMMAND_MODE;
            WriteRegisterByte(regs.SERVO_MODE, Convert.ToUInt32(this.motorParams.Servomode));
        }
        
        /// <summary>
        /// Same as GotoCommandMode but with FOLLOW_MODE (0).
        /// </summary>
        public void GotoFollowMode()
        {
            this.motorParams.Servomode = Servo.ServoModeEnum.FOLLOW_MODE;
            WriteRegisterByte(regs.SERVO_MODE, Convert.ToUInt32(this.motorParams.Servomode));
        }
        
        /// <summary>
        /// Sends HOME_AXIS with a zero 24-bit argument; completion shows later in the homeComplete
        /// bit of STATUS_BITS.
        /// </summary>
        public void HomeAxis()
        {
            
            ConveyorMsg msg;
            byte[] val = new byte[4];
            val[0] = 0;
            val[1] = 0;
            val[2] = 0;
            val[3] = 0;


            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        ((byte)(dataCommands.HOME_AXIS)),val[0],val[1],val[2] }, false);
            this.Machine.send(msg);
        }

        /// <summary>
        /// For tunetype 1 all three argument bytes are zero; for any other type the first byte is
        /// count truncated to a byte, such as 300 becoming 44, and the other two stay zero from the
        /// new array.
        /// </summary>
        public void AutoTune(int tunetype, int count)
        {
            ConveyorMsg msg;
            byte[] val = new byte[4];
            if (tunetype == 1)
            {
                val[0] = 0;
                val[1] = 0;
                val[2] = 0;
            }
            else
            {
                val[0] = (byte)count;
            }
            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        ((byte)(dataCommands.AUTOTUNE_AXIS)),val[0],val[1],val[2] }, false);
            this.Machine.send(msg);
        }        
        
        /// <summary>
        /// Selects the sample index that the next TRACEx_DATA read requests refer to. Only the low
        /// three bytes of val are sent.
        /// </summary>
        public void SetTraceReadAddr(int val)
        {
            ConveyorMsg msg;
            byte[] data = new byte[4];
            ConvertIntToBytes(val, data);


            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        (byte)(dataCommands.SET_DATA_READ_ADDR),
                        data[0], data[1], data[2]
                    }, false);
            this.Machine.send(msg);
        }

        /// <summary>
        /// Resets every sample to 999 and every received flag to false on all four channels. Unused
        /// channels are then re-marked by SetupTrace.
        /// </summary>
        public void ClearTraceData()
        {
            int k;
            for (k = 0; k <= Constants.TRACESIZE - 1; k++)
            {
                TraceA[k] = 999;
                TraceB[k] = 999;
                TraceC[k] = 999;
                TraceD[k] = 999;
                TraceA_Rcvd[k] = false;
                TraceB_Rcvd[k] = false;
                TraceC_Rcvd[k] = false;
                TraceD_Rcvd[k] = false;
            }
        }
        
        /// <summary>
        /// Scans up to TRACESIZE indices in a circle starting after the saved cursor, and
        /// re-requests only the channels still missing at each index. It returns true when anything
        /// was missing. The flags change only when replies reach HandleMessage, so one call may
        /// find the same gaps the previous one did.
        /// </summary>
        public bool ReadMissingData()
        {
            bool flag = false;
            int cnt = 0;
            for (int m = 0; m < Constants.TRACESIZE; m++)
            {
                // The cursor advances before the check and wraps to 0 at TRACESIZE. A full pass
                // with nothing missing therefore leaves it where it started.
                rereadCount++;
                if (rereadCount >= Constants.TRACESIZE)
                    rereadCount = 0;

                if (TraceA_Rcvd[rereadCount] == false || TraceB_Rcvd[rereadCount] == false ||
                    TraceC_Rcvd[rereadCount] == false || TraceD_Rcvd[rereadCount] == false)
                {
                    flag = true;
                    // Each incomplete index gets its own read-address message, so the following
                    // read requests target that sample.
                    SetTraceReadAddr(rereadCount);
                    if (TraceA_Rcvd[rereadCount] == false)
                    {
                        ReadRegister(regs.TRACEA_DATA);
                        cnt++;
                    }
                    if (TraceB_Rcvd[rereadCount] == false)
                    {
                        ReadRegister(regs.TRACEB_DATA);
                        cnt++;
                    }
                    if (TraceC_Rcvd[rereadCount] == false)
                    {
                        ReadRegister(regs.TRACEC_DATA);
                        cnt++;
                    }
                    if (TraceD_Rcvd[rereadCount] == false)
                    {
                        ReadRegister(regs.TRACED_DATA);
                        cnt++;
                    }

                    // After more than 30 read requests in this call the scan stops, leaving the
                    // cursor at this index so the next status reply continues from here.
                    if (cnt > 30)
                        return flag;                    
                }
            }

            return flag;
        }

        /// <summary>
        /// Blocking upload: clears the buffers, requests all four channels TRACESIZE times, then
        /// makes up to five passes that re-request incomplete indices. The passes can only make
        /// progress if replies are handled while this method sleeps.
        /// </summary>
        public void ReadTraceData()
        {
            int i;
            int rereadcnt = 5;
            int missingcnt = 0;
            bool somemissing = true;

            ClearTraceData();

            // These requests are sent without setting a read address, so which sample each reply
            // carries depends on the device; the reply's own index decides where it is stored.
            for (i = 0; i < Constants.TRACESIZE; i++)
            {
                ReadRegister(regs.TRACEA_DATA);
                ReadRegister(regs.TRACEB_DATA);
                ReadRegister(regs.TRACEC_DATA);
                ReadRegister(regs.TRACED_DATA);
                // Pauses 10 ms on every fifth iteration, starting with the first (i = 0).
                if (i % 5 == 0)
                {
                    System.Threading.Thread.Sleep(10);
                }
            }
            // Gives outstanding replies 100 ms to arrive before the missing count is taken.
            System.Threading.Thread.Sleep(100);

            for (i = 0; i < Constants.TRACESIZE; i++)
            {
                if (TraceA_Rcvd[i] == false)
                    missingcnt++;
            }

            // Only channel A is counted; when more than 700 of its samples are still missing, the
            // method returns without any retry pass.
            if (missingcnt > 700)
                return;

            // Each pass re-addresses and re-requests every incomplete index, sleeping 10 ms after
            // each. The loop ends when a pass finds nothing missing or after five passes.
            do
            {
                somemissing = false;
                for (i = 0; i < Constants.TRACESIZE; i++)
                {
                    if (TraceA_Rcvd[i] == false || TraceB_Rcvd[i] == false || TraceC_Rcvd[i] == false || TraceD_Rcvd[i] == false)
                    {
                        somemissing = true;
                        SetTraceReadAddr(i);
                        ReadRegister(regs.TRACEA_DATA);
                        ReadRegister(regs.TRACEB_DATA);
                        ReadRegister(regs.TRACEC_DATA);
                        ReadRegister(regs.TRACED_DATA);
                        System.Threading.Thread.Sleep(10);

                    }
                }
                rereadcnt--;                
            } while (((somemissing == true) && (rereadcnt > 0)));
            
        }
        
        /// <summary>
        /// This getter and those after it through CpuLed return flags decoded from the last
        /// STATUS_BITS reply; none of them sends a request.
        /// </summary>
        public bool OverCurrent
        {
            get
            {
                return this.overcurrent;
            }
        }
        
        public bool CalibrationComplete
        {
            get
            {
                return this.calibrationComplete;
            }
        }
        
        public bool HomeComplete
        {
            get
            {
                return this.homeComplete;
            }
        }
        
        public bool PosLimit
        {
            get
            {
                return this.positivelimit;
            }
        }
        
        public bool NegLimit
        {
            get
            {
                return this.negativelimit;
            }
        }
        
        public bool Home
        {
            get
            {
                return this.home;
            }
        }
        
        public bool NearHome
        {
            get
            {
                return this.nearhome;
            }
        }
        
        public bool IndexPulse
        {
            get
            {
                return this.indexpulse;
            }
        }
        
        public bool ErrorLed
        {
            get
            {
                return this.errorLed;
            }
        }

        public bool ServoLed
        {
            get
            {
                return this.servoLed;
            }
        }
        
        public bool CpuLed
        {
            get
            {
                return this.cpuLed;
            }
        }
        
        /// <summary>
        /// Returns the same field as EncoderPosition.
        /// </summary>
        public int ActualPosition
        {
            get
            {
                return this.position;
            }
        }
        
        public int MotorPosition
        {
            get
            {
                return this.motor_position;
            }
        }
        
        public int CommandedPosition
        {
            get
            {
                return this.commanded_position;
            }
        }
        
        /// <summary>
        /// Value computed when the last status reply was decoded; see the worked example in
        /// HandleMessage.
        /// </summary>
        public float MotorCurrent
        {
            get
            {
                return this.motorCurrent;
            }
        }
        
        /// <summary>
        /// Widens the signed 16-bit field, so negative tracking errors stay negative.
        /// </summary>
        public int TrackingError
        {
            get
            {
                return this.trackingError;
            }
        }
        
        /// <summary>
        /// Zeros the local copy through the MotorParameters getter, so SetMotorParams is not
        /// triggered and nothing is sent. Fields not listed, such as EncoderCountsPerInch,
        /// ServoUpdateRate and the auto-tune table, keep their values.
        /// </summary>
        public void ClearMotorParams()
        {
            MotorParameters.Acceleration = 0;
            MotorParameters.AccelerationFeedForward = 0;
            MotorParameters.DecelerationFeedForward = 0;
            MotorParameters.AutoTuneCaptureTime = 0;
            MotorParameters.AutoTuneMaxFollowingError = 0;
            MotorParameters.AutoTuneStartPosition = 0;
            MotorParameters.AutoTuneStepResponseDistance = 0;
            MotorParameters.AutoTuneStopPosition = 0;
            MotorParameters.CommandEncoderPort = Servo.EncoderPort.QUADRATURE1;
            MotorParameters.electricalAngle = 0;
            MotorParameters.HomingFlagOffset = 0;
            MotorParameters.HomingMaxSeek = 0;
            MotorParameters.HomingPosition = 0;
            MotorParameters.HomingSpeed = 0;
            MotorParameters.HomingTimeout = 0;
            MotorParameters.Jerk = 0;
            MotorParameters.LedsMode = LedModeConstants.LED_ALWAYS;
            MotorParameters.LinearEncoderPort = Servo.EncoderPort.QUADRATURE1;
            MotorParameters.MaxDutyCycle = 0;
            MotorParameters.MotorEncoderPort = Servo.EncoderPort.QUADRATURE1;
            MotorParameters.MotorPoles = 0;
            MotorParameters.MotorType = Servo.MotorTypeEnum.BRUSHLESS;
            MotorParameters.ObserverAlpha = 0;
            MotorParameters.ObserverBeta = 0;
            MotorParameters.PeakCurrent = 0;
            MotorParameters.PidD = 0;
            MotorParameters.PidI = 0;
            MotorParameters.PidIL = 0;
            MotorParameters.PidP = 0;
            MotorParameters.PositionLoopIntegralLimit = 0;
            MotorParameters.PositionLoopKd = 0;
            MotorParameters.PositionLoopKi = 0;
            MotorParameters.PositionLoopKp = 0;
            MotorParameters.Servomode = Servo.ServoModeEnum.FOLLOW_MODE;
            MotorParameters.SettleTime = 0;
            MotorParameters.SettleWindow = 0;
            MotorParameters.TriggerTime = 0;
            MotorParameters.Test1 = 0;
            MotorParameters.Test2 = 0;
            MotorParameters.Test3 = 0;
            MotorParameters.Test4 = 0;
            MotorParameters.Test5 = 0;
            MotorParameters.Velocity = 0;
            MotorParameters.VelocityFeedForward = 0;
            MotorParameters.FollowingError = 0;
            MotorParameters.CurrentLoopIntegralLimit = 0;
            MotorParameters.CurrentLoopKi = 0;
            MotorParameters.CurrentLoopKp = 0;
            MotorParameters.CurrentLoopKd = 0;
            // A single VELOCITY notification stands in for all the cleared fields.
            if ((RegisterUpdate != null))
                this.RegisterUpdate(regs.VELOCITY);

        }
        
        /// <summary>
        /// Address 0 is skipped without sending anything. Otherwise a READ_ALL request goes out,
        /// and the local parameters change only as replies are handled.
        /// </summary>
        public void GetMotorParams()
        {
           
            if ((this.address == 0))
                return ;
            this.ReadAll();
            this.HasMotorParams = true;
        }
        
        /// <summary>
        /// Sends all four bytes of temp little-endian; for example 0x12345678 goes out as 78 56 34
        /// 12.
        /// </summary>
        public void WriteRegister(regs register, uint temp)
        {
            ConveyorMsg msg;
            msg = new ConveyorMsg(this.address, (uint)register, new byte[] {
                        ((byte)(temp)), ((byte)((temp >> 8))), ((byte)((temp >> 16))), ((byte)((temp >> 24)))
                    }, false);
            this.Machine.send(msg);
        }
        
        /// <summary>
        /// Only the low byte of val is sent, so a value of 300 arrives as 44.
        /// </summary>
        public void WriteRegisterByte(regs register, uint val)
        {
            ConveyorMsg msg;
            msg = new ConveyorMsg(this.address, (uint)register, new byte[] {
                        ((byte)(val))}, false);
            this.Machine.send(msg);
        }
        
        /// <summary>
        /// Produces exactly the same four little-endian bytes as WriteRegister.
        /// </summary>
        public void WriteRegisterUint(regs register, uint val)
        {
            ConveyorMsg msg;
            msg = new ConveyorMsg(this.address, (uint)register, new byte[] {
                        ((byte)(val)), ((byte)((val >> 8))), ((byte)((val >> 16))), ((byte)((val >> 24)))
                    }, false);
            this.Machine.send(msg);
        }
        
        /// <summary>
        /// Sends the low two bytes of val; for example -1 goes out as FF FF, and 70000 as 70 11.
        /// </summary>
        private void WriteRegisterWord(regs register, int val)
        {            
            ConveyorMsg msg;
            msg = new ConveyorMsg(this.address, (uint)register, new byte[] {
                        ((byte)(val)), ((byte)((val >> 8)))
                    }, false);
            this.Machine.send(msg);
        }

        /// <summary>
        /// Sends the auto-tune limits for one tuning register. When the entry is enabled, all five
        /// variables go out one message each; when it is disabled, a single message sets the enable
        /// variable to 0.
        /// </summary>
        public void WriteAutoParam(regs register, autoTuneRegisterType val)
        {
            int min = 0;
            int max = 0;
            bool enable = false; 
            int current = 0;
            int best = 0;

            // Sized from the enum, so it has one slot per autoTuneVariableName member and is
            // indexed by that member's value.
            int[] currVals = new int[Enum.GetValues(typeof(autoTuneVariableName)).Length];

            this.motorParams.AutoTuneParams.GetVals(val, ref min, ref max, ref enable, ref current, ref best);
            
            currVals[(int)autoTuneVariableName.AUTOTUNE_MAX] = max;
            currVals[(int)autoTuneVariableName.AUTOTUNE_MIN] = min;
            currVals[(int)autoTuneVariableName.AUTOTUNE_ENABLE] = enable ? 1 : 0 ;
            currVals[(int)autoTuneVariableName.AUTOTUNE_TESTVAL] = current;

            currVals[(int)autoTuneVariableName.AUTOTUNE_BESTVAL] = best;


            ConveyorMsg msg;
            if (enable)
            {
                foreach (autoTuneVariableName varname in Enum.GetValues(typeof(autoTuneVariableName)))
                {
                    Console.WriteLine("SETUP REG:" + val.ToString() + " VAL:" + varname.ToString() + " =" + currVals[(int)varname].ToString());


                    // Frame layout: register type, variable id, then the value in four
                    // little-endian bytes. For example, AUTOTUNE_KP with AUTOTUNE_MAX of 500 gives
                    // 00 01 F4 01 00 00.
                    msg = new ConveyorMsg(this.address, (uint)register, new byte[] {
                      ((byte)(val)), ((byte)(varname)), ((byte)(currVals[(int)varname])), ((byte)((currVals[(int)varname] >> 8))), ((byte)((currVals[(int)varname] >> 16))), ((byte)((currVals[(int)varname] >> 24)))
                   }, false);
                    this.Machine.send(msg);
                }
            }
            else
            {
                Console.WriteLine("SETUP REG:" + val.ToString() + " DISABLED");
                // The literal 3 equals AUTOTUNE_ENABLE, and the four zero bytes set it to 0; the
                // other variables are left unsent.
                msg = new ConveyorMsg(this.address, (uint)register, new byte[] {
                    ((byte)(val)),3,0,0,0,0
                    }, false);
                this.Machine.send(msg);
            }
            
        }

        /// <summary>
        /// Writes every tuning register type in declaration order with a 20 ms pause after each, so
        /// the call blocks the calling thread for at least that long per member.
        /// </summary>
        public void SetTuningParams()
        {
            foreach (autoTuneRegisterType val in Enum.GetValues(typeof(autoTuneRegisterType)))
            {
                WriteAutoParam(regs.TUNE_PARAMS, val);
                System.Threading.Thread.Sleep(20);
            }
        }
        
        /// <summary>
        /// Pushes the whole local configuration to the device in a fixed order, pausing 100 ms
        /// between batches, then requests a full read-back. The caller's thread is blocked for at
        /// least 600 ms.
        /// </summary>
        public void SetMotorParams()
        {
            //set mode
            WriteRegisterByte(regs.SERVO_MODE, Convert.ToUInt32(this.motorParams.Servomode));

            //set motor type
            WriteRegisterByte(regs.MOTOR_TYPE, Convert.ToUInt32(this.motorParams.MotorType));

            //set motor poles
            WriteRegisterByte(regs.MOTOR_POLES, Convert.ToUInt32(this.motorParams.MotorPoles));

            //velocity
            WriteRegister(regs.VELOCITY, (uint)(this.motorParams.Velocity * this.motorParams.EncoderCountsPerInch / 20));
            // Gains and observer terms are sent as 16-bit words, so only their low two bytes reach
            // the device; the matching replies are decoded as 16-bit unsigned values.
            WriteRegisterWord(regs.DUAL_KP, (int)this.motorParams.PositionLoopKp);
            WriteRegisterWord(regs.DUAL_KI, (int)this.motorParams.PositionLoopKi);
            WriteRegister(regs.DUAL_IL, this.motorParams.PositionLoopIntegralLimit);
            WriteRegisterWord(regs.DUAL_KD, (int)this.motorParams.PositionLoopKd);
            // Spaces the writes into batches of a few messages each.
            System.Threading.Thread.Sleep(100);
            WriteRegisterWord(regs.OBSERVER_ALPHA, (int)this.motorParams.ObserverAlpha);
            WriteRegisterWord(regs.OBSERVER_BETA, (int)this.motorParams.ObserverBeta);
            WriteRegister(regs.ACCELERATION, Convert.ToUInt32(this.motorParams.Acceleration));
            WriteRegister(regs.JERK, Convert.ToUInt32(this.motorParams.Jerk));
            WriteRegister(regs.PIDP, Convert.ToUInt32(this.motorParams.PidP));
            WriteRegister(regs.PIDI, Convert.ToUInt32(this.motorParams.PidI));
            WriteRegister(regs.PIDIL, Convert.ToUInt32(this.motorParams.PidIL));
            WriteRegister(regs.PIDD, Convert.ToUInt32(this.motorParams.PidD));
            WriteRegister(regs.VFF, Convert.ToUInt32(this.motorParams.VelocityFeedForward));
            System.Threading.Thread.Sleep(100);
            WriteRegister(regs.AFF, Convert.ToUInt32(this.motorParams.AccelerationFeedForward));
            WriteRegister(regs.DFF, Convert.ToUInt32(this.motorParams.DecelerationFeedForward));
            WriteRegister(regs.TRIGGER_TIME, this.motorParams.TriggerTime);
            System.Threading.Thread.Sleep(100);
            WriteRegisterByte(regs.MOTOR_ENCODER_PORT, Convert.ToUInt32(this.motorParams.MotorEncoderPort));
            WriteRegisterByte(regs.LINEAR_ENCODER_PORT, Convert.ToUInt32(this.motorParams.LinearEncoderPort));
            WriteRegisterByte(regs.COMMAND_ENCODER_PORT, Convert.ToUInt32(this.motorParams.CommandEncoderPort));
            WriteRegister(regs.FOLLOWING_ERR, Convert.ToUInt32(this.motorParams.FollowingError));
            System.Threading.Thread.Sleep(100);
            // Converts SettleTime into a count of servo loops; for example SettleTime 0.05 with
            // ServoUpdateRate 10000 gives 500. The SETTLE_TIME reply divides by the same rate.
            uint temp = (uint)(this.motorParams.SettleTime * this.motorParams.ServoUpdateRate);
            WriteRegister(regs.SETTLE_TIME, temp);//how many servo loops must be below window
            WriteRegister(regs.SETTLE_WINDOW, this.motorParams.SettleWindow);
            // Scaled by 1000 and truncated; a PeakCurrent of 2.5 is sent as 2500, and the
            // MAXCURRENT reply divides by 1000.
            WriteRegister(regs.MAXCURRENT, (uint)(this.motorParams.PeakCurrent *1000));
            WriteRegisterByte(regs.MAXDUTYCYCLE, (uint)this.motorParams.MaxDutyCycle);
            WriteRegisterByte(regs.LED_MODE,(uint)this.motorParams.LedsMode);
            WriteRegister(regs.HOMING_FLAG_OFFSET, (uint)this.motorParams.HomingFlagOffset);
            WriteRegister(regs.HOMING_POSITION, (uint)this.motorParams.HomingPosition);
            System.Threading.Thread.Sleep(100);
            WriteRegister(regs.HOMING_SPEED, this.motorParams.HomingSpeed);
            WriteRegister(regs.HOMING_MAX_SEEK, (uint)(this.motorParams.HomingMaxSeek));
            WriteRegister(regs.HOMING_TIMEOUT, this.motorParams.HomingTimeout);
            WriteRegisterUint(regs.AUTOTUNE_STEPDIST, this.motorParams.AutoTuneStepResponseDistance);
            WriteRegisterUint(regs.AUTOTUNE_STARTPOS, this.motorParams.AutoTuneStartPosition);
            WriteRegisterUint(regs.AUTOTUNE_STOPPOS, this.motorParams.AutoTuneStopPosition);
            
            // The capture time is first cut to a byte, so only values 0 to 255 survive.
            WriteRegisterByte(regs.AUTOTUNE_CAPTURE_TIME, (byte)this.motorParams.AutoTuneCaptureTime);
            System.Threading.Thread.Sleep(100);
            WriteRegisterUint(regs.AUTOTUNE_MAX_FOL_ERR, this.motorParams.AutoTuneMaxFollowingError);
            // Only the low 16 bits of the enable mask are sent, matching the 16-bit decode of
            // AUTOTUNE_ENABLE_BITS.
            WriteRegisterWord(regs.AUTOTUNE_ENABLE_BITS, (int)this.motorParams.m_autoTuneEnableBits);
            WriteRegister(regs.TEST_1, Convert.ToUInt32(this.motorParams.Test1));
            WriteRegister(regs.TEST_2, Convert.ToUInt32(this.motorParams.Test2));
            WriteRegister(regs.TEST_3, Convert.ToUInt32(this.motorParams.Test3));
            WriteRegister(regs.TEST_4, Convert.ToUInt32(this.motorParams.Test4));
            WriteRegister(regs.TEST_5, Convert.ToUInt32(this.motorParams.Test5));
            WriteRegisterWord(regs.CURRENT_KP, (int)this.motorParams.CurrentLoopKp);
            WriteRegisterWord(regs.CURRENT_KI, (int)this.motorParams.CurrentLoopKi);
            WriteRegister(regs.CURRENT_IL, this.motorParams.CurrentLoopIntegralLimit);
            WriteRegisterWord(regs.CURRENT_KD, (int)this.motorParams.CurrentLoopKd);

            // Starts the one-shot 500 ms timer.
            timerParams.Enabled = true;
            
            // Requests READ_ALL so that the local parameters are overwritten by the values the
            // device actually accepted.
            this.GetMotorParams();
        }

        /// <summary>
        /// Sends ABS_MOVE with the target rounded to an int; only the low 24 bits travel in the
        /// frame.
        /// </summary>
        public void MoveAbsoluteStart(double value)
        {
            ConveyorMsg msg;
            byte[] val = new byte[4];
            // Convert.ToInt32 rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4, and it
            // throws OverflowException outside the int range.
            int tval = Convert.ToInt32(value);            
            ConvertIntToBytes(tval, val);

            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        ((byte)(dataCommands.ABS_MOVE)),val[0],val[1],val[2] }, false);
            this.Machine.send(msg);
        }
        
        /// <summary>
        /// Same frame as MoveAbsoluteStart but with REL_MOVE; ThreadCycle uses it for both strokes.
        /// </summary>
        public void MoveRelativeStart(double value)
        {
            ConveyorMsg msg;
            byte[] val = new byte[4];
            int tval = Convert.ToInt32(value);
            ConvertIntToBytes(tval, val);

            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        ((byte)(dataCommands.REL_MOVE)),val[0],val[1],val[2] }, false);
            this.Machine.send(msg);
        }
        
        /// <summary>
        /// Scales value by counts per rev over millimetres per rev and by PixiesPerCount / 1000
        /// before rounding; the result must fit in 24 bits to arrive intact.
        /// </summary>
        public void MoveVelocityStart(double value)
        {
            ConveyorMsg msg;
            byte[] val = new byte[4];
            int tval = Convert.ToInt32(value * (GlobalVar.CountsPerRev / GlobalVar.MillimetersPerRev) * (GlobalVar.PixiesPerCount / 1000.0));
            ConvertIntToBytes(tval, val);

            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        ((byte)(dataCommands.VEL_MOVE)),val[0],val[1],val[2] }, false);
            this.Machine.send(msg);
        }
        
        /// <summary>
        /// Sends SET_ENCODER so the device redefines its position; the local position field changes
        /// only when an ACTUAL_POSITION reply arrives.
        /// </summary>
        public void SetEncoder(double position)
        {
            ConveyorMsg msg;
            byte[] val = new byte[4];
            int tval = Convert.ToInt32(position);
            ConvertIntToBytes(tval, val);

            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] { 
            (byte)dataCommands.SET_ENCODER,val[0],val[1],val[2] }, false);
            this.Machine.send(msg);

        }
        
        /// <summary>
        /// Sends STEP_MOVE with the step size rounded to an int.
        /// </summary>
        public void StepPosition(double position)
        {
            ConveyorMsg msg;
            byte[] val = new byte[4];
            int tval = Convert.ToInt32(position);
            ConvertIntToBytes(tval, val);

            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] { 
            (byte)dataCommands.STEP_MOVE,val[0],val[1],val[2] }, false);
            this.Machine.send(msg);
        }
        
        /// <summary>
        /// Sends three DATA_COMMAND frames in order: start frequency, stop frequency, then
        /// OPEN_LOOP_FREQ with the torque. The val buffer is reused, and ConvertIntToBytes
        /// overwrites its first three bytes each time.
        /// </summary>
        public void OpenLoopFreq(int torque, int StartFrequency, int StopFrequency)
        {
            ConveyorMsg msg;
            byte[] val = new byte[4];
            int tval = Convert.ToInt32(StartFrequency);
            ConvertIntToBytes(tval, val);
            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        ((byte)(dataCommands.SET_OPEN_LOOP_START_FREQ)),val[0],val[1],val[2] }, false);
            this.Machine.send(msg);

            tval = Convert.ToInt32(StopFrequency);
            ConvertIntToBytes(tval, val);
            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        ((byte)(dataCommands.SET_OPEN_LOOP_STOP_FREQ)),val[0],val[1],val[2] }, false);
            this.Machine.send(msg);

            tval = Convert.ToInt32(torque);
            ConvertIntToBytes(tval, val);
            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        ((byte)(dataCommands.OPEN_LOOP_FREQ)),val[0],val[1],val[2] }, false);
            this.Machine.send(msg);
        }

        /// <summary>
        /// Identical to OpenLoopFreq except that the last frame uses OPEN_LOOP_SWEEP_FREQ; the
        /// frequency limits must go out before it.
        /// </summary>
        public void OpenLoopSweepFreq(int torque, int StartFrequency, int StopFrequency)
        {
            ConveyorMsg msg;
            byte[] val = new byte[4];
            int tval = Convert.ToInt32(StartFrequency);
            ConvertIntToBytes(tval, val);
            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        ((byte)(dataCommands.SET_OPEN_LOOP_START_FREQ)),val[0],val[1],val[2] }, false);
            this.Machine.send(msg);

            tval = Convert.ToInt32(StopFrequency);
            ConvertIntToBytes(tval, val);
            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        ((byte)(dataCommands.SET_OPEN_LOOP_STOP_FREQ)),val[0],val[1],val[2] }, false);
            this.Machine.send(msg);

            tval = Convert.ToInt32(torque);
            ConvertIntToBytes(tval, val);
            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        ((byte)(dataCommands.OPEN_LOOP_SWEEP_FREQ)),val[0],val[1],val[2] }, false);
            this.Machine.send(msg);
        }

        /// <summary>
        /// Single frame: OPEN_LOOP_STEP with the torque in the low 24 bits.
        /// </summary>
        public void OpenLoopStep(int torque)
        {
            ConveyorMsg msg;
            byte[] val = new byte[4];
            int tval = Convert.ToInt32(torque);
            ConvertIntToBytes(tval, val);

            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] { 
            (byte)dataCommands.OPEN_LOOP_STEP,val[0],val[1],val[2] }, false);
            this.Machine.send(msg);
        }
        
        /// <summary>
        /// Clears the local buffers, then sends six configuration frames in order (trigger, sources
        /// A to D, sample time) and presets the flags and counters of unused channels. It does not
        /// start the capture itself.
        /// </summary>
        public void SetupTrace(int trig, int src_a, int src_b, int src_c, int src_d, int time)
        {
            ConveyorMsg msg;
            byte[] data = new byte[4];
            this.ClearTraceData();//Clear old data, assure we get new stuff
            // For example time = 10 gives TraceTime 0.001, which GetTraces turns into 1.0 per
            // sample step.
            this.TraceTime = time * 0.0001;//10usec ticks

            ConvertIntToBytes(trig, data);
            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        (byte)dataCommands.SET_TRIGGER_TYPE,
                        data[0], data[1], data[2]
                    }, false);
            this.Machine.send(msg);
            

            ConvertIntToBytes(src_a, data);
            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        (byte)dataCommands.SET_A_DATATYPE,
                        data[0],data[1],data[2]
                    }, false);
            this.Machine.send(msg);
            
            ConvertIntToBytes(src_b, data);
            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        (byte)dataCommands.SET_B_DATATYPE,
                        data[0],data[1],data[2]
                    }, false);

            this.Machine.send(msg);


            ConvertIntToBytes(src_c, data);
            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        (byte)dataCommands.SET_C_DATATYPE,
                        data[0], data[1], data[2]
                    }, false);
            this.Machine.send(msg);

            ConvertIntToBytes(src_d, data);
            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        (byte)dataCommands.SET_D_DATATYPE,
                        data[0],data[1],data[2]
                    }, false);

            this.Machine.send(msg);
 

            ConvertIntToBytes(time, data);
            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        (byte)dataCommands.SET_DATA_TIME,
                        data[0],data[1],data[2]
                    }, false);
            this.Machine.send(msg);


            // Counters restart at zero so PercentTraceUploadComplete measures only this capture.
            NumTraceARcvd = 0;
            NumTraceBRcvd = 0;
            NumTraceCRcvd = 0;
            NumTraceDRcvd = 0;
            // A source of 0 (EMPTY) marks every index of that channel received and sets its
            // counter to TRACESIZE. Neither re-read path then requests it, and it counts as
            // complete in the progress figure.
            for (int i = 0; i < Constants.TRACESIZE; i++)
            {
                if (src_a == 0)
                {
                    TraceA_Rcvd[i] = true;
                    NumTraceARcvd = Constants.TRACESIZE;                    
                }
                if (src_b == 0)
                {
                    TraceB_Rcvd[i] = true;
                    NumTraceBRcvd = Constants.TRACESIZE;                    
                }
                if (src_c == 0)
                {
                    TraceC_Rcvd[i] = true;
                    NumTraceCRcvd = Constants.TRACESIZE;
                }
                if (src_d == 0)
                {
                    TraceD_Rcvd[i] = true;
                    NumTraceDRcvd = Constants.TRACESIZE;
                }
            }

        }
        
        public void WaitMoveDone(int msTimeout)
        {
        }
        #endregion
        
        /// <summary>
        /// One COMMAND byte; the device's answers come back as individual register replies through
        /// HandleMessage.
        /// </summary>
        public void ReadAll()
        {
            ConveyorMsg msg;
                   msg = new ConveyorMsg(this.Address, (uint)regs.COMMAND, new byte[]
                {
                    ((byte)(commands.READ_ALL))
                }, false);
            this.Machine.send(msg);
        }
        
        /// <summary>
        /// Sends STOP_MOTION; inMotion clears only when a later status reply shows it.
        /// </summary>
        public void Stop()
        {
            ConveyorMsg msg;
            msg = new ConveyorMsg(this.Address, (uint)regs.COMMAND, new byte[]
            {
                ((byte)(commands.STOP_MOTION))
            }, false);
            this.Machine.send(msg);
        }
        
        /// <summary>
        /// Sends the CALIBRATE command byte; calibrationComplete is updated only by STATUS_BITS
        /// replies.
        /// </summary>
        public void CalibrateMotor()
        {
            ConveyorMsg msg;
            msg = new ConveyorMsg(this.Address, (uint)regs.COMMAND, new byte[] {
                        ((byte)(commands.CALIBRATE))}, false);
            this.Machine.send(msg);
        }



        /// <summary>
        /// Delegates the trace start to the transport without addressing this servo.
        /// </summary>
        public void StartTrace()                                         
        {

            this.Machine.StartTrace();
        }
        
        /// <summary>
        /// Copies channels A and B into new arrays with a time axis of index × TraceTime × 1000.
        /// Missing samples show as 999.
        /// </summary>
        public void GetTraces(out double[] time, out double[] dataA, out double[] dataB)
        {           
            
            int bufferSize = Constants.TRACESIZE;
            time = new double[ bufferSize];
            dataA = new double[bufferSize];
            dataB = new double[bufferSize];
            int index;
            for (index = 0; index < bufferSize; index++)
            {
                // With TraceTime 0.001, index 5 gives 5.0.
                time[index] = index * this.TraceTime * 1000;
                dataA[index] = Convert.ToDouble(TraceA[index]);
                dataB[index] = Convert.ToDouble(TraceB[index]);
            }
        }
        
        /// <summary>
        /// Five-channel version of GetTraces with the same time axis and the same 999 fill for
        /// missing samples.
        /// </summary>
        public void GetTraces(out double[] time, out double[] dataA, out double[] dataB, out double[] dataC, out double[] dataD)
        {
            int bufferSize = Constants.TRACESIZE;
            time = new double[bufferSize];
            dataA = new double[bufferSize];
            dataB = new double[bufferSize];
            dataC = new double[bufferSize];
            dataD = new double[bufferSize];
            int index;
            for (index = 0; index < bufferSize; index++)
            {
                time[index] = index * this.TraceTime * 1000;
                dataA[index] = Convert.ToDouble(TraceA[index]);
                dataB[index] = Convert.ToDouble(TraceB[index]);
                dataC[index] = Convert.ToDouble(TraceC[index]);
                dataD[index] = Convert.ToDouble(TraceD[index]);
            }            
        }

        /// <summary>
        /// Fetched entirely from the transport's own buffer, not from the four local trace arrays.
        /// </summary>
        public void GetTrace(out double[] time, out int[] data)
        {
            Machine.GetTrace(out time, out data);
        }
        
        /// <summary>
        /// Asks the transport for this servo's error by address instead of using the cached
        /// motorErrorCodes.
        /// </summary>
        public int GetError()
        {
            return (Machine.GetMotorError((int)address));
        }
        
        /// <summary>
        /// Zero maps to an empty string so ErrorString can skip it; any other value becomes its
        /// enum name, or its number if undefined.
        /// </summary>
        private string GetErrorString(errorCodes code)
        {
            if (code == 0)
                return "";

            return (code.ToString());
            
        }

        /// <summary>
        /// Reading the property has side effects: while the flag is set, each read calls
        /// ReadMissingData, which may send read requests. It returns true only on a read where no
        /// sample is missing.
        /// </summary>
        public bool GotNewTraceData
        {
            get
            {
                if (m_gotNewTraceData)
                {
                    if (!ReadMissingData())
                        return m_gotNewTraceData;
                    else
                        return false;
                }
                else
                    return m_gotNewTraceData;
            }
            // The setter only stores the flag; HandleMessage sets it true on the buffer-full
            // rising edge.
            set {m_gotNewTraceData = value;}
        }
        
        /// <summary>
        /// Sends a single CYCLE_MOTOR frame with the rounded argument in its low 24 bits.
        /// </summary>
        public void Cycle(double value)
        {            
            ConveyorMsg msg;
            byte[] val = new byte[4];
            int tval = Convert.ToInt32(value);
            ConvertIntToBytes(tval, val);

            msg = new ConveyorMsg(this.Address, (uint)regs.DATA_COMMAND, new byte[] {
                        ((byte)(dataCommands.CYCLE_MOTOR)),val[0],val[1],val[2] }, false);
            this.Machine.send(msg);



        }

        /// <summary>
        /// Invokes the discovery delegate with this servo as sender when it has been assigned.
        /// </summary>
        public void OnServoDiscovered()
        {
            if(ServoDiscoveredEventHandler != null)
                    ServoDiscoveredEventHandler(this, System.EventArgs.Empty);
        }

        
        /// <summary>
        /// State machine that moves +value, waits for motion to start and stop, moves -value, waits
        /// again, and repeats. It relies on inMotion being refreshed by STATUS_BITS replies, and
        /// exits once CycleDoneRequest is set.
        /// </summary>
        private void ThreadCycle(object value)
        {
            int state = 0;
            bool done = false;
            try
            {
                while (!done)
                {
                    switch (state)
                    {
                        case 0:
                            // The object must be a boxed double; unboxing any other type throws
                            // InvalidCastException, which the catch block absorbs and the loop
                            // ends.
                            this.MoveRelativeStart((double)value);
                            state++;
                            break;
                        case 1:
                            // States 1 and 4 poll about every millisecond until a status reply
                            // reports motion.
                            if (this.inMotion == true)
                                state++;
                            break;
                        case 2:
                            if (this.inMotion == false)
                                state++;
                            // While motion is in progress, each poll also sleeps 500 ms, so the
                            // end of a move is noticed up to half a second late.
                            System.Threading.Thread.Sleep(500);
                            break;
                        case 3:
                            this.MoveRelativeStart(Convert.ToDouble(value) * -1.0f);
                            state++;
                            break;
                        case 4:
                            if (this.inMotion == true)
                                state++;
                            break;
                        case 5:
                            if (this.inMotion == false)
                                state++;
                            System.Threading.Thread.Sleep(500);
                            break;
                        case 6:
                            state = 0;//infinate loop
                            break;
                    }
                    // The stop request is checked after every state step, so it can end the cycle
                    // in the middle of a stroke.
                    if (this.CycleDoneRequest == true)
                        done = true;
                    System.Threading.Thread.Sleep(1);
                }
            }
            catch ( Exception ex)
            {
                var message = "Failed Cycle: " + ex.Message;
            }
        }

        public int NumTracesExpected
        {
            get { return numTracesExpected; }
            set { numTracesExpected = value; }
        }
        
        /// <summary>
        /// Percentage of samples received over TRACESIZE × NumTracesExpected, capped at 100. When
        /// NumTracesExpected is 0 the float division gives infinity, which the cap turns into 100,
        /// or NaN if nothing has been counted.
        /// </summary>
        public float PercentTraceUploadComplete
        {
            get 
            {
                
                int tracelength = (Constants.TRACESIZE * NumTracesExpected);
                // Unused channels were preset to TRACESIZE by SetupTrace, and duplicate replies
                // add again, so this sum can exceed the target; the cap below hides that.
                int recvlength = NumTraceARcvd + NumTraceBRcvd + NumTraceCRcvd + NumTraceDRcvd;
                float percent = (float)(recvlength) / (float)tracelength;
                percent *= 100;
                if (percent > 100)
                    percent = 100;
                return percent;
            }
        }

        /// <summary>
        /// Decodes one reply by register id into cached fields or motorParams. Recognised registers
        /// then raise RegisterUpdate; any other id leaves state untouched and raises nothing.
        /// </summary>
        public void HandleMessage(ConveyorMsg msg)
        {
            int value;
            bool unknown = false;
            int index;
            double velocity;
            double accel;
            double jerk;
            StringBuilder sb; 
            int status;
            int i;

            switch (msg.Register)
            {
                case (uint)regs.VELOCITY:
            
                    // Four-byte fields are assembled little-endian into an int, so a set top bit
                    // yields a negative value; the casts to uint further on keep the bits
                    // unchanged.
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    // Reverses the scaling in SetMotorParams: raw 100 with 1000 counts per inch
                    // gives 2.0. The result depends on whatever EncoderCountsPerInch holds when
                    // this reply is handled.
                    velocity = ((double)value) * 20 / this.motorParams.EncoderCountsPerInch;
                        this.motorParams.Velocity = velocity;
                    break;
                case (uint)regs.ACCELERATION:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    accel = value;
                        this.motorParams.Acceleration = Convert.ToUInt32(accel);
                    break;
                case (uint)regs.JERK:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    jerk = value;
                        this.motorParams.Jerk = Convert.ToUInt32(jerk);
                    break;
                case (uint)regs.FIRMWARE_VERSION:
                    sb = new StringBuilder();
                    // Bytes 1, 2 and 10 give "V1.2.10".
                    sb.AppendFormat("V{0:D}.", msg.DataBytes[0]);
                    sb.AppendFormat("{0:D}.", msg.DataBytes[1]);
                    sb.AppendFormat("{0:D}", msg.DataBytes[2]);
                    this.fwVersion= sb.ToString();
                    break;
                case (uint)regs.ACTUAL_POSITION:
                    // Assembled high byte first into a signed int; bytes FF FF FF FF give -1.
                    this.position = msg.DataBytes[3] << 24;
                    this.position |= msg.DataBytes[2] << 16;
                    this.position |= msg.DataBytes[1] << 8;
                    this.position |= msg.DataBytes[0];
                    break;
                case (uint)regs.MOTOR_POSITION:
                    this.motor_position = msg.DataBytes[3] << 24;
                    this.motor_position |= msg.DataBytes[2] << 16;
                    this.motor_position |= msg.DataBytes[1] << 8;
                    this.motor_position |= msg.DataBytes[0];
                    break;
                case (uint)regs.COMMANDED_POSITION:
                    this.commanded_position = msg.DataBytes[3] << 24;
                    this.commanded_position |= msg.DataBytes[2] << 16;
                    this.commanded_position |= msg.DataBytes[1] << 8;
                    this.commanded_position |= msg.DataBytes[0];
                    break;
                case (uint)regs.STATUS_BITS:
                    // Byte 0, from bit 7 down to bit 0: positive limit, negative limit, home, near
                    // home, index pulse, error, motor enabled, in motion. For example 0x83 sets
                    // positive limit, enabled and in motion.
                    status = msg.DataBytes[0];
                    
                    this.positivelimit = ((status & 128) == 0) ? false : true;                    
                    this.negativelimit = ((status & 64) == 0) ? false : true;                    
                    this.home = ((status & 32) == 0) ? false : true;                    
                    this.nearhome = ((status & 16) == 0) ? false : true;                    
                    this.indexpulse = ((status & 8) == 0) ? false : true;                    
                    this.errorFlag = ((status & 4) == 0) ? false : true;                   
                    this.motorEnabled = ((status & 2) == 0) ? false : true;                    
                    this.inMotion = ((status & 1) == 0) ? false : true;


                    // Byte 1, from bit 7 down to bit 1: overcurrent, calibration complete, home
                    // complete, error LED, servo LED, CPU LED, trace buffer full. Bit 0 is read
                    // further down as the trace-triggered flag.
                    status = msg.DataBytes[1];
                    this.overcurrent = ((status & 128) == 0) ? false : true;                    
                    this.calibrationComplete  = ((status & 64) == 0) ? false : true;                      
                    this.homeComplete  = ((status & 32) == 0) ? false : true;
                    this.errorLed     = ((status & 16) == 0) ? false : true;                    
                    this.servoLed     = ((status & 8) == 0) ? false : true;                    
                    this.cpuLed       = ((status & 4) == 0) ? false : true;
                    this.TraceBufferFull = ((status & 2) == 0) ? false : true;

                    // Only a false-to-true change of the buffer-full bit starts a new fill cycle.
                    // A bit that stays set across replies does not restart it.
                    if(this.TraceBufferFull == true && this.OldTraceBufferFull == false )
                    {
                        GotNewTraceData = true; //null out trace data, Read it all
                        FillTrace = true;
                    }
                    this.OldTraceBufferFull = this.TraceBufferFull;//force rising edge 

                    // On each status reply during a fill, missing samples are re-requested. Once
                    // nothing is missing, the event fires and the fill stops until the next rising
                    // edge.
                    if (FillTrace == true) //Write missing messages
                    {
                        if (ReadMissingData() == false) //returns false when all data is present. True if we have to read some more
                        {
                            if (this.traceReceivedUpdate != null)
                                this.traceReceivedUpdate();
                            FillTrace = false;
                        }

                    }


                    
                    // status still holds byte 1 here, so this reads its bit 0.
                    this.TraceTriggered = ((status & 1) == 0) ? false : true;

                    // Bytes 2 and 3 form a 16-bit raw reading scaled by 25/1024; a raw 1024 gives
                    // 25.0, and a raw 512 gives 12.5.
                    this.motorCurrent = ((((float)msg.DataBytes[2] + (msg.DataBytes[3] << 8)) * 25) / 1024); //Sensor is 100mV/A 
                    // Bytes 4 and 5 form a signed 16-bit value; FF FF gives -1.
                    this.trackingError = (short)(msg.DataBytes[4] + ((short)msg.DataBytes[5] << 8));


                    if (status != this.oldStatus)
                    {
                        this.oldStatus = status;
                   
                    }
                    break;
                case (uint)regs.ERROR:
                    // Copies all four bytes, and sets the error flag when any of them is nonzero;
                    // four zero bytes clear it.
                    int counter = 0;
                    for(i=0;i<4;i++)
                    {
                        this.motorErrorCodes[i] = msg.DataBytes[i];

                        if (this.motorErrorCodes[i] != 0)
                            counter=1;
                    }

                    this.errorFlag = (counter == 1) ? true: false;
                    break;

                case (uint)regs.MAXCURRENT:
                                        
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;

                    
                    // Divides by 1000 to undo the scaling used when writing MAXCURRENT; a raw 2500
                    // gives 2.5.
                    this.motorParams.PeakCurrent = value/1000.0;
                    break;
                case (uint)regs.PIDP:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;

                    this.motorParams.PidP = (uint)value;
                    break;
                case (uint)regs.PIDI:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    this.motorParams.PidI = (uint)value;
                    break;
                case (uint)regs.PIDIL:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    this.motorParams.PidIL = (uint)value;
                    break;
                case (uint)regs.PIDD:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                        this.motorParams.PidD = (uint)value;
                    break;
                case (uint)regs.VFF:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                        this.motorParams.VelocityFeedForward = (uint)value;
                    break;
                case (uint)regs.AFF:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                        this.motorParams.AccelerationFeedForward = (uint)value;
                    break;
                case (uint)regs.DFF:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;               
                    this.motorParams.DecelerationFeedForward = (uint)value;
                    break;
                case (uint)regs.TRIGGER_TIME:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;  
                        this.motorParams.TriggerTime = (uint)value;
                    break;
                case   (uint)regs.AUTOTUNE_ERR:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    this.AutoTuneBestError = (uint)value;
                    break;
                case (uint)regs.FOLLOWING_ERR:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    this.motorParams.FollowingError = (uint)value;
                    break;
                case (uint)regs.SETTLE_TIME:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;

                    // Converts a loop count back to time; a raw 500 with ServoUpdateRate 10000
                    // gives 0.05.
                    this.motorParams.SettleTime = (double)value / this.motorParams.ServoUpdateRate;                    
                    break;
                case (uint)regs.SETTLE_WINDOW:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    this.motorParams.SettleWindow =(uint)value;
                    break;
                case (uint)regs.ELECTRICAL_ANGLE:
                    value = msg.DataBytes[0];
                        // Only byte 0 is used, so the angle is limited to 0 to 255.
                        this.motorParams.electricalAngle = Convert.ToByte(value);
                    break;
                case (uint)regs.MAXDUTYCYCLE:
                    value = msg.DataBytes[0];
                    this.motorParams.MaxDutyCycle = value;
                    break;
                case (uint)regs.LED_MODE:
                    value = msg.DataBytes[0];
                        this.motorParams.LedsMode = (LedModeConstants)value;
                    break;
                case (uint)regs.TRACEA_DATA:
                    // Bytes 0 and 1 carry the sample index little-endian, so indices up to 65535
                    // can arrive.
                    index = (((int)msg.DataBytes[1]) << 8);
                    index |= msg.DataBytes[0];

                    // Channel A is built high byte first and the others low byte first, but both
                    // give the same little-endian 32-bit value from bytes 2 to 5.
                    value = msg.DataBytes[5] << 24;
                    value |= msg.DataBytes[4] << 16;
                    value |= msg.DataBytes[3] << 8;
                    value |= msg.DataBytes[2];
                    // An index at or beyond TRACESIZE is dropped, so the arrays cannot be overrun.
                    if (index < Constants.TRACESIZE)
                    {
                        TraceA_Rcvd[index] = true;
                        TraceA[index] = value;
                    }

                    // The counter rises for every reply, including dropped and repeated indices.
                    NumTraceARcvd++;
                    break;
                case (uint)regs.TRACEB_DATA:
                    index = (((int)msg.DataBytes[1]) << 8);
                    index |= msg.DataBytes[0];
                    
                    value = msg.DataBytes[2];
                    value |= msg.DataBytes[3] << 8;
                    value |= msg.DataBytes[4] << 16;
                    value |= msg.DataBytes[5] << 24;
                    if (index < Constants.TRACESIZE)
                    {
                        TraceB_Rcvd[index] = true;
                        TraceB[index] = value;
                    }

                    NumTraceBRcvd++;
                    break;
                case (uint)regs.TRACEC_DATA: 
                    index = (((int)msg.DataBytes[1]) << 8);
                    index |= msg.DataBytes[0];
                    
                    value = msg.DataBytes[2];
                    value |= msg.DataBytes[3] << 8;
                    value |= msg.DataBytes[4] << 16;
                    value |= msg.DataBytes[5] << 24;
                    if (index < Constants.TRACESIZE)
                    {
                        TraceC_Rcvd[index] = true;
                        TraceC[index] = value;
                    }

                    NumTraceCRcvd++;
                    break;
                case (uint)regs.TRACED_DATA:
                    index = (((int)msg.DataBytes[1]) << 8);
                    index |= msg.DataBytes[0];
                    
                    value = msg.DataBytes[2];
                    value |= msg.DataBytes[3] << 8;
                    value |= msg.DataBytes[4] << 16;
                    value |= msg.DataBytes[5] << 24;
                    if (index < Constants.TRACESIZE)
                    {
                        TraceD_Rcvd[index] = true;
                        TraceD[index] = value;
                    }

                    NumTraceDRcvd++;
                    break;
                case (uint)regs.MOTOR_TYPE:
                    value = msg.DataBytes[0];
                    this.motorParams.MotorType = (MotorTypeEnum)value;
                    break;
                case (uint)regs.MOTOR_POLES:
                    value = msg.DataBytes[0];
                    this.motorParams.MotorPoles = (uint)value;
                    break;
                // Only a 16-bit count is decoded for counts per revolution.
                case (uint)regs.ENC_CTS_PER_REV:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    this.motorParams.EncoderCountsPerRev = (uint)value;
                    break;
                case (uint)regs.SERVO_MODE:
                    value = msg.DataBytes[0];
                    this.motorParams.Servomode = (ServoModeEnum)value;
                    break;
                case (uint)regs.HOMING_FLAG_OFFSET:
                    // Any exception while decoding is swallowed, leaving the previous offset in
                    // place; RegisterUpdate still fires afterwards.
                    try
                    {
                        value = msg.DataBytes[0];
                        value |= msg.DataBytes[1] << 8;
                        value |= msg.DataBytes[2] << 16;
                        value |= msg.DataBytes[3] << 24;            
                        this.motorParams.HomingFlagOffset = value;
                    }
                    catch (Exception ex)
                    {

                    }
                    break;
                case (uint)regs.HOMING_POSITION:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    this.motorParams.HomingPosition = value;
                    break;
                case (uint)regs.HOMING_SPEED:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;                
                    this.motorParams.HomingSpeed = (uint)value;
                    break;
                case (uint)regs.HOMING_MAX_SEEK:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    this.motorParams.HomingMaxSeek = value;
                    break;
                case (uint)regs.HOMING_TIMEOUT:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    this.motorParams.HomingTimeout = (uint)value;
                    break;
                case (uint)regs.AUTOTUNE_STEPDIST:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    this.motorParams.AutoTuneStepResponseDistance = (uint)value;
                    break;
                case (uint)regs.AUTOTUNE_STARTPOS:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    this.motorParams.AutoTuneStartPosition = (uint)value;
                    break;
                case (uint)regs.AUTOTUNE_STOPPOS:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    this.motorParams.AutoTuneStopPosition = (uint)value;
                    break;
                case (uint)regs.AUTOTUNE_CAPTURE_TIME:
                    value = msg.DataBytes[0];
                    this.motorParams.AutoTuneCaptureTime = (uint)value;
                    break;
                case (uint)regs.AUTOTUNE_MAX_FOL_ERR:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    this.motorParams.AutoTuneMaxFollowingError = (uint)value;
                    break;
                case (uint)regs.ENC_CTS_PER_INCH:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    // The device reports counts per inch × 1000; a raw 25400 gives 25.4, which the
                    // velocity conversions then use.
                    this.motorParams.EncoderCountsPerInch = (double)value/1000.0;
                    break;
                // A 16-bit mask, matching the word written by SetMotorParams.
                case (uint)regs.AUTOTUNE_ENABLE_BITS:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    this.motorParams.m_autoTuneEnableBits = (uint)value;
                    break;
                case (uint)regs.PIDP_RANGE:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    break;
                case (uint)regs.PIDI_RANGE :
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    break;
                case (uint)regs.PIDIL_RANGE:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    break;
                case (uint)regs.PIDD_RANGE:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    break;
                case (uint)regs.VFF_RANGE:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    break;
                case (uint)regs.AFF_RANGE:
                    
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    break;
                case (uint)regs.MOTOR_ENCODER_PORT:
                    value = msg.DataBytes[0];
                    this.motorParams.MotorEncoderPort = (EncoderPort)value;
                    break;
                case (uint)regs.LINEAR_ENCODER_PORT:
                    value = msg.DataBytes[0];
                    this.motorParams.LinearEncoderPort = (EncoderPort)value;
                    break;
                case (uint)regs.COMMAND_ENCODER_PORT:
                    value = msg.DataBytes[0];
                    this.motorParams.CommandEncoderPort = (EncoderPort)value;
                    break;
                // Two bytes are combined without sign extension, so FF FF gives 65535.
                case (uint)regs.DUAL_KP:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    this.motorParams.PositionLoopKp = (uint)value;
                    break;
                case (uint)regs.DUAL_KI:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    this.motorParams.PositionLoopKi = (uint)value;
                    break;
                case (uint)regs.DUAL_IL:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    this.motorParams.PositionLoopIntegralLimit = (uint)value;
                    break;
                case (uint)regs.DUAL_KD:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    this.motorParams.PositionLoopKd = (uint)value;
                    break;
                case (uint)regs.OBSERVER_ALPHA:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    this.motorParams.ObserverAlpha = (uint)value;
                    break;
                case (uint)regs.OBSERVER_BETA:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    this.motorParams.ObserverBeta = (uint)value;
                    break;
                case (uint)regs.TEST_1:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    this.motorParams.Test1 = value;
                    break;
                case (uint)regs.TEST_2:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    this.motorParams.Test2 = value;
                    break;
                case (uint)regs.TEST_3:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    this.motorParams.Test3 = value;
                    break;
                case (uint)regs.TEST_4:
                    try
                    {
                        value = msg.DataBytes[0];
                        value |= msg.DataBytes[1] << 8;
                        value |= msg.DataBytes[2] << 16;
                        value |= msg.DataBytes[3] << 24;
                        this.motorParams.Test4 = value;
                    }
                    catch (Exception ex)
                    {
                    }
                    break;
                case (uint)regs.TEST_5:
                    try
                    {
                        value = msg.DataBytes[0];
                        value |= msg.DataBytes[1] << 8;
                        value |= msg.DataBytes[2] << 16;
                        value |= msg.DataBytes[3] << 24;
                        this.motorParams.Test5 = value;
                    }
                    catch (Exception ex)
                    {
                    }
                    break;
                // Frame: tuning register type, variable id, and a little-endian 32-bit value.
                // Every decoded variable is stored in the auto-tune table, but only test and best
                // values are reported through autoMessageUpdate and the console.
                case (uint)regs.TUNE_PARAMS:
                    try
                    {
                        int reg = msg.DataBytes[0];
                        int var = msg.DataBytes[1];
                        value = msg.DataBytes[2];
                        value |= msg.DataBytes[3] << 8;
                        value |= msg.DataBytes[4] << 16;
                        value |= msg.DataBytes[5] << 24;
                        if (var == (int)autoTuneVariableName.AUTOTUNE_BESTVAL
                            || var == (int)autoTuneVariableName.AUTOTUNE_TESTVAL)
                        {
                            if (this.autoMessageUpdate != null)
                            {
                                this.autoMessageUpdate(((autoTuneRegisterType)reg).ToString() + ":" + ((autoTuneVariableName)var).ToString() + " " + value.ToString());
                            }
                            Console.WriteLine("reg=" + ((autoTuneRegisterType)reg).ToString() + " var" + ((autoTuneVariableName)var).ToString() + " value=" + value.ToString());
                        }
                 
                        // The casts are unchecked, so bytes outside either enum's range are passed
                        // through as unnamed enum values.
                        this.motorParams.AutoTuneParams.SetVal((autoTuneRegisterType)reg, (autoTuneVariableName)var, value);

                    }
                    catch (Exception ex)
                    {
                        if(this.autoMessageUpdate != null)
                            this.autoMessageUpdate(ex.ToString());
                        Console.WriteLine(ex.ToString());
                    }
                    break;
                case (uint)regs.CURRENT_KP:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    this.motorParams.CurrentLoopKp = (uint)value;
                    break;
                case (uint)regs.CURRENT_KI:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    this.motorParams.CurrentLoopKi = (uint)value;
                    break;
                case (uint)regs.CURRENT_IL:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    this.motorParams.CurrentLoopIntegralLimit = (uint)value;
                    break;
                case (uint)regs.CURRENT_KD:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    this.motorParams.CurrentLoopKd = (uint)value; 
                    break;
                case (uint)regs.SWEEP_TESTFREQ:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    // The device sends sweep values multiplied by 100; a raw 12345 becomes 123.45.
                    SweepTestFreq = (double)value / 100;
                    break;
                case (uint)regs.SWEEP_SAMPLE_FREQ: 
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    SweepSampleFreq = (double)value / 100;
                    break;
                case (uint)regs.SWEEP_TORQUE: 
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    SweepTorque = (double)value / 100;
                    break;
                case (uint)regs.SWEEP_MAGNITUDE:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    SweepMagnitude = (double)value / 100;
                    break;
                case (uint)regs.SWEEP_PHASE:
                    value = msg.DataBytes[0];
                    value |= msg.DataBytes[1] << 8;
                    value |= msg.DataBytes[2] << 16;
                    value |= msg.DataBytes[3] << 24;
                    SweepPhase = (double)value / 100;
                    // Logs all five sweep values when the phase arrives, so the other four are
                    // whatever was last received.
                    Console.WriteLine("Test Freq=" + this.SweepTestFreq + 
                                      " Sample Freq=" + this.SweepSampleFreq + 
                                      " Torque=" + this.SweepTorque + 
                                      " Mag=" + this.SweepMagnitude + 
                                      " Phase=" + this.SweepPhase);
                    break;
                // Echoes of COMMAND and DATA_COMMAND store nothing but still count as recognised,
                // so RegisterUpdate fires for them.
                case (uint)regs.COMMAND:
                    break;
                case (uint)regs.DATA_COMMAND:
                    break;

                // Unrecognised registers leave every field untouched and suppress RegisterUpdate.
                default:
                    unknown = true;
                    break;
            }
            // The cast back to regs keeps the raw number, so listeners see exactly the register
            // that was handled.
            if ((unknown == false) && (this.RegisterUpdate != null))
            {
                this.RegisterUpdate((regs)msg.Register);
            }
        }
        
        /// <summary>
        /// Fills only data[0] to data[2] with the low 24 bits little-endian, and leaves data[3] as
        /// it was. For example 1000 gives E8 03 00, and -1 gives FF FF FF.
        /// </summary>
        public void ConvertIntToBytes(int val, byte[] data)
        {
            data[0] = (byte)((val & 255));
            data[1] = (byte)(((val >> 8) & 255));
            data[2] = (byte)(((val >> 16) & 255));
        }
        
        /// <summary>
        /// Expands the low four bits into flags, lowest bit first; 5 gives true, false, true,
        /// false.
        /// </summary>
        public bool[] ConvertIntToBool(int val)
        {
            bool[] boolVals = { ((1 & val) > 0),((2 & val) > 0),((4 & val) > 0),((8 & val) > 0)};
            return boolVals;

        }
        
        /// <summary>
        /// Sends a zero Int64 payload to the given register number through another ConveyorMsg
        /// overload; the number is not checked against regs.
        /// </summary>
        public void Send(int registerType)
        {
            Int64 val = 0;
            ConveyorMsg msg;
            msg = new ConveyorMsg(this.address, (uint)registerType, val, false);
            this.Machine.send(msg);
        }

        /// <summary>
        /// Appends the current sweep values as one CSV row to a fixed file path, first creating the
        /// file with a header line if it does not exist yet. It throws if the directory is missing
        /// or the file cannot be opened.
        /// </summary>
        public void WriteSweepDataToFile()
        {
            string path = @"c:\work\SweepData.csv";

            // This text is added only once to the file.
            if (!File.Exists(path))
            {
                // Create a file to write to.
                using (StreamWriter sw = File.CreateText(path))
                {
                    sw.WriteLine("TestFreq,SampleFreq,Torque,Mag,Phase");
                }
            }

            // This text is always added, making the file longer over time
            // if it is not deleted.
            using (StreamWriter sw = File.AppendText(path))
            {

                // Values are joined with the current culture's number format, so a culture that
                // uses a comma as the decimal separator would add extra columns.
                sw.WriteLine(this.SweepTestFreq + "," + this.SweepSampleFreq + ","
                    + this.SweepTorque + "," + this.SweepMagnitude + "," + this.SweepPhase);
            }
        }
    }//Class
}//Namespace
