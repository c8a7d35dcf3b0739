/*
 * Describes one laser: its id, mode, power in watts, wavelength in hundredths of a micron, version
 * text and position number, each as a property that notifies only on change. Parse loads these
 * from a key-value store, using a prefix that selects one laser's keys. The prefix is the
 * translated position name, and an empty prefix reads unprefixed keys. Equality and hashing
 * compare id, watts, mode, wavelength and position but ignore Version. The string methods build a
 * translated summary of watts, mode and wavelength, for example "25W", the mode text, then "10.6µ"
 * for 25 watts and 1060 hundredths.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight;
using Imported;

namespace Control.ViewModel
{
    /// <summary>
    /// laser parameters view model - has both legacy single laser, and SLS laser names/array-ish properties
    /// </summary>
    public class LaserInfo : ViewModelBaseApp, IEquatable<LaserInfo>
    {
        private LaserId id;
        private LASER_MODES mode;
        private uint watts;
        private uint wavelengthMicronHundredths;
        private int whichLaser;
        private string version;

        /// <summary>
        /// Version is left out, so two lasers differing only in version text compare equal;
        /// GetHashCode likewise skips it, keeping equal objects on equal hashes.
        /// </summary>
        public bool Equals(LaserInfo other)
        {
            if (ReferenceEquals(other, null))
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return ID == other.ID && Watts == other.Watts && Mode == other.Mode
                && WavelengthMicronHundredths == other.WavelengthMicronHundredths && WhichLaser == other.WhichLaser;
        }

        /// <summary>
        /// Requires the exact runtime type, so an instance of a derived type never equals a
        /// LaserInfo.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            if (obj.GetType() != this.GetType())
                return false;

            return Equals((LaserInfo)obj);
        }

        /// <summary>
        /// Combines the five compared fields by multiplying by 397 and xoring; unchecked lets the
        /// products wrap instead of throwing even in a checked build.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = ((int)ID * 397) ^ (int)Watts;
                hashCode = (hashCode * 397) ^ (int)Mode;
                hashCode = (hashCode * 397) ^ (int)WavelengthMicronHundredths;
                return (hashCode * 397) ^ WhichLaser;
            }
        }

        /// <summary>
        /// The static object.Equals handles null on either side before calling the overridden
        /// Equals, so two nulls are equal and one null is unequal.
        /// </summary>
        public static bool operator ==(LaserInfo left, LaserInfo right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(LaserInfo left, LaserInfo right)
        {
            return !Equals(left, right);
        }

        public LaserId ID
        {
            get { return id; }
            set
            {
                if (object.Equals(id, value))
                    return;

                id = value;
                RaisePropertyChanged("ID");
            } 
        }

        public LASER_MODES Mode
        {
            get { return mode; }
            set
            {
                if (object.Equals(mode, value))
                    return;

                mode = value;
                RaisePropertyChanged("Mode");
            }
        }

        public uint Watts
        {
            get { return watts; }
            set
            {
                if (object.Equals(watts, value))
                    return;

                watts = value;
                RaisePropertyChanged("Watts");
            }
        }

        public uint WavelengthMicronHundredths
        {
            get { return wavelengthMicronHundredths; }
            set
            {
                if (object.Equals(wavelengthMicronHundredths, value))
                    return;

                wavelengthMicronHundredths = value;
                RaisePropertyChanged("WavelengthMicronHundredths");
            }
        }

        public int WhichLaser
        {
            get
            {
                return whichLaser;
            }
            set
            {
                if (object.Equals(whichLaser, value))
                    return;

                whichLaser = value;
                RaisePropertyChanged("WhichLaser");
            }
        }

        public string Version
        {
            get { return version; }
            set
            {
                if (String.Equals(version, value, StringComparison.Ordinal))
                    return;

                version = value;
                RaisePropertyChanged("Version");
            }
        }

        /// <summary>
        /// Defaults: no laser id, CO2 mode, 25 watts, 1060 hundredths of a micron (10.6) and
        /// position 0.
        /// </summary>
        public LaserInfo()
        {
            ID = LaserId.LASERID_NULL;
            Mode = LASER_MODES.LASER_CO2;
            Watts = 25;
            WavelengthMicronHundredths = 106 * 10;
            WhichLaser = 0;
        }

        /// <summary>
        /// Reads the keys prefixed with the translated name of the given position, then stores the
        /// position, since Parse does not set WhichLaser itself.
        /// </summary>
        public LaserInfo(CommonCS.KVS kvs, int whichLaser)
            : this()
        {
            Parse(kvs, WhichToString(whichLaser));
            WhichLaser = whichLaser;
        }

        /// <summary>
        /// Reads unprefixed keys and leaves WhichLaser at 0 from the default constructor.
        /// </summary>
        public LaserInfo(CommonCS.KVS kvs)
            : this()
        {
            Parse(kvs, "");
        }

        // human readable

        /// <summary>
        /// human readable mode string
        /// </summary>
        private string ModeString()
        {
            // Both CO2 modes share one label; any mode not listed shows "??".
            switch (Mode)
            {
                case LASER_MODES.LASER_CO2:
                    return transtext["CO2"];

                case LASER_MODES.LASER_CO2SW:
                    return transtext["CO2"];

                case LASER_MODES.LASER_GATED:
                    return transtext["Fiber"];

                default:
                    return "??";
            }
        }

        /// <summary>
        /// watts
        /// </summary>
        private string WattsString()
        {
            return Watts.ToString() + "W";
        }

        /// <summary>
        /// wavelength
        /// </summary>
        private string WavelengthString()
        {
            // Divides by 100.0 so 1060 becomes 10.6 before the micron sign is appended.
            return (WavelengthMicronHundredths / 100.0).ToString() + "µ";
        }

        /// <summary>
        /// Looks up the position by number; a number outside 0 to 7 falls back to the translated
        /// "None" text, the same text position 0 gives.
        /// </summary>
        public static string WhichToString(int whichLaser)
        {
            var p = LaserPositions.FirstOrDefault(pos => whichLaser == pos.whichLaser);
            if (p != null)
                return p.name;

            // default if not found
            return App.VM.transtext["None"];
        }

        /// <summary>
        /// Reverse lookup against the current translations; an unknown string returns 0, the same
        /// as the "None" position.
        /// </summary>
        public static int WhichFromString(string s)
        {
            var p = LaserPositions.FirstOrDefault(pos => s == pos.name);
            if (p != null)
                return p.whichLaser;

            return 0;
        }

        /// <summary>
        /// used to to parse node names, but these also correspond to laser names in the collection array
        /// </summary>
        private class LaserPosition
        {
            public readonly int whichLaser;
         
            /// <summary>
            /// Computed on each read from the current translations; 1, 2 and 4 name single lasers
            /// and their sums name combinations, e.g. 5 = 1 + 4 gives "Laser 1+3" and 7 gives
            /// "All".
            /// </summary>
            public string name
            {
                get
                {
                    var transtext = App.VM.transtext;
                    switch (whichLaser)
                    {
                        case 1:
                            return transtext["Laser 1"];
                        case 2:
                            return transtext["Laser 2"];
                        case 4:
                            return transtext["Laser 3"];
                        case 3:
                            return transtext["Laser 1+2"];
                        case 6:
                            return transtext["Laser 2+3"];
                        case 5:
                            return transtext["Laser 1+3"];
                        case 7:
                            return transtext["All"];
                        case 0:
                        default:
                            return transtext["None"];
                    }
                }
            }
            public LaserPosition(int which)
            {
                whichLaser = which;
            }
        }

        /// <summary>
        /// One entry per position number 0 to 7, searched in order by both lookups.
        /// </summary>
        private static readonly LaserPosition[] LaserPositions = new[]
        {
            new LaserPosition(0),
            new LaserPosition(1),
            new LaserPosition(2),
            new LaserPosition(3),
            new LaserPosition(4),
            new LaserPosition(5),
            new LaserPosition(6),
            new LaserPosition(7)
        };

        /// <summary>
        /// Casts stored integers straight to the enum types and reads version text under the same
        /// prefix; returns true only when the id read is not LASERID_NULL.
        /// </summary>
        internal bool Parse(CommonCS.KVS kvs, string prefix)
        {
            ID = (LaserId)kvs.GetInt(prefix + "LaserId");
            Mode = (LASER_MODES)kvs.GetInt(prefix + "LaserMode");
            Watts = kvs.GetUInt(prefix + "LaserWatts");
            WavelengthMicronHundredths = kvs.GetUInt(prefix + "LaserWavelength");
            Version = kvs.GetString(prefix + "LaserVersion");

            return ID != LaserId.LASERID_NULL; // laser ID 0 is none
        }

        /// <summary>
        /// A laser whose id is LASERID_NULL shows only the translated "None" text, whatever its
        /// other values.
        /// </summary>
        public string ToStringNoVersion()
        {
            if (ID == LaserId.LASERID_NULL)
                return App.VM.transtext["None"];

            return WattsString() + " " + ModeString() + " " + WavelengthString();
        }

        public override string ToString()
        {
            // The version part is empty when Version is null or empty, leaving the summary
            // followed by a single space.
            string ver = (CommonCS.TextUtilities.IsNullOrEmpty(Version) ? "" : (transtext["version-short"] + Version));
            return ToStringNoVersion() + " " + ver;
        }

        /// <summary>
        /// Mirrors ToString for bindings; no notification is raised under this name, so a binding
        /// to it does not refresh when the underlying values change.
        /// </summary>
        public string Description { get { return ToString(); } }
    }
}
