/*
 * Holds one set of autotune results as plain integer fields. The fields are filled either directly
 * from saved gains or by reading a servo's autotune register table. The servo constructor takes
 * each value from the AUTOTUNE_TESTVAL variable of its own register type through GetVal, and takes
 * Error from the servo's AutoTuneBestError. The saved-values constructor sets only seven fields
 * and leaves the rest at zero.
 */
using System.Linq;

namespace ServoGUI.SERVO
{
    /// <summary>
    /// A simple class to hold the data captured on a per-tune basis
    /// </summary>
    public class TuneData
    {
        // data from the "best" runs of the autotuner
        public int alpha, beta, Kp, Ki, Kil, Kd, Error, Vff, Aff, Dff;
        // some extra data, just how it's done, all the various modes and stages
        public int CurrKp, CurrKi, CurrIl, CurrKd;
        /// <summary>
        /// The Curr and Dual gain sets are filled only by the servo constructor, so they stay zero
        /// when built from saved values.
        /// </summary>
        public int DualKp, DualKi, DualKil, DualKd;

        /// <summary>
        /// Leaves every field at zero, for callers that set the fields one by one.
        /// </summary>
        public TuneData()
        {
        }


        /// <summary>
        /// constructor - make the data from saved, simple values
        /// </summary>
        public TuneData(int p, int i, int il, int d, int vff, int aff, int error)
        {
            // Only gains, feedforwards and error are taken, so alpha, beta, Dff and the Curr and
            // Dual gains keep their default zero.
            this.Kp = p;
            this.Ki = i;
            this.Kil = il;
            this.Kd = d;
            this.Vff = vff;
            this.Aff = aff;
            this.Error = error;
        }

        /// <summary>
        /// constructor - make it out of a servo, just getting the parameters
        /// </summary>
        public TuneData(Servo s)
        {
            // Each field is paired with a register type of matching name, always read through the
            // AUTOTUNE_TESTVAL variable, so a new field needs its own GetVal line with its
            // register type.
            Aff = s.MotorParameters.AutoTuneParams.GetVal(Servo.autoTuneRegisterType.AUTOTUNE_AFF, Servo.autoTuneVariableName.AUTOTUNE_TESTVAL);
            Dff = s.MotorParameters.AutoTuneParams.GetVal(Servo.autoTuneRegisterType.AUTOTUNE_DFF, Servo.autoTuneVariableName.AUTOTUNE_TESTVAL);
            this.alpha = s.MotorParameters.AutoTuneParams.GetVal(Servo.autoTuneRegisterType.AUTOTUNE_ALPHA, Servo.autoTuneVariableName.AUTOTUNE_TESTVAL);
            this.beta = s.MotorParameters.AutoTuneParams.GetVal(Servo.autoTuneRegisterType.AUTOTUNE_BETA, Servo.autoTuneVariableName.AUTOTUNE_TESTVAL);
            this.CurrIl = s.MotorParameters.AutoTuneParams.GetVal(Servo.autoTuneRegisterType.AUTOTUNE_CURR_IL, Servo.autoTuneVariableName.AUTOTUNE_TESTVAL);
            this.CurrKi = s.MotorParameters.AutoTuneParams.GetVal(Servo.autoTuneRegisterType.AUTOTUNE_CURR_KI, Servo.autoTuneVariableName.AUTOTUNE_TESTVAL);
            this.CurrKp = s.MotorParameters.AutoTuneParams.GetVal(Servo.autoTuneRegisterType.AUTOTUNE_CURR_KP, Servo.autoTuneVariableName.AUTOTUNE_TESTVAL);
            this.CurrKd = s.MotorParameters.AutoTuneParams.GetVal(Servo.autoTuneRegisterType.AUTOTUNE_CURR_KD, Servo.autoTuneVariableName.AUTOTUNE_TESTVAL);
            this.DualKil = s.MotorParameters.AutoTuneParams.GetVal(Servo.autoTuneRegisterType.AUTOTUNE_DUAL_IL, Servo.autoTuneVariableName.AUTOTUNE_TESTVAL);
            this.DualKd = s.MotorParameters.AutoTuneParams.GetVal(Servo.autoTuneRegisterType.AUTOTUNE_DUAL_KD, Servo.autoTuneVariableName.AUTOTUNE_TESTVAL);
            this.DualKi = s.MotorParameters.AutoTuneParams.GetVal(Servo.autoTuneRegisterType.AUTOTUNE_DUAL_KI, Servo.autoTuneVariableName.AUTOTUNE_TESTVAL);
            this.DualKp = s.MotorParameters.AutoTuneParams.GetVal(Servo.autoTuneRegisterType.AUTOTUNE_DUAL_KP, Servo.autoTuneVariableName.AUTOTUNE_TESTVAL);
            this.Kil = s.MotorParameters.AutoTuneParams.GetVal(Servo.autoTuneRegisterType.AUTOTUNE_IL, Servo.autoTuneVariableName.AUTOTUNE_TESTVAL);
            this.Kd = s.MotorParameters.AutoTuneParams.GetVal(Servo.autoTuneRegisterType.AUTOTUNE_KD, Servo.autoTuneVariableName.AUTOTUNE_TESTVAL);
            this.Ki = s.MotorParameters.AutoTuneParams.GetVal(Servo.autoTuneRegisterType.AUTOTUNE_KI, Servo.autoTuneVariableName.AUTOTUNE_TESTVAL);
            this.Kp = s.MotorParameters.AutoTuneParams.GetVal(Servo.autoTuneRegisterType.AUTOTUNE_KP, Servo.autoTuneVariableName.AUTOTUNE_TESTVAL);
            this.Vff = s.MotorParameters.AutoTuneParams.GetVal(Servo.autoTuneRegisterType.AUTOTUNE_VFF, Servo.autoTuneVariableName.AUTOTUNE_TESTVAL);
            // The explicit cast drops any fractional part, so a best error of 12.9 is stored as
            // 12.
            this.Error = (int)s.AutoTuneBestError;
        }
    }
}
