namespace Imported
{
	public static class ulsdefs
	{
		public const int PSCALE =   100;								// internal power conversion RF PWM to Watts
		public const int ESCALE =   10;									// internal energy conversion RF PWM to Watts

		public const double MM_PER_IN	  = 25.4;								// one inch is 25.4 mm
		public const int UT_PER_MIL		= 0x00FE;							// 25.4 mm/in using 0.0039370 mm/ut

		public const double U_PER_MIL   = 25.4;								// inches or milimeters per mil unit

		public const double MMT_PER_MIL = 0.254;
		public const double METER_TO_INCH = 39.37;
		/// <summary>
		/// The value comes from a float literal, so the stored double is 0.100000001..., not
		/// exactly 0.1.
		/// </summary>
		public const double MINIMUM_SPEED = 0.1F;								// inches per second
		public const double MAXIMUM_SPEED = 1000;								// inches per second, raised for high vector speeds

		public const int PSCALEMAX = 10000;							// maximum power setting allowable
		public const int ESCALEMAX = 1000;							// maximum energy setting allowable

		public const int MINTWEAK_MILS = -30;
		public const int MAXTWEAK_MILS = 30;
		public const int MINTLAG = -100;								// units of microseconds	//was -100 recommended -40
		public const int MAXTLAG = 250;								// units of microseconds	//was 250  recommended 170

		public const int MINCAL	= 0;										// minimum lookup table value in PWM units
		/// <summary>
		/// 10000 / 2 = 5000 PWM units, which is 50 W after dividing by PSCALE.
		/// </summary>
		public const int MAXCAL	= PSCALEMAX / 2;							// maximum lookup table value in PWM units
		// converted to watts value must be divided by PSCALE

		public const int MINHZ = 1000;				// minimum laser Hz
		public const int MAXHZ = 500000;			// maximum laser Hz

		public const int MINWAVEFORM = 0;
		public const int MAXWAVEFORM = 5;

		// unit factor conversions
		public const int COORDFACTOR = 16;							// MMT VALUE = MILS * 2^10 / 1000 = 16 * MILS
		public const int ROTARY_MIN_SCANS = 88304;					// minimum values for rotary calibration
		public const int ROTARY_MAX_SCANS = 108304;

		// This are the calibrated parameters for the rotary old xls system to keep
		// accurate cylindrical mapping vs from the field state by user
		public const int ROTXMAXSCANS = 108304;
		public const int ROTXMINSCANS = 88304;
		/// <summary>
		/// Midway between ROTXMINSCANS and ROTXMAXSCANS, 10000 scans from each.
		/// </summary>
		public const int ROTXDEFAULTSCANS = 98304;

		public const int PINTABLEHEIGHTMILS = 2365;					// 60.074 mm
		public const int NMAXVECTORINCHES = 3000;
		/// <summary>
		/// The char '0' is 48, so subtracting it from a digit character '0' to '9' gives 0 to 9.
		/// </summary>
		public const int IMAGEDENSITY_OFFSET = '0';						// Convert to 0-9
		public const double VLSRASTFACTOR = 1.4;							// Raster factor for VLS
		public const double PLSRASTFACTOR = 0.714;							// Raster factor for PLS
		public const int VLSSPEEDFACTOR = 2;					// Speed factor for VLS
		public const double PLSSPEEDFACTOR = 0.5F;							// Speed factor for PLS

		/// <summary>
		/// Inches are counted in thousandths here, so 1000 is one inch.
		/// </summary>
		public const int ONE_INCH = 1000;							// used in pen and fixture dialogs

		public const int PREDEF_SHOULDER_TYPES = 5;					// number of predefined tapers
		public const int MAX_CUSTOM_TAPERS = 16;						// max size of taper lookup table
		public const int TAPER_ID_OFFSET = PREDEF_SHOULDER_TYPES;		// define to match taperid
		/// <summary>
		/// 5 + 16 = 21, so custom taper ids run from 5 up to 20.
		/// </summary>
		public const int TAPER_ID_LIMIT = (PREDEF_SHOULDER_TYPES + MAX_CUSTOM_TAPERS);
		public const int LEGACY_PENS = 8;							// Number of pens available in AP on VLS
		public const int MAX_WAVEFORM = 5;							// Maximum index for WaveformId's
		/// <summary>
		/// This is the reciprocal of MMT_PER_MIL: 1 / 0.254 = 3.937.
		/// </summary>
		public const double MMT_TO_MILS = 3.937007874015748;				// Rename MILS_PER_MMT
	}
}
