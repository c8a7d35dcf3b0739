using System;

namespace SuperCpu.UsbApi
{
    /// <summary>
    /// The SuperCPU's USB endpoints that carry command packets: Ep1 the commands ("CMDO"), Ep3 the debug and data
    /// collection channel ("DBGO"), which also bridges the CAN bus to the master and slave devices.
    /// </summary>
    public enum UsbEndpoint
    {
        Ep1 = 1,
        Ep3 = 3,
        DataCollectionMasterSlave = Ep3,
    }

    /// <summary>
    /// Command numbers of the SuperCPU's command packets (the firmware's numbering is not in the sources; the
    /// control-service stand-in uses these).
    /// </summary>
    public enum Command : ushort
    {
        SmartDeviceListQuery = 1,   // Arg1: master address; reply: the devices, 10-byte entries
        BridgeCanBus,               // payload: CAN messages to send; reply: the CAN messages received
        Cmdpacketcompress,          // Arg1: 1 = motion packets compressed
        Cmdhome,                    // Arg1, Arg2: 1 = home X, Y
        Cmdlaser,                   // Arg1: 1 = fire the laser with the motion
        Cmdfifoclear,               // empty the motion FIFO
        Cmdstartfpga,               // the FPGA runs the motion packets in the FIFO
        Cmdbulkdata,                // payload: motion bytes to the FIFO (what EP2 bulk OUT carries)
    }

    /// <summary>
    /// libusb-1.0's error codes (libusb_error) and transfer states (libusb_transfer_status) that the control service
    /// reports in a reply's ErrorCode; HttpTransfer gives LIBUSB_ERROR_OTHER to a reply it cannot read.
    /// </summary>
    public enum LibusbError
    {
        LIBUSB_ERROR_IO = -1,
        LIBUSB_ERROR_NO_DEVICE = -4,
        LIBUSB_TRANSFER_STALL = 4,
        LIBUSB_TRANSFER_NO_DEVICE = 5,
        LIBUSB_ERROR_OTHER = -99,
    }

    public enum UsbError
    {
        Error,
        Timeout,
    }

    /// <summary>
    /// A command that got no reply in time, or a reply with an error code.
    /// </summary>
    public class UsbCommException : Exception
    {
        public UsbCommException(UsbError error) : base("USB " + error)
        {
        }

        public UsbCommException(UsbError error, int errorCode, string text) : base("USB " + error + " " + errorCode + ": " + text)
        {
        }
    }
}
