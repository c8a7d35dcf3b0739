/*
 * Holds the settings for a laser alignment screen: nine calibration points in a 3 by 3 grid, plus
 * power, frequency, duration, laser choice and a pointer diode state. KVSToData fills all of these
 * from a key-value store. SaveData writes the same keys back through DataToKVS and sends them to
 * the server, so both methods must use the same key order and units. Firing and moving share a
 * lock-guarded flag, so only one such command runs at a time, and a call made meanwhile returns at
 * once without doing anything. AlignmentModeClusterVM holds each point in inches and converts it
 * to display units and to thousandths of an inch for storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using CommonCS;

namespace Control.ViewModel
{

    public class AlignmentModeVM : ViewModelBaseApp
    {
        /// <summary>
        /// Read from the store and written back unchanged, so a save keeps whatever version the
        /// loaded data had.
        /// </summary>
        private int version;
        /// <summary>
        /// True while FireLaser or Move is awaiting the server; it is read and written only inside
        /// lock(locker).
        /// </summary>
        private bool fpgaExclusiveCommandInProgress;
        private object locker;

        /// <summary>
        /// Keys for the nine grid points, in the order AlignPoint00 through AlignPoint22 are read
        /// and written with a running index, so this order and the assignment order must match.
        /// </summary>
        private static readonly string[] xyKeys = { "XY00", "XY01", "XY02", "XY10", "XY11", "XY12", "XY20", "XY21", "XY22" };

        #region Interface Bindings

        /// <summary>
        /// Resolved on every access, so it follows whichever machine the server reports as
        /// connected at that moment.
        /// </summary>
        private Machine Machine { get { return Server.ConnectedMachine; } }

        public Range HorzRangeInches
        {
            get { return horzRangeInches; }
            private set
            {
                if (Equals(horzRangeInches, value))
                    return;
                horzRangeInches = value;
                RaisePropertyChanged(nameof(HorzRangeInches));
            }
        }

        public Range VertRangeInches
        {
            get { return vertRangeInches; }
            private set
            {
                if (Equals(vertRangeInches, value))
                    return;
                vertRangeInches = value;
                RaisePropertyChanged(nameof(VertRangeInches));
            }
        }

        private Range horzRangeInches;
        private Range vertRangeInches;

        private AlignmentModeClusterVM alignPoint00;
        private AlignmentModeClusterVM alignPoint01;
        private AlignmentModeClusterVM alignPoint02;
        private AlignmentModeClusterVM alignPoint10;
        private AlignmentModeClusterVM alignPoint11;
        private AlignmentModeClusterVM alignPoint12;
        private AlignmentModeClusterVM alignPoint20;
        private AlignmentModeClusterVM alignPoint21;
        private AlignmentModeClusterVM alignPoint22;

        public AlignmentModeClusterVM AlignPoint00
        {
            get { return alignPoint00; }
            set
            {
                // Reference comparison, so a freshly built cluster always replaces the old one and
                // raises a notice, even if its coordinates are the same.
                if (alignPoint00 == value)
                    return;
                alignPoint00 = value;
                RaisePropertyChanged(nameof(AlignPoint00));
            }
        }

        public AlignmentModeClusterVM AlignPoint01
        {
            get { return alignPoint01; }
            set
            {
                if (alignPoint01 == value)
                    return;
                alignPoint01 = value;
                RaisePropertyChanged(nameof(AlignPoint01));
            }
        }
        public AlignmentModeClusterVM AlignPoint02
        {
            get { return alignPoint02; }
            set
            {
                if (alignPoint02 == value)
                    return;
                alignPoint02 = value;
                RaisePropertyChanged(nameof(AlignPoint02));
            }
        }
        public AlignmentModeClusterVM AlignPoint10
        {
            get { return alignPoint10; }
            set
            {
                if (alignPoint10 == value)
                    return;
                alignPoint10 = value;
                RaisePropertyChanged(nameof(AlignPoint10));
            }
        }
        public AlignmentModeClusterVM AlignPoint11
        {
            get { return alignPoint11; }
            set
            {
                if (alignPoint11 == value)
                    return;
                alignPoint11 = value;
                RaisePropertyChanged(nameof(AlignPoint11));
            }
        }
        public AlignmentModeClusterVM AlignPoint12
        {
            get { return alignPoint12; }
            set
            {
                if (alignPoint12 == value)
                    return;
                alignPoint12 = value;
                RaisePropertyChanged(nameof(AlignPoint12));
            }
        }
        public AlignmentModeClusterVM AlignPoint20
        {
            get { return alignPoint20; }
            set
            {
                if (alignPoint20 == value)
                    return;
                alignPoint20 = value;
                RaisePropertyChanged(nameof(AlignPoint20));
            }
        }
        public AlignmentModeClusterVM AlignPoint21
        {
            get { return alignPoint21; }
            set
            {
                if (alignPoint21 == value)
                    return;
                alignPoint21 = value;
                RaisePropertyChanged(nameof(AlignPoint21));
            }
        }
        public AlignmentModeClusterVM AlignPoint22
        {
            get { return alignPoint22; }
            set
            {
                if (alignPoint22 == value)
                    return;
                alignPoint22 = value;
                RaisePropertyChanged(nameof(AlignPoint22));
            }
        }

        #region Alignment Laser Firing

        private double power;
        private string[] freqList;
        private string freqString;
        private double seconds;
        private int whichLaser;
        private bool diodeOn;

        public double Power
        {
            get { return power; }
            set
            {
                if (Equals(power, value))
                    return;
                power = value;
                RaisePropertyChanged(nameof(Power));
            }
        }

        public string[] FreqList
        {
            get { return freqList; }
            set
            {
                // Equals on arrays compares references, so any newly split array counts as a
                // change, even with identical entries.
                if (Equals(freqList, value))
                    return;
                freqList = value;
                RaisePropertyChanged(nameof(IsFreqComboEnabled));
                RaisePropertyChanged(nameof(FreqList));
            }
        }
        public string FreqString
        {
            get { return freqString; }
            set
            {
                if (string.Equals(freqString, value, StringComparison.Ordinal))
                    return;
                freqString = value;
                RaisePropertyChanged(nameof(FreqString));
            }
        }

        public double Seconds
        {
            get { return seconds; }
            set
            {
                if (Equals(seconds, value))
                    return;
                seconds = value;
                RaisePropertyChanged(nameof(Seconds));
            }
        }

        /// <summary>
        /// Held as the numeric laser code (1, 2 or 4 in laserSelect); bindings use
        /// WhichLaserString, whose notice is raised here as well.
        /// </summary>
        private int WhichLaser
        {
            get { return whichLaser; }
            set
            {
                if (Equals(whichLaser, value))
                    return;
                whichLaser = value;
                RaisePropertyChanged(nameof(WhichLaserString));
                RaisePropertyChanged(nameof(WhichLaser));
            }
        }

        public string WhichLaserString
        {
            get { return LaserInfo.WhichToString(WhichLaser); }
            set
            {
                // Converts through LaserInfo; the frequency list is not rebuilt here, and
                // OnLaserChanged does that from the cached strings.
                if (string.Equals(WhichLaserString, value, StringComparison.Ordinal))
                    return;
                WhichLaser = LaserInfo.WhichFromString(value);
                RaisePropertyChanged(nameof(WhichLaserString));
            }
        }

        /// <summary>
        /// One raw comma-separated frequency string per entry of laserSelect, in the same order, so
        /// slots 0, 1 and 2 belong to lasers 1, 2 and 4.
        /// </summary>
        private readonly List<string> freqStringList = new List<string>();
        private readonly int[] laserSelect = { 1, 2, 4 };

        /// <summary>List of laser which has laser frequency values</summary>
        public IEnumerable<string> WhichLaserList { get { return sWhichLaserList; } }

        /// <summary>
        /// Display names of only those lasers whose frequency-list key holds text.
        /// </summary>
        private readonly List<string> sWhichLaserList = new List<string>();

        private bool DiodeOn
        {
            get { return diodeOn; }
            set
            {
                if (Equals(diodeOn, value))
                    return;
                diodeOn = value;
                RaisePropertyChanged(nameof(DiodeText));
                RaisePropertyChanged(nameof(DiodeOn));
            }
        }

        public string DiodeText
        {
            get
            {
                return DiodeOn ? transtext["Turn Off Pointer"] : transtext["Turn On Pointer"];
            }
        }

        /// <summary>
        /// Requires the connected machine to be both stopped and idle; both combo-enabled flags
        /// below build on this.
        /// </summary>
        public bool IsStopped { get { return Machine.IsStopped && Machine.IsIdle; } }

        public bool IsLaserComboEnabled { get { return IsStopped && sWhichLaserList.Count >= 1; } }

        /// <summary>
        /// Stays false while FreqList is null, which lasts until GetFreqList finds text for the
        /// chosen laser.
        /// </summary>
        public bool IsFreqComboEnabled { get { return IsStopped && FreqList != null && FreqList.Length >= 1; } }

        #endregion Alignment Laser Firing

        #endregion Interface Bindings


        public AlignmentModeVM(KVS kvs)
        {
            KVSToData(kvs);

            HorzRangeInches = new Range(0, Machine.FieldWidthInches);
            VertRangeInches = new Range(0, Machine.FieldHeightInches);

            // Set to true only so that ToggleDiode flips it to false: building the view model
            // saves the loaded data and sends "off" for the chosen laser.
            DiodeOn = true;
            ToggleDiode();

            fpgaExclusiveCommandInProgress = false;
            // Only FireLaser and Move use this lock object.
            locker = new Object();
        }

        private void KVSToData(KVS kvs)
        {
            int idx = 0;
            AlignPoint00 = new AlignmentModeClusterVM(kvs, xyKeys[idx++]);
            AlignPoint01 = new AlignmentModeClusterVM(kvs, xyKeys[idx++]);
            AlignPoint02 = new AlignmentModeClusterVM(kvs, xyKeys[idx++]);
            AlignPoint10 = new AlignmentModeClusterVM(kvs, xyKeys[idx++]);
            AlignPoint11 = new AlignmentModeClusterVM(kvs, xyKeys[idx++]);
            AlignPoint12 = new AlignmentModeClusterVM(kvs, xyKeys[idx++]);
            AlignPoint20 = new AlignmentModeClusterVM(kvs, xyKeys[idx++]);
            AlignPoint21 = new AlignmentModeClusterVM(kvs, xyKeys[idx++]);
            AlignPoint22 = new AlignmentModeClusterVM(kvs, xyKeys[idx++]);

            version = kvs.GetInt("Version");

            // Power and duration are stored as whole tenths: a stored Power of 125 gives 12.5, and
            // a TenthSeconds of 30 gives 3.0 seconds.
            Power = kvs.GetUInt("Power") / 10.0;
            // The stored number gets a " KHz" suffix, so 20 becomes "20 KHz"; DataToKVS strips
            // "KHz" again before parsing.
            FreqString = kvs.GetUInt("Freq") + " KHz";
            Seconds = kvs.GetUInt("TenthSeconds") / 10.0;
            // WhichLaser must be set before GetFreqList runs, because it selects which cached list
            // is split.
            WhichLaser = kvs.GetInt("WhichLaser");

            freqStringList.Clear();
            // Every laser's list is cached, not just the current one, so OnLaserChanged can switch
            // lists without reading the store again.
            foreach (var laserToGet in laserSelect)
            {
                freqStringList.Add(kvs.GetString(FreqKey(laserToGet)));
            }
            GetFreqList(freqStringList);

            sWhichLaserList.Clear();
            foreach( var i in laserSelect)
            {
                if(!TextUtilities.IsNullOrEmpty(kvs.GetString(FreqKey(i))))
                {
                    sWhichLaserList.Add(LaserInfo.WhichToString(i));
                }
            }
        }

        private string FreqKey(int laser)
        {
            return LaserInfo.WhichToString(laser) + "FreqList";
        }

        private void GetFreqList(List<string> list)
        {
            // Maps the laser code to its slot in laserSelect: 1 to 0, 2 to 1 and 4 to 2. Any other
            // code gives -1 and leaves FreqList and FreqString untouched.
            int whichIdx =
                WhichLaser == 1 ? 0 :
                WhichLaser == 2 ? 1 :
                WhichLaser == 4 ? 2 : -1;
            if (whichIdx < 0)
                return;

            var s = list[whichIdx];
            // An empty string for the chosen laser also leaves FreqList as it was.
            if (!String.IsNullOrEmpty(s))
            {
                FreqList = s.Split(',');

                // unfortunate but we should set FreqString to FreqList[0] if it's not present in FreqList
                if (FreqList.All(freq => freq != FreqString))
                {
                    // The match is an exact string comparison: with the list "10,20" and a
                    // FreqString of "30", FreqString becomes "10".
                    FreqString = FreqList[0];
                }
            }
        }

        private void SaveData()
        {
            // Builds a fresh store that holds only this screen's keys and sends it to the server
            // as the alignment user data.
            KVS kvs = new KVS();
            DataToKVS(kvs);
            Server.SetAlignmentUserData(kvs);
        }

        private void DataToKVS(KVS kvs)
        {
            int idx = 0;

            // Mils() truncates to whole thousandths of an inch, so a point that is saved and
            // reloaded can lose sub-mil precision.
            kvs.SetValue<int>(xyKeys[idx++], AlignPoint00.Mils());
            kvs.SetValue<int>(xyKeys[idx++], AlignPoint01.Mils());
            kvs.SetValue<int>(xyKeys[idx++], AlignPoint02.Mils());
            kvs.SetValue<int>(xyKeys[idx++], AlignPoint10.Mils());
            kvs.SetValue<int>(xyKeys[idx++], AlignPoint11.Mils());
            kvs.SetValue<int>(xyKeys[idx++], AlignPoint12.Mils());
            kvs.SetValue<int>(xyKeys[idx++], AlignPoint20.Mils());
            kvs.SetValue<int>(xyKeys[idx++], AlignPoint21.Mils());
            kvs.SetValue<int>(xyKeys[idx++], AlignPoint22.Mils());

            kvs.SetValue<int>("Version", version);

            // The cast truncates: a Power of 12.57 is saved as 125 tenths.
            kvs.SetValue<uint>("Power", (uint)(Power * 10));
            // Removing "KHz" leaves a trailing space, which Convert.ToInt32 accepts, so "20 KHz"
            // is saved as 20. Text that is not a plain integer after this throws FormatException.
            kvs.SetValue<int>("Freq", Convert.ToInt32(FreqString.Replace("KHz", "")));
            kvs.SetValue<uint>("TenthSeconds", (uint)(Seconds * 10));
            // Converts the display string back, so the saved laser is whatever code
            // WhichLaserString currently maps to.
            kvs.SetValue<int>("WhichLaser", LaserInfo.WhichFromString(WhichLaserString));
        }

        /// <summary>
        /// Flips the pointer state, saves the current settings, then sends "on" or "off" for the
        /// current laser without waiting for a reply.
        /// </summary>
        public void ToggleDiode()
        {
            DiodeOn = !DiodeOn; // toggle
            SaveData();
            Server.SendLaserDiodeNoReply(WhichLaser, DiodeOn ? "on" : "off");
        }

        private void RestoreDiode()
        {
            // Sends "auto" instead of on or off and leaves DiodeOn unchanged, so DiodeText still
            // reflects the last toggle.
            Server.SendLaserDiodeNoReply(WhichLaser, "auto");
        }

        public async Task DefaultsAsync()
        {
            // Replaces every loaded value, including the cached frequency lists, with the server's
            // defaults; nothing is saved until a later SaveData call.
            KVSToData(await Server.GetAlignmentDefaultDataAsync());
        }

        public async Task FireLaser()
        {
            // The flag is checked and set under the lock, but the await runs outside it because a
            // lock body cannot contain an await. A second call arriving meanwhile sees true and
            // returns.
            lock(locker)
            {
                if(fpgaExclusiveCommandInProgress)
                {
                    return;
                }
                fpgaExclusiveCommandInProgress = true;
            }
            // The current settings reach the server before the fire request is sent.
            SaveData();
            await Server.FireLaserAsync();
            lock(locker)
            {
                fpgaExclusiveCommandInProgress = false;
            }
        }

        public void OnLaserChanged()
        {
            // Reuses the strings cached by the last KVSToData, so a laser change picks up that
            // laser's list without a store read.
            GetFreqList(freqStringList);
        }

        internal async Task Move(AlignmentModeClusterVM align)
        {
            // Uses the same single-command guard as FireLaser. The point's inch coordinates, not
            // its display-unit values, are sent with CameraCorrections.Camera.
            lock(locker)
            {
                if(fpgaExclusiveCommandInProgress)
                {
                    return;
                }
                fpgaExclusiveCommandInProgress = true;
            }
            await Server.GotoXYAsync(align.XInches, align.YInches, CameraCorrections.Camera);
            lock(locker)
            {
                fpgaExclusiveCommandInProgress = false;
            }
        }

        /// <summary>
        /// Saves the settings first and then sends "auto" for the current laser's pointer.
        /// </summary>
        internal void UpdateUserData()
        {
            SaveData();
            RestoreDiode();
        }
    }

    /// <summary>
    /// One grid point, held in inches. X and Y expose it in the unit system from the server's
    /// settings, and Mils gives the integer form that is stored.
    /// </summary>
    public class AlignmentModeClusterVM : ViewModelBaseApp
    {
        private double xInches;
        private double yInches;

        public AlignmentModeClusterVM() { }

        public AlignmentModeClusterVM(KVS kvs, string key)
        {
            // The store holds thousandths of an inch: a stored point (1500, 250) becomes 1.5 and
            // 0.25 inches.
            var pt = kvs.GetPointT(key);
            XInches = pt.X / 1000d;
            YInches = pt.Y / 1000d;
        }

        public double XInches
        {
            get { return xInches; }
            set
            {
                if (Equals(xInches, value))
                    return;
                xInches = value;
                // X is derived from XInches, so its notice is raised too for views bound to
                // display units.
                RaisePropertyChanged(nameof(X));
                RaisePropertyChanged(nameof(XInches));
            }
        }

        public double YInches
        {
            get { return yInches; }
            set
            {
                if (Equals(yInches, value))
                    return;
                yInches = value;
                RaisePropertyChanged(nameof(Y));
                RaisePropertyChanged(nameof(YInches));
            }
        }

        private SystemSettings SystemSettings() { return Server.SystemSettings; }
        [ShouldRefreshOnUnitsChange]
        public bool IsMetric { get { return SystemSettings().Metric; } }
        [ShouldRefreshOnUnitsChange]
        public double X
        {
            get { return SystemSettings().InchesToCurrentUnits(XInches); }
            set
            {
                // Compares in current units before converting, so entering the value already shown
                // does nothing.
                if (Equals(X, value))
                    return;
                XInches = SystemSettings().CurrentUnitsToInches(value);
                RaisePropertyChanged(nameof(X));
            }
        }
        [ShouldRefreshOnUnitsChange]
        public double Y
        {
            get { return SystemSettings().InchesToCurrentUnits(YInches); }
            set
            {
                if (Equals(Y, value))
                    return;
                YInches = SystemSettings().CurrentUnitsToInches(value);
                RaisePropertyChanged(nameof(Y));
            }
        }

        [ShouldRefreshOnUnitsChange]
        public double MaxXValue { get { return Server.ConnectedMachine.FieldWidth; } }
        [ShouldRefreshOnUnitsChange]
        public double MaxYValue { get { return Server.ConnectedMachine.FieldHeight; } }

        public PointT<int> Mils()
        {
            // The casts truncate toward zero: 1.2345 inches gives 1234.
            return new PointT<int>((int)(XInches * 1000.0), (int)(YInches * 1000.0));
        }
    }
}
