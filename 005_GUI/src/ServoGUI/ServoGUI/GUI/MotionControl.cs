/*
 * Builds servo motion byte buffers, plots them and streams them to the controller over USB
 * endpoint 2. Buffers come either from distance, speed, jerk and ramp inputs through the native
 * GenerateMotionData call, or from a tab-separated step file packed by the native PackagePath
 * call. The constructor starts two worker threads. A status poller waits on quit, timer, send and
 * cancel handles, reads controller status and posts it to the UI with BeginInvoke. A bulk-transfer
 * thread spins until the poller sets bStartBulkDataTransfer, then sends the forward and reverse
 * buffers in fixed chunks. The flags bMotionFileLoaded, motionFileBuffLength and
 * motionBufferLength decide which buffer and length the send, display and graph paths use, so data
 * must be generated or loaded before Send. A separate FPGA feed path parses a hex text file into a
 * byte list on its own thread and pushes it whole or in user-sized increments.
 */
namespace ServoGUI.GUI 
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Timers;
    using System.Windows.Forms;
    using CommonCS;
    using SuperCpu.UsbApi;
    using ServoGUI.SERVO;

    using Settings = ServoGUI.Properties.Settings;

    public class MotionControl : UserControl
    {
        private const string XmlFile = @"c:\ProgramData\PELLERIO\servogui.xml";
        /// <summary>
        /// Values are cast to int and passed to the native generator as the axis argument, and the
        /// combo box is bound to Enum.GetValues of this type. Reordering or renumbering them
        /// therefore changes both what the generator receives and what the combo shows.
        /// </summary>
        public enum Motion
        {
            XAxis = 0,
            YAxis,
            XYAxis,
            XRaster
        }
        /// <summary>
        /// BulkTransfer returns one of these as an int and BulkTransferProc casts it back. Cancel
        /// and UsbDisconnect make the transfer loop clear the start flag; on Success BulkTransfer
        /// has already cleared it itself.
        /// </summary>
        public enum BulkError
        {
            Success = 0,
            UsbDisconnect = 1,
            Cancel = 2
        }

        /// <summary>
        /// Size in bytes of motionBuffer and motionBufferReverse, and length of the dwells array.
        /// GetMotionPackets zeroes this many bytes of whatever buffer it is given, so every buffer
        /// passed to it must be at least this long.
        /// </summary>
        private const int bufferSize = (4000000);
        /// <summary>
        /// Largest slice handed to a single Ep2OutBulkSend call in SendBulkMData; it is also the
        /// look-ahead margin in the FPGA start-gate test.
        /// </summary>
        private const int dataBufferSize = 51100;
        /// <summary>
        /// Threshold in the start gate: the gate can open only once bytesTransferred plus one more
        /// chunk reaches this value.
        /// </summary>
        private const int usbFifoSize = 511994;
        private const int bufSize = 512;
        /// <summary>
        /// Holds the directory the load dialog opened in, not the chosen file. It is passed as the
        /// path or label argument when a tab or checkbox change redraws the graph.
        /// </summary>
        private string strFilePath = "";
        /// <summary>
        /// ParseAndWrite sends its accumulated byte list once it holds at least this many bytes, or
        /// at end of file.
        /// </summary>
        private const int packetSize = 131072;
        /// <summary>
        /// Static, so it is shared by every instance. BulkTransfer sets it false when a chunk fails
        /// to send. The next status tick makes UpdateMotionData show the failure once and set it
        /// back to true.
        /// </summary>
        public static bool sendMData = true;
        private SetBulkMDataLabel SetBulkMDataLabelDelegate;
        private WaitableTimer statusTimer;
        /// <summary>
        /// The order is significant. WaitAny returns the lowest index among signaled handles, so
        /// quitEvent at index 0 wins over a pending tick, send or cancel. The switch in
        /// StatusPollingThread depends on these exact positions.
        /// </summary>
        private WaitHandle[] waitHandles;
        private ManualResetEvent quitEvent;
        private ManualResetEvent bulkTransferEvent;
        private ManualResetEvent cancelTransferEvent;
        private MotionControlSettings settings;
        /// <summary>
        /// Running count used by the start gate since the last FPGA start. With compression checked
        /// every chunk adds a fixed 255997 whatever its real size, so two chunks already reach the
        /// usbFifoSize threshold.
        /// </summary>
        private int bytesTransferred;
        /// <summary>
        /// Converts mils to motor steps. For example, 1000 mils becomes 4000 steps. The tray
        /// limits, dwell counts and motion count all use this factor.
        /// </summary>
        private int stepspermil = 4;
        private UsbComm usbComm;
        private IMachine machine;
        /// <summary>
        /// Latest status, written by the ReadStatus callback on the polling side. It is read by UI
        /// handlers and by the bulk thread's wait loops in BulkTransfer and SendBulkMData.
        /// </summary>
        private StatusPacket statusPacket;
        private Thread statusThread;
        private Thread bulkTransferThread;
        /// <summary>
        /// True after a motion file has been loaded or packaged. While set, sending, listing and
        /// byte counts use motionFileBuff and motionFileBuffLength instead of the generated
        /// buffers. BtnGenerateMotion_Click clears it.
        /// </summary>
        private bool bMotionFileLoaded;
        private bool bBulkTransferThread;
        /// <summary>
        /// Handshake between threads. The poller sets it when bulkTransferEvent fires and clears it
        /// on cancelTransferEvent. The bulk thread starts a transfer when it sees it true, and
        /// BulkTransfer clears it when done.
        /// </summary>
        private bool bStartBulkDataTransfer;
        /// <summary>
        /// Carries several meanings over time: step count times 14 right after a file parse, the
        /// packaged byte count after PackagePath, and the generated byte count after
        /// GetMotionPackets, which overwrites it as a side effect.
        /// </summary>
        private int motionFileBuffLength;
        /// <summary>
        /// Byte length of the generated data. When a reverse pass is generated it ends up holding
        /// the reverse length, and SendBulkMData uses it for both directions.
        /// </summary>
        private int motionBufferLength;
        /// <summary>
        /// Number of steps handed to PackagePath. ParseMotionFile leaves it one below the count in
        /// the file header, and btnGenFileMotion_Click does nothing while it is zero.
        /// </summary>
        private int stepsloaded;
        /// <summary>
        /// Cumulative sent-byte counter shown in txtTotalBytes. It grows during generation and
        /// transfer, and btnStart_Click and btnClear_Click reset it.
        /// </summary>
        private int totalBytes;
        private int motionCount;
        /// <summary>
        /// Parsed from txtRepeat. With zero a generated buffer is sent once. With N it is sent 2N
        /// times, alternating forward and reverse.
        /// </summary>
        private int repeats;
        /// <summary>
        /// Tab index recorded on each tab change; ParseMotionFile reselects it after loading so the
        /// user stays on the same plot.
        /// </summary>
        int prevtabselected;
        private string motionPath;
        /// <summary>
        /// Point count passed to the graph routines alongside dwells.
        /// </summary>
        private uint dwellnum;
        /// <summary>
        /// Graph source data, bufferSize entries long. The native generator fills it for generated
        /// motion, and ParseMotionFile copies the per-step Dwells into it for file motion.
        /// </summary>
        private uint[] dwells;
        /// <summary>
        /// Xsteps, Ysteps, Dwells and Laser are per-step columns from the motion file. They are
        /// resized to the header count on each parse and passed to PackagePath.
        /// </summary>
        private int[] Xsteps;
        private int[] Ysteps;
        private uint[] Dwells;
        private uint[] Laser;
        private byte[] motionBuffer;
        private byte[] motionBufferReverse;
        /// <summary>
        /// Packaged file data. It is resized in btnGenFileMotion_Click to the capacity given to
        /// PackagePath, and its meaningful length is motionFileBuffLength, not the array length.
        /// </summary>
        private byte[] motionFileBuff;
        private int packetCount;
        /// <summary>
        /// Every 200 ms tick sets startCommandGate. SendBulkMData disables it around an FPGA start
        /// and re-enables it afterwards.
        /// </summary>
        private System.Timers.Timer _timer;
        /// <summary>
        /// Set by the timer on a thread-pool thread and consumed by SendBulkMData, which clears it
        /// on any chunk where the byte threshold is not met. A tick only opens the gate if it
        /// arrives while the threshold is already satisfied.
        /// </summary>
        private bool startCommandGate;
        /// <summary>
        /// Offset of the next byte the byte-feed path sends from theBytes. Zero means the file has
        /// not been parsed for byte feeding yet.
        /// </summary>
        private int theSourceIndex;
        private int theByteIncrement;
        /// <summary>
        /// When true, ParseAndWrite only collects bytes into theBytes and then sends the first
        /// increment instead of streaming whole packets.
        /// </summary>
        private bool parseFirst;
        private Thread parseThread;
        /// <summary>
        /// Shared byte list filled by ParseAndWrite and read by WriteBytesIncrement. Both run on
        /// their own threads with no locking, so only one feed should run at a time.
        /// </summary>
        private List<byte> theBytes = new List<byte>(131072);

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox chxFireLaser;
        private System.Windows.Forms.Button PrevButton;
        private System.Windows.Forms.Button NextButton;
        private System.Windows.Forms.CheckBox chBxPacketCompression;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox txtRepeat;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Label lbPosition;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtMotionCount;
        private System.Windows.Forms.TextBox txtTotalBytes;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button BtnLoadMotionData;
        private System.Windows.Forms.Label LblSendBulkStatus;
        private System.Windows.Forms.CheckBox BxHex2;
        private System.Windows.Forms.Button btnSendMData;
        private System.Windows.Forms.TextBox Time2RampTextBox;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox PercentJTextBox;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblMotion;
        private System.Windows.Forms.TextBox SpeedTextBox;
        private System.Windows.Forms.TextBox DistanceTextBox;
        private System.Windows.Forms.Button BtnGenerateMotion;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.ListBox motionListBox;
        private System.Windows.Forms.CheckBox chxDisplay;
        private System.Windows.Forms.TextBox txtMargin;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnHome;
        private System.Windows.Forms.Button btnCancelMotion;
        private System.Windows.Forms.Button btnGenFileMotion;
        private System.Windows.Forms.ComboBox cbMotion;
        private System.Windows.Forms.TextBox txtBoxMaxAcc;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TabPage tabAcc;
        private System.Windows.Forms.TabPage tabVelocity;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPosition;
        private ZedGraph.ZedGraphControl zgPosition;
        private ZedGraph.ZedGraphControl zgVelocity;
        private ZedGraph.ZedGraphControl zgAcc;
        private System.Windows.Forms.CheckBox chxShowMarkers;
        private System.Windows.Forms.CheckBox chxShowXY;
        private System.Windows.Forms.TabPage tabXYPlot;
        private ZedGraph.ZedGraphControl zedGraphXYPlot;
        private System.Windows.Forms.Button FPGAForceFeed;
        private System.Windows.Forms.TextBox FPGAFileText;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button HomeXY;
        private System.Windows.Forms.TextBox textBoxFPGAByteCount;
        private System.Windows.Forms.Button buttonByteFeed;

        /// <summary>
        /// Native generator with cdecl calling convention. It writes packets into Buffer and dwell
        /// values into Dwells, updates the packet and dwell counts by reference, and returns the
        /// number of bytes produced, which GetMotionPackets stores as the buffer length.
        /// </summary>
        [DllImport("Engraver.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GenerateMotionData(int nType, int nAxis, int nDistanceInMils, double dGivenVelocity,
            int nPercentJerk, double dTime2Ramp, bool bPacketCompression, ref int m_nPacketCount,
            [MarshalAs(UnmanagedType.LPArray)] byte[] Buffer, int nBuffSize,
            [MarshalAs(UnmanagedType.LPArray)] uint[] Dwells, ref int nDwells,
            bool bFireLaser, bool bSineFunction, int nMargin);
        /// <summary>
        /// Native packer for file motion. nSize is passed in as the capacity of Buffer and read
        /// back afterwards as the number of bytes written, which is why btnGenFileMotion_Click sets
        /// motionFileBuffLength to the capacity before the call.
        /// </summary>
        [DllImport("Engraver.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void PackagePath(bool bPacketCompression, [MarshalAs(UnmanagedType.LPArray)] int[] Xs,
            [MarshalAs(UnmanagedType.LPArray)] int[] Ys, [MarshalAs(UnmanagedType.LPArray)] uint[] Dwells,
            [MarshalAs(UnmanagedType.LPArray)] uint[] Laser, int nSteps,
            [MarshalAs(UnmanagedType.LPArray)] byte[] Buffer, ref int nSize);

        /// <summary>
        /// Chooses two-digit hex instead of plain decimal in convertBytesToString; it is set from
        /// the Display Hex checkbox.
        /// </summary>
        public bool Hex { get; private set; }

        /// <summary>
        /// Signature used to marshal status text from the worker threads onto the UI thread through
        /// BeginInvoke or Invoke.
        /// </summary>
        private delegate void SetBulkMDataLabel(string strText);

        /// <summary>
        /// The order matters here. The three events must exist before the poller starts, because it
        /// builds its wait array from them. The buffers must exist before either thread can reach
        /// generation or sending. InitializeComponent must run before any control is touched.
        /// </summary>
        public MotionControl(UsbComm usbComm_, MotionControlSettings settings_, IMachine machine_)
        {
            // Manual-reset events stay signaled until reset, so each case in StatusPollingThread
            // resets its own event after handling it.
            this.quitEvent = new ManualResetEvent(false);
            this.bulkTransferEvent = new ManualResetEvent(false);
            this.cancelTransferEvent = new ManualResetEvent(false);
            this.usbComm = usbComm_;
            this.usbComm.UsbConnectionChanged += OnUsbConnectionChanged;

            this.settings = settings_;
            this.machine = machine_;
            this.SetBulkMDataLabelDelegate = new SetBulkMDataLabel(SetBulkMDataLabelMethod);
            this.motionBuffer = new byte[bufferSize];
            this.motionBufferReverse = new byte[bufferSize];
            this.dwells = new uint[bufferSize];
            this.InitializeComponent();
            // Overrides the designer default of "1". Setting Text fires txtRepeat_TextChanged, so
            // repeats starts at 0 and a generated buffer is sent once.
            this.txtRepeat.Text = "0";
            this.motionFileBuffLength = 0;
            this.bStartBulkDataTransfer = false;
            sendMData = true;
            // The poller owns the status timer and the wait array; both are created on that
            // thread.
            this.statusThread = new Thread(this.StatusPollingThread);
            this.statusThread.Start();
            // The bulk thread polls bStartBulkDataTransfer every millisecond rather than waiting
            // on an event.
            this.bulkTransferThread = new Thread(this.BulkTransferProc);
            this.bulkTransferThread.Start();
            _timer = new System.Timers.Timer(200.0);
            _timer.Elapsed += start_timer_Elapsed;
            _timer.Enabled = true;
            tabControl.Selected += new TabControlEventHandler(tabControl_Selected);
            // Both wheel handlers swallow wheel input so scrolling over the control or the tab
            // strip does nothing.
            tabControl.MouseWheel += tabControl_MouseWheel;
            this.MouseWheel += form_MouseWheel;

            // Restores the last FPGA hex file path saved by SaveFileName.
            FPGAFileText.Text = Properties.Settings.Default.FpgaFile;
        }

        ~MotionControl()
        {
            this.Stop();
        }

        /// <summary>
        /// Clears both loop flags so BulkTransferProc leaves its loop, detaches from USB connection
        /// events and signals quitEvent, which the poller handles at index 0. It then busy-waits
        /// until each worker has nulled its own thread field, so it blocks the caller until both
        /// threads are done.
        /// </summary>
        public void Stop()
        {
            this.bStartBulkDataTransfer = false;
            this.bBulkTransferThread = false;

            this.usbComm.UsbConnectionChanged -= OnUsbConnectionChanged;
            this.quitEvent.Set();

            // StatusPollingThread nulls statusThread just before returning from its quit case;
            // this loop ends only then.
            while (this.statusThread != null)
            {
                Thread.Sleep(1);
            }

            // BulkTransferProc nulls bulkTransferThread after its loop exits, which happens once
            // any transfer in progress returns.
            while (this.bulkTransferThread != null)
            {
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Mirrors the connection state onto the Send, Home and Clear buttons; data generation
        /// stays available while disconnected.
        /// </summary>
        public void OnUsbConnectionChanged(object sender, ConnectionChangedEventArgs args)
        {
            bool enable = args.Connected;
            this.btnSendMData.Enabled = enable;
            this.btnHome.Enabled = enable;
            btnClear.Enabled = args.Connected;
        }

        /// <summary>
        /// Runs on a timer thread and only arms the gate; SendBulkMData decides whether an armed
        /// gate actually starts the FPGA.
        /// </summary>
        void start_timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            startCommandGate = true;
        }

        /// <summary>
        /// Stores the tab so a later file load can restore it, then rebuilds the plot for the newly
        /// selected tab.
        /// </summary>
        void tabControl_Selected(object sender, TabControlEventArgs e)
        {
            prevtabselected = tabControl.SelectedIndex;
            setZGraph(strFilePath);
        }

        private void chxShowMarkers_CheckedChanged(object sender, EventArgs e)
        {
            setZGraph(strFilePath);
        }

        private void chxShowXY_CheckedChanged(object sender, EventArgs e)
        {
            setZGraph(strFilePath);
        }

        /// <summary>
        /// Builds a ZGraph for the selected tab: 0 is position, 1 velocity, 2 acceleration and 3
        /// the XY plot. Any other index draws nothing. Tabs 0 to 2 draw file steps as a trajectory
        /// when Show X and Y is checked, as plain step graphs when it is not, and otherwise draw
        /// from dwells with null steps, which is the path generated motion takes. The XY tab draws
        /// only when file steps are loaded.
        /// </summary>
        private void setZGraph(string strPath)
        {
            ZGraph graph = null;
            if (tabControl.SelectedIndex == 0)
            {
                graph = new ZGraph(zgPosition, "Position", Color.Blue, chxShowMarkers.Checked, strPath);
            }
            if (tabControl.SelectedIndex == 1)
            {
                graph = new ZGraph(zgVelocity, "Velocity", Color.Blue, chxShowMarkers.Checked, strPath);
            }
            if (tabControl.SelectedIndex == 2)
            {
                graph = new ZGraph(zgAcc, "Acceleration", Color.Blue, chxShowMarkers.Checked, strPath);
            }
            if (tabControl.SelectedIndex == 3)
            {
                graph = new ZGraph(zedGraphXYPlot, "XY Plot", Color.Blue, chxShowMarkers.Checked, strPath);
            }
            if (graph != null)
            {
                if (tabControl.SelectedIndex != 3)
                {
                    // File data with Show X and Y checked takes the trajectory form of the plot.
                    if (Xsteps != null && Ysteps != null && bMotionFileLoaded && chxShowXY.Checked)
                    {
                        graph.GenerateTrajGraph(Xsteps, Ysteps, dwells, dwellnum);
                    }
                    else
                        if (Xsteps != null && Xsteps != null && bMotionFileLoaded && !chxShowXY.Checked)
                        {
                            graph.GenerateGraph(Xsteps, Ysteps, dwells, dwellnum);
                        }
                        else
                        {
                            // Generated motion has no step columns, so the graph is drawn from the
                            // dwells array and dwellnum alone.
                            graph.GenerateGraph(null, null, dwells, dwellnum);
                        }
                }
                else
                {
                    // The XY plot needs both step columns, so after generating motion from
                    // parameters this tab stays empty.
                    if (Xsteps != null && Ysteps != null && bMotionFileLoaded)
                    {
                        graph.GenerateXYPlot(Xsteps, Ysteps, dwellnum);
                    }
                }
            }
            return;
        }

        private void form_MouseWheel(object sender, MouseEventArgs e)
        {
            // WinForms delivers wheel events as HandledMouseEventArgs; setting Handled stops the
            // default scroll behaviour.
            HandledMouseEventArgs eH = (HandledMouseEventArgs)(object)e;
            eH.Handled = true;
        }
        private void tabControl_MouseWheel(object sender, MouseEventArgs e)
        {
            HandledMouseEventArgs eH = (HandledMouseEventArgs)(object)e;
            eH.Handled = true;
        }
        /// <summary>
        /// The loop sleeps in WaitAny and dispatches by index. A timer tick reads status; the send
        /// event sets the start flag for the bulk thread; the cancel event clears it; quit ends the
        /// thread.
        /// </summary>
        private void StatusPollingThread()
        {
            this.statusTimer = new WaitableTimer(this, 80, 80);
            this.waitHandles = new WaitHandle[]
                {
                    this.quitEvent,
                    this.statusTimer.WaitHandle,
                    this.bulkTransferEvent,
                    this.cancelTransferEvent
                };

            while (true)
            {
                int n = WaitHandle.WaitAny(this.waitHandles);
                switch (n)
                {
                    case 0: // quitEvent
                        cu.Trace("Exiting StatusPollingThread");
                        this.statusThread = null;
                        return;
                    case 1: // this.statusTimer
                        // The timer handle is cleared before the status read so the next WaitAny
                        // blocks until the following tick.
                        this.statusTimer.Reset();
                        // A failed status read sets quitEvent, so on the next pass the poller
                        // exits. Status updates, send requests and cancels then stop being handled
                        // until the control is recreated.
                        if (!this.GetStatus())
                        {
                            this.quitEvent.Set();
                        }
                        break;
                    case 2: // bulkTransferEvent
                        // The send button only signals this event; setting the flag here keeps the
                        // thread handoff inside the poller.
                        this.bulkTransferEvent.Reset();
                        this.bStartBulkDataTransfer = true;
                        break;
                    case 3: // cancelTransferEvent
                        // Clearing the flag mid-transfer makes BulkTransfer ask for confirmation
                        // at the start of its next pass.
                        this.bStartBulkDataTransfer = false;
                        this.cancelTransferEvent.Reset();
                        break;
                }
            }
        }

        /// <summary>
        /// Reads status only while USB is connected. Nothing is read when disconnected, but it
        /// still returns true. The callback stores the packet and posts a text summary with
        /// BeginInvoke so the poller does not wait on the UI thread. It returns false only when an
        /// exception escapes the read.
        /// </summary>
        private bool GetStatus()
        {
            try
            {
                if (this.usbComm.UsbConnected)
                {
                    this.usbComm.ReadStatus((args) =>
                    {
                        this.statusPacket = args.StatusPacket;
                        StatusPage page = this.statusPacket.Page;
                        String strMessage = ("X: " + page.XCmdPositionFPGA + " Y: " + page.YCmdPositionFPGA +
                                             " Count: " + page.MovesCount + " FPGA State: " + page.FPGAB0);
                       
                        // SetBulkMDataLabelMethod runs on the UI thread and also refreshes
                        // position, totals and the send button on every tick.
                        this.BeginInvoke(this.SetBulkMDataLabelDelegate, strMessage);
                    });
                }
            }
            catch (Exception e)
            {
                cu.Trace(e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Switching hex or decimal re-lists the current buffer immediately with the new format.
        /// </summary>
        private void BxHex2_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox box = sender as CheckBox;
            if (box != null)
            {
                this.Hex = box.Checked;
                DisplayMotionPackets();
            }
        }

        private void BtnLoadMotionData_Click(object sender, EventArgs e)
        {
            // Invoke the dialog and populate values.
            strFilePath = (usbComm.UsbConnected == true) ? (Settings.Default.MotionDirectory) : (Settings.Default.TempDirectory);
            if (OpenFile(strFilePath))
            {
                bMotionFileLoaded = true;
                NextButton.Enabled = true;
                PrevButton.Enabled = true;
                btnGenFileMotion.Enabled = true;
            }
        }

        /// <summary>
        /// Files in a sequence are named base.N.txt. It takes the number between the first two dots
        /// after a start offset, adds one, and loads that file if it exists. For example,
        /// "...\path.7.txt" becomes "...\path.8.txt". Next is re-enabled only when the file exists.
        /// motionPath still advances when it does not, so Previous from there steps back to the
        /// last existing file.
        /// </summary>
        private void NextButton_Click(object sender, EventArgs e)
        {
            tabControl.Focus();
            this.NextButton.Enabled = false;
            string strPath = Settings.Default.MotionDirectory; 
            
            // The two branches differ only in where the dot search begins, so dots inside the
            // directory part of the path are skipped. Paths inside the motion directory start
            // after its length plus 11; other paths start at 19.
            if (!motionPath.Contains(strPath))
            {

                int firstdot = motionPath.IndexOf('.', 19); // search after the index 19 (c:\programData\PELLERIO\)
                if (firstdot < 1) return;
                int secondot = motionPath.IndexOf('.', firstdot + 1);
                if (secondot < firstdot) return;

                String dirstr = motionPath.Substring(0, firstdot);
                
                String tempstr =  motionPath.Substring(firstdot + 1, (secondot - ((firstdot+1))));

                // The text between the two dots must be an integer for Convert.ToInt32 to parse
                // it.
                int a_num = System.Convert.ToInt32(tempstr);

                int count = a_num + 1;

                motionPath = dirstr + "." + count + ".txt";
                if (System.IO.File.Exists(motionPath))
                {
                    ParseMotionFile(motionPath);
                    this.NextButton.Enabled = true;
                    this.PrevButton.Enabled = true;
                    
                }

            }
            else
            {
                
                
                int firstdot = motionPath.IndexOf('.', (strPath.Length+11)); 
                if(firstdot < 0) return;
                strPath = motionPath.Substring(0, firstdot);
                int secondot = motionPath.IndexOf('.', firstdot + 1);
                if(secondot < 0) return;

                String tempstr = motionPath.Substring(firstdot + 1, (secondot - ((firstdot + 1))));

                int a_num = System.Convert.ToInt32(tempstr);

                int count = a_num + 1;

                motionPath = strPath + "." + count + ".txt";
                if (System.IO.File.Exists(motionPath))
                {
                    ParseMotionFile(motionPath);
                    this.NextButton.Enabled = true;
                    this.PrevButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Mirror of NextButton_Click that subtracts one from the file number. For example,
        /// "base.3.txt" goes to "base.2.txt", and from "base.0.txt" the candidate becomes
        /// "base.-1.txt".
        /// </summary>
        private void PrevButton_Click(object sender, EventArgs e)
        {
            tabControl.Focus();
            this.PrevButton.Enabled = false;
            string strPath = Settings.Default.MotionDirectory;

            if (!motionPath.Contains(strPath))
            {
                int firstdot = motionPath.IndexOf('.', 19); // search after the index 19 (c:\programData\PELLERIO\)
                if (firstdot < 1) return;
                int secondot = motionPath.IndexOf('.', firstdot + 1);
                if (secondot < firstdot) return;

                String dirstr = motionPath.Substring(0, firstdot);
                String tempstr = motionPath.Substring(firstdot + 1, (secondot - ((firstdot + 1))));

                int a_num = System.Convert.ToInt32(tempstr);

                int count = a_num - 1;

                motionPath = dirstr + "." + count + ".txt";
                if (System.IO.File.Exists(motionPath))
                {
                    ParseMotionFile(motionPath);
                    this.NextButton.Enabled = true;
                    this.PrevButton.Enabled = true;

                }
            }
            else
            {
                int firstdot = motionPath.IndexOf('.', (strPath.Length + 11));
                if(firstdot < 0) return;
                strPath = motionPath.Substring(0, firstdot);
                int secondot = motionPath.IndexOf('.', firstdot + 1);
                if(secondot < 0) return;

                String tempstr = motionPath.Substring(firstdot + 1, (secondot - ((firstdot + 1))));

                int a_num = System.Convert.ToInt32(tempstr);

                int count = a_num - 1;

                motionPath = strPath + "." + count + ".txt";
                if (System.IO.File.Exists(motionPath))
                {
                    ParseMotionFile(motionPath);
                    this.PrevButton.Enabled = true;
                    this.NextButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// FilterIndex is 1-based, so 2 preselects All files. Any exception from parsing the chosen
        /// file is shown in a message box and reported as false, so the caller leaves its buttons
        /// unchanged.
        /// </summary>
        private bool OpenFile(String strDirectory)
        {

            var openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = strDirectory;
            openFileDialog.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
            openFileDialog.FilterIndex = 2;
            openFileDialog.RestoreDirectory = true;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    if (openFileDialog.CheckFileExists)
                    {
                        motionPath = openFileDialog.FileName;
                        ParseMotionFile(motionPath);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error: Could not read file from disk. Original error: " + ex.Message);
                }
            }
            return false;
        }

        /// <summary>
        /// The first line holds the step count N; the following lines hold tab-separated X, Y,
        /// dwell and laser columns. It reads at most N further lines, ignores the first of them and
        /// any line without a tab, and fills steps in order. For example, a header of 5 reads five
        /// lines and fills four steps. The fifth X and Y entries stay zero from the clear, and
        /// stepsloaded ends at 4.
        /// </summary>
        private void ParseMotionFile(string strPath)
        {
            cu.log("ServoGUI", " Motion File " + strPath);

            StreamReader finput = null;

            {
                finput = new StreamReader(strPath);
                using (finput)
                {
                    string line;
                    int stepsize;
                    line = finput.ReadLine();
                    stepsize = Convert.ToInt32(line);

                    stepsloaded = stepsize;

                    // A provisional length of 14 bytes per step, used by the packet list until
                    // btnGenFileMotion_Click replaces it with the packaged size.
                    motionFileBuffLength = stepsize * 14;
                    dwellnum = (uint)stepsize;

                    // Each column is allocated on first use and otherwise resized. Array.Resize
                    // keeps existing values, so only X and Y are explicitly cleared afterwards.
                    if (Xsteps == null)
                    {
                        Xsteps = new int[stepsize];
                    }
                    else
                    {
                        Array.Resize(ref Xsteps, stepsize);
                    }

                    if (Ysteps == null)
                    {
                        Ysteps = new int[stepsize];
                    }
                    else
                    {
                        Array.Resize(ref Ysteps, stepsize);
                    }

                    if (Dwells == null)
                    {
                        Dwells = new uint[stepsize];
                    }
                    else
                    {
                        Array.Resize(ref Dwells, stepsize);
                    }

                    if (Laser == null)
                    {
                        Laser = new uint[stepsize];
                    }
                    else
                    {
                        Array.Resize(ref Laser, stepsize);
                    }
                    Array.Clear(Xsteps, 0, stepsize); Array.Clear(Ysteps, 0, stepsize);   // the last step is not in the file: not one of the file before

                    // Read lines from file and break it into sections delimited by tabs
                    int iStep = 0;
                    for (int i = 0; i < stepsize; i++)
                    {
                        line = finput.ReadLine();
                        if (line == null) break;

                        // Split string at tabs
                        int tabpos0 = line.IndexOf('\t');

                        // Data lines need at least one tab after position 0, and the first line
                        // after the header is skipped.
                        if (tabpos0 > 0 && i >= 1)
                        {
                            int tabpos1 = line.IndexOf('\t', tabpos0 + 1);
                            int tabpos2 = line.IndexOf('\t', tabpos1 + 1);
                            int tabpos3 = line.IndexOf('\t', tabpos2 + 1);
                            int tabpos4 = line.IndexOf('\t', tabpos3 + 1);

                            string npos1;
                            // The substring length includes the trailing tab. The regex keeps only
                            // digits, dots and minus signs, which drops it. A fractional value
                            // such as "1.5" still fails the integer conversion, is logged, and
                            // leaves that entry at its previous value.
                            npos1 = line.Substring(tabpos1 + 1, tabpos2 - tabpos1);
                            try
                            {
                                npos1 = Regex.Replace(npos1, "[^0-9.-]", "");
                                Dwells[iStep] = Convert.ToUInt32(npos1);
                            }
                            catch
                            {
                                Console.Write("{0} dwell {1}\n", i, npos1);
                            }

                            // Parse X position
                            string nposX;
                            // Column 0 is X, column 1 Y, column 2 dwell and column 3 laser.
                            nposX = line.Substring(0, tabpos0);
                            try
                            {
                                nposX = Regex.Replace(nposX, "[^0-9.-]", "");
                                Xsteps[iStep] = Convert.ToInt32(nposX);
                            }
                            catch
                            {
                                Console.Write("{0} X {1}\n", i, nposX);
                            }

                            // Parse Y axis position
                            string nposY;
                            nposY = line.Substring(tabpos0 + 1, tabpos1 - tabpos0);
                            try
                            {
                                nposY = Regex.Replace(nposY, "[^0-9.-]", "");
                                Ysteps[iStep] = Convert.ToInt32(nposY);
                            }
                            catch
                            {
                                Console.Write("{0} Y {1}\n", i, nposY);
                            }

                            // Parse Laser position
                            string nposLaser;
                            nposLaser = line.Substring(tabpos2 + 1, tabpos3 - tabpos2);
                            try
                            {
                                nposLaser = Regex.Replace(nposLaser, "[^0-9.-]", "");
                                Laser[iStep] = Convert.ToUInt32(nposLaser);
                            }
                            catch
                            {
                                Console.Write("{0} L {1}\n", i, nposLaser);
                            }
                            // iStep counts only accepted lines, so skipped lines do not leave gaps
                            // in the arrays.
                            iStep = iStep + 1;
                        }
                    }

                    if (Dwells != null)
                    {
                        // Reselects the tab the user had, then copies the dwells into the shared
                        // graph array before redrawing.
                        tabControl.SelectedIndex = prevtabselected;
                        dwellnum = (uint)stepsize;
                        Array.Copy(Dwells, dwells, stepsize);
                        setZGraph(strPath);
                    }
                    // Correct last path for difference with VB
                    stepsloaded = (stepsloaded > 0) ? stepsloaded - 1 : stepsloaded;
                }
            }
        }

        /// <summary>
        /// Updates the max acceleration readout from speed, jerk percent and ramp time in ms. For
        /// example, speed 10, jerk 20 and ramp 100 give T = 0.1 s, trough = 0.8 x 0.1 = 0.08 s,
        /// peak = (0.1 - 0.08) / 2 = 0.01 s and acc = 10 / 0.09 ≈ 111.1. Speed and ramp must hold
        /// integers.
        /// </summary>
        private void PercentJTextBox_TextChanged(object sender, EventArgs e)
        {
            if (!TextUtilities.IsNullOrEmpty(PercentJTextBox.Text))
            {
                int SamplePercentJ = Convert.ToInt32(PercentJTextBox.Text.ToString());
                int speed = Convert.ToInt32(SpeedTextBox.Text.ToString());
                int Time2Ramp = Convert.ToInt32(Time2RampTextBox.Text.ToString());

                double JerkPercentVal = (double)(SamplePercentJ / 100.0);
                double TimeinSeconds = Time2Ramp / 1000.0;

                double Time2TroughInSecond = (double)((1 - JerkPercentVal) * TimeinSeconds);

                double TimeOfPeakInSeconds = (TimeinSeconds - Time2TroughInSecond) / 2;

                double maxacc = speed / (Time2TroughInSecond + TimeOfPeakInSeconds);
                txtBoxMaxAcc.Text = maxacc.ToString();
            }
        }

        /// <summary>
        /// When USB is disconnected every move is accepted. Otherwise it checks per-axis speed
        /// limits and whether the move stays inside a tray of 0 to 160000 by 0 to 96000 steps. The
        /// same distance is projected onto both axes from the current commanded position. For
        /// example, 1000 mils from X = 157000 gives 157000 + 4000 = 161000, which exceeds 160000
        /// and fails.
        /// </summary>
        private bool ValidateMotionParams(Motion motion, int vel, int distance, int xpos, int ypos)
        {
            if (!usbComm.UsbConnected)
            {
                return true;
            }

            // The Y limit applies to YAxis and XYAxis moves; the X limit below applies to XAxis
            // and XRaster moves.
            int nYAxisMax = 40; // 40 inches per second
            if ((motion == Motion.YAxis) || (motion == Motion.XYAxis))
            {
                if (vel > nYAxisMax)
                {
                    MessageBox.Show(String.Format("YAxis velocity cannot exceed {0}", nYAxisMax));
                    return false;
                }
            }

            int nXAxisMax = 150; // 150 inches per second
            if ((motion == Motion.XAxis) || (motion == Motion.XRaster))
            {
                if (vel > nXAxisMax)
                {
                    MessageBox.Show(String.Format("XAxis velocity cannot exceed {0}", nXAxisMax));
                    return false;
                }
            }

            // checking to see if motion is going to exceed tray
            // see Motion.CPP in VB for more description.
            Point lpointTray1 = new Point();
            Point lpointTray2 = new Point();
            lpointTray1.X = 0;
            lpointTray1.Y = 0;
            lpointTray2.X = 40000 * stepspermil;
            lpointTray2.Y = 24000 * stepspermil;

            // projected moves
            int projX = (int)(distance * stepspermil) + xpos;
            int projY = (int)(distance * stepspermil) + ypos;

            // A projection passes when it lies in the closed range from tray corner 1 to tray
            // corner 2.
            bool bXcheck = (projX >= lpointTray1.X) && !(projX > lpointTray2.X);
            bool bYcheck = (projY >= lpointTray1.Y) && !(projY > lpointTray2.Y);

            if ((motion == Motion.XAxis) || (motion == Motion.XYAxis) || (motion == Motion.XRaster))
            {
                if (!bXcheck)
                {
                    MessageBox.Show("Invalid X Distance. Move will not be within engraving area.");
                    return false;
                }
            }

            if ((motion == Motion.YAxis) || (motion == Motion.XYAxis))
            {
                if (!bYcheck)
                {
                    MessageBox.Show("Invalid Y Distance. Move will not be within engraving area.");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends the compression mode to the controller and disables Send and Start. It clamps the
        /// distance, homes if the last position lies outside the tray, and validates the move. It
        /// then drops any loaded file state and generates packets, after a confirmation if
        /// validation failed. Finally it plots the result and saves the inputs into the settings
        /// object.
        /// </summary>
        private void BtnGenerateMotion_Click(object sender, EventArgs e)
        {
            // see if usb is connected
            if (usbComm.UsbConnected)
            {
                int pkcompress = chBxPacketCompression.Checked ? 1 : 0;
                usbComm.Command(UsbEndpoint.Ep1, Command.Cmdpacketcompress, (ulong)pkcompress, 0, 0, 0);
            }
            // let the user know something is going on and disable send and start buttons
            this.Cursor = Cursors.WaitCursor;
            btnSendMData.Enabled = false;
            btnStart.Enabled = false;

            int nVelocity = Convert.ToInt32(SpeedTextBox.Text.ToString());

            // Read and check to see if controller has proper distance entered
            Motion nMotion = (Motion)cbMotion.SelectedValue;
            
            int nDistance = Convert.ToInt32(DistanceTextBox.Text.ToString());
            // The distance is clamped to ±36000 mils and the box updated. For example, -50000
            // becomes -36000.
            if (Math.Abs(nDistance) > 36000)
            {
                nDistance = (nDistance > 0) ? 36000 : -36000;
                DistanceTextBox.Text = nDistance.ToString();
            }

            StatusPage page = this.statusPacket.Page;
            // These bounds equal the tray corner in steps used by ValidateMotionParams: 40000 x 4
            // and 24000 x 4.
            if (page.XCmdPositionFPGA > 160000 || page.YCmdPositionFPGA > 96000)
            {
                usbComm.Command(UsbEndpoint.Ep1, Command.Cmdhome, 1, 1, 0, 0);
                MessageBox.Show("Home X and Y");
            }

            // validate parameters which will not destroy machine
            bool bParams = ValidateMotionParams(nMotion, nVelocity, nDistance, page.XCmdPositionFPGA, page.YCmdPositionFPGA);


            // Clearing the file state makes send, list and byte counts switch to the generated
            // buffers.
            if ((bMotionFileLoaded == true) && (motionFileBuffLength > 0))
            {
                motionFileBuffLength = 0;
                motionListBox.Items.Clear();
            }

            bMotionFileLoaded = false;

            if (!bParams)
            {
                DialogResult result = MessageBox.Show("Continue Generating Motion Data?", "Error", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                if (result == DialogResult.Yes)
                {
                    dwellnum = GenerateMotionPackets();
                }
            }
            else
            {
                dwellnum = GenerateMotionPackets();
            }

            // The generated data is shown on the position tab; "Generated" is passed where a file
            // path would otherwise go.
            if (dwells != null)
            {
                tabControl.SelectedIndex = 0;
                String tmpStr = "Generated";
                setZGraph(tmpStr);
            }
            else
            {
                stepsloaded = 0; // could be error or could have hit cancel

                bMotionFileLoaded = false;
            }
            // MotionControl_Load reads these values back, so this is how the inputs survive to the
            // next load.
            this.settings.Motion = (int)nMotion;
            this.settings.Distance = nDistance;
            this.settings.Speed = nVelocity;
            this.settings.JerkLimit = Convert.ToInt32(PercentJTextBox.Text.ToString());
            this.settings.TimeToRamp = Convert.ToInt32(Time2RampTextBox.Text.ToString());
            this.settings.Margin = Convert.ToInt32(txtMargin.Text.ToString());
            this.settings.DisplayPacketInfo = chxDisplay.Checked;
            this.settings.DisplayHex = this.Hex;
            this.settings.PacketCompression = chBxPacketCompression.Checked;
            this.settings.FireLaser = chxFireLaser.Checked;
            btnClear.Enabled = true;
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Reads the form inputs, clamps jerk so 0 becomes 1 and anything above 100 becomes 100,
        /// and generates the forward buffer. When repeats is at least 1 it also generates a reverse
        /// buffer by negating the distance. It returns the dwell count as updated by the native
        /// call, which the caller stores in dwellnum.
        /// </summary>
        private uint GenerateMotionPackets()
        {
            // Indicate to user all operations are generating packets
            if (LblSendBulkStatus.InvokeRequired)
                this.Invoke(this.SetBulkMDataLabelDelegate, "Generating Bulk Motion Data");

            // Margin setting
            int nMargin = Convert.ToInt32(txtMargin.Text.ToString());

            // Get percentage of time spent jerking from trapezoidal shape
            int nPercentJerk = Convert.ToInt32(PercentJTextBox.Text.ToString());
            if (nPercentJerk == 0 || nPercentJerk > 100)
            {
                nPercentJerk = (nPercentJerk == 0) ? 1 : 100;
                PercentJTextBox.Text = nPercentJerk.ToString();
            }

            // Get the motion type from the motion combo box
            int nMotion = (int)cbMotion.SelectedValue;

            // Read and check to see if controller has proper distance entered
            int nDistance = Convert.ToInt32(DistanceTextBox.Text.ToString());
            if (Math.Abs(nDistance) > 36000)
            {
                nDistance = (nDistance > 0) ? 36000 : -36000;
                DistanceTextBox.Text = nDistance.ToString();
            }

            // if there is old data don't start until
            btnStart.Enabled = false;

            double dVelocity = Convert.ToDouble(SpeedTextBox.Text.ToString());
            int Time2Ramp = Convert.ToInt32(Time2RampTextBox.Text.ToString());

            // convert millisec to sec
            double dTime2Ramp = Time2Ramp / 1000.0;

            // Dwell capacity is one per motor step plus one. For example, 1000 mils gives 4001.
            int nDwells = Math.Abs(nDistance) * stepspermil + 1;
            int nBuffSize = bufferSize;

            // forward motion data
            motionBufferLength = GetMotionPackets(0, nMotion, nDistance, dVelocity, nPercentJerk, dTime2Ramp,
                                           ref dwells, ref nDwells, ref packetCount, ref motionBuffer, nBuffSize,
                                           chBxPacketCompression.Checked, chxFireLaser.Checked, false, nMargin);

            Console.Write(" forward packet Count {0}\n", packetCount);

            if (repeats >= 1)
            {
                // The forward length is added before the reverse is generated, because
                // motionBufferLength is about to be overwritten.
                totalBytes = (totalBytes + (motionBufferLength * 1) + 0);
                nDistance *= -1; // go backwards
                // The reverse data goes into its own buffer, but motionBufferLength now holds the
                // reverse length and SendBulkMData uses it for both directions.
                motionBufferLength = GetMotionPackets(0, nMotion, nDistance, dVelocity, nPercentJerk, dTime2Ramp,
                                                      ref dwells, ref nDwells, ref packetCount, ref motionBufferReverse, nBuffSize,
                                                      chBxPacketCompression.Checked, chxFireLaser.Checked, false, nMargin);

                Console.Write(" reverse packet Count {0}\n", packetCount);
            }

           
            
            
            if (motionBufferLength > 0)
                {
                    // Fill the list box with text numbers
                    if (chxDisplay.Checked)
                    {
                        DisplayMotionPackets();
                    }
                    else
                    {
                        // Uncompressed data is counted as 14 bytes per packet. The summary lines
                        // report motionFileBuffLength, which GetMotionPackets set to the generated
                        // byte count.
                        int numpackets = motionBufferLength / 14;
                        if (motionListBox.Items.Count > 0)
                        {
                            motionListBox.Items.Clear();
                        }
                        if (chBxPacketCompression.Checked)
                        {
                            motionListBox.Items.Add("Packaged compressed Data - Number of Bytes: " + motionFileBuffLength);
                        }
                        else
                        {
                            motionListBox.Items.Add("Packaged Uncompressed Data - Number of packets: " + numpackets +
                                                    " - Number of Bytes: " + motionFileBuffLength);
                        }
                    }
                    btnSendMData.Enabled = true;
                    btnStart.Enabled = true;
                }
            
            btnStart.Enabled = true;
        
            return (uint)nDwells;
        }

        /// <summary>
        /// Copies the active buffer into a temporary array sized to its valid length and lists it
        /// as one 14-byte packet per line; trailing bytes that do not fill a packet are not listed.
        /// For generated data the reverse buffer follows. For example, a valid length of 30 lists
        /// packets 0 and 1 and leaves the last 2 bytes out.
        /// </summary>
        private void DisplayMotionPackets()
        {
            uint i = 0;  // used for the offset index
            uint k = 14;
            // j is the packet count shown in the header line, taken from whichever length is
            // active.
            uint j = bMotionFileLoaded ? (uint)(motionFileBuffLength / k) : (uint)(motionBufferLength / k);

            int newsize = (bMotionFileLoaded == true) ? motionFileBuffLength : motionBufferLength;
            byte[] newmotionBuff = new byte[newsize];

            // be sure that the buffer contains something
            if (newsize > 0)
            {
                // set the cursor to busy mode to reflect the process of filling the list box.
                Cursor stdcur = this.Cursor;
                this.Cursor = Cursors.WaitCursor;
                motionListBox.BeginUpdate();   // Mono lays the list out again after each item otherwise

                // copy motion data to a newMotionbuff of the correct size
                if (bMotionFileLoaded == true && motionFileBuff != null)
                {
                    Array.Copy(motionFileBuff, newmotionBuff, newsize);
                }
                else
                {
                    if (motionBuffer != null)
                    {
                        Array.Copy(motionBuffer, newmotionBuff, newsize);
                    }
                }


                if (motionListBox.Items.Count > 0)
                {
                    motionListBox.Items.Clear();
                }
                motionListBox.Items.Add("Uncompressed Data - Number of packets: " + j +
                                        " - Number of Bytes: " + motionBufferLength);
                motionListBox.Items.Add("     Packet Number    Packet Data");
                motionListBox.Items.Add("                   "
                                        + 0 + "          "
                                        + convertBytesToString(newmotionBuff, 0, 14));
                ++i;
                // Packet 0 was listed above, so the loop starts at byte 14.
                for (uint x = 14; x < newsize; x += 14)
                {
                    if ((x + 14) <= newsize)
                    {
                        // add it to the list
                        motionListBox.Items.Add("                   "
                                                + i + "          "
                                                + convertBytesToString(newmotionBuff, x, x + 14));
                        ++i;
                    }
                }

                // reverse
                motionListBox.Items.Add("Reverse");
                i = 0;
                // The reverse listing is skipped for file data, which has no reverse buffer.
                if (motionBufferReverse != null && (bMotionFileLoaded == false))
                {
                    for (uint x = 0; x < motionBufferLength; x += 14)
                    {
                        if ((x + 14) <= newsize)
                        {
                            // add it to the list
                            motionListBox.Items.Add("                   "
                                                    + i + "          "
                                                    + convertBytesToString(motionBufferReverse, x, x + 14));
                        }

                        ++i;
                    }
                }

                motionListBox.EndUpdate();
                this.Cursor = stdcur;

            } // end if size

        }

        // thread update 
        private void SetBulkMDataLabelMethod(String strMessage)
        {
            // Runs on the UI thread for every status tick and for direct Invoke calls. Compression
            // is re-enabled once FPGAB0 reads zero, undoing btnStart_Click. The status label set
            // here is overwritten with the success text by UpdateMotionData whenever sendMData is
            // true.
            StatusPage page = statusPacket.Page;

            if (page.FPGAB0 == 0)
            {
                chBxPacketCompression.Enabled = true;
            }

            LblSendBulkStatus.Text = strMessage;
            lbPosition.Text = ("X: " + page.XCmdPositionFPGA + " Y: " + page.YCmdPositionFPGA +
                               " Status: " + page.FPGAB0);

            UpdateMotionData();
        }

        /// <summary>
        /// Formats bytes from nStart up to, but not including, nEnd, each followed by a space.
        /// Decimal has no padding and hex uses two uppercase digits. For example, byte 10 gives "10
        /// " or "0A ".
        /// </summary>
        private String convertBytesToString(byte[] buffer, uint nStart, uint nEnd)
        {
            String strData = "";
            StringBuilder szString1 = new StringBuilder("", (int)(nEnd - nStart));

            for (uint i = nStart; i < nEnd; i++)
            {
                byte value = buffer[i];

                if (!Hex)
                {
                    String strFormat = "D";

                    String value1 = value.ToString(strFormat);
                    szString1.Append(value1);
                }
                else
                {
                    // This builds the format string "X2".
                    String strFormat = String.Format("X{0}", 2);

                    String value1 = value.ToString(strFormat);
                    szString1.Append(value1);
                }
                szString1.Append(" ");
            }

            strData = szString1.ToString();
            return strData;
        }

        /// <summary>
        /// Called on every status tick. While sendMData is true it refreshes total bytes and the
        /// motion count, which is |distance| x 4 (for example, 250 mils shows 1000). It also
        /// enables Send when either buffer length is non-zero, and clears the list and disables
        /// Send when both are zero. A false flag shows the failure once and re-arms it.
        /// </summary>
        private void UpdateMotionData()
        {
            if (sendMData == true)
            {

                this.txtTotalBytes.Text = this.totalBytes.ToString();

                // Let the user know the status
                LblSendBulkStatus.Text = "Success, Bulk Motion Data Transfered";

                // Fill the data in to the form display
                try
                {
                    int i = Convert.ToInt32(DistanceTextBox.Text.ToString()) * stepspermil; // motor steps per mill
                    this.motionCount = Math.Abs(i);
                    this.txtMotionCount.Text = this.motionCount.ToString();

                    StatusPage page = this.statusPacket.Page;
                    lbPosition.Text = ("X: " + page.XCmdPositionFPGA + " Y: " + page.YCmdPositionFPGA +
                               " Count: " + page.MovesCount + " FPGA State: " + page.FPGAB0);

                    // If there is data in the buffer enable the send button
                    if (motionFileBuffLength > 0 || motionBufferLength > 0)
                    {
                        if (!btnSendMData.Enabled)
                        {
                            btnSendMData.Enabled = true;
                        }
                    }
                    else
                    {
                        // get rid of the list box data too
                        if (motionListBox.Items.Count > 0)
                        {
                            motionListBox.Items.Clear();
                        }

                        if (btnSendMData.Enabled)
                        {
                            btnSendMData.Enabled = false;
                        }
                    }

                }
                catch (Exception)
                {
                    Console.WriteLine("UpdateMotionData failed ");
                }
            } // end if (sendMData == True)
            else
            {
                String cancelMsg = "Failure, Bulk Motion Data Transfer";
                
                MessageBox.Show(cancelMsg);
                LblSendBulkStatus.Text = cancelMsg;
                sendMData = true; // don't flag another message
            } // end else (sendMData == True)

        } // end sub

        // Load motion data to the Servo controller memory
        private void BulkTransferProc()
        {
            this.bBulkTransferThread = true;
            while (this.bBulkTransferThread)
            {
                if (this.bStartBulkDataTransfer)
                {
                    BulkError nStatus = (BulkError)BulkTransfer();
                    switch (nStatus) // 0 good, 1 error, 2 cancel
                    {
                        case BulkError.Success:
                            break;
                        case BulkError.Cancel:
                            this.bStartBulkDataTransfer = false;
                            break;
                        case BulkError.UsbDisconnect:
                            this.bStartBulkDataTransfer = false;
                            break;
                    }
                }
                else
                {
                    Thread.Sleep(1);
                }
            }

            this.bBulkTransferThread = false;
            this.bulkTransferThread = null;
        }

        /// <summary>
        /// Sends the active buffer nRepeatLimit times. File data and repeats = 0 send once; repeats
        /// = N sends 2N passes, with even passes forward and odd passes reverse. For example,
        /// repeats = 3 gives F, R, F, R, F, R. Each pass first checks USB and the start flag. A
        /// chunk failure sets sendMData false and ends the loop, and the method still returns
        /// Success.
        /// </summary>
        private int BulkTransfer()
        {
            // repeat is done by sending the load data in to the xfrbuffer multiple times
            // there is no signal from the controller to ease the protocol

            if ((bMotionFileLoaded == true) && (motionFileBuff == null))
            {
                return (int)BulkError.Cancel; // something bad is going on with USB transfer return error
            }

            if ((this.motionBuffer == null))
            {
                return (int)BulkError.Cancel; // something bad is going on with USB transfer return error
            }

            // With file data the repeat count is ignored and the buffer goes out exactly once.
            int nRepeatLimit = (this.repeats == 0 || this.bMotionFileLoaded) ? 1 : this.repeats * 2;

            // j represents the time function of the repeats
            for (int j = 0; j < nRepeatLimit; j++)
            {
                if (!usbComm.UsbConnected)
                {
                    return (int)BulkError.UsbDisconnect; // something bad is going on with USB transfer return error
                }

                // The flag is cleared by a cancel request. OK returns Cancel; choosing Cancel in
                // the dialog sets the flag again and continues the transfer.
                if (this.bStartBulkDataTransfer == false)
                {
                    DialogResult msgCancel = MessageBox.Show("Cancel could cause following error, check servo errors and home.",
                                                            "Cancel", MessageBoxButtons.OKCancel);
                    if (msgCancel == DialogResult.OK)
                    {
                        return (int)BulkError.Cancel; // bulkTransfer Cancel
                    }

                    this.bStartBulkDataTransfer = true;
                }

                if ((this.bMotionFileLoaded == true))
                {
                    if (SendBulkMData(motionFileBuff) == false)
                    {
                        sendMData = false;
                        break;
                    }

                    this.totalBytes = this.totalBytes + motionBufferLength;
                }
                else
                {
                    if ((j % 2) == 0)
                    {
                        if (SendBulkMData(motionBuffer) == false)
                        {
                            sendMData = false;
                            break;
                        }

                        // Pass 0 is not added here because GenerateMotionPackets already counted
                        // the forward length.
                        if (j > 0)
                        {
                            this.totalBytes = this.totalBytes + motionBufferLength;
                        }
                    }
                    else
                    {
                        if (SendBulkMData(motionBufferReverse) == false)
                        {
                            sendMData = false;
                            break;
                        }

                        this.totalBytes = this.totalBytes + motionBufferLength;
                    }
                }

                sendMData = true;

				//Give the controller some time to run on the preloaded data
                if ((j % 2) != 0 && this.chBxPacketCompression.Enabled && nRepeatLimit > 1)
                {
                    while (this.statusPacket.Page.FPGAB0 < 0x80)
                    {
                        Thread.Sleep(5);
                    }

                    while (this.statusPacket.Page.FPGAB0 >= 0x80)
                    {
                        Thread.Sleep(5);
                        if (this.statusPacket.Page.FPGAB0 < 0x80 )
                        {
                            this.usbComm.FifoClear();  // something bad happened with the engraver, clear the packet buffer
                            Thread.Sleep(5);
                        }
                    }
                }
            } // end next
            
            this.bStartBulkDataTransfer = false;
            return (int)BulkError.Success;
        }

        /// <summary>
        /// Sends the valid part of mdata, whose length is chosen by bMotionFileLoaded, in slices of
        /// at most dataBufferSize bytes. Between slices it may start the FPGA, and the last slice
        /// always reaches the start check. For example, 120000 uncompressed bytes go out as 51100,
        /// 51100 and 17800. The first two never meet the 511994 threshold, and after the third
        /// nStartByte equals the length, which forces the start check. Returns false when a send
        /// throws.
        /// </summary>
        private bool SendBulkMData(byte[] mdata)
        {
            int nStartByte = 0;
            int nTempByte = bMotionFileLoaded ? motionFileBuffLength : motionBufferLength;

            while (nStartByte < nTempByte)
            {
                int nbysent = (((nTempByte - nStartByte) > dataBufferSize) ? dataBufferSize : (nTempByte - nStartByte));
                // Each slice is copied into its own array because the send call takes the whole
                // array.
                byte [] temp_buffer = new byte[nbysent];
                Array.Copy (mdata, nStartByte, temp_buffer, 0, nbysent);

                try
                {
                     usbComm.Ep2OutBulkSend(temp_buffer);
                }
                catch
                {
                    return false;
                }

                nStartByte += nbysent;

				//check to see if the FPGA needs to be started to release the buffer up to the hi speed interface
                bytesTransferred = ((chBxPacketCompression.Checked == true)
                    ? bytesTransferred + 255997
                    : bytesTransferred + nbysent);
                // The gate survives only if the timer has set it and the byte threshold is met;
                // otherwise it is cleared and that tick is consumed.
                startCommandGate = (bytesTransferred + dataBufferSize >= usbFifoSize) && startCommandGate;

                // Within 100 bytes of the end counts as the final slice, so the data already
                // queued is always followed by a start attempt.
                if (startCommandGate || (nStartByte + 100 >= nTempByte))
                {
                    // The timer is paused so a tick cannot re-arm the gate during the start. The
                    // counter and gate are reset, and re-enabling restarts the 200 ms interval.
                    _timer.Enabled = false;
                    // StartFPGA is issued only while FPGAB0 is below 0x80; otherwise only the
                    // counter and gate are reset.
                    if (this.statusPacket.Page.FPGAB0 < 0x80)
                    {
                        this.usbComm.StartFPGA();
                    }

                    bytesTransferred = 0;

                    _timer.Enabled = true;
                    startCommandGate = false;
                }
            }

            return true;
        }

        /// <summary>
        /// Clears the controller FIFO before a new path is queued, then signals the poller, which
        /// hands the start flag to the bulk thread.
        /// </summary>
        private void BtnSendMData_Click(object sender, EventArgs e)
        {
            this.usbComm.FifoClear(); // We're starting a new path.  Clear the motion buffer
            btnCancelMotion.Enabled = true;
            this.bulkTransferEvent.Set();
        }

        private void btnCancelMotion_Click(object sender, EventArgs e)
        {
            this.cancelTransferEvent.Set();
        }

        /// <summary>
        /// Starts execution and zeroes totalBytes. Compression stays locked until a status tick
        /// reports FPGAB0 as zero. Invoke from the UI thread runs the label update synchronously.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            // only signal USB if it is connected
            if (usbComm.UsbConnected == true)
            {
                chBxPacketCompression.Enabled = false;
                usbComm.StartFPGA();
                this.Invoke(this.SetBulkMDataLabelDelegate,
                            "Sent Motion data to USB EP2 and Start Command ");
                totalBytes = 0;
            }
        }

        private void btnHome_Click(object sender, EventArgs args)
        {
            if (this.usbComm.UsbConnected)
            {
                try
                {
                    this.usbComm.Command(UsbEndpoint.Ep1, Command.Cmdhome, 1, 1,  // home all are on
                                          0, 0);  
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Command failed - " + ex.Message);
                    cu.Trace(ex.Message);
                }
            }
        }

        /// <summary>
        /// Setting txtRepeat to "0" fires its TextChanged handler, so repeats is reset along with
        /// the counters.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            if (usbComm.UsbConnected)
            {
                usbComm.FifoClear();
                txtMotionCount.Text = "0";
                txtRepeat.Text = "0";
                txtTotalBytes.Text = "0";
                totalBytes = 0;
                motionCount = 0;
            }

        }

        /// <summary>
        /// Text that is not an integer is logged and leaves repeats at its last value.
        /// </summary>
        private void txtRepeat_TextChanged(object sender, EventArgs args)
        {
            try
            {
                repeats = Convert.ToInt32(txtRepeat.Text.ToString());
            }
            catch (Exception ex)
            {
                cu.log("ServoGUI", ex.Message);
            }
        }

        private void chBxPacketCompression_CheckedChanged(object sender, EventArgs e)
        {
            if (usbComm.UsbConnected)
            {
                int pkcompress = chBxPacketCompression.Checked ? 1 : 0;
                usbComm.Command(UsbEndpoint.Ep1, Command.Cmdpacketcompress, (ulong)pkcompress, 0, 0, 0);
            }
        }

        /// <summary>
        /// The laser command goes out only when the box is checked; unchecking sends nothing.
        /// </summary>
        private void chxFireLaser_CheckedChanged(object sender, EventArgs e)
        {
            if (usbComm.UsbConnected && chxFireLaser.Checked)
            {
                usbComm.Command(UsbEndpoint.Ep1, Command.Cmdlaser, 1, 1, 1, 1);
            }
        }

        /// <summary>
        /// Requires a parsed file. It sends compression and laser modes, sizes motionFileBuff, lets
        /// PackagePath fill it and report the real length, marks file data active and lists it. The
        /// capacity is (steps + 1) x 14 x 2 + 100. For example, 4 steps give 5 x 14 x 2 + 100 = 240
        /// bytes. The status label is set even when no steps are loaded.
        /// </summary>
        private void btnGenFileMotion_Click(object sender, EventArgs e)
        {
            if (stepsloaded > 0)
            {
                this.Cursor = Cursors.WaitCursor;
                btnSendMData.Enabled = false;
                btnStart.Enabled = false;
                btnClear.Enabled = false;

                int pkcompress = (chBxPacketCompression.Checked == true) ? 1 : 0; // 0 uncompressed, 1 compressed

                usbComm.Command(UsbEndpoint.Ep1, Command.Cmdpacketcompress, (ulong)pkcompress, 0, 0, 0);
                if (chxFireLaser.Checked == true)
                {
                    usbComm.Command(UsbEndpoint.Ep1, Command.Cmdlaser, 1, 1, 1, 1);
                }

                // motionFileBuffLength is the capacity on the way in and is replaced by the
                // written byte count on return.
                motionFileBuffLength = (stepsloaded + 1) * 14 * 2 + 100; // this number will change based on compression being selected

                if (motionFileBuff == null)
                {
                    motionFileBuff = new byte[motionFileBuffLength];
                }
                else
                {
                    Array.Resize(ref motionFileBuff, motionFileBuffLength);
                }

                Console.WriteLine(" Package path buff size {0} steps {1}", motionFileBuffLength, stepsloaded);

                // Dwells here is the per-step column from the file, not the graph's dwells array.
                PackagePath(chBxPacketCompression.Checked, Xsteps, Ysteps, Dwells, Laser, stepsloaded, motionFileBuff, ref motionFileBuffLength);
                bMotionFileLoaded = true;
                if (motionFileBuffLength > 0)
                {
                    // Fill the list box with text numbers
                    if (chxDisplay.Checked == true)
                    {
                        DisplayMotionPackets();
                    }
                    else
                    {
                        if (motionListBox.Items.Count > 0)
                        {
                            motionListBox.Items.Clear();
                        }
                        if (chBxPacketCompression.Checked == true)
                        {
                            motionListBox.Items.Add("Packaged Compressed Data  Steps: " + stepsloaded + " - Number of bytes: " + motionFileBuffLength);
                        }
                        else
                        {
                            int numpackets = motionFileBuffLength / 14;
                            motionListBox.Items.Add("Packaged Uncompressed Data - Steps: " + stepsloaded +
                                                    " - Number of packets: " + numpackets + " - Number of Bytes: " + motionFileBuffLength);
                        }

                    }

                    btnSendMData.Enabled = true;
                    btnStart.Enabled = true;
                }
                this.Cursor = Cursors.Arrow;
                btnClear.Enabled = true;
            }

            this.Invoke(this.SetBulkMDataLabelDelegate, "Generating Bulk Motion Data from File");
        } // end sub

        // moved here for converting from VB to C#
        public int GetMotionPackets(int nType, int nAxis, int nDistanceInMils, double dVel, int nPercentJerk,
            double dTime2Ramp, ref uint[] Dwells, ref int nDwells, ref int nPacketCount,
            ref byte[] Buffer, int nBuffSize, bool bPacketCompression, bool bFireLaser, bool bSineFunction,
            int nMargin)
        {
            int i;
            for (i = 0; i < bufferSize; i++)
            {
                Buffer[i] = 0;
            }

            motionFileBuffLength = GenerateMotionData(nType, nAxis, nDistanceInMils, dVel, nPercentJerk,
                dTime2Ramp, bPacketCompression, ref nPacketCount, Buffer, nBuffSize, Dwells, ref nDwells,
                bFireLaser, bSineFunction, nMargin);

            int numpackets = motionFileBuffLength / 14;
            if (chBxPacketCompression.Checked == true)
            {
                motionListBox.Items.Add("Packaged Compressed Data - Step: " + stepsloaded + "Number of bytes: " +
                    motionFileBuffLength);
            }
            else
            {
                motionListBox.Items.Add("Packaged Uncompressed Data - Step: " + stepsloaded + "Number of packets: " + numpackets +
                    " - Number of Bytes: " +motionFileBuffLength);
            }
            
            return motionFileBuffLength;
        }

        /// <summary>
        /// Restores the saved inputs into the form. Packet display is forced off, and file
        /// packaging stays disabled until a file is loaded.
        /// </summary>
        private void MotionControl_Load(object sender, EventArgs e)
        {
            // The combo holds Motion values, so the saved int is cast back to the enum to select
            // the matching item.
            cbMotion.SelectedItem = (Motion)this.settings.Motion;
            this.DistanceTextBox.Text = this.settings.Distance.ToString();
            this.SpeedTextBox.Text = this.settings.Speed.ToString();
            this.PercentJTextBox.Text = this.settings.JerkLimit.ToString();
            this.Time2RampTextBox.Text = this.settings.TimeToRamp.ToString();
            this.txtMargin.Text = this.settings.Margin.ToString();

            this.chxDisplay.Checked = false;
            this.BxHex2.Checked = this.settings.DisplayHex;
            this.chBxPacketCompression.Checked = this.settings.PacketCompression;
            this.chxFireLaser.Checked = this.settings.FireLaser;
            this.btnGenFileMotion.Enabled = false;

            //update the max acceleration

            int SamplePercentJ = Convert.ToInt32(PercentJTextBox.Text.ToString());
            int speed = Convert.ToInt32(SpeedTextBox.Text.ToString());
            int Time2Ramp = Convert.ToInt32(Time2RampTextBox.Text.ToString());

            double JerkPercentVal = (double)(SamplePercentJ / 100.0);
            double TimeinSeconds = Time2Ramp / 1000.0;

            double Time2TroughInSecond = (double)((1 - JerkPercentVal) * TimeinSeconds);

            double TimeOfPeakInSeconds = (TimeinSeconds - Time2TroughInSecond) / 2;

            double maxacc = speed / (Time2TroughInSecond + TimeOfPeakInSeconds);
            txtBoxMaxAcc.Text = maxacc.ToString();
        }

        // FPGA feed routine methods

        private void FPGAFileText_Click(object sender, EventArgs e)
        {
            openFileDialog1.DefaultExt = ".hex";
            openFileDialog1.FileName = FPGAFileText.Text;

            if (File.Exists(FPGAFileText.Text))
            {
                openFileDialog1.InitialDirectory = Path.GetDirectoryName(FPGAFileText.Text);
            }
            else
            {
                openFileDialog1.InitialDirectory = @"c:\";
            }


            openFileDialog1.ShowDialog(this);
            FPGAFileText.Text = openFileDialog1.FileName;
            SaveFileName(FPGAFileText.Text);

        }

        /// <summary>
        /// On focus, an existing path is saved; a path that does not exist is replaced by the last
        /// saved one.
        /// </summary>
        private void FPGAFileText_Enter(object sender, EventArgs e)
        {
            if (File.Exists(FPGAFileText.Text))
                SaveFileName(FPGAFileText.Text);
            else
                FPGAFileText.Text = Properties.Settings.Default.FpgaFile;
        }

        /// <summary>
        /// Writes user settings only when the name actually changes.
        /// </summary>
        private void SaveFileName(String fileName)
        {
            if (Properties.Settings.Default.FpgaFile != fileName)
            {
                Properties.Settings.Default.FpgaFile = fileName;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Finds the device at location 3 with the given address. Major version 0 or 99 passes
        /// outright; otherwise it passes only when bits 1, 13 and 14 of info1 are all set. For
        /// example, info1 = 0x6002 passes and 0x4002 fails. No matching device returns false.
        /// </summary>
        private bool CheckServoStatus (SMARTBOARD [] devices, int addr)
        {
            int i;
            bool bError;

            for (i = 0; i < devices.Length; i++)
            {
                if (devices[i].nLocation == 3 && devices[i].nAddress == addr)
                {
                    if (devices[i].nMajorVersion == 0 ||
                        devices[i].nMajorVersion == 99)
                    {
                        return true;
                    }
                    bError = ((devices[i].info1 & (1 << 1)) != 0) &&    // Drive Fault
                             ((devices[i].info1 & (1 << 13)) != 0) &&   // I2T Fault
                             ((devices[i].info1 & (1 << 14)) != 0);   // Drive Enabled
                    return bError;
                }
            }

            return false;
        }

        /// <summary>
        /// The increment comes from the byte-count box, with 0 raised to 1. Negative values pass
        /// through, and ProcWriteBytes then sends nothing. While theSourceIndex is zero the file is
        /// parsed first in collect-only mode, which also sends the first increment; later clicks
        /// send the next increment from the current offset.
        /// </summary>
        private void buttonByteFeed_Click(object sender, EventArgs e)
        {
            theByteIncrement = System.Convert.ToInt32(textBoxFPGAByteCount.Text);
            if (theByteIncrement == 0)
                theByteIncrement = 1;

            if ( theSourceIndex == 0)
            {
                parseFirst = true;
                ParseFPGADataAndForceFeed();
            }
            else
                ProcWriteBytes();

        }

        /// <summary>
        /// Streams the whole file in packets and resets the byte-feed offset so the next byte feed
        /// re-parses the file.
        /// </summary>
        private void FPGAForceFeed_Click( object sender, EventArgs e)
        {
            ParseFPGADataAndForceFeed();
            SaveFileName(FPGAFileText.Text);
            theSourceIndex = 0;
        }

        /// <summary>
        /// Refuses to start while a parse thread is running. The servos at 0x64 and 0x65 must pass
        /// CheckServoStatus, USB must be connected and the file must exist. It then starts
        /// ParseAndWrite on a new thread and disables the feed buttons, which that thread
        /// re-enables when it finishes.
        /// </summary>
        private bool ParseFPGADataAndForceFeed()
        {

           if(  (parseThread != null) && parseThread.ThreadState == System.Threading.ThreadState.Running)
            {
                MessageBox.Show("Parsing Thread Running");
                return false;
            }
            
            SMARTBOARD[] devices =  usbComm.PeripheralDevices();

            if (CheckServoStatus(devices, (int)0x64) == false)
            {
                MessageBox.Show("Try homing X-axis.");
                return false;
            }
             if (CheckServoStatus(devices, (int)0x65) == false)
             {
                MessageBox.Show("Try homing Y-axis.");
                return false;
            }

            if ( usbComm.UsbConnected == false)
            {
                MessageBox.Show("No USB Connection Here!", "USB Error",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
 
            if (!File.Exists(FPGAFileText.Text))
            {
                MessageBox.Show("File not found: " + FPGAFileText.Text, "File not found", 
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            parseThread = new System.Threading.Thread(ParseAndWrite);
            parseThread.Start();

            EnableFPGAButtons(false);
            
            return true;
        }

        /// <summary>
        /// Each call starts a new thread for one increment, so rapid clicks can overlap on theBytes
        /// and theSourceIndex.
        /// </summary>
        public void ProcWriteBytes()
        {
            if (theByteIncrement > 0)
            {
                var thread = new System.Threading.Thread(WriteBytesIncrement);
                thread.Start();
            }
        }

        /// <summary>
        /// Reads the hex file line by line, splitting on spaces and tabs. Each line yields bytes
        /// until a token ending in ';' or a token with a non-hex character. For example, "A0 0B
        /// 7C;" yields A0, 0B and 7C. Unless parseFirst is set, the list is sent once it reaches
        /// packetSize or the file ends, retrying with a FIFO clear until the send succeeds.
        /// Per-line parse errors are logged and skipped.
        /// </summary>
        public void ParseAndWrite()
        {
            string[] stuff = new string[10];

            StreamReader fpgainput = new System.IO.StreamReader(FPGAFileText.Text, Encoding.UTF8);
            try
            {
            do
            {
                try
                {
                    string buffer = fpgainput.ReadLine();
                    // Inside a do-while, continue jumps to the end-of-stream test instead of
                    // skipping it.
                    if (buffer == null) continue;
                    stuff = buffer.Split(new Char[] { ' ', '\t' });
                    for (int i = 0; i < stuff.Length; i++)
                    {
                        if (stuff[i].Length > 0)
                        {
                            // 0 length strings are result of the multiple space delimiters
                            if (stuff[i].Length == 3 && stuff[i][2] == ';')
                            {
                                string hexstuff;
                                int hex;
                                hexstuff = stuff[i].Substring(0, 2);
                                hex = Convert.ToInt32(hexstuff, 16);
                                theBytes.Add((byte)hex);
                                break;
                            }


                            bool bIsHex;
                            bIsHex = true;
                            for (int j = 0; j < stuff[i].Length; j++)
                            {
                                if (Uri.IsHexDigit(stuff[i][j]) != true)
                                {
                                    bIsHex = false;
                                    break;
                                }
                            }
                            // The first non-hex token ends the line, so trailing comments or
                            // labels are not parsed.
                            if (bIsHex == false) break;
                            

                            // Casting to byte keeps the low 8 bits. For example, "1FF" parses to
                            // 0x1FF and is stored as 0xFF.
                            int value = Convert.ToInt32(stuff[i], 16);
                            theBytes.Add((byte)value);
                        }
                    }
                }
                catch
                {
                    Console.WriteLine("Mystery exception.");
                }

                // if we have a packet or the end of the file, send it.
                if (theBytes.Count != 0 && !parseFirst)
                {
                    if (theBytes.Count >= packetSize || fpgainput.EndOfStream == true)
                    {
                        while (usbComm.Ep2OutBulkSend(theBytes.ToArray()) == false)
                        {
                            Console.WriteLine("EP2Out fails, FIFO-clear");
                            this.usbComm.FifoClear();
                       }
                        theBytes.Clear();
                    }
                }

            } while (!fpgainput.EndOfStream);
            }
            catch (Exception ex)
            {
                Console.WriteLine("FPGA feed stopped: {0}", ex.Message);
            }
            finally
            {
                fpgainput.Close();
            }
            
            fpgainput.Close();
            // After a collect-only parse, the first increment is sent and the mode is switched
            // off.
            if (parseFirst)
            {
                ProcWriteBytes();
                parseFirst = false;
            }

            EnableFPGAButtons(true);
            
        }

        /// <summary>
        /// Copies up to theByteIncrement bytes from theSourceIndex, clamped to what remains, and
        /// sends them. For example, with 10 bytes and an increment of 4, clicks send bytes 0–3, 4–7
        /// and 8–9. The third click clears the list because 8 + 4 &gt; 10. From then on the offset
        /// is past the end, so later clicks send empty arrays until HomeXY or Force Feed reset it
        /// to zero.
        /// </summary>
        private void WriteBytesIncrement()
        {
            if (theByteIncrement > 0)
            {
                byte[] newbytes;
                newbytes = new byte[Math.Max(0, Math.Min(theByteIncrement, theBytes.Count - theSourceIndex))];
                Array.Copy(theBytes.ToArray(), Math.Min(theSourceIndex, theBytes.Count), newbytes, 0, newbytes.Length);
                if (usbComm.Ep2OutBulkSend(newbytes) == true)
                {
                    if ((theSourceIndex + theByteIncrement) > theBytes.Count)
                    {
                        theBytes.Clear();
                    }
                 }
                else
                {
                    Console.WriteLine("EP2Out Error bytes {0}", theByteIncrement);
                }

                for (int i = 0; i < newbytes.Length; i++)
                {
                    Console.WriteLine("EP2Out byte no: {0} value: {1:X}", theSourceIndex + i, newbytes[i]);
                }
                // The offset advances by the requested increment even when fewer bytes were sent
                // or the send failed.
                theSourceIndex += theByteIncrement;
            }

            EnableFPGAButtons(true);
        }
        /// <summary>
        /// Clears the FIFO and homes both axes. Resetting the offset makes the next byte feed
        /// re-parse the file from the start.
        /// </summary>
        private void HomeXY_Click(object sender, EventArgs e)
        {
            if (!usbComm.UsbConnected)
            {
                MessageBox.Show("No USB Connection Here!", "USB Error",
                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            usbComm.FifoClear();
            usbComm.HomeXY();
            theSourceIndex = 0;
        }

        //This method serializes the enabling and disabling the buttons on their correct thread.
        private void EnableFPGAButtons(bool bEnable)
        {
            // delegate the call
            if (this.InvokeRequired)
            {
                // Re-enters through Invoke on the UI thread. Invoke waits for the call to finish,
                // so the worker thread only continues after the buttons change.
                this.Invoke(new Action(() => EnableFPGAButtons(bEnable)));
                return;
            }

            FPGAForceFeed.Enabled = bEnable;
            buttonByteFeed.Enabled = bEnable;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places every child control and wires its event handlers. The motion combo is
        /// bound to the Motion values, Show X and Y starts checked so loaded files draw as
        /// trajectories, and txtRepeat's "1" is overwritten with "0" by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.chxFireLaser = new System.Windows.Forms.CheckBox();
            this.PrevButton = new System.Windows.Forms.Button();
            this.NextButton = new System.Windows.Forms.Button();
            this.chBxPacketCompression = new System.Windows.Forms.CheckBox();
            this.label13 = new System.Windows.Forms.Label();
            this.txtRepeat = new System.Windows.Forms.TextBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.lbPosition = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.txtMotionCount = new System.Windows.Forms.TextBox();
            this.txtTotalBytes = new System.Windows.Forms.TextBox();
            this.btnStart = new System.Windows.Forms.Button();
            this.BtnLoadMotionData = new System.Windows.Forms.Button();
            this.LblSendBulkStatus = new System.Windows.Forms.Label();
            this.BxHex2 = new System.Windows.Forms.CheckBox();
            this.btnSendMData = new System.Windows.Forms.Button();
            this.Time2RampTextBox = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.PercentJTextBox = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lblMotion = new System.Windows.Forms.Label();
            this.SpeedTextBox = new System.Windows.Forms.TextBox();
            this.DistanceTextBox = new System.Windows.Forms.TextBox();
            this.BtnGenerateMotion = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.motionListBox = new System.Windows.Forms.ListBox();
            this.chxDisplay = new System.Windows.Forms.CheckBox();
            this.txtMargin = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnHome = new System.Windows.Forms.Button();
            this.btnCancelMotion = new System.Windows.Forms.Button();
            this.btnGenFileMotion = new System.Windows.Forms.Button();
            this.cbMotion = new System.Windows.Forms.ComboBox();
            this.txtBoxMaxAcc = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tabAcc = new System.Windows.Forms.TabPage();
            this.zgAcc = new ZedGraph.ZedGraphControl();
            this.tabVelocity = new System.Windows.Forms.TabPage();
            this.zgVelocity = new ZedGraph.ZedGraphControl();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPosition = new System.Windows.Forms.TabPage();
            this.zgPosition = new ZedGraph.ZedGraphControl();
            this.tabXYPlot = new System.Windows.Forms.TabPage();
            this.zedGraphXYPlot = new ZedGraph.ZedGraphControl();
            this.chxShowMarkers = new System.Windows.Forms.CheckBox();
            this.chxShowXY = new System.Windows.Forms.CheckBox();
            this.FPGAForceFeed = new System.Windows.Forms.Button();
            this.FPGAFileText = new System.Windows.Forms.TextBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.HomeXY = new System.Windows.Forms.Button();
            this.textBoxFPGAByteCount = new System.Windows.Forms.TextBox();
            this.buttonByteFeed = new System.Windows.Forms.Button();
            this.panel3.SuspendLayout();
            this.tabAcc.SuspendLayout();
            this.tabVelocity.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPosition.SuspendLayout();
            this.tabXYPlot.SuspendLayout();
            this.SuspendLayout();
            // 
            // chxFireLaser
            // 
            this.chxFireLaser.AutoSize = true;
            this.chxFireLaser.Location = new System.Drawing.Point(22, 118);
            this.chxFireLaser.Name = "chxFireLaser";
            this.chxFireLaser.Size = new System.Drawing.Size(72, 17);
            this.chxFireLaser.TabIndex = 72;
            this.chxFireLaser.Text = "Fire Laser";
            this.chxFireLaser.UseVisualStyleBackColor = true;
            this.chxFireLaser.CheckedChanged += new System.EventHandler(this.chxFireLaser_CheckedChanged);
            // 
            // PrevButton
            // 
            this.PrevButton.Enabled = false;
            this.PrevButton.Location = new System.Drawing.Point(741, 56);
            this.PrevButton.Name = "PrevButton";
            this.PrevButton.Size = new System.Drawing.Size(71, 25);
            this.PrevButton.TabIndex = 86;
            this.PrevButton.Text = "Previous";
            this.PrevButton.UseVisualStyleBackColor = true;
            this.PrevButton.Click += new System.EventHandler(this.PrevButton_Click);
            // 
            // NextButton
            // 
            this.NextButton.Enabled = false;
            this.NextButton.Location = new System.Drawing.Point(818, 56);
            this.NextButton.Name = "NextButton";
            this.NextButton.Size = new System.Drawing.Size(56, 25);
            this.NextButton.TabIndex = 85;
            this.NextButton.Text = "Next";
            this.NextButton.UseVisualStyleBackColor = true;
            this.NextButton.Click += new System.EventHandler(this.NextButton_Click);
            // 
            // chBxPacketCompression
            // 
            this.chBxPacketCompression.AutoSize = true;
            this.chBxPacketCompression.Location = new System.Drawing.Point(22, 95);
            this.chBxPacketCompression.Name = "chBxPacketCompression";
            this.chBxPacketCompression.Size = new System.Drawing.Size(123, 17);
            this.chBxPacketCompression.TabIndex = 84;
            this.chBxPacketCompression.Text = "Packet Compression";
            this.chBxPacketCompression.UseVisualStyleBackColor = true;
            this.chBxPacketCompression.CheckedChanged += new System.EventHandler(this.chBxPacketCompression_CheckedChanged);
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(129, 603);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(48, 21);
            this.label13.TabIndex = 83;
            this.label13.Text = "Repeat";
            // 
            // txtRepeat
            // 
            this.txtRepeat.Location = new System.Drawing.Point(175, 599);
            this.txtRepeat.Name = "txtRepeat";
            this.txtRepeat.Size = new System.Drawing.Size(55, 20);
            this.txtRepeat.TabIndex = 82;
            this.txtRepeat.Text = "1";
            this.txtRepeat.TextChanged += new System.EventHandler(this.txtRepeat_TextChanged);
            // 
            // btnClear
            // 
            this.btnClear.AutoSize = true;
            this.btnClear.Enabled = false;
            this.btnClear.Location = new System.Drawing.Point(790, 593);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(82, 30);
            this.btnClear.TabIndex = 81;
            this.btnClear.Text = "Clear Motion";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // lbPosition
            // 
            this.lbPosition.Location = new System.Drawing.Point(486, 603);
            this.lbPosition.Name = "lbPosition";
            this.lbPosition.Size = new System.Drawing.Size(300, 21);
            this.lbPosition.TabIndex = 80;
            this.lbPosition.Text = "X:";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(259, 614);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(74, 21);
            this.label12.TabIndex = 79;
            this.label12.Text = "Motion Count";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(259, 592);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(74, 21);
            this.label11.TabIndex = 78;
            this.label11.Text = "Total Bytes";
            // 
            // txtMotionCount
            // 
            this.txtMotionCount.Location = new System.Drawing.Point(337, 613);
            this.txtMotionCount.Name = "txtMotionCount";
            this.txtMotionCount.Size = new System.Drawing.Size(58, 20);
            this.txtMotionCount.TabIndex = 77;
            this.txtMotionCount.Text = "0";
            // 
            // txtTotalBytes
            // 
            this.txtTotalBytes.Location = new System.Drawing.Point(337, 588);
            this.txtTotalBytes.Name = "txtTotalBytes";
            this.txtTotalBytes.Size = new System.Drawing.Size(58, 20);
            this.txtTotalBytes.TabIndex = 76;
            this.txtTotalBytes.Text = "0";
            // 
            // btnStart
            // 
            this.btnStart.AutoSize = true;
            this.btnStart.Enabled = false;
            this.btnStart.Location = new System.Drawing.Point(417, 594);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(59, 30);
            this.btnStart.TabIndex = 75;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // BtnLoadMotionData
            // 
            this.BtnLoadMotionData.Location = new System.Drawing.Point(741, 21);
            this.BtnLoadMotionData.Name = "BtnLoadMotionData";
            this.BtnLoadMotionData.Size = new System.Drawing.Size(133, 33);
            this.BtnLoadMotionData.TabIndex = 74;
            this.BtnLoadMotionData.Text = "Load Motion File";
            this.BtnLoadMotionData.UseVisualStyleBackColor = true;
            this.BtnLoadMotionData.Click += new System.EventHandler(this.BtnLoadMotionData_Click);
            // 
            // LblSendBulkStatus
            // 
            this.LblSendBulkStatus.AutoSize = true;
            this.LblSendBulkStatus.Location = new System.Drawing.Point(25, 667);
            this.LblSendBulkStatus.Name = "LblSendBulkStatus";
            this.LblSendBulkStatus.Size = new System.Drawing.Size(106, 13);
            this.LblSendBulkStatus.TabIndex = 73;
            this.LblSendBulkStatus.Text = "Bulk Transfer Status:";
            // 
            // BxHex2
            // 
            this.BxHex2.AutoSize = true;
            this.BxHex2.Location = new System.Drawing.Point(22, 76);
            this.BxHex2.Name = "BxHex2";
            this.BxHex2.Size = new System.Drawing.Size(82, 17);
            this.BxHex2.TabIndex = 71;
            this.BxHex2.Text = "Display Hex";
            this.BxHex2.UseVisualStyleBackColor = true;
            this.BxHex2.CheckedChanged += new System.EventHandler(this.BxHex2_CheckedChanged);
            // 
            // btnSendMData
            // 
            this.btnSendMData.AutoSize = true;
            this.btnSendMData.Enabled = false;
            this.btnSendMData.Location = new System.Drawing.Point(25, 584);
            this.btnSendMData.Name = "btnSendMData";
            this.btnSendMData.Size = new System.Drawing.Size(91, 30);
            this.btnSendMData.TabIndex = 70;
            this.btnSendMData.Text = "Send Motion";
            this.btnSendMData.UseVisualStyleBackColor = true;
            this.btnSendMData.Click += new System.EventHandler(this.BtnSendMData_Click);
            // 
            // Time2RampTextBox
            // 
            this.Time2RampTextBox.Location = new System.Drawing.Point(490, 49);
            this.Time2RampTextBox.Name = "Time2RampTextBox";
            this.Time2RampTextBox.Size = new System.Drawing.Size(58, 20);
            this.Time2RampTextBox.TabIndex = 68;
            this.Time2RampTextBox.Text = "0";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(487, 26);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(77, 21);
            this.label9.TabIndex = 67;
            this.label9.Text = "Ramp (msec)";
            // 
            // PercentJTextBox
            // 
            this.PercentJTextBox.Location = new System.Drawing.Point(410, 49);
            this.PercentJTextBox.Name = "PercentJTextBox";
            this.PercentJTextBox.Size = new System.Drawing.Size(48, 20);
            this.PercentJTextBox.TabIndex = 66;
            this.PercentJTextBox.Text = "0";
            this.PercentJTextBox.TextChanged += new System.EventHandler(this.PercentJTextBox_TextChanged);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(410, 26);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(76, 21);
            this.label8.TabIndex = 65;
            this.label8.Text = "Jerk  Limit (%)";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(337, 26);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(67, 21);
            this.label7.TabIndex = 64;
            this.label7.Text = "Speed (IPS)";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(255, 26);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(103, 21);
            this.label6.TabIndex = 63;
            this.label6.Text = "Distance (mils)";
            // 
            // lblMotion
            // 
            this.lblMotion.Location = new System.Drawing.Point(177, 26);
            this.lblMotion.Name = "lblMotion";
            this.lblMotion.Size = new System.Drawing.Size(53, 21);
            this.lblMotion.TabIndex = 61;
            this.lblMotion.Text = "Motion";
            // 
            // SpeedTextBox
            // 
            this.SpeedTextBox.Location = new System.Drawing.Point(337, 49);
            this.SpeedTextBox.Name = "SpeedTextBox";
            this.SpeedTextBox.Size = new System.Drawing.Size(58, 20);
            this.SpeedTextBox.TabIndex = 60;
            this.SpeedTextBox.Text = "0";
            // 
            // DistanceTextBox
            // 
            this.DistanceTextBox.Location = new System.Drawing.Point(255, 49);
            this.DistanceTextBox.Name = "DistanceTextBox";
            this.DistanceTextBox.Size = new System.Drawing.Size(58, 20);
            this.DistanceTextBox.TabIndex = 59;
            this.DistanceTextBox.Text = "0";
            // 
            // BtnGenerateMotion
            // 
            this.BtnGenerateMotion.Location = new System.Drawing.Point(20, 21);
            this.BtnGenerateMotion.Name = "BtnGenerateMotion";
            this.BtnGenerateMotion.Size = new System.Drawing.Size(118, 32);
            this.BtnGenerateMotion.TabIndex = 57;
            this.BtnGenerateMotion.Text = "Generate Motion";
            this.BtnGenerateMotion.UseVisualStyleBackColor = true;
            this.BtnGenerateMotion.Click += new System.EventHandler(this.BtnGenerateMotion_Click);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.Controls.Add(this.motionListBox);
            this.panel3.Location = new System.Drawing.Point(28, 686);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(848, 204);
            this.panel3.TabIndex = 88;
            // 
            // motionListBox
            // 
            this.motionListBox.FormattingEnabled = true;
            this.motionListBox.Location = new System.Drawing.Point(13, 8);
            this.motionListBox.Name = "motionListBox";
            this.motionListBox.Size = new System.Drawing.Size(821, 186);
            this.motionListBox.TabIndex = 0;
            // 
            // chxDisplay
            // 
            this.chxDisplay.AutoSize = true;
            this.chxDisplay.Location = new System.Drawing.Point(22, 59);
            this.chxDisplay.Name = "chxDisplay";
            this.chxDisplay.Size = new System.Drawing.Size(152, 17);
            this.chxDisplay.TabIndex = 89;
            this.chxDisplay.Text = "Display Packet Information";
            this.chxDisplay.UseVisualStyleBackColor = true;
            // 
            // txtMargin
            // 
            this.txtMargin.Location = new System.Drawing.Point(659, 50);
            this.txtMargin.Name = "txtMargin";
            this.txtMargin.Size = new System.Drawing.Size(58, 20);
            this.txtMargin.TabIndex = 91;
            this.txtMargin.Text = "0";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(659, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 21);
            this.label1.TabIndex = 90;
            this.label1.Text = "Margin (mils)";
            // 
            // btnHome
            // 
            this.btnHome.AutoSize = true;
            this.btnHome.Enabled = false;
            this.btnHome.Location = new System.Drawing.Point(790, 629);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new System.Drawing.Size(82, 30);
            this.btnHome.TabIndex = 92;
            this.btnHome.Text = "Home";
            this.btnHome.UseVisualStyleBackColor = true;
            this.btnHome.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // btnCancelMotion
            // 
            this.btnCancelMotion.AutoSize = true;
            this.btnCancelMotion.Enabled = false;
            this.btnCancelMotion.Location = new System.Drawing.Point(25, 620);
            this.btnCancelMotion.Name = "btnCancelMotion";
            this.btnCancelMotion.Size = new System.Drawing.Size(91, 30);
            this.btnCancelMotion.TabIndex = 93;
            this.btnCancelMotion.Text = "Cancel Motion";
            this.btnCancelMotion.UseVisualStyleBackColor = true;
            this.btnCancelMotion.Click += new System.EventHandler(this.btnCancelMotion_Click);
            // 
            // btnGenFileMotion
            // 
            this.btnGenFileMotion.Location = new System.Drawing.Point(741, 83);
            this.btnGenFileMotion.Name = "btnGenFileMotion";
            this.btnGenFileMotion.Size = new System.Drawing.Size(133, 33);
            this.btnGenFileMotion.TabIndex = 95;
            this.btnGenFileMotion.Text = "Generate Motion File";
            this.btnGenFileMotion.UseVisualStyleBackColor = true;
            this.btnGenFileMotion.Click += new System.EventHandler(this.btnGenFileMotion_Click);
            // 
            // cbMotion
            // 
            this.cbMotion.Location = new System.Drawing.Point(0, 0);
            this.cbMotion.Name = "cbMotion";
            this.cbMotion.Size = new System.Drawing.Size(121, 21);
            this.cbMotion.TabIndex = 105;
            this.cbMotion.DataSource = Enum.GetValues(typeof(Motion));
            // 
            // txtBoxMaxAcc
            // 
            this.txtBoxMaxAcc.Location = new System.Drawing.Point(565, 49);
            this.txtBoxMaxAcc.Name = "txtBoxMaxAcc";
            this.txtBoxMaxAcc.Size = new System.Drawing.Size(58, 20);
            this.txtBoxMaxAcc.TabIndex = 98;
            this.txtBoxMaxAcc.Text = "0";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(565, 26);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 21);
            this.label2.TabIndex = 99;
            this.label2.Text = "Max Acc";
            // 
            // tabAcc
            // 
            this.tabAcc.Controls.Add(this.zgAcc);
            this.tabAcc.Location = new System.Drawing.Point(4, 22);
            this.tabAcc.Name = "tabAcc";
            this.tabAcc.Size = new System.Drawing.Size(839, 403);
            this.tabAcc.TabIndex = 2;
            this.tabAcc.Text = "Acceleration";
            this.tabAcc.UseVisualStyleBackColor = true;
            // 
            // zgAcc
            // 
            this.zgAcc.EditButtons = System.Windows.Forms.MouseButtons.Left;
            this.zgAcc.Location = new System.Drawing.Point(4, 12);
            this.zgAcc.Name = "zgAcc";
            this.zgAcc.PanModifierKeys = System.Windows.Forms.Keys.Shift;
            this.zgAcc.ScrollGrace = 0D;
            this.zgAcc.ScrollMaxX = 0D;
            this.zgAcc.ScrollMaxY = 0D;
            this.zgAcc.ScrollMaxY2 = 0D;
            this.zgAcc.ScrollMinX = 0D;
            this.zgAcc.ScrollMinY = 0D;
            this.zgAcc.ScrollMinY2 = 0D;
            this.zgAcc.Size = new System.Drawing.Size(830, 378);
            this.zgAcc.TabIndex = 104;
            // 
            // tabVelocity
            // 
            this.tabVelocity.Controls.Add(this.zgVelocity);
            this.tabVelocity.Location = new System.Drawing.Point(4, 22);
            this.tabVelocity.Name = "tabVelocity";
            this.tabVelocity.Padding = new System.Windows.Forms.Padding(3);
            this.tabVelocity.Size = new System.Drawing.Size(839, 403);
            this.tabVelocity.TabIndex = 1;
            this.tabVelocity.Text = "Velocity";
            this.tabVelocity.UseVisualStyleBackColor = true;
            // 
            // zgVelocity
            // 
            this.zgVelocity.EditButtons = System.Windows.Forms.MouseButtons.Left;
            this.zgVelocity.Location = new System.Drawing.Point(4, 12);
            this.zgVelocity.Name = "zgVelocity";
            this.zgVelocity.PanModifierKeys = System.Windows.Forms.Keys.Shift;
            this.zgVelocity.ScrollGrace = 0D;
            this.zgVelocity.ScrollMaxX = 0D;
            this.zgVelocity.ScrollMaxY = 0D;
            this.zgVelocity.ScrollMaxY2 = 0D;
            this.zgVelocity.ScrollMinX = 0D;
            this.zgVelocity.ScrollMinY = 0D;
            this.zgVelocity.ScrollMinY2 = 0D;
            this.zgVelocity.Size = new System.Drawing.Size(830, 378);
            this.zgVelocity.TabIndex = 104;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPosition);
            this.tabControl.Controls.Add(this.tabVelocity);
            this.tabControl.Controls.Add(this.tabAcc);
            this.tabControl.Controls.Add(this.tabXYPlot);
            this.tabControl.Location = new System.Drawing.Point(25, 141);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(847, 429);
            this.tabControl.TabIndex = 100;
            // 
            // tabPosition
            // 
            this.tabPosition.Controls.Add(this.zgPosition);
            this.tabPosition.Location = new System.Drawing.Point(4, 22);
            this.tabPosition.Name = "tabPosition";
            this.tabPosition.Padding = new System.Windows.Forms.Padding(3);
            this.tabPosition.Size = new System.Drawing.Size(839, 403);
            this.tabPosition.TabIndex = 0;
            this.tabPosition.Text = "Position";
            this.tabPosition.UseVisualStyleBackColor = true;
            // 
            // zgPosition
            // 
            this.zgPosition.EditButtons = System.Windows.Forms.MouseButtons.Left;
            this.zgPosition.Location = new System.Drawing.Point(12, 19);
            this.zgPosition.Name = "zgPosition";
            this.zgPosition.PanModifierKeys = System.Windows.Forms.Keys.Shift;
            this.zgPosition.ScrollGrace = 0D;
            this.zgPosition.ScrollMaxX = 0D;
            this.zgPosition.ScrollMaxY = 0D;
            this.zgPosition.ScrollMaxY2 = 0D;
            this.zgPosition.ScrollMinX = 0D;
            this.zgPosition.ScrollMinY = 0D;
            this.zgPosition.ScrollMinY2 = 0D;
            this.zgPosition.Size = new System.Drawing.Size(821, 378);
            this.zgPosition.TabIndex = 103;
            // 
            // tabXYPlot
            // 
            this.tabXYPlot.Controls.Add(this.zedGraphXYPlot);
            this.tabXYPlot.Location = new System.Drawing.Point(4, 22);
            this.tabXYPlot.Name = "tabXYPlot";
            this.tabXYPlot.Size = new System.Drawing.Size(839, 403);
            this.tabXYPlot.TabIndex = 3;
            this.tabXYPlot.Text = "X-Y Plot";
            this.tabXYPlot.UseVisualStyleBackColor = true;
            // 
            // zedGraphXYPlot
            // 
            this.zedGraphXYPlot.EditButtons = System.Windows.Forms.MouseButtons.Left;
            this.zedGraphXYPlot.Location = new System.Drawing.Point(4, 12);
            this.zedGraphXYPlot.Name = "zedGraphXYPlot";
            this.zedGraphXYPlot.PanModifierKeys = System.Windows.Forms.Keys.Shift;
            this.zedGraphXYPlot.ScrollGrace = 0D;
            this.zedGraphXYPlot.ScrollMaxX = 0D;
            this.zedGraphXYPlot.ScrollMaxY = 0D;
            this.zedGraphXYPlot.ScrollMaxY2 = 0D;
            this.zedGraphXYPlot.ScrollMinX = 0D;
            this.zedGraphXYPlot.ScrollMinY = 0D;
            this.zedGraphXYPlot.ScrollMinY2 = 0D;
            this.zedGraphXYPlot.Size = new System.Drawing.Size(830, 378);
            this.zedGraphXYPlot.TabIndex = 105;
            // 
            // chxShowMarkers
            // 
            this.chxShowMarkers.AutoSize = true;
            this.chxShowMarkers.Location = new System.Drawing.Point(774, 571);
            this.chxShowMarkers.Name = "chxShowMarkers";
            this.chxShowMarkers.Size = new System.Drawing.Size(93, 17);
            this.chxShowMarkers.TabIndex = 101;
            this.chxShowMarkers.Text = "Show markers";
            this.chxShowMarkers.UseVisualStyleBackColor = true;
            this.chxShowMarkers.CheckedChanged += new System.EventHandler(this.chxShowMarkers_CheckedChanged);
            // 
            // chxShowXY
            // 
            this.chxShowXY.AutoSize = true;
            this.chxShowXY.Checked = true;
            this.chxShowXY.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chxShowXY.Location = new System.Drawing.Point(662, 571);
            this.chxShowXY.Name = "chxShowXY";
            this.chxShowXY.Size = new System.Drawing.Size(94, 17);
            this.chxShowXY.TabIndex = 102;
            this.chxShowXY.Text = "Show X and Y";
            this.chxShowXY.UseVisualStyleBackColor = true;
            this.chxShowXY.CheckedChanged += new System.EventHandler(this.chxShowXY_CheckedChanged);
            // 
            // FPGAForceFeed
            // 
            this.FPGAForceFeed.AutoSize = true;
            this.FPGAForceFeed.Location = new System.Drawing.Point(615, 86);
            this.FPGAForceFeed.Name = "FPGAForceFeed";
            this.FPGAForceFeed.Size = new System.Drawing.Size(102, 30);
            this.FPGAForceFeed.TabIndex = 103;
            this.FPGAForceFeed.Text = "FPGA Force Feed";
            this.FPGAForceFeed.UseVisualStyleBackColor = true;
            this.FPGAForceFeed.Click += new System.EventHandler(this.FPGAForceFeed_Click);
            // 
            // FPGAFileText
            // 
            this.FPGAFileText.Location = new System.Drawing.Point(372, 93);
            this.FPGAFileText.Name = "FPGAFileText";
            this.FPGAFileText.Size = new System.Drawing.Size(237, 20);
            this.FPGAFileText.TabIndex = 104;
            this.FPGAFileText.Click += new System.EventHandler(this.FPGAFileText_Click);
            this.FPGAFileText.Enter += new System.EventHandler(this.FPGAFileText_Enter);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // HomeXY
            // 
            this.HomeXY.AutoSize = true;
            this.HomeXY.Location = new System.Drawing.Point(264, 86);
            this.HomeXY.Name = "HomeXY";
            this.HomeXY.Size = new System.Drawing.Size(102, 30);
            this.HomeXY.TabIndex = 106;
            this.HomeXY.Text = "HomeXY";
            this.HomeXY.UseVisualStyleBackColor = true;
            this.HomeXY.Click += new System.EventHandler(this.HomeXY_Click);
            // 
            // textBoxFPGAByteCount
            // 
            this.textBoxFPGAByteCount.Location = new System.Drawing.Point(551, 128);
            this.textBoxFPGAByteCount.Name = "textBoxFPGAByteCount";
            this.textBoxFPGAByteCount.Size = new System.Drawing.Size(58, 20);
            this.textBoxFPGAByteCount.TabIndex = 107;
            this.textBoxFPGAByteCount.Text = "1";
            // 
            // buttonByteFeed
            // 
            this.buttonByteFeed.AutoSize = true;
            this.buttonByteFeed.Location = new System.Drawing.Point(615, 122);
            this.buttonByteFeed.Name = "buttonByteFeed";
            this.buttonByteFeed.Size = new System.Drawing.Size(102, 30);
            this.buttonByteFeed.TabIndex = 108;
            this.buttonByteFeed.Text = "FPGA Byte Feed";
            this.buttonByteFeed.UseVisualStyleBackColor = true;
            this.buttonByteFeed.Click += new System.EventHandler(this.buttonByteFeed_Click);
            // 
            // MotionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonByteFeed);
            this.Controls.Add(this.textBoxFPGAByteCount);
            this.Controls.Add(this.HomeXY);
            this.Controls.Add(this.FPGAFileText);
            this.Controls.Add(this.FPGAForceFeed);
            this.Controls.Add(this.chxShowXY);
            this.Controls.Add(this.chxShowMarkers);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtBoxMaxAcc);
            this.Controls.Add(this.cbMotion);
            this.Controls.Add(this.btnGenFileMotion);
            this.Controls.Add(this.btnCancelMotion);
            this.Controls.Add(this.btnHome);
            this.Controls.Add(this.txtMargin);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chxDisplay);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.chxFireLaser);
            this.Controls.Add(this.PrevButton);
            this.Controls.Add(this.NextButton);
            this.Controls.Add(this.chBxPacketCompression);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.txtRepeat);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.lbPosition);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.txtMotionCount);
            this.Controls.Add(this.txtTotalBytes);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.BtnLoadMotionData);
            this.Controls.Add(this.LblSendBulkStatus);
            this.Controls.Add(this.BxHex2);
            this.Controls.Add(this.btnSendMData);
            this.Controls.Add(this.Time2RampTextBox);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.PercentJTextBox);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.lblMotion);
            this.Controls.Add(this.SpeedTextBox);
            this.Controls.Add(this.DistanceTextBox);
            this.Controls.Add(this.BtnGenerateMotion);
            this.Name = "MotionControl";
            this.Size = new System.Drawing.Size(908, 914);
            this.Load += new System.EventHandler(this.MotionControl_Load);
            this.panel3.ResumeLayout(false);
            this.tabAcc.ResumeLayout(false);
            this.tabVelocity.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPosition.ResumeLayout(false);
            this.tabXYPlot.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

}
