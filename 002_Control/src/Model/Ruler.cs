/*
 * Names the fiducial corner or centre positions and the DXF drawing units. NONE to PARSECS take
 * values 0 to 20, in the order of the DXF INSUNITS codes. CUSTOM uses 666, which lies outside that
 * range.
 */
using System.Windows;
using Control.ViewModel;
using System.Windows.Media.Effects;
using CommonCS;

namespace Control.ViewModel
{
    public enum FiducialLocation { LTop, LBottom, RTop, RBottom, Center }

    public enum DXF_UNITS
    {
        NONE,
        INCHES,
        FEET,
        MILES,
        MM,
        CM,
        METERS,
        KM,
        uINCHES,
        MILS,
        YARDS,
        ANGSTROMS,
        NANOMETERS,
        MICRONS,
        DECIMETERS,
        DECAMETERS,
        HECTOMETERS,
        GIGAMETERS,
        AUS,
        LIGHTYEARS,
        PARSECS,
        CUSTOM = 666
    }
}
