/*
 * Abstract base for a USB-to-CAN adapter. Subclasses supply Open, Close and the raw SendData and
 * ReceiveData calls, and this class adds counters, receive buffers, events and helpers built on
 * those calls. SendData(ConveyorMsg) unpacks a message object into the raw call, which is the path
 * BootLoader uses. The firmware download methods ask the user to confirm, send a one-byte message
 * to the node, then run BootLoader.BootLoad on a new thread.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;


namespace CanController
{
    public abstract class CanUsbBase
    {
        protected const int CAN_RX_BUFFER_SIZE = 16384;
        protected const int CAN_RX_DATA_SIZE = 8192;

        public static UInt32 INFINITE = 0xFFFFFFFF;
        public static DevInfo CanDevice = null;

        /// <summary>
        /// These bit masks are 0x80, 0x40 and 0x20.
        /// </summary>
        public const byte WHO_BIT = (1 << 7);
        public const byte RTR_BIT = (1 << 6);
        public const byte EXT_BIT = (1 << 5);
       
        public long MessagesRcvd = 0;
        public long MessagesSent = 0;

        public class DevInfo
        {
            public int devNumber;
            public string devName;
            public string devDescription;

            public uint devHandle;
        }


        // The device list
        public IList<DevInfo> devList = new List<DevInfo>();


        public event EventHandler GotCanData;

        public uint dwListDescFlags;

        public event EventHandler ResetRequired;

        

        

        public Thread usbCommandProcessorThread;

        public Thread pThreadWrite;

        public bool fContinue;

        public abstract bool Open();
        public abstract void Close();

        public abstract void SendData(
            int can_address,
            uint receiving_device, uint registerNum, byte[] data, int data_size, bool read);

        public abstract void ReceiveData(
            int can_address,
            uint receiving_device, uint registerNum);


       

        /// <summary>
        /// Needs usbCommandProcessorThread to be assigned first; Resume and Suspend act on that
        /// thread from whichever thread calls them.
        /// </summary>
        public void ResumeThread()
        {
            
            usbCommandProcessorThread.Resume();
            
        }

        public void StopThread()
        {
            
            usbCommandProcessorThread.Suspend();
           
        }

        /// <summary>
        /// Both raisers use a null-conditional invoke, so raising an event with no subscribers does
        /// nothing.
        /// </summary>
        protected virtual void OnGotCanData(object sender, EventArgs e)
        {
            GotCanData?.Invoke(sender, e);
        }

        protected virtual void OnResetRequired(object sender, EventArgs e)
        {
            ResetRequired?.Invoke(sender, e);
        }

        public void SendData(ConveyorMsg msg)
        {
            SendData((int)msg.Address, (UInt32)msg.CanAddress, msg.Register, msg.DataBytes, (int)msg.Length, msg.IsRead);
        }

    protected byte[] RxBuffer = new byte[CAN_RX_BUFFER_SIZE];
    protected byte[] RxMsgData = new byte[CAN_RX_DATA_SIZE];

     
       protected int RxMsgLen;

        protected int m_canChannel;


        /// <summary>
        /// State kept between KnightRiderTest calls: the current device from 1 to 6, the sweep
        /// direction, and the step from 0 to 3 within that device.
        /// </summary>
        protected UInt32 receiving_device = 1;
        protected bool direction = true;
        protected uint state = 0;
  

        /// <summary>
        /// Each call sends one byte to register 0 of the current device and advances one step, and
        /// after four steps it moves to the next device. Going up, the bytes are 2, 3, 4, 5; going
        /// down, they are 4, 5, 2, 3.
        /// </summary>
        public void KnightRiderTest(int can_address)
        {
            byte[] setA = new byte[] { 2 };
            byte[] setB = new byte[] { 4 };
            byte[] setC = new byte[] { 3 };
            byte[] setD = new byte[] { 5 };
            uint regnum = 0;
            switch (state)
            {
                case 0:
                    if (direction)
                    {
                        SendData(can_address, receiving_device, regnum, setA, 1, false);
                    }
                    else
                    {
                        SendData(can_address, receiving_device, regnum, setB, 1, false);
                    }
                    state++;
                    break;
                case 1:
                    if (direction)
                    {
                        SendData(can_address, receiving_device, regnum, setC, 1, false);
                    }
                    else
                    {
                        SendData(can_address, receiving_device, regnum, setD, 1, false);
                    }
                    state++;
                    break;
                case 2:
                    if (direction)
                    {
                        SendData(can_address, receiving_device, regnum, setB, 1, false);
                    }
                    else
                    {
                        SendData(can_address, receiving_device, regnum, setA, 1, false);
                    }
                    state++;
                    break;
                case 3:
                    if (direction)
                    {
                        SendData(can_address, receiving_device, regnum, setD, 1, false);
                    }
                    else
                    {
                        SendData(can_address, receiving_device, regnum, setC, 1, false);
                    }
                    state = 0;
                    if (direction)
                    {
                        receiving_device++;
                    }
                    else
                    {
                        receiving_device--;
                    }

                    break;
            }

            // Stepping from 5 to 6 reverses the direction, so device 6 gets one round of
            // descending bytes before 5 does. Reaching 1 likewise switches back to ascending, so
            // the unsigned counter is never decremented below 1.
            if (receiving_device >= 6)
            {
                receiving_device = 6;
                direction = false;
            }
            if (receiving_device <= 1)
            {
                receiving_device = 1;
                direction = true;
            }
        }

        public void blinkTest(int can_address)
        {
            byte[] param = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66 };
            // Runs 1000 rounds, each sending the first 4 of the 6 bytes to device 1, register 1,
            // followed by a read of the same register.
            for (int i = 0; i < 1000; i++)
            {
                SendData(can_address, 1, 1, param, 4, false);
                ReceiveData(can_address, 1, 1);
            }
        }

        public void DownloadMasterFirmware(UInt64 canaddr, String FileName)
        {
            // The BootLoader, and so the hex file parse, is created before the dialog, so the file
            // is read even when the user cancels.
            BootLoader download = new BootLoader(this, canaddr, FileName);


            if (MessageBox.Show("Hit OK to begin download bootcode.",
                "Conveyor Zone", MessageBoxButtons.OKCancel,
                MessageBoxIcon.Question) == DialogResult.OK)
            {
                byte[] x = new byte[1] { 10 };

                // A one-byte message of value 10 goes to device 0, register 0 first, and 100 ms
                // pass before streaming starts.
                SendData((int)canaddr, 0, 0, x, 1, false);

                Thread.Sleep(100);

                // BootLoad runs on its own thread, so this method returns at once and the UI
                // thread is not held by the page waits; nothing here waits for the thread or
                // reports when it ends.
                Thread downloadThread = new Thread(new ThreadStart(download.BootLoad));
                downloadThread.Start();
            }

        }

         public void DownloadSlaveFirmware(UInt64 canaddr, String FileName)
        {
            BootLoader download = new BootLoader(this, canaddr, FileName);


            // Follows the same sequence as DownloadMasterFirmware; only the prompt text differs.
            if (MessageBox.Show("Hit OK to begin download bootcode. (When done download, change CAN address back to original setting (2))",
                "Conveyor Zone", MessageBoxButtons.OKCancel,
                MessageBoxIcon.Question) == DialogResult.OK)
            {
                byte[] x = new byte[1] { 10 };

                SendData((int)canaddr, 0, 0, x, 1, false);

                Thread.Sleep(100);

                Thread downloadThread = new Thread(new ThreadStart(download.BootLoad));
                downloadThread.Start();
            }

        }
    }


}
