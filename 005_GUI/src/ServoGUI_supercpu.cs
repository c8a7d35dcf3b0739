using System;
using System.Text;
using System.Timers;
using System.Threading;
using System.Collections.Generic;
using CommonCS;
using SuperCpu;
using SuperCpu.UsbApi;
using ServoGUI;



namespace CAN.SuperCpu
{
    /// <summary>
    /// One decoded CAN message handed to subscribers through RxDataEventArgs; data always holds six
    /// payload bytes.
    /// </summary>
    public class RxData : CanController.IRxData
    {
        public uint PacketSize = 0;
        public uint TransactionId = 0;
        public uint CanId = 0;
        public bool Write = false;
        public uint FromAddress = 0;
        public uint DictionaryRegister = 0;
        public byte[] data = new byte[6];
    }
    public class RxDataEventArgs : EventArgs
    {
        private RxData m_RxData;

        public RxDataEventArgs(RxData rxData)
        {
            m_RxData = rxData;
        }

        public RxData RxData
        {
            get { return m_RxData; }
        }

        public override string ToString()
        {
            StringBuilder report = new StringBuilder();

            report.AppendFormat("Packet size: {0}\r\n", m_RxData.PacketSize);
            report.AppendFormat("Transaction ID: {0}\r\n", m_RxData.TransactionId);
            report.AppendFormat("Can ID: {0}\r\n", m_RxData.CanId);
            report.AppendFormat("Write: {0}\r\n", m_RxData.Write);
            report.AppendFormat("From address: {0}\r\n", m_RxData.FromAddress);
            report.AppendFormat("Dictionary register: {0}\r\n", m_RxData.DictionaryRegister);
            // Bytes are printed in decimal with no separator, so {1,2,30,0,0,0} shows as "123000".
            report.AppendFormat("Data: {0}{1}{2}{3}{4}{5}\r\n",
                m_RxData.data[0], m_RxData.data[1], m_RxData.data[2],
                m_RxData.data[3], m_RxData.data[4], m_RxData.data[5]);

            return report.ToString();
        }
    }

    /// <summary>
    /// .NET wrapper class around USB CAN bridge API. This is a USB driver module.
    /// </summary>
    class CanUsb : CanController.CanUsbBase
    {

        System.Diagnostics.Stopwatch Timer;

        /// <summary>
        /// Only a new connection queues a device list query; a disconnect is left to
        /// CheckUsbConnection.
        /// </summary>
        private void OnUsbConnectionChanged(object sender, ConnectionChangedEventArgs args)
        {
            if (args.Connected)
            {
                // New device connected so request updated device list
                SmartDeviceListQuery();
            }
        }

        UsbComm usbComm;

        // -- Thread 1 -- 
        private object canbusTxMessagesLock = new object();
        /// <summary>
        /// Written by the USB connection handler, SendData's consumer thread and the poll timer
        /// path, so CommandQueue locks internally.
        /// </summary>
        private CommandQueue commands = new CommandQueue();

        private Queue<CanBusMessage> canbusTxMessages = new Queue<CanBusMessage>();
        private ManualResetEvent quitEvent;
        private ManualResetEvent canbusMessageQueued;

        // Thread 2
        private object canbusRxMessageBufferLock = new object();
        /// <summary>
        /// Filled by the command thread and drained by the receive thread, always under
        /// canbusRxMessageBufferLock.
        /// </summary>
        private Queue<byte[]> canbusRxMessageBuffer = new Queue<byte[]>();
        private WaitableTimer checkRxCanBusTimer = null;

        private WaitableTimer checkConnectionTimer = null;

        private Thread rxCanbusProcessorThread;
        private int checkConnectionInterval = 2000;
        private int canbusBridgePeriod = 10;

        /// <summary>
        /// Need to create the CanUsb object with an existing USB object.
        /// </summary>
        /// <param name="usbComm_"></param>
        public CanUsb(UsbComm usbComm_)
        {
            MessagesRcvd = 0;
            MessagesSent = 0;

            quitEvent = new ManualResetEvent(false);
            canbusMessageQueued = new ManualResetEvent(false);

            // Both timers must exist before StartThreads, because UsbCommandProcessor builds its
            // wait array from their handles.
            checkRxCanBusTimer = new WaitableTimer(this, 0, this.canbusBridgePeriod);
            checkConnectionTimer = new WaitableTimer(this, 0, this.checkConnectionInterval);

            usbComm = usbComm_;
            usbComm.UsbConnectionChanged += new EventHandler<ConnectionChangedEventArgs>(OnUsbConnectionChanged);

            //------- Stopwatch Timer -------
            Timer = new System.Diagnostics.Stopwatch();
            Timer.Start();
        }

        ~CanUsb()
        {
            // A new delegate for the same target and method compares equal, so this removes the
            // handler added in the constructor.
            usbComm.UsbConnectionChanged -= new EventHandler<ConnectionChangedEventArgs>(OnUsbConnectionChanged);
        }


        /// <summary>
        /// Queue smart device list queries for the device addresses.
        /// </summary>
        /// <returns>true</returns>
        public bool SmartDeviceListQuery()
        {
            int[] masterAddresses = { 0, 47 };
            // Queues one query per master address, so two commands per call.
            foreach (int masterAddress in masterAddresses)
            {
                commands.Enqueue(UsbApi.MakeCommand(UsbEndpoint.DataCollectionMasterSlave, Command.SmartDeviceListQuery, (uint)masterAddress, 0, 0, 0, null));
            }
            return true;
        }

        /// <summary>
        /// Start the background USB command and CAN receive threads.
        /// </summary>      
        /// <returns>
        /// bool : true for success
        /// </returns>
        public override bool Open()
        {
            // Start CAN Bus Message threads
            StartThreads();
            // Always returns true; the USB link itself is opened later by the connection timer
            // path.
            return true;
        }

        /// <summary>
        /// Disconnect from the Conveyor Master Controller
        /// </summary>
        public override void Close()
        {
            // The threads are stopped first so no command is using usbComm while it is cleaned up.
            StopThreads();
            usbComm.Cleanup();
        }

        #region SendData
        /// <summary>
        /// Send a custom message packet over CAN bus to the Conveyor Master Controller and
        /// modules in the conveyor. 
        /// </summary>
        /// <param name="can_address">
        /// int : CAN bus address of the target module
        /// </param>
        /// <param name="receiving_device">
        /// uint : device instance within the target module [0-15]
        /// </param>
        /// <param name="registerNum">
        /// uint : register index of the custom message within the device instance's 128 byte register space
        /// </param>
        /// <param name="data">
        /// byte[] : Byte array of custom data. Cannot exceed 6 bytes.
        /// </param>
        /// <param name="data_size">
        /// int : size in bytes of custom data to transmit
        /// </param>
        /// <param name="read">
        /// bool : read/write flag. If true, the action request is to read, if false the action request is to write.
        /// </param>
        public override void SendData(
                int can_address,         // CAN bus address of the target module
                uint receiving_device,   // device instance within the target module [0-15]
                uint registerNum,          // register index of the custom message within the device instance's 128 byte register space
                byte[] data,             // Byte array of custom data. Cannot exceed 6 bytes.
                int data_size,           // size in bytes of custom data to transmit
                bool read                // read/write flag. If true, the action request is a read, if false the action request is a write to a device.
            )
        {
            byte transaction = 0;
            MessagesSent++;

            CanBusMessage txMsg = new CanBusMessage();
            // PacketSize is data_size plus 2, so 4 data bytes give 6.
            txMsg.PacketSize = (byte)(data_size + 2);
            txMsg.Transaction = transaction;
            // The byte casts keep only the low 8 bits, so an address of 300 is sent as 44.
            txMsg.CanId = (byte)can_address;
            txMsg.Read = read;
            txMsg.FromAddress = (byte)receiving_device;
            txMsg.DictionaryRegister = (byte)registerNum;
            int i;
            // The copy is bounded by the two array lengths, not by data_size; a null data array
            // throws here.
            for (i = 0; i < txMsg.data.Length && i < data.Length; i++)
            {
                txMsg.data[i] = data[i];
            }

            lock (canbusTxMessagesLock)
            {
                canbusTxMessages.Enqueue(txMsg);
            }
            // The event is set after the lock is released; the command thread resets it before
            // draining, so a message queued during a drain is still picked up.
            canbusMessageQueued.Set();


        }
        #endregion

        /// <summary>
        /// NOTE: NOT CURRENTLY USED
        /// </summary>
        /// <param name="can_address">
        /// int : CAN bus address of the module who's Module Bridge device you wish to talk to
        /// (Can be the MC address)
        /// </param>
        /// <param name="receiving_device">
        /// uint : device instance within the target module [0-15]
        /// </param>
        /// <param name="registerNum">
        /// uint : register index of the custom message within the device instance's 128 byte register space
        /// </param>
        public override void ReceiveData(
                int can_address,        // CAN bus address of the module who's Module Bridge device you wish to talk to (NOTE: Can be the MC address)
                uint receiving_device,  // device instance within the target module [0-15]
                uint registerNum         // register index of the custom message within the device instance's 128 byte register space
            )
        {
            // No longer used. Previously this function would handle transmitting and parsing the receipt of a request for data.
        }

        private void StartThreads()
        {
            // A thread is started only when its field is null, and each thread clears its own
            // field on exit.
            if (usbCommandProcessorThread == null)
            {
                usbCommandProcessorThread = new Thread(new ThreadStart(UsbCommandProcessor));
                usbCommandProcessorThread.Start();
            }

            if (rxCanbusProcessorThread == null)
            {
                rxCanbusProcessorThread = new Thread(new ThreadStart(RxCanbusProcessor));
                rxCanbusProcessorThread.Start();
            }
        }

        private void StopThreads()
        {
            // Busy-waits with no timeout until both threads have seen quitEvent and cleared their
            // fields, then resets it so StartThreads can run again.
            quitEvent.Set();
            while (usbCommandProcessorThread != null || rxCanbusProcessorThread != null)
            {
                System.Threading.Thread.Sleep(1);
            }
            quitEvent.Reset();
        }

        private void CheckUsbConnection()
        {
            if (usbComm.UsbConnected == false)
            {
                cu.log("ServoGUI", "USB disconnected. Attempting to connect.");
                bool ret = usbComm.OpenUsb();
                if (ret)
                {
                    cu.log("ServoGUI", "USB connection established.");
                }
                else
                {
                    // A failed open is closed so the next timer tick starts again from a closed
                    // state.
                    usbComm.CloseUsb();
                }
            }
        }

        private unsafe void UsbCommandProcessor()
        {
            ResponsePacket Response = new ResponsePacket();
            // WaitAny reports the lowest signalled index, so quit wins over sends, and sends win
            // over polling and connection checks.
            WaitHandle[] blockingObjects = { quitEvent, canbusMessageQueued, checkRxCanBusTimer.WaitHandle, checkConnectionTimer.WaitHandle };
            int commandErrors = 0;

            while (true)
            {
                int index = WaitHandle.WaitAny(blockingObjects);
                switch (index)
                {
                    case 0:
                        cu.Trace("Exiting UsbCommandProcessor Thread");
                        usbCommandProcessorThread = null;
                        return; // quitEvent was set

                    case 1:
                        // Message is received on the canbusTxMessages queue
                        checkRxCanBusTimer.RestartTimer();
                        // Reset happens before the lock is taken, so any SendData after this point
                        // sets the event again.
                        canbusMessageQueued.Reset();
                        lock (canbusTxMessagesLock)
                        {
                            while (canbusTxMessages.Count > 0)
                            {
                                // Each pass must take messages off canbusTxMessages, otherwise
                                // this loop never ends.
                                byte[] bytes = UsbApi.PackCanBusMessages(canbusTxMessages);
                                commands.Enqueue(UsbApi.MakeCommand(UsbEndpoint.DataCollectionMasterSlave, Command.BridgeCanBus, 0, 0, 0, 0, bytes));                           
                            }
                        }
                        break;
                    case 2:
                        checkRxCanBusTimer.Reset();

                        // At most one BridgeCanBus is queued by the poll timer, so polls do not
                        // pile up while USB is slow.
                        if (commands.Contains(Command.BridgeCanBus) == false)
                        {
                            commands.Enqueue(UsbApi.MakeCommand(UsbEndpoint.DataCollectionMasterSlave, Command.BridgeCanBus, 0, 0, 0, 0, null));
                        }
                        break;
                    case 3:
                        checkConnectionTimer.Reset();
                        CheckUsbConnection();
                        // The connection check skips the drain below; queued commands wait for the
                        // next wake-up.
                        continue;
                }

                // While disconnected, commands stay queued, up to CommandQueue's limit, until the
                // link returns.
                if (usbComm.UsbConnected)
                {
                    while (commands.Count > 0 && usbComm.UsbConnected)
                    {
                        try
                        {
                            if (commands.Count > 0)
                            {
                                // The command is peeked and removed only after Command returns, so
                                // a command that throws stays at the head and is retried.
                                CommandPacket commandPacket = commands.Peek();

                                Response = usbComm.Command(UsbEndpoint.DataCollectionMasterSlave, commandPacket);

                                // Counts consecutive failures only; any successful command resets
                                // it.
                                commandErrors = 0;
                                commands.Dequeue();
                                // A payload longer than 50 bytes means more CAN data is waiting,
                                // so another bridge command is queued and the poll timer is
                                // signalled at once.
                                bool isDataAvailable = Response.PayloadLength > 50;
                                if(isDataAvailable)
                                {
                                    commands.Enqueue(UsbApi.MakeCommand(UsbEndpoint.DataCollectionMasterSlave, Command.BridgeCanBus, 0, 0, 0, 0, null));
                                    checkRxCanBusTimer.Set();
                                }

                                switch ((Command)Response.CommandNumber)
                                {
                                    case Command.SmartDeviceListQuery:
                                        // Only devices at Location 3 are reported to subscribers.
                                        SmartDeviceListQueryDevice[] devices = UsbApi.ToStructureArray<SmartDeviceListQueryDevice>(Response.PayLoad, 47);
                                        foreach (SmartDeviceListQueryDevice device in devices)
                                        {
                                            if (device.Location == 3)   // Location 3 => USB Connection
                                            {
                                                OnGotCanData(this, new SmartDeviceListQueryEventArgs(device));
                                            }
                                        }

                                        break;
                                    case Command.BridgeCanBus:
                                        // The bytes are copied out and decoded on the receive
                                        // thread, so subscriber handlers do not run on the USB
                                        // command thread.
                                        QueueCanbusResponseBytes(Response.PayLoad, Response.PayloadLength);
                                        break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            cu.Trace(ex.Message);
                            // After too many back to back USB command errors, disconnect the USB
                            if (++commandErrors >= 30)
                            {
                                cu.log("ServoGUI", "{0} USB command errors. Disconnecting", commandErrors);
                                commandErrors = 0;
                                usbComm.CloseUsb();
                                usbComm.Cleanup();
                                Thread.Sleep(0);
                                CheckUsbConnection();
                                checkConnectionTimer.Reset();
                            }
                        }
                    }
                }
            }
        }

        private void RxCanbusProcessor()
        {
            // This thread has its own timer, separate from the command thread's poll timer.
            WaitableTimer timer = new WaitableTimer(this, 10, 10);
            WaitHandle[] blockingObjects = { quitEvent, timer.WaitHandle };

            while (true)
            {
                int index = WaitHandle.WaitAny(blockingObjects);
                switch (index)
                {
                    case 0:
                        cu.Trace("Exiting RxCanbusProcessor Thread");
                        rxCanbusProcessorThread = null;
                        return; // quitEvent was set
                    case 1:
                        timer.Reset();
                        break; // timer expired
                }

                byte[] rxMessageBuffer;
                rxMessageBuffer = null;

                // At most one response buffer is taken per tick, so a backlog drains one buffer
                // per wake-up.
                rxMessageBuffer = DequeueCanbusResponseBytes();

                if (rxMessageBuffer != null)
                {
                    CanBusMessage[] rxMessages;
                    // Each packed message is 10 bytes: a 40-byte buffer gives 4 messages, and
                    // trailing bytes short of 10 are not counted.
                    rxMessages = UsbApi.UnPackCanBusMessages(rxMessageBuffer, rxMessageBuffer.Length / 10);

                    foreach (CanBusMessage canMessage in rxMessages)
                    {
                        MessagesRcvd++;
                        RxData rxMessage = new RxData();
                        rxMessage.CanId = canMessage.CanId;
                        rxMessage.DictionaryRegister = canMessage.DictionaryRegister;
                        rxMessage.FromAddress = canMessage.FromAddress;
                        rxMessage.PacketSize = canMessage.PacketSize;
                        rxMessage.TransactionId = canMessage.Transaction;
                        // Write is copied from the message's Read flag unchanged.
                        rxMessage.Write = canMessage.Read;
                        for (int i = 0; i < 6; i++)
                        {
                            rxMessage.data[i] = canMessage.data[i];
                        }

                        // Raised from this receive thread, once per message and in buffer order.
                        OnGotCanData(this, new RxDataEventArgs(rxMessage));
                    }
                }
            }
        }

        /// <summary>
        /// Copies the unmanaged payload into a managed array that the receive thread can use later;
        /// a size of zero or less queues nothing.
        /// </summary>
        private unsafe void QueueCanbusResponseBytes(byte* buffer, int size)
        {
            if (size <= 0)
            {
                return;
            }

            byte[] buf = new byte[size];

            for (int i = 0; i < size; i++)
            {
                buf[i] = buffer[i];
            }

            lock (canbusRxMessageBufferLock)
            {
                canbusRxMessageBuffer.Enqueue(buf);
            }
        }

        /// <summary>
        /// Returns null when nothing is queued.
        /// </summary>
        private byte[] DequeueCanbusResponseBytes()
        {
            byte[] ret = null;
            lock (canbusRxMessageBufferLock)
            {
                if (canbusRxMessageBuffer.Count > 0)
                {
                    ret = canbusRxMessageBuffer.Dequeue();
                    return ret;
                }
            }
            return null;
        }
    }
}

namespace CAN.SuperCpu
{
    /// <summary>
    /// Thread-safe command queue
    /// </summary>
    class CommandQueue
    {
        private object queueLock = new object();
        /// <summary>
        /// 50 is only the initial capacity; the real bound is applied in Enqueue.
        /// </summary>
        private Queue<CommandPacket> commands = new Queue<CommandPacket>(50);
        private readonly int commandsMax = 50;

        public int Count
        {
            get
            {
                int count;
                lock (queueLock)
                {
                    count = commands.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// Is there a command in the queue of of this type
        /// </summary>
        public bool Contains(Command commandNumber)
        {
            lock (queueLock)
            {
                foreach (CommandPacket packet in commands)
                {
                    if (packet.CommandNumber == (int)commandNumber)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Add a command to the queue
        /// </summary>
        /// <param name="command">The command to be added to the end of the queue.</param>
        public void Enqueue(CommandPacket command)
        {
            lock (queueLock)
            {
                commands.Enqueue(command);
                // The limit is checked after adding, so 49 queued plus 1 reaches 50, the oldest is
                // dropped, and 49 remain; the dropped command may never have been sent.
                if (commands.Count >= commandsMax)
                {
                    commands.Dequeue();
                    CommonCS.cu.log("ServoGUI", "WARNING: Command Queue full; removing oldest command");
                }
            }
        }

        /// <summary>
        /// Removes and returns the next command in the queue.
        /// </summary>
        /// <returns>The next command in the queue.</returns>
        public CommandPacket Dequeue()
        {
            CommandPacket commandPacket;
            lock (queueLock)
            {
                // Throws when the queue is empty, as does Peek, so callers check Count first.
                commandPacket = commands.Dequeue();
            }
            return commandPacket;
        }

        /// <summary>
        /// Returns the next command in the queue without removing it.
        /// </summary>
        /// <returns>The next command in the queue.</returns>
        public CommandPacket Peek()
        {
            CommandPacket commandPacket;
            lock (queueLock)
            {
                commandPacket = commands.Peek();
            }
            return commandPacket;
        }
    }
}
