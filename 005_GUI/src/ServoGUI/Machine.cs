/*
 * Keeps the conveyor's servo objects and the CAN adapter they talk through, and turns raw CAN
 * traffic into per-servo messages. Received frames arrive through canCard_GotCanData. That handler
 * adds a Servo for each new address from 100 upward, or asks a known servo for its motor
 * parameters, and then passes frames on to HandleMessage. HandleMessage keeps the master
 * controller's error codes itself and forwards every other frame to the servo at address minus
 * 100. Master commands go out through send as broadcasts to address 127. When Simulation is set,
 * no adapter exists, send drops frames, and the per-motor getters return fixed or random values.
 */
namespace ServoGUI.SERVO
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using CAN;
    using CanController;
    using CAN.CanUsb;

    /// <summary>
    /// Top level machine class, owns servos and the CAN bus
    /// </summary>
    public class Machine : IMachine
    {
        /// <summary>
        /// Raised from canCard_GotCanData, on the CAN card's thread, right after a servo is created
        /// for an address not seen before.
        /// </summary>
        public event EventHandler ServoAdded;

        #region Constants

        /// <summary>
        /// Used both as the destination of every master command and as the threshold in
        /// HandleMessage: frames from this address or above are treated as coming from the master
        /// controller.
        /// </summary>
        const int BROADCAST_ADDRESS = 127; //can address-- should never have to change this
        #endregion Constants

        #region Enumerations

        /// <summary>
        /// Each value is sent as the first data byte of a register-0 frame to the broadcast
        /// address, as SetEnable, Reset and MasterControllerProcessorReset do.
        /// </summary>
        public enum MasterCommandIndexName
        {

            MASTER_RESCAN = 0,
            MASTER_CALIBRATE = 1,
            MASTER_STORE_SETTINGS = 2,
            MASTER_CLEAR_ERRORS = 3,
            MASTER_SET_DIRECTION = 4,
            MASTER_ENABLE_CONVEYOR = 5,
            MASTER_SLAVE_BOOT_MODE = 6,
            MASTER_PROCESSOR_RESET = 7

        }
        /// <summary>
        /// Compared against the register of frames that HandleMessage receives from the master
        /// controller.
        /// </summary>
        public enum MasterCommands
        {

            MASTER_COMMAND = 0x00,
            MASTER_VERSION = 0x01,
            MASTER_ERROR = 0x02,
            MASTER_CONVEYOR_ENABLED = 0x05,
            MASTER_DATACOMMAND = 0x06,
            MASTER_LASTINDEX = 0x07,
            MASTER_RUN_MODE = 0x7E,
            MASTER_BOOT_MODE = 0x7F,
        }

        #endregion Enumerations

        /// <summary>
        /// Reads counters kept by the adapter, so canCard must exist; simulation mode never creates
        /// one.
        /// </summary>
        public long GetCANRxCount()
        {
            return canCard.MessagesRcvd;
        }

        public long GetCANTxCount()
        {
            return canCard.MessagesSent;
        }

        /// <summary>
        /// ResumeThread and StopThread act on the adapter's receive thread; neither one opens or
        /// closes the device the way Start and Shutdown do.
        /// </summary>
        public void StartCanBus()
        {
            canCard.ResumeThread();
        }

        public void StopCanBus()
        {
            canCard.StopThread();
        }

        MachineType MachineType;
        CanUsbBase canCard;

        /// <summary>
        /// Servos from CAN data are stored at address minus 100, so slots 0 to 15 cover addresses
        /// 100 to 115. Frames from addresses outside that range get no Servo object.
        /// </summary>
        public Servo[] servoList = new Servo[16]; //holds servo objects that are associated with actual servos; 16 is just arbitrary but unlikely to be exceeded
       
        private string name = "BLDC Conveyor";
        private int numMotors = 0;

        /// <summary>
        /// Master controller error codes. HandleMessage fills only the first three entries, and
        /// ErrorString reads all six.
        /// </summary>
        Servo.errorCodes[] err = new Servo.errorCodes[6];
        int moveDelay = 0;

        MasterControllerState state = MasterControllerState.UNKNOWN_STATE;
        /// <summary>
        /// Counts every frame that reaches HandleMessage, including servo frames, and wraps to zero
        /// at the top of the uint range.
        /// </summary>
        uint masterComCount = 0;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public Machine() { }

        /// <summary>
        /// Creates the machine singleton on a shared USB connection
        /// </summary>
        /// <param name="machineType"></param>
        /// <param name="usbComm"></param>
        public Machine(MachineType machineType, SuperCpu.UsbApi.UsbComm usbComm)
        {
            // Each constructor except the empty one overwrites the static Instance, so the machine
            // built last is the one Instance returns.
            Machine.Instance = this;

            MachineType = machineType;
            
            Simulation = false;

            // This path uses the shared USB connection and subscribes only to GotCanData.
            // ResetRequired is not wired up, so no automatic reset runs here.
            canCard = new CAN.SuperCpu.CanUsb(usbComm);

            canCard.GotCanData += canCard_GotCanData;

        }

        public Machine(MachineType machineType)
        {
            Machine.Instance = this;

            MachineType = machineType;

            // Simulation still holds its default false at this point, so this constructor always
            // tries to open a real CAN_USB adapter.
            InitializeCAN_USB(Simulation);

        }

        /*
         * Create the machine object with a list of addresses already given
         */
        public Machine(MachineType machineType, int[] canAddresses, string[] names)
        {
            Machine.Instance = this;

            MachineType = machineType;

           InitializeCAN_USB(Simulation);

            // Servos are stored by their position in the arrays and not at address minus 100,
            // where canCard_GotCanData looks them up. names must be at least as long as
            // canAddresses, and more than 16 addresses throw IndexOutOfRangeException.
            for (int i = 0, e = canAddresses.Length; i < e; i++)
            {
                Servo servo = new Servo(this, (uint)canAddresses[i]);
                servo.Name = names[i];
                servoList[i] = servo;       //Stick the new servo in the list of servos in the machine
            }
            

        }/*
         * Destructor
         */
        ~Machine()
        {

        }

        /// <summary>
        /// Initialize the singleton's canCard reference
        /// </summary>
        /// <param name="simulation"></param>
        public void InitializeCAN_USB(Boolean simulation)
        {
            // In simulation one servo with address 1 is put in slot 1 and the method returns
            // before any adapter is created. canCard therefore stays null, and Start later returns
            // false.
            Simulation = simulation;
            if (Simulation)
            {
                int i = 1;
                Servo servo = new Servo(this, (uint)i);
                servoList[i] = servo;
                i++;
              
                return;
            }

            try
            {
                canCard = new CAN_USB(1);
                canCard.GotCanData += canCard_GotCanData;
                canCard.ResetRequired += canCard_ResetRequired;
                   
            }
            catch (Exception e)
            {
                // If opening fails, canCard stays as it was, null on a fresh machine, and Start
                // returns false. The user sees only this message box.
                MessageBox.Show("Failed to open CAN! " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            
        }

        /// <summary>
        /// Instance reference to the singleton
        /// </summary>
         static public Machine Instance { get; set; }

        /// <summary>
        /// Open a CAN USB connection to the device
        /// </summary>
        /// <returns></returns>
        public bool Start()
        {
            // The return value is whatever the adapter's Open reports. A machine without an
            // adapter, because of simulation or a failed open, returns false.
            if (canCard != null) //Do the CAN if its a machine using it
            {
                //Initializes the CAN and starts the thread.
                return canCard.Open();
            }
            return false;
        }

        public void Shutdown()
        {
            if (Simulation)
            {
                return;
            }
            
            if (canCard != null) //SHut down the can thread if a machine using it
            {
                canCard.Close();
           }
            
        }

        /// <summary>
        /// If the machine is using USB, set the flag to connected
        /// </summary>
        public void SetUsbConnected()
        {
         }

        /// <summary>
        /// List of sevos this class as created from its construction
        /// </summary>
        public Servo[] ServoList { get { return servoList; } }
        
        /// <summary>
        /// Human readable machine name
        /// </summary>
        public string Name { get { return name; } set {name=value;} }

        /// <summary>
        /// Hardware firmware version
        /// </summary>
        public string FWVersion { get { return "1.2"; } }

        /// <summary>
        /// Human readable status
        /// </summary>
        public string StatusString { get
        {
            // Gives the enum member name of state, for example "UNKNOWN_STATE".
            StringBuilder sb = new StringBuilder();
            sb.Append(state.ToString());
            return (sb.ToString());
        } }

        /// <summary>
        /// Human readable error
        /// </summary>
        public string ErrorString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Appends each nonzero code with a leading space. For example, with err[0] and
                // err[2] set and the rest zero, the result is " " + err[0] + " " + err[2], and
                // with no errors it is an empty string.
                for (int i = 0; i < 6; i++)
                {
                    if (err[i] != 0) //if there are errors
                    {
                        sb.Append(" " + (err[i]).ToString());
                    }

                }
                return (sb.ToString());
            }
        }
        /// <summary>
        /// Number of motors
        /// </summary>
        public int NumMotors { get { return numMotors; } }

        /// <summary>
        /// Delay from move to move
        /// </summary>
        public int MoveDelay { get { return moveDelay; } set { moveDelay = value; } }

        /// <summary>
        /// Total CAN command count.
        /// </summary>
        public uint MasterComCount { get { return masterComCount; } }

        /// <summary>
        /// Send a clear error command to the firmware
        /// </summary>
        public void ClearErrors()
        {

            // Asks each servo in turn to clear its own error and skips empty slots. No broadcast
            // MASTER_CLEAR_ERRORS is sent here.
            foreach (var servo in servoList)
            {
                if (servo != null)
                {
                    servo.ClearError();
                }
            }
        }

        /// <summary>
        /// Broadcast a motor enable command
        /// </summary>
        /// <param name="enable"></param>
        public void SetEnable(byte enable)
        {
            // Payload is two bytes: the MASTER_ENABLE_CONVEYOR index (5) followed by the caller's
            // enable byte. In simulation, send drops the frame.
            ConveyorMsg message = new ConveyorMsg(BROADCAST_ADDRESS, 0, new[] { (byte)(MasterCommandIndexName.MASTER_ENABLE_CONVEYOR), enable });
            message.CanAddress = 127;
            this.send(message);
        }

        /// <summary>
        /// Send a command to the machine to reset.
        /// </summary>
        public void Reset()
        {
            // Closes and reopens the adapter before broadcasting MASTER_RESCAN, so the rescan goes
            // out on a freshly opened connection. In simulation, Shutdown and send both do nothing
            // and Start returns false.
            this.Shutdown();

            this.Start();

            ConveyorMsg message = new ConveyorMsg(BROADCAST_ADDRESS, 0, new[] { (byte)(MasterCommandIndexName.MASTER_RESCAN) });

						message.CanAddress = 127;
            this.send(message);
        }


        /// <summary>
        /// Resets the master controller before a firmware download
        /// </summary>
        public void PrepareMasterForFirmwareDownload()
        {
            this.MasterControllerProcessorReset();
        }

        /// <summary>
        /// Master command with no arguments which resets the cpu.
        /// </summary>
        public void MasterControllerProcessorReset()
        {
            // A single-byte payload holding index 7 (MASTER_PROCESSOR_RESET), broadcast on
            // register 0.
            ConveyorMsg message = new ConveyorMsg(
                BROADCAST_ADDRESS,
                                               0,
                                               new byte[] { (byte)MasterCommandIndexName.MASTER_PROCESSOR_RESET }
                                           );
						message.CanAddress = 127;
            this.send(message);
        }

        /// <summary>
        /// Get the last error
        /// </summary>
        public ushort GetError()
        {
            return 0;
        }

        /// <summary>
        /// Handle a CAN command for messages that come in addressed to the machine.
        /// </summary>
        public void HandleMessage(ConveyorMsg msg)
        {

            // The comparison is done in double. When the count reaches 4294967295 it is reset to
            // 0; otherwise it is incremented.
            this.masterComCount = (this.masterComCount < Math.Pow(2.0, 32) - 1.0) ? ++this.masterComCount : 0;

            if (msg.Address >= BROADCAST_ADDRESS)
            {

                // Only MASTER_ERROR is consumed. MASTER_COMMAND and MASTER_VERSION throw, and the
                // exception propagates into canCard_GotCanData on the CAN thread. Any other
                // register shows a modal box on that same thread.
                switch ((MasterCommands)msg.Register)
                {

                    case MasterCommands.MASTER_COMMAND:

                        throw new Exception("unhandled master command message");

                    case MasterCommands.MASTER_VERSION:

                        throw new Exception("unhandled master version message");

                    case MasterCommands.MASTER_ERROR:

                        // Copies the first three data bytes as error codes, so the frame must
                        // carry at least three data bytes. err[3] to err[5] are left unchanged.
                        this.err[0] = (Servo.errorCodes)msg.DataBytes[0];
                        this.err[1] = (Servo.errorCodes)msg.DataBytes[1];
                        this.err[2] = (Servo.errorCodes)msg.DataBytes[2];
                        break;

                    default:

                        MessageBox.Show("Unknown command came from master controller", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;

                }
            }
            else
            {

                // Frames from address 0 are ignored here, although canCard_GotCanData may still
                // have counted them.
                if (msg.Address > 0) // not master
                {

                    // For example, address 103 gives index 3. Addresses from 1 to 99 wrap around
                    // in the unsigned result, fail the bounds check below and return.
                    uint servoIndex = (uint)(msg.Address - 100);

                    if (servoIndex >= servoList.Length)
                    {
                        return;
                    }

                    IServo servo = servoList[servoIndex];

                    servo.HandleMessage(msg);

                    if (msg.Address == 1)
                    {
                        foreach (IServo servoSlave in servoList)
                        {
                            servoSlave.HandleMessage(msg);
                        }
                    }
                }
            }
        }

        private enum MasterControllerMode
        {

            UNKNOWN_MODE,
            RUN_MODE,
            BOOT_MODE

        }

        private enum MasterControllerState
        {

            START_UP,
            I2C_ADDRESS_INIT,
            I2C_ADDRESS_SCAN,
            I2C_READ_SLAVE_SETTINGS,
            I2C_GETSLAVE_AND_STORE_SETTINGS,
            I2C_READFLASH_AND_SET_SLAVES,
            IDLE_MODE,
            CALIBRATE_MODE,
            UNKNOWN_STATE

        }

        public bool Simulation { get;private set; }

        /// <summary>
        /// Lets canCard_ResetRequired run ResetUSBCAN asynchronously through BeginInvoke, so the
        /// event source is not blocked while the adapter is closed and reopened.
        /// </summary>
        private delegate void ResetDelegate();

        private void ResetUSBCAN()
        {
            // A 100 ms pause before Reset, which closes and reopens the adapter and then
            // broadcasts MASTER_RESCAN.
            Thread.Sleep(100);
            this.Reset();
        }

        ResetDelegate mDeleg;

        private void ResetCallback(IAsyncResult ar)
        {
            // EndInvoke finishes the asynchronous call and rethrows any exception thrown by
            // ResetUSBCAN. The AsyncState read afterwards is the 1 passed to BeginInvoke.
            mDeleg.EndInvoke(ar);
            int state = (int)ar.AsyncState;
        }   // ResetCallback()

        private void canCard_ResetRequired(object sender, EventArgs e)
        {
            //Start a thread to send a reset request to the device
            mDeleg = new ResetDelegate(ResetUSBCAN);
            // mDeleg is replaced on every event, so ResetCallback ends the call on whichever
            // delegate was stored last.
            AsyncCallback callback = new AsyncCallback(this.ResetCallback);
            mDeleg.BeginInvoke(callback, 1);


        }

        /// <summary>
        /// Perform bounds checking on the servo list and return the object requested
        /// </summary>
        public IServo GetServo(int index)
        {
            // An index outside 0 to 15 rethrows IndexOutOfRangeException, and an empty slot
            // returns null.
            try
            {
                return (servoList[index]);
            }
            catch (Exception f)
            {
                throw f;

            }
        }

        /// <summary>
        /// Valid servo indices are 0 until the array's last element.
        /// </summary>
        private bool IsValidServoIndex(int index)
        {
            // For example, with 16 slots, index 15 is valid and both 16 and -1 are not.
            return index >= 0 && index < servoList.Length;
        }

        // Raised on two threads of the CAN card (device list, received messages): one servo object per address.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void canCard_GotCanData(object sender, EventArgs e)
        {
            // Both receive-data event types are turned into a ConveyorMsg and an index of address
            // minus 100. A device-list query gives only an index. Any other event args are
            // ignored.
            ConveyorMsg msg = null;
            int index = 0;
            bool isRxData = false;

            if (e is RxDataEventArgs)
            {
                var data = (e as RxDataEventArgs).RxData;
                // For this adapter the sender's address is read from the first data byte. For
                // example, 105 gives index 5.
                index =  data.data[0] - 100;
                msg = new ConveyorMsg(data);
                isRxData = true;
            }
            else if (e is CAN.SuperCpu.RxDataEventArgs)
            {
                var data = (e as CAN.SuperCpu.RxDataEventArgs).RxData;
                index = (int)data.FromAddress - 100;
                msg = new ConveyorMsg(data);
                isRxData = true;
            }
            else if (e is SmartDeviceListQueryEventArgs)
            {
                index = (e as SmartDeviceListQueryEventArgs).Device.Address - 100;
            }
            else
            {
                return;
            }
            // On the first frame from a new address a Servo is created at that slot and ServoAdded
            // is raised. Later frames request motor parameters until the servo reports
            // HasMotorParams.
            if (IsValidServoIndex(index))
            {
                if (servoList[index] == null)
                {
                    // The address is rebuilt as 100 + index, so it matches the address that
                    // produced the index.
                    servoList[index] = new Servo(this, (uint)(100 + index));

                    if (ServoAdded != null)
                    {
                        ServoAdded(this, new ServoAddedEventArgs(servoList[index]));
                    }
                }

                else if (!servoList[index].HasMotorParams)
                {

                    servoList[index].GetMotorParams();
                    
                }
            }

            // Device-list queries stop here. Only data frames reach HandleMessage. Because the
            // method is Synchronized, frames from both adapter threads are handled one at a time
            // under a lock on this machine.
            if (isRxData)
            {
                this.HandleMessage(msg);
            }
        }

        /*Start of interface functions */

        public string GetSectionFWVersion()
        {
            if(Simulation)
            {
                return "00.00.00";
            }
            return "00.00.00";
        }
        public bool GetSectionEnabled()
        {
            if (Simulation)
            {
                return false;
            }
            return false;
        }
        public void SetSectionEnabled(bool value)
        {
            if (Simulation)
            {
                return;
            }

        }
        public DirectionConstants GetSectionDirection()
        {
            if (Simulation)
            {
                return DirectionConstants.CW;
            }
            return DirectionConstants.CW;
        }

        /*End of interface functions */

        /// <summary>
        /// Use the CAN card to send a message.
        /// </summary>
        /// <param name="msg"></param>
        public void send(ConveyorMsg msg)
        {
            // In simulation, frames are dropped without notice. Otherwise canCard must be
            // non-null, or SendData throws.
            if (Simulation)
            {
                return;
            }

            canCard.SendData(msg);
        }

        public void ReleaseAll()
        {
            if (Simulation)
            {
                return;
            }
		 }

        public void DownloadFirmware(string fileName)
        {
            if (Simulation)
            {
                return;
            }

        }

        //MOTOR FUNCTIONS
        public string GetMotorFWVersion(int motorAddress)
        {
            if (Simulation)
            {
                return "00.00.00";
            }            
            return "00.00.00";            
        }

        public double GetVelocity(int motorAddress)
        {
            if (Simulation)
            {
                return 0;
            }            
            return 0;
        }

        public void SetVelocity(int motorAddress, double value)
        {
            if (Simulation)
            {
                return;
            }
        }

        public double GetAcceleration(int motorAddress)
        {
            if (Simulation)
            {
                return 0;
            }
           
            return 0;
        }

        public void SetAcceleration(int motorAddress, double value)
        {
            if (Simulation)
            {
                return;
            }

        }

        public double GetPeakCurrent(int motorAddress)
        {
            if (Simulation)
            {
                return 0;
            }
            
            return 0;
        }

        public void SetPeakCurrent(int motorAddress, double value)
        {
            if (Simulation)
            {
                return;
            }
        }

        public UInt16 GetPidLoopPp(int motorAddress)
        {
            if (Simulation)
            {
                return 0;
            }
            
            return 0;
        }

        public void SetPidLoopPp(int motorAddress, UInt16 value)
        {
            if (Simulation)
            {
                return;
            }
        }

        public UInt16 GetPidLoopVff(int motorAddress)
        {
            if (Simulation)
            {
                return 0;
            }
            
            return 0;
        }

        public void SetPidLoopVff(int motorAddress, UInt16 value)
        {
            if (Simulation)
            {
                return;
            }

        }

        public UInt16 GetPidLoopAff(int motorAddress)
        {
            if (Simulation)
            {
                return 0;
            }
            
            return 0;
        }

        public void SetPidLoopAff(int motorAddress, UInt16 value)
        {
            if (Simulation)
            {
                return;
            }
        }

        public UInt16 GetPidLoopVp(int motorAddress)
        {
            if (Simulation)
            {
                return 0;
            }
           
            return 0;
        }

        public void SetPidLoopVp(int motorAddress, UInt16 value)
        {
            if (Simulation)
            {
                return;
            }

        }

        public UInt16 GetPidLoopVi(int motorAddress)
        {
            if (Simulation)
            {
                return 0;
            }
           
            return 0;
        }

        public void SetPidLoopVi(int motorAddress, UInt16 value)
        {
            if (Simulation)
            {
                return;
            }
        }

        public UInt16 GetPidLoopCp(int motorAddress)
        {
            if (Simulation)
            {
                return 0;
            }
           
            return 0;
        }

        public void SetPidLoopCp(int motorAddress, UInt16 value)
        {
            if (Simulation)
            {
                return;
            }

        }

        public UInt16 GetPidLoopCi(int motorAddress)
        {
            if (Simulation)
            {
                return 0;
            }
            
            return 0;
        }

        public void SetPidLoopCi(int motorAddress, UInt16 value)
        {
            if (Simulation)
            {
                return;
            }
        }

        public bool GetEnabled(int motorAddress)
        {
            if (Simulation)
            {
                return false;
            }
            return false;
        }

        public void SetEnabled(int motorAddress, bool value)
        {
            if (Simulation)
            {
                return;
            }

        }

        public Boolean GetInMotion(int motorAddress)
        {
            if (Simulation)
            {
                return false;
            }
            return false;
        }

        public double GetEncoderPosition(int motorAddress)
        {
            if(Simulation)
            {
                // 2000 × NextDouble() + 1 lies in [1, 2001). Convert.ToInt16 rounds it to the
                // nearest integer, so results run from 1 to 2001.
                return Convert.ToInt16((2.0 * 1000.0 * random.NextDouble()) + 1);
            }
            return 0;
        }

        public double EncoderPosition(int motorAddress)
        {
            if(Simulation)
            {
                return Convert.ToInt16((2.0 * 1000.0 * random.NextDouble()) + 1);
            }
            return 0;
        }

        public short GetSensorStates(int motorAddress)
        {
            if(Simulation)
            {
                // 16 × NextDouble() + 1 lies in [1, 17), and rounding gives 1 to 17.
                return Convert.ToInt16((16.0 * random.NextDouble()) + 1);
            }
            return 0;
        }

        public void StartTrace()
        {
            if(Simulation)
            {
                return;
            }

        }

        public void GetTrace(out double[] time, out int[] encoder)
        {
            // Both arrays always hold 1000 entries. Outside simulation they are returned as all
            // zeros.
            int samples = 1000;
            
            time = new double[samples];
            
            encoder = new int[samples];
            
            if(Simulation)
            {
                for(int i = 0;i<samples;i++)
                {
                    time[i] = i;
               
                    // A logistic curve over i: the exponent is 12·i/1000 − 6. At i = 0 this gives
                    // 7000/(1 + 5^6) ≈ 0.45, which rounds to 0. At i = 500 it gives 7000/2 = 3500,
                    // and near i = 999 the value approaches 7000.
                    encoder[i] = Convert.ToInt16(7000.0/(1.0 + Math.Pow(5.0, -((((12.0 * (((double)i)/1000.0)) - 6.0))))));
               
        }
                
            }
        }

        public int GetMotorError(int motorAddress)
        {
            if(Simulation)
            {
                return Convert.ToInt16((16.0 * random.NextDouble()) + 1);  
            }
            return 0;
        }

        public double GetSettlingWindow(int zoneIndex)
        {
            if(Simulation)
            {
                return 0;
            }
            return 0;
        }

        public void SetSettlingWindow(int zoneIndex, double value)
        {
            if(Simulation)
            {
                return;
            }

        }

        public int GetSettlingTime(int zoneIndex)
        {
            if(Simulation)
            {
                return 0;
            }
            return 0;
        }

        public void SetSettlingTime(int zoneIndex, int value)
        {
            if(Simulation)
            {
                return;
            }
        }

        public Boolean GetInhibited(int zoneIndex)
        {
            if(Simulation)
            {
                return false;
            }
            return false;
        }

        public Boolean GetInPosition(int zoneIndex)
        {
            if(Simulation)
            {
                return false;
            }
            return false;
        }

        public Boolean GetMoveDone(int zoneIndex)
        {
            if(Simulation)
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// A single generator shared by all instances and read by the simulation getters.
        /// System.Random is not thread-safe, so calls to these getters should stay on one thread.
        /// </summary>
        public static System.Random random = new Random();


    }
}
