/*
 * Holds the dialog's editable deflection settings: sixteen integers in two groups of eight, a
 * combined-beam integer and two pulse delays. Each one is a property that raises a change
 * notification only when its value really changes. Values come in through KVSToData, which reads a
 * server key-value store either at construction or from the server's defaults in DefaultsAsync.
 * They go out through DataToKVS, whose store Apply hands to the connected machine's server. Both
 * conversions use the same key set, and the version number is carried across without being shown.
 * Pulse delays are held here in microseconds but stored in seconds.
 */
using Control.ViewModel;
using CommonCS;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows;
using System.Windows;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace Control.ViewModel
{
    public class DeflectionsDialogVM : ViewModelBaseApp
    {
            /// <summary>
            /// Read from the "Version" key and written back unchanged by DataToKVS; no property
            /// exposes it, so the dialog cannot alter it.
            /// </summary>
            private int version;
            /// <summary>
            /// Backing fields for the sixteen deflection properties; the 20 group maps to keys
            /// Lens20ID1 to Lens20ID8 and the 30 group to Lens30ID1 to Lens30ID8 in KVSToData and
            /// DataToKVS.
            /// </summary>
            private int deflection20_ID1;
            private int deflection20_ID2;
            private int deflection20_ID3;
            private int deflection20_ID4;
            private int deflection20_ID5;
            private int deflection20_ID6;
            private int deflection20_ID7;
            private int deflection20_ID8;
            private int deflection30_ID1;
            private int deflection30_ID2;
            private int deflection30_ID3;
            private int deflection30_ID4;
            private int deflection30_ID5;
            private int deflection30_ID6;
            private int deflection30_ID7;
            private int deflection30_ID8;
            private int combinedBeam;
            /// <summary>
            /// Held in microseconds; the store keeps seconds, so KVSToData multiplies by 1000000
            /// and DataToKVS divides by it.
            /// </summary>
            private double pulseDelayMicroSeconds1;
            private double pulseDelayMicroSeconds2;
        /// <summary>
        /// The setter returns early when the new value equals the stored one, so bindings see a
        /// PropertyChanged event only on a real change; every property below repeats this pattern.
        /// </summary>
        public int Deflection20_ID1 {
            get {
                return deflection20_ID1;
            }
            set {
                if (object.Equals(deflection20_ID1, value)) return;

                deflection20_ID1 = value;
                // The string must match the property name exactly, or bound controls will not
                // refresh.
                RaisePropertyChanged("Deflection20_ID1");
            }
        }
        public int Deflection20_ID2
        {
            get
            {
                return deflection20_ID2;
            }
            set
            {
                if (object.Equals(deflection20_ID2, value)) return;

                deflection20_ID2 = value;
                RaisePropertyChanged("Deflection20_ID2");
            }
        }
        public int Deflection20_ID3
        {
            get
            {
                return deflection20_ID3;
            }
            set
            {
                if (object.Equals(deflection20_ID3, value)) return;

                deflection20_ID3 = value;
                RaisePropertyChanged("Deflection20_ID3");
            }
        }
        public int Deflection20_ID4
        {
            get
            {
                return deflection20_ID4;
            }
            set
            {
                if (object.Equals(deflection20_ID4, value)) return;

                deflection20_ID4 = value;
                RaisePropertyChanged("Deflection20_ID4");
            }
        }
        public int Deflection20_ID5
        {
            get
            {
                return deflection20_ID5;
            }
            set
            {
                if (object.Equals(deflection20_ID5, value)) return;

                deflection20_ID5 = value;
                RaisePropertyChanged("Deflection20_ID5");
            }
        }
        public int Deflection20_ID6
        {
            get
            {
                return deflection20_ID6;
            }
            set
            {
                if (object.Equals(deflection20_ID6, value)) return;

                deflection20_ID6 = value;
                RaisePropertyChanged("Deflection20_ID6");
            }
        }
        public int Deflection20_ID7
        {
            get
            {
                return deflection20_ID7;
            }
            set
            {
                if (object.Equals(deflection20_ID7, value)) return;

                deflection20_ID7 = value;
                RaisePropertyChanged("Deflection20_ID7");
            }
        }
        public int Deflection20_ID8
        {
            get
            {
                return deflection20_ID8;
            }
            set
            {
                if (object.Equals(deflection20_ID8, value)) return;

                deflection20_ID8 = value;
                RaisePropertyChanged("Deflection20_ID8");
            }
        }
        public int Deflection30_ID1
        {
            get
            {
                return deflection30_ID1;
            }
            set
            {
                if (object.Equals(deflection30_ID1, value)) return;

                deflection30_ID1 = value;
                RaisePropertyChanged("Deflection30_ID1");
            }
        }
        public int Deflection30_ID2
        {
            get
            {
                return deflection30_ID2;
            }
            set
            {
                if (object.Equals(deflection30_ID2, value)) return;

                deflection30_ID2 = value;
                RaisePropertyChanged("Deflection30_ID2");
            }
        }
        public int Deflection30_ID3
        {
            get
            {
                return deflection30_ID3;
            }
            set
            {
                if (object.Equals(deflection30_ID3, value)) return;

                deflection30_ID3 = value;
                RaisePropertyChanged("Deflection30_ID3");
            }
        }
        public int Deflection30_ID4
        {
            get
            {
                return deflection30_ID4;
            }
            set
            {
                if (object.Equals(deflection30_ID4, value)) return;

                deflection30_ID4 = value;
                RaisePropertyChanged("Deflection30_ID4");
            }
        }
        public int Deflection30_ID5
        {
            get
            {
                return deflection30_ID5;
            }
            set
            {
                if (object.Equals(deflection30_ID5, value)) return;

                deflection30_ID5 = value;
                RaisePropertyChanged("Deflection30_ID5");
            }
        }
        public int Deflection30_ID6
        {
            get
            {
                return deflection30_ID6;
            }
            set
            {
                if (object.Equals(deflection30_ID6, value)) return;

                deflection30_ID6 = value;
                RaisePropertyChanged("Deflection30_ID6");
            }
        }
        public int Deflection30_ID7
        {
            get
            {
                return deflection30_ID7;
            }
            set
            {
                if (object.Equals(deflection30_ID7, value)) return;

                deflection30_ID7 = value;
                RaisePropertyChanged("Deflection30_ID7");
            }
        }
        public int Deflection30_ID8
        {
            get
            {
                return deflection30_ID8;
            }
            set
            {
                if (object.Equals(deflection30_ID8, value)) return;

                deflection30_ID8 = value;
                RaisePropertyChanged("Deflection30_ID8");
            }
        }
        public int CombinedBeam
        {
            get
            {
                return combinedBeam;
            }
            set
            {
                if (object.Equals(combinedBeam, value)) return;

                combinedBeam = value;
                RaisePropertyChanged("CombinedBeam");
            }
        }
        public double PulseDelayMicroSeconds1
        {
            get
            {
                return pulseDelayMicroSeconds1;
            }
            set
            {
                // object.Equals on doubles treats NaN as equal to NaN, so assigning NaN twice
                // raises only one notification.
                if (object.Equals(pulseDelayMicroSeconds1, value)) return;

                pulseDelayMicroSeconds1 = value;
                RaisePropertyChanged("PulseDelayMicroSeconds1");
            }
        }
        public double PulseDelayMicroSeconds2
        {
            get
            {
                return pulseDelayMicroSeconds2;
            }
            set
            {
                if (object.Equals(pulseDelayMicroSeconds2, value)) return;

                pulseDelayMicroSeconds2 = value;
                RaisePropertyChanged("PulseDelayMicroSeconds2");
            }
        }

        /// <summary>
        /// Read anew on every access from Server.ConnectedMachine, so Apply and DefaultsAsync act
        /// on whichever machine is connected at call time.
        /// </summary>
        public Machine Machine { get { return Server.ConnectedMachine; } }

        /// <summary>
        /// Fills only two values with sample numbers and never touches the server, leaving every
        /// other value at zero.
        /// </summary>
        public DeflectionsDialogVM()
        {
            //this is for a cosmetic screenie that does not require a real connection
            Deflection20_ID1 = 11;
            Deflection20_ID2 = 22;
        }
        
        /// <summary>
        /// Loads every value, including the hidden version, from the given store through KVSToData.
        /// </summary>
        public DeflectionsDialogVM(KVS kvs)
        {
            //initialize our "Data" from our server settings
            KVSToData(kvs);
        }
        /// <summary>
        /// Assigns through the public properties rather than the fields (except version), so each
        /// changed value raises its notification and a bound dialog updates.
        /// </summary>
        private void KVSToData(KVS kvs)
        {
            version = kvs.GetInt("Version");
            CombinedBeam = kvs.GetInt("CombinedBeam");
            Deflection20_ID1 = kvs.GetInt("Lens20ID1");
            Deflection20_ID2 = kvs.GetInt("Lens20ID2");
            Deflection20_ID3 = kvs.GetInt("Lens20ID3");
            Deflection20_ID4 = kvs.GetInt("Lens20ID4");
            Deflection20_ID5 = kvs.GetInt("Lens20ID5");
            Deflection20_ID6 = kvs.GetInt("Lens20ID6");
            Deflection20_ID7 = kvs.GetInt("Lens20ID7");
            Deflection20_ID8 = kvs.GetInt("Lens20ID8");
            Deflection30_ID1 = kvs.GetInt("Lens30ID1");
            Deflection30_ID2 = kvs.GetInt("Lens30ID2");
            Deflection30_ID3 = kvs.GetInt("Lens30ID3");
            Deflection30_ID4 = kvs.GetInt("Lens30ID4");
            Deflection30_ID5 = kvs.GetInt("Lens30ID5");
            Deflection30_ID6 = kvs.GetInt("Lens30ID6");
            Deflection30_ID7 = kvs.GetInt("Lens30ID7");
            Deflection30_ID8 = kvs.GetInt("Lens30ID8");
            // Example: a stored 0.000025 seconds becomes 25 microseconds.
            PulseDelayMicroSeconds1 = kvs.GetDouble("PulseDelaySeconds1") * 1000000;
            PulseDelayMicroSeconds2 = kvs.GetDouble("PulseDelaySeconds2") * 1000000;
        }

        /// <summary>
        /// Builds a new store on each call holding every value under the same keys KVSToData reads,
        /// so the two methods must be kept in step when a key is added or renamed.
        /// </summary>
        private KVS DataToKVS()
        {
            KVS kvs = new KVS();
            kvs.SetValue("Version", version);
            kvs.SetValue("CombinedBeam", CombinedBeam);
            kvs.SetValue("Lens20ID1", Deflection20_ID1);
            kvs.SetValue("Lens20ID2", Deflection20_ID2);
            kvs.SetValue("Lens20ID3", Deflection20_ID3);
            kvs.SetValue("Lens20ID4", Deflection20_ID4);
            kvs.SetValue("Lens20ID5", Deflection20_ID5);
            kvs.SetValue("Lens20ID6", Deflection20_ID6);
            kvs.SetValue("Lens20ID7", Deflection20_ID7);
            kvs.SetValue("Lens20ID8", Deflection20_ID8);
            kvs.SetValue("Lens30ID1", Deflection30_ID1);
            kvs.SetValue("Lens30ID2", Deflection30_ID2);
            kvs.SetValue("Lens30ID3", Deflection30_ID3);
            kvs.SetValue("Lens30ID4", Deflection30_ID4);
            kvs.SetValue("Lens30ID5", Deflection30_ID5);
            kvs.SetValue("Lens30ID6", Deflection30_ID6);
            kvs.SetValue("Lens30ID7", Deflection30_ID7);
            kvs.SetValue("Lens30ID8", Deflection30_ID8);
            // Example: 25 microseconds is written as 0.000025 seconds.
            kvs.SetValue("PulseDelaySeconds1", PulseDelayMicroSeconds1 / 1000000);
            kvs.SetValue("PulseDelaySeconds2", PulseDelayMicroSeconds2 / 1000000);
            return kvs;
        }

        /// <summary>
        /// Sends the current values, as a freshly built store, to the connected machine's server;
        /// nothing here checks a result or re-reads the values.
        /// </summary>
        public void Apply()
        {
            Machine.Server.SetDeflectionUserData(DataToKVS());
        }

        /// <summary>
        /// Replaces every value, version included, with the server's defaults once they arrive;
        /// this method does not send them back, Apply does that.
        /// </summary>
        public async Task DefaultsAsync()
        {
            KVSToData(await Machine.Server.GetDeflectionDefaultDataAsync());
        }

    }
}
