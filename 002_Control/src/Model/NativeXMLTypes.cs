/*
 * Defines enums for camera correction choices, registration dialog modes and registration run
 * modes.
 */
using CommonCS;
using System.Windows;
using Imported;
using Thrift.Protocol;
using System.Windows.Controls;
using System.IO.Ports;
using Control.Annotations;

namespace Control.ViewModel
{
    public enum CameraCorrections
    {
        None = 0,
        Camera = 1,
        Fiducials = 2,
        /// <summary>
        /// Both is 1 | 2 = 3, so bitwise tests detect either correction.
        /// </summary>
        Both = Camera | Fiducials,
    };

    //render styles for coaxial camera correction
    public enum CameraDialogMode
    {
        TrainAutoRegistration,  //A
        RunManualRegistration,  //M
        OnlyUseCamera,          //B
    };

    public enum CameraRegistrationRunModeType
    {
        Auto = 0,

        Manual = 1,
    }
}
