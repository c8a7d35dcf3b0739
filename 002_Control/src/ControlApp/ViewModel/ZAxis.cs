/*
 * Holds five integers, each shown as a display string formatted through the server's system
 * settings. Each setter notifies both the integer and its string, so bound views refresh. Parse
 * builds an instance from text, falling back to the constructor defaults.
 */
namespace Control.ViewModel
{
    public class ZAxis : ViewModelBaseApp
	{
		private int _nC;
		private int _nF;
		private int _nS;
		private int _nJ;
		private int _nT;

		public int nC
		{
			get { return _nC; }
			set
			{
				if (Equals(_nC, value))
					return;
				_nC = value;
				// CString reads nC, so it must be notified too or views showing it keep the old
				// text.
				RaisePropertyChanged("CString");
				RaisePropertyChanged("nC");
			}
		}

		public int nF
		{
			get { return _nF; }
			set
			{
				if (Equals(_nF, value))
					return;
				_nF = value;
				RaisePropertyChanged("FString");
				RaisePropertyChanged("nF");
			}
		}

		public int nS
		{
			get { return _nS; }
			set
			{
				if (Equals(_nS, value))
					return;
				_nS = value;
				RaisePropertyChanged("SString");
				RaisePropertyChanged("nS");
			}
		}

		public int nJ
		{
			get { return _nJ; }
			set
			{
				if (Equals(_nJ, value))
					return;
				_nJ = value;
				RaisePropertyChanged("JString");
				RaisePropertyChanged("nJ");
			}
		}

		public int nT
		{
			get { return _nT; }
			set
			{
				if (Equals(_nT, value))
					return;
				_nT = value;
				RaisePropertyChanged("TString");
				RaisePropertyChanged("nT");
			}
		}

		public ZAxis()
		{
			nC = 1400;
			nF = 0;
			nS = 0;
			nJ = 0;
			nT = 2001;
		}

		[ShouldRefreshOnUnitsChange]
		public string CString
		{
			get { return Server.SystemSettings.CoordToString(nC, false); }
		}

		[ShouldRefreshOnUnitsChange]
		public string FString
		{
			get { return Server.SystemSettings.CoordToString(nF, false); }
		}

		[ShouldRefreshOnUnitsChange]
		public string SString
		{
			get { return Server.SystemSettings.CoordToString(nS, false); }
		}

		[ShouldRefreshOnUnitsChange]
		public string JString
		{
			get { return Server.SystemSettings.CoordToString(nJ, false); }
		}

		[ShouldRefreshOnUnitsChange]
		public string TString
		{
			get { return Server.SystemSettings.CoordToString(nT, false); }
		}

		public static ZAxis Parse(string str)
		{
			ZAxis zAxis = new ZAxis();
			if (CommonCS.TextUtilities.IsNullOrEmpty(str))
				return zAxis;

			// Spaces and commas both separate and empty entries are dropped, so "1400, 0 0,0 2001"
			// yields five tokens in order C, F, S, J, T.
			string[] splitStr = str.Split(new char[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
			// Any other token count returns the defaults (1400, 0, 0, 0, 2001) without raising an
			// error.
			if (splitStr.Length != 5)
				return zAxis;

			// int.Parse throws on a non-integer token, so a malformed number surfaces as an
			// exception rather than defaults.
			zAxis.nC = int.Parse(splitStr[0]);
			zAxis.nF = int.Parse(splitStr[1]);
			zAxis.nS = int.Parse(splitStr[2]);
			zAxis.nJ = int.Parse(splitStr[3]);
			zAxis.nT = int.Parse(splitStr[4]);
			return zAxis;
		}
	}
}
