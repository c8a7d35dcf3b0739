using System;

namespace SuperCpu.UsbApi
{
    /// <summary>
    /// What carries UsbComm's commands and status reads to the SuperCPU (HttpTransfer: the control service's USB
    /// tunnel). Command replies come back from the calls; status pages go to the callback given.
    /// </summary>
    interface ITransfer
    {
        void Start();

        bool OpenConnection(Action<bool> setUsbConnected);

        void CloseConnection(Action<bool> setUsbConnected);

        ResponsePacket Command(UsbEndpoint endpoint, Command command, UInt64 arg1, UInt64 arg2, UInt64 arg3, UInt64 arg4, byte[] payload);

        ResponsePacket Command(UsbEndpoint endpoint, CommandPacket command);

        void ReadStatus(Action<StatusPacketEventArgs> action);

        void Cleanup();
    }
}
