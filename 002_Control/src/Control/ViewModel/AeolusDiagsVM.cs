/*
 * Keeps a screen of air-system diagnostics current by repeatedly asking the server for a key-value
 * set and copying each reading into a bindable property. The constructor sends the first request,
 * and each reply's callback applies the values and then sends the next request, so the chain runs
 * until Close sets the shared closed flag. KVSToData updates only the keys present in a reply, so
 * readings that are missing keep their last value. Each numeric reading also has a string twin,
 * built on demand by Stringify, which gets its own change notification whenever the number
 * changes.
 */
using CommonCS;

namespace Control.ViewModel
{
    /// <summary>
    /// The properties follow one pattern: a private setter used only by KVSToData, an early return
    /// when the value is unchanged, and a notification for each bound name that depends on the
    /// value. Outside code can only read the properties or call Close.
    /// </summary>
    public class AeolusDiagsVM : ViewModelBaseApp
    {
        public string PreFilterStatus
        {
            get
            {
                return preFilterStatus;
            }
            private set
            {
                // The static string.Equals compares ordinally and accepts nulls, so "OK" and "ok"
                // count as different and raise a notification, while null to null raises none.
                if (string.Equals(preFilterStatus, value))
                {
                    return;
                }
                preFilterStatus = value;
                RaisePropertyChanged("PreFilterStatus");
            }
        }
        string preFilterStatus;

        /// <summary>
        /// Pressure reading shown in inches through PreFilterPressureString.
        /// </summary>
        public double PreFilterPressure
        {
            get
            {
                return preFilterPressure;
            }
            private set
            {
                // object.Equals boxes both doubles and uses Double.Equals, which treats NaN as
                // equal to NaN, so a reading that stays NaN does not raise a notification on every
                // poll the way == would.
                if (object.Equals(preFilterPressure, value))
                {
                    return;
                }
                preFilterPressure = value;
                // The string twin has no setter or backing field, so this call is the only thing
                // that makes bindings read its new text; without it the label would stay stale
                // while the number changed.
                RaisePropertyChanged("PreFilterPressureString");
                RaisePropertyChanged("PreFilterPressure");
            }
        }
        double preFilterPressure;

        /// <summary>
        /// Built again on every read from the current PreFilterPressure, so it can never drift from
        /// the number.
        /// </summary>
        public string PreFilterPressureString
        {
            get
            {
                return Stringify(PreFilterPressure, "in.");
            }
        }

        /// <summary>
        /// Remaining filter life, shown as a percentage; values above 100 display as "???" through
        /// Stringify.
        /// </summary>
        public double PreFilterLife
        {
            get
            {
                return preFilterLife;
            }
            private set
            {
                if (object.Equals(preFilterLife, value))
                {
                    return;
                }
                preFilterLife = value;
                RaisePropertyChanged("PreFilterLifeString");
                RaisePropertyChanged("PreFilterLife");
            }
        }
        double preFilterLife;

        public string PreFilterLifeString
        {
            get
            {
                // Example: a life of 85.5 gives "85.5 %" (digits as ToInvariantString renders
                // them), and a life of 120 gives "???".
                return Stringify(PreFilterLife, "%");
            }
        }

        /// <summary>
        /// HEPA filter readings repeat the pre-filter pattern: a status string plus pressure and
        /// life numbers, each with its own notification.
        /// </summary>
        public string HepaFilterStatus
        {
            get
            {
                return hepaFilterStatus;
            }
            private set
            {
                if (string.Equals(hepaFilterStatus, value))
                {
                    return;
                }
                hepaFilterStatus = value;
                RaisePropertyChanged("HepaFilterStatus");
            }
        }
        string hepaFilterStatus;

        public double HepaFilterPressure
        {
            get
            {
                return hepaFilterPressure;
            }
            private set
            {
                if (object.Equals(hepaFilterPressure, value))
                {
                    return;
                }
                hepaFilterPressure = value;
                RaisePropertyChanged("HepaFilterPressureString");
                RaisePropertyChanged("HepaFilterPressure");
            }
        }
        double hepaFilterPressure;

        public string HepaFilterPressureString
        {
            get
            {
                // Pressure uses "in." units, so Stringify applies no upper limit here; a value of
                // 150 still prints as a number.
                return Stringify(HepaFilterPressure, "in.");
            }
        }

        public double HepaFilterLife
        {
            get
            {
                return hepaFilterLife;
            }
            private set
            {
                if (object.Equals(hepaFilterLife, value))
                {
                    return;
                }
                hepaFilterLife = value;
                RaisePropertyChanged("HepaFilterLifeString");
                RaisePropertyChanged("HepaFilterLife");
            }
        }
        double hepaFilterLife;

        public string HepaFilterLifeString
        {
            get
            {
                return Stringify(HepaFilterLife, "%");
            }
        }

        /// <summary>
        /// The carbon filter reports one status and two separate pressure readings, each bound on
        /// its own.
        /// </summary>
        public string CarbonFilterStatus
        {
            get
            {
                return carbonFilterStatus;
            }
            private set
            {
                if (string.Equals(carbonFilterStatus, value))
                {
                    return;
                }
                carbonFilterStatus = value;
                RaisePropertyChanged("CarbonFilterStatus");
            }
        }
        string carbonFilterStatus;

        public double CarbonFilterPressure1
        {
            get
            {
                return carbonFilterPressure1;
            }
            private set
            {
                if (object.Equals(carbonFilterPressure1, value))
                {
                    return;
                }
                carbonFilterPressure1 = value;
                // Only the string twin of this pressure reading is notified, so a change to
                // Pressure1 leaves Pressure2's text untouched.
                RaisePropertyChanged("CarbonFilterPressure1String");
                RaisePropertyChanged("CarbonFilterPressure1");
            }
        }
        double carbonFilterPressure1;

        public double CarbonFilterPressure2
        {
            get
            {
                return carbonFilterPressure2;
            }
            private set
            {
                if (object.Equals(carbonFilterPressure2, value))
                {
                    return;
                }
                carbonFilterPressure2 = value;
                RaisePropertyChanged("CarbonFilterPressure2String");
                RaisePropertyChanged("CarbonFilterPressure2");
            }
        }
        double carbonFilterPressure2;

        public string CarbonFilterPressure1String
        {
            get
            {
                return Stringify(CarbonFilterPressure1, "in.");
            }
        }

        public string CarbonFilterPressure2String
        {
            get
            {
                return Stringify(CarbonFilterPressure2, "in.");
            }
        }

        public double CarbonFilterLife
        {
            get
            {
                return carbonFilterLife;
            }
            private set
            {
                if (object.Equals(carbonFilterLife, value))
                {
                    return;
                }
                carbonFilterLife = value;
                RaisePropertyChanged("CarbonFilterLifeString");
                RaisePropertyChanged("CarbonFilterLife");
            }
        }
        double carbonFilterLife;

        public string CarbonFilterLifeString
        {
            get
            {
                return Stringify(CarbonFilterLife, "%");
            }
        }

        /// <summary>
        /// The three VOC readings (pre, mid, post) are all formatted as percentages and so share
        /// the over-100 "???" rule.
        /// </summary>
        public double PreVOC
        {
            get
            {
                return preVOC;
            }
            private set
            {
                if (object.Equals(preVOC, value))
                {
                    return;
                }
                preVOC = value;
                RaisePropertyChanged("PreVOCString");
                RaisePropertyChanged("PreVOC");
            }
        }
        double preVOC;

        public string PreVOCString
        {
            get
            {
                return Stringify(PreVOC, "%");
            }
        }

        public double MidVOC
        {
            get
            {
                return midVOC;
            }
            private set
            {
                if (object.Equals(midVOC, value))
                {
                    return;
                }
                midVOC = value;
                RaisePropertyChanged("MidVOCString");
                RaisePropertyChanged("MidVOC");
            }
        }
        double midVOC;

        public string MidVOCString
        {
            get
            {
                return Stringify(MidVOC, "%");
            }
        }

        public double PostVOC
        {
            get
            {
                return postVOC;
            }
            private set
            {
                if (object.Equals(postVOC, value))
                {
                    return;
                }
                postVOC = value;
                RaisePropertyChanged("PostVOCString");
                RaisePropertyChanged("PostVOC");
            }
        }
        double postVOC;

        public string PostVOCString
        {
            get
            {
                return Stringify(PostVOC, "%");
            }
        }

        /// <summary>
        /// Filled from the reply key "COSensor", whose case differs from this property's name.
        /// </summary>
        public double CoSensor
        {
            get
            {
                return coSensor;
            }
            private set
            {
                if (object.Equals(coSensor, value))
                {
                    return;
                }
                coSensor = value;
                RaisePropertyChanged("CoSensorString");
                RaisePropertyChanged("CoSensor");
            }
        }
        double coSensor;

        public string CoSensorString
        {
            get
            {
                return Stringify(CoSensor, "%");
            }
        }

        /// <summary>
        /// The two ambient CO readings come from separate keys and never affect each other.
        /// </summary>
        public double AmbientCO1
        {
            get
            {
                return ambientCO1;
            }
            private set
            {
                if (object.Equals(ambientCO1, value))
                {
                    return;
                }
                ambientCO1 = value;
                RaisePropertyChanged("AmbientCO1String");
                RaisePropertyChanged("AmbientCO1");
            }
        }
        double ambientCO1;

        public string AmbientCO1String
        {
            get
            {
                return Stringify(AmbientCO1, "%");
            }
        }

        public double AmbientCO2
        {
            get
            {
                return ambientCO2;
            }
            private set
            {
                if (object.Equals(ambientCO2, value))
                {
                    return;
                }
                ambientCO2 = value;
                RaisePropertyChanged("AmbientCO2String");
                RaisePropertyChanged("AmbientCO2");
            }
        }
        double ambientCO2;

        public string AmbientCO2String
        {
            get
            {
                return Stringify(AmbientCO2, "%");
            }
        }

        public double AmbientVOC
        {
            get
            {
                return ambientVOC;
            }
            private set
            {
                if (object.Equals(ambientVOC, value))
                {
                    return;
                }
                ambientVOC = value;
                RaisePropertyChanged("AmbientVOCString");
                RaisePropertyChanged("AmbientVOC");
            }
        }
        double ambientVOC;

        public string AmbientVOCString
        {
            get
            {
                return Stringify(AmbientVOC, "%");
            }
        }

        /// <summary>
        /// Flow is shown as a percentage, so a reply above 100 displays "???" even though the raw
        /// number is still bound.
        /// </summary>
        public double Flow
        {
            get
            {
                return flow;
            }
            private set
            {
                if (object.Equals(flow, value))
                {
                    return;
                }
                flow = value;
                RaisePropertyChanged("FlowString");
                RaisePropertyChanged("Flow");
            }
        }
        double flow;

        public string FlowString
        {
            get
            {
                return Stringify(Flow, "%");
            }
        }

        /// <summary>
        /// Fan readings are shown as percentages as well.
        /// </summary>
        public double Fan1
        {
            get
            {
                return fan1;
            }
            private set
            {
                if (object.Equals(fan1, value))
                {
                    return;
                }
                fan1 = value;
                RaisePropertyChanged("Fan1String");
                RaisePropertyChanged("Fan1");
            }
        }
        double fan1;

        public string Fan1String
        {
            get
            {
                return Stringify(Fan1, "%");
            }
        }

        public double Fan2
        {
            get
            {
                return fan2;
            }
            private set
            {
                if (object.Equals(fan2, value))
                {
                    return;
                }
                fan2 = value;
                RaisePropertyChanged("Fan2String");
                RaisePropertyChanged("Fan2");
            }
        }
        double fan2;

        public string Fan2String
        {
            get
            {
                return Stringify(Fan2, "%");
            }
        }

        /// <summary>
        /// Holds a color name for bindings, not a reading; it stays null until the first reply that
        /// contains a Mode key.
        /// </summary>
        public string EstopColor
        {
            get
            {
                return estopColor;
            }
            private set
            {
                if (string.Equals(estopColor, value))
                {
                    return;
                }
                estopColor = value;
                RaisePropertyChanged("EstopColor");
            }
        }
        string estopColor;

        /// <summary>
        /// Polling starts as soon as the object is built. Because each new request is sent only
        /// from inside the previous reply's callback, no more than one request from this chain is
        /// ever waiting.
        /// </summary>
        public AeolusDiagsVM()
        {
            Server.GetAeolusDiags(kvs => { GetDiagnostics(kvs); });
        }

        /// <summary>
        /// Runs for each reply. Checking closed first means a reply that arrives after Close is
        /// thrown away, and because no new request follows it, the chain ends there.
        /// </summary>
        void GetDiagnostics(KVS kvs)
        {
            if (closed)
                return;
            // Values are applied before the next request goes out, so property updates from one
            // reply finish before the following reply can be handled.
            KVSToData(kvs);
            // Issuing the next request here, rather than on a timer, ties the polling rate to how
            // fast the server replies.
            Server.GetAeolusDiags(kvs2 => { GetDiagnostics(kvs2); });
        }

        /// <summary>
        /// Works key by key. A reply without a given key leaves that property and its string twin
        /// unchanged, so a partial reply never blanks the display.
        /// </summary>
        void KVSToData(KVS kvs)
        {
            // Only serves as the out target; TryGetValue overwrites it before any read.
            var s = string.Empty;
            if (kvs.TryGetValue("Mode", out s))
            {
                // Exact, case-sensitive match: only "E-STOP" gives red; any other mode, including
                // "e-stop", gives black.
                EstopColor = s == "E-STOP" ? "red" : "black";
            }

            if (kvs.TryGetValue("PreFilterStatus", out s))
            {
                PreFilterStatus = s;
            }
            // Numeric keys are checked with ContainsKey before GetDouble, so a missing key skips
            // the update instead of reaching GetDouble.
            if (kvs.ContainsKey("PreFilterPressure"))
            {
                PreFilterPressure = kvs.GetDouble("PreFilterPressure");
            }
            if (kvs.ContainsKey("PreFilterLife"))
            {
                PreFilterLife = kvs.GetDouble("PreFilterLife");
            }

            if (kvs.TryGetValue("HepaFilterStatus", out s))
            {
                HepaFilterStatus = s;
            }
            if (kvs.ContainsKey("HepaFilterPressure"))
            {
                HepaFilterPressure = kvs.GetDouble("HepaFilterPressure");
            }
            if (kvs.ContainsKey("HepaFilterLife"))
            {
                HepaFilterLife = kvs.GetDouble("HepaFilterLife");
            }

            if (kvs.TryGetValue("CarbonFilterStatus", out s))
            {
                CarbonFilterStatus = kvs.GetString("CarbonFilterStatus");
            }
            if (kvs.ContainsKey("CarbonFilterPressure1"))
            {
                CarbonFilterPressure1 = kvs.GetDouble("CarbonFilterPressure1");
            }
            if (kvs.ContainsKey("CarbonFilterPressure2"))
            {
                CarbonFilterPressure2 = kvs.GetDouble("CarbonFilterPressure2");
            }
            if (kvs.ContainsKey("CarbonFilterLife"))
            {
                CarbonFilterLife = kvs.GetDouble("CarbonFilterLife");
            }

            // The sensor and fan readings below follow the same present-then-read pattern, each
            // setting one property.
            if (kvs.ContainsKey("PreVOC"))
            {
                PreVOC = kvs.GetDouble("PreVOC");
            }
            if (kvs.ContainsKey("MidVOC"))
            {
                MidVOC = kvs.GetDouble("MidVOC");
            }
            if (kvs.ContainsKey("PostVOC"))
            {
                PostVOC = kvs.GetDouble("PostVOC");
            }
            // The key is spelled "COSensor" in the reply, not "CoSensor".
            if (kvs.ContainsKey("COSensor"))
            {
                CoSensor = kvs.GetDouble("COSensor");
            }
            if (kvs.ContainsKey("AmbientCO1"))
            {
                AmbientCO1 = kvs.GetDouble("AmbientCO1");
            }
            if (kvs.ContainsKey("AmbientCO2"))
            {
                AmbientCO2 = kvs.GetDouble("AmbientCO2");
            }
            if (kvs.ContainsKey("AmbientVOC"))
            {
                AmbientVOC = kvs.GetDouble("AmbientVOC");
            }
            // Flow and both fans are updated last; their order does not matter, since no setter
            // depends on another property.
            if (kvs.ContainsKey("Flow"))
            {
                Flow = kvs.GetDouble("Flow");
            }
            if (kvs.ContainsKey("Fan1"))
            {
                Fan1 = kvs.GetDouble("Fan1");
            }
            if (kvs.ContainsKey("Fan2"))
            {
                Fan2 = kvs.GetDouble("Fan2");
            }
        }

        /// <summary>
        /// Only raises the flag. A request that has already been sent still gets its reply, but
        /// GetDiagnostics then returns at once, so nothing is updated and no new request is sent.
        /// </summary>
        public void Close()
        {
            closed = true;
        }

        /// <summary>
        /// Builds the display text as the value's invariant-culture string, a space, then the
        /// units. The range check applies only to "%", and only above 100: 100 itself prints
        /// normally, and negative percentages are not caught. Example: (42, "in.") gives "42 in.",
        /// and (101, "%") gives "???".
        /// </summary>
        string Stringify(double value, string units)
        {
            if (units == "%" && value > 100)
                return "???";
            return value.ToInvariantString() + " " + units;
        }

        /// <summary>
        /// Starts false and is set only by Close, never reset, so a closed instance cannot resume
        /// polling; a new instance must be created to start again.
        /// </summary>
        bool closed = false;
    }
}
