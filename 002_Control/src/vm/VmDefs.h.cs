namespace Imported
{
	public static class vmdefs
	{
		/// <summary>
		/// The resolution flags are distinct single bits: 1, 2, 4 and 8.
		/// </summary>
		public const int EIGHTTHOUSANDDPI = 1;	// bit encoded, obsolete with 615 firmware 
												// 1KHz resolution == field encoded 
												// binary 111111101 == 0x0FEF
		public const int ONETHOUSANDDPI = 8;	// not obsolete with new firmware
		public const int FOURTHOUSANDDPI = 2;	// bit encoded, obsolete with 615 firmware 
												// 500Hz resolution
												// binary 111111010 == 0x0FEA
		public const int TWOTHOUSANDDPI = 4;	// bit encoded, obsolete with 615 firmware
												// 250Hz resolution
												// binary 111110100 == 0x0FE4

		public const int FOURTHOUGRID = 4;		//  0.254mm positional quantization
												//* I'm seeing a very coarse 0.25 mil grid
												//* Maybe 3 bits should be lost

		public const int BYTESPERPXMISSION		= 50092;	// 3578 packets x 14 bytes
		public const int BYTESPERPACKET			= 14;
		public const int PACKETBUFFER			= 140;		// 10 packets x 14 bytes
		public const int PACKETSPERXMISSION		= 3578;

		/// <summary>
		/// Tick period in ns: 1000 / 48 MHz = 20.8333. NEXMACHINE_CLOCK is 1000 / 50 MHz.
		/// </summary>
		public const double MACHINE_CLOCK	= 20.833333333;	// DRx machine clock is 48Mhz interrupt
		public const double NEXMACHINE_CLOCK= 20.0;			// NexGen VM clock is 50Mhz interrupt
		/// <summary>
		/// This is the largest value a 16-bit word holds, 65535.
		/// </summary>
		public const int MAX_WORD_LIMIT		= 0xffff;		// DRx maximum command data packet word limit
		public const int MIN_MACHINE_TICKS	= 500;			// DRx Minimum execution time for a command packet
		/// <summary>
		/// 24 x 33.33 ns is about 800 ns.
		/// </summary>
		public const int MIN_DWELL			= 24;			// DRx Minimum laser pulse time 800nS/33.33nS

		public const int VECTOR = 0;

		public const int RASTER = 1;

		public const int MINJOGMOVES		= 800;			// minimum jog moves in steps
		public const int AFMOVES			= 146;			// AF distance in steps  would be 0.005" move

		public const int JOB_RUNNING		= 1;
		public const int JOB_PAUSED			= 0;

		/// <summary>
		/// NO_MOVE is 0, so a zeroed direction value means no move.
		/// </summary>
		public const int   POS_MOVE	= 1;
		public const int   NEG_MOVE	= 2;
		public const int   NO_MOVE	= 0;

		public const int   CMSTEPS = 3;	// 3 seconds (3 steps)

		// autofocus definitions
		public const int AUTOFOCUS_DIDNOTSTART	= 0;
		public const int AUTOFOCUS_RUNNING		= 1;
		public const int AUTOFOCUS_SUCCEEDED	= 2;
		public const int AUTOFOCUS_FAILED		= 3;

		// 10th sec units (150 == 15 sec)
		public const int IDLE_TIMER_HOMING = 500;	// 50 secs
		public const int HOMING_TIMEOUT = 1200;		// 120 secs

		public const int FAN_POSTRUNTIME = 300000;
		public const int TIMEOUT_WRITEDATA	= 100000;

		public const int NO_LASERS		= 0;
		public const int TOP_LASER_ON	= 256;
		public const int BOTTOM_LASER_ON= 512;
		/// <summary>
		/// 768 = 256 | 512. The two laser flags use bits 8 and 9, so test each one with a bitwise
		/// AND.
		/// </summary>
		public const int BOTH_LASERS_ON = 768;

		// Universal Unit Factors
		public const int UNIT_INCHES = 0;
		public const int UNIT_METRIC = 1;

		// FPGA_WITH_FIFO_ADDED
		public const int	RASTERENCPULSING = 3;			// 3:1 position to pulse ratio
		public const int	VECTORENCPULSING = 2;			// 2:1 position to pulse ratio

		// Motion Modes
		public const int	RASTERMODE	= 1;
		public const int	VECTORMODE	= 0;
		public const int	ZMODE		= 1;
		public const int	ZHOMEMODE	= 2;

		// Jog Motions
		public const int	MOTION_AF_UP	= 3;
		public const int	MOTION_AF_DOWN	= 4;
		public const int	MOTION_MANUALXY	= 5;
		public const int	MOTION_MANUALZ	= 6;

		// X-Y Homing Types
		public const int XYHOME_START		= 1;		// begin new home sequence
		public const int XYHOME_END			= 2;		// process stale data
		public const int XYRESET_ORIGIN		= 3;		// skip all, just reset origin
		public const int XYHOME_XSENSOR		= 4;		// homed using X sensor
		public const int XYHOME_YSENSOR		= 5;		// homed using Y sensor
		public const int XYHOME_XPOS		= 6;		// homed using X positive limit switch
		public const int XYHOME_XNEG		= 7;		// homed using X negative limit switch
		public const int XYHOME_YPOS		= 8;		// homed using Y positive limit switch
		public const int XYHOME_YNEG		= 9;		// homed using Y negative limit switch

		// Dualhead Installer Definitions
		public const int DUALHEAD_INSTALLED	= 1;		// initiate the install
		public const int DUALHEAD_REMOVED	= 2;		// initiate the removal

		public const int TEN_MILS	= 0;				// ruler marks every ten mils
		public const int HUNDRED_MILS	= 1;				// ruler marks every hundred mils

		public const int RULERHEIGHT = 52;				// bidskite dimension height

		public const int CALLING_FUNCTION_OTHER	= 0;	// renamed GOTOX & GOTOR
		public const int CALLING_FUNCTION_GOTOXY	= 1;	// v6.0 fix - left and top parameter swapped
															// was broken in call to gotoxy from section inclusion layout
		public const int CALLING_FUNCTION_GOTOR	= 2;	// camera prefers the right corner in upper right corner
	}
}
