/*
 * Stores auto-tune settings for a servo as one AutoTuneVals record per member of
 * Servo.autoTuneRegisterType, and reads or writes them by register and variable name. The array is
 * sized from the enum's member count and filled in the constructor. Each register, cast to int,
 * picks its record. GetVal and SetVal pick a single field through a switch, while SetVals and
 * GetVals move five fields at once.
 */
using System;
using System.Xml.Serialization;
using CommonClasses;

namespace ServoGUI.SERVO
{
    public class AutoTuneVals
    {
        public int min;
        public int max;
        public int step;
        public bool enable;
        public int testval;
        public int bestval;
        public int delta;

        public AutoTuneVals()
        {
            min = 0;
            max = 0;
            step = 0;
            enable = false;
            testval = 0;
            bestval = 0;
            delta = 0;
        }
    }

    public class AutoTuneParams
    {
        /// <summary>
        /// Records which register last had its test value written through SetVal; SetVals does not
        /// update it.
        /// </summary>
        public Servo.autoTuneRegisterType LastTestVal;
        public AutoTuneVals[] vals = new AutoTuneVals[Enum.GetValues(typeof(Servo.autoTuneRegisterType)).Length];

        
        /// <summary>
        /// Fills every slot so that later accessors never meet a null record; count matches the
        /// array length because both come from the same enum.
        /// </summary>
        public AutoTuneParams() 
        {
            int count = Enum.GetValues(typeof(Servo.autoTuneRegisterType)).Length;
            for (int i = 0; i < count; i++)
            {
                vals[i] = new AutoTuneVals();
            }
        }

        /// <summary>
        /// Enable comes back as 1 or 0, so a record with enable true yields 1. An unlisted variable
        /// name throws.
        /// </summary>
        public int GetVal(Servo.autoTuneRegisterType index, Servo.autoTuneVariableName var)
        {
            switch (var)
            {
                case Servo.autoTuneVariableName.AUTOTUNE_MIN:
                    return vals[(int)index].min;
                case Servo.autoTuneVariableName.AUTOTUNE_MAX:
                    return vals[(int)index].max;
                case Servo.autoTuneVariableName.AUTOTUNE_TESTVAL:
                    return vals[(int)index].testval;
                case Servo.autoTuneVariableName.AUTOTUNE_ENABLE:
                    return (vals[(int)index].enable) ? 1 : 0;
                case Servo.autoTuneVariableName.AUTOTUNE_BESTVAL:
                    return vals[(int)index].bestval;
                default:
                    throw (new Exception("Error unknown variable name"));
            }
        }
        /// <summary>
        /// Any nonzero val turns enable on, so 5 gives true. An unlisted variable name is ignored
        /// here, whereas GetVal throws.
        /// </summary>
        public void SetVal(Servo.autoTuneRegisterType index, Servo.autoTuneVariableName var, int val)
        {
            switch (var)
            {
                case Servo.autoTuneVariableName.AUTOTUNE_MIN:
                    vals[(int)index].min = val;
                    break;
                case Servo.autoTuneVariableName.AUTOTUNE_MAX:
                    vals[(int)index].max = val;
                    break;
                case Servo.autoTuneVariableName.AUTOTUNE_TESTVAL:
                    LastTestVal = index;
                    vals[(int)index].testval = val;
                    break;
                case Servo.autoTuneVariableName.AUTOTUNE_ENABLE:
                    vals[(int)index].enable = (val == 0 ? false : true);
                    break;
                case Servo.autoTuneVariableName.AUTOTUNE_BESTVAL:
                    vals[(int)index].bestval = val;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Overwrites min, max, enable, testval and bestval for one register, leaving step, delta
        /// and LastTestVal as they were.
        /// </summary>
        public void SetVals(Servo.autoTuneRegisterType index, int min, int max, bool enable, int test, int best)
        {
            vals[(int)index].min = min;
            vals[(int)index].max = max;
            vals[(int)index].enable = enable;
            vals[(int)index].testval = test;
            vals[(int)index].bestval = best;
        }

        /// <summary>
        /// Copies the same five fields that SetVals writes out through the ref parameters.
        /// </summary>
        public void GetVals(Servo.autoTuneRegisterType index, ref int min, ref int max, ref bool enable, ref int test, ref int best)
        {
            min = vals[(int)index].min;
            max = vals[(int)index].max;
            enable = vals[(int)index].enable;
            test = vals[(int)index].testval;
            best = vals[(int)index].bestval;
        }
    }
}
