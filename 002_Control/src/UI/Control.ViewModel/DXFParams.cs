/*
 * Extends the shared PDF/DXF import settings with a DXF unit choice and a scale stored in mils per
 * unit. It shows that scale in the UI's current units and adds both values to the key-value set
 * after the shared keys.
 */
using CommonCS;
using Newtonsoft.Json;

namespace Control.ViewModel
{
    public class DXFParams : PDFDXFParams
    {
        /// <summary>
        /// Setting Units also refreshes IsCustom and ModelAndUnitsAreValid, which are computed from
        /// it.
        /// </summary>
        public DXF_UNITS Units
        {
            get
            {
                return units;
            }
            set
            {
                if (Equals(units, value))
                {
                    return;
                }
                units = value;
                RaisePropertyChanged(() => ModelAndUnitsAreValid);
                RaisePropertyChanged(() => IsCustom);
                RaisePropertyChanged(() => Units);
            }
        }

        /// <summary>
        /// Scale in thousandths of an inch per drawing unit, so UnitsValue changes with it.
        /// </summary>
        public double MilsPerUnit
        {
            get
            {
                return milsPerUnit;
            }
            set
            {
                if (Equals(milsPerUnit, value))
                {
                    return;
                }

                milsPerUnit = value;
                RaisePropertyChanged(() => UnitsValue);
                RaisePropertyChanged(() => MilsPerUnit);
            }
        }

        [JsonIgnore]
        [ShouldRefreshOnUnitsChange]
        public bool IsMetric
        {
            get
            {
                return Server.SystemSettings.Metric;
            }
        }

        /// <summary>
        /// Lower bound: 0.1 when metric settings are on, 0.001 otherwise.
        /// </summary>
        [JsonIgnore]
        [ShouldRefreshOnUnitsChange]
        public double MinValue
        {
            get
            {
                return IsMetric ? 0.1 : 0.001;
            }
        }


        /// <summary>
        /// Upper bound: 10000 when metric settings are on, 1000 otherwise.
        /// </summary>
        [JsonIgnore]
        [ShouldRefreshOnUnitsChange]
        public double MaxValue
        {
            get
            {
                return IsMetric ? 10000 : 1000;
            }
        }

        [JsonIgnore]
        public bool IsCustom
        {
            get
            {
                return Units == DXF_UNITS.CUSTOM;
            }
        }

        /// <summary>
        /// A two-way view of MilsPerUnit in the current units. The getter divides by 1000 to get
        /// inches, so 1000 mils becomes 1 inch before conversion. The setter converts back to
        /// inches and multiplies by 1000.
        /// </summary>
        [JsonIgnore]
        [ShouldRefreshOnUnitsChange]
        public double UnitsValue
        {
            get
            {
                // convert the mils per unit into the client's current UI units
                return Server.SystemSettings.InchesToCurrentUnits(MilsPerUnit / 1000d);
            }
            set
            {
                if (Equals(UnitsValue, value))
                {
                    return;
                }
                MilsPerUnit = 1000 * Server.SystemSettings.CurrentUnitsToInches(value);
                RaisePropertyChanged(() => UnitsValue);
            }
        }

        /// <summary>
        /// The base constructor sets the model first; the default is inches at 1000 mils, one inch
        /// per unit.
        /// </summary>
        public DXFParams(Imported.Model defaultModel)
            : base(defaultModel)
        {
            Units = DXF_UNITS.INCHES;
            MilsPerUnit = 1000;
        }

        /// <summary>
        /// False while either the model or Units still holds its enum's default value.
        /// </summary>
        public bool ModelAndUnitsAreValid
        {
            get
            {
                return ModelIsValid && (Units != default(DXF_UNITS));
            }
        }

        /// <summary>
        /// The units go in as the enum's integer value.
        /// </summary>
        public override void ToKVS(KVS kvs)
        {
            base.ToKVS(kvs);
            kvs.Add("nUnits", ((int)Units).ToInvariantString());
            kvs.Add("fMilsPerUnit", MilsPerUnit.ToInvariantString());
        }

        private DXF_UNITS units;
        private double milsPerUnit;

    }

}
