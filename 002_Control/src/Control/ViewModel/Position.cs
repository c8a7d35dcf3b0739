/*
 * A bindable machine position with four integer axes in microns. Each axis setter notifies the
 * axis itself, its formatted string and ShowPositions. The strings are formatted through
 * Server.SystemSettings.CoordToString, and Parse builds a position from text holding four numbers.
 */
using System;
using CommonCS;
using GalaSoft.MvvmLight;

namespace Control.ViewModel
{
    public class Position : ViewModelBaseApp
    {
        private int x;
        /// <summary>
        /// X position of bed in microns, 0 is center of bed
        /// </summary>
        public int nX
        {
            get { return x; }
            set
            {
                if (Equals(x, value)) { return; }
                x = value;
                RaisePropertyChanged(nameof(XString));
                RaisePropertyChanged(nameof(ShowPositions));
                RaisePropertyChanged(nameof(nX));
            }
        }
        private int y;
        /// <summary>
        /// Y position in mictrons, 0 is front edge of bed.
        /// </summary>
        public int nY
        {
            get { return y; }
            set
            {
                if (Equals(y, value)) { return; }
                y = value;
                RaisePropertyChanged(nameof(YString));
                RaisePropertyChanged(nameof(ShowPositions));
                RaisePropertyChanged(nameof(nY));
            }
        }
        private int z;
        /// <summary>
        /// Z position in microns, 0 is at lens
        /// </summary>
        public int nZ
        {
            get { return z; }
            set
            {
                if (Equals(z, value)) { return; }
                z = value;
                RaisePropertyChanged(nameof(ZString));
                RaisePropertyChanged(nameof(ShowPositions));
                RaisePropertyChanged(nameof(nZ));
            }
        }
        private int r;
        /// <summary>
        /// Rotation of indivudual motor in microns.  Only significant when the bed has rotation.  (R1 is Flux, R2 is Fusion).
        /// </summary>
        public int nR
        {
            get { return r; }
            set
            {
                if (Equals(r, value)) { return; }
                r = value;
                RaisePropertyChanged(nameof(RString));
                RaisePropertyChanged(nameof(ShowPositions));
                RaisePropertyChanged(nameof(nR));
            }
        }

        /// <summary>
        /// Each string is recomputed from the raw value on every read, passing false as
        /// CoordToString's second argument.
        /// </summary>
        [ShouldRefreshOnUnitsChange]
        public string XString => Server.SystemSettings.CoordToString(nX, false);

        [ShouldRefreshOnUnitsChange]
        public string YString => Server.SystemSettings.CoordToString(nY, false);

        [ShouldRefreshOnUnitsChange]
        public string ZString => Server.SystemSettings.CoordToString(nZ, false);

        [ShouldRefreshOnUnitsChange]
        public string RString => Server.SystemSettings.CoordToString(nR, false);


        /// <summary>
        /// Accepts exactly four integers in X Y Z R order. For example, "100, -200 300 0" gives X
        /// 100, Y -200, Z 300 and R 0. Null, empty text or any other token count returns an
        /// all-zero position, and a token that is not an integer throws from int.Parse.
        /// </summary>
        public static Position Parse(string str)
        {
            var result = new Position();
            if (TextUtilities.IsNullOrEmpty(str)) { return result; }
            // RemoveEmptyEntries makes a run of separators such as ", " count as one break.
            var array = str.Split(new char [] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (array.Length != 4) { return result; }
            result.nX = int.Parse(array[0]);
            result.nY = int.Parse(array[1]);
            result.nZ = int.Parse(array[2]);
            result.nR = int.Parse(array[3]);
            return result;
        }

        /// <summary>
        /// False for an all-zero position, which is also what Parse returns for unusable text.
        /// </summary>
        public bool ShowPositions => nX != 0 || nY != 0 || nZ != 0 || nR != 0;

    }

}
