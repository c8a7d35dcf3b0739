using System;

namespace SuperCpu.UsbApi
{
    /// <summary>
    /// What carries UsbComm's commands and status reads to the SuperCPU (HttpTransfer: the control service's USB
    /// tunnel). Replies go to the callbacks given, or come back from the synchronous forms.
    /// </summary>
    interface ITransfer
    {
        void Start();

        bool OpenConnection(Action<bool> setUsbConnected);

        void CloseConnection(Action<bool> setUsbConnected);

        void Command(Action<CommandResponseEventArgs> act, UsbEndpoint endpoint, CommandPacket command);

        ResponsePacket Command(UsbEndpoint endpoint, Command command, UInt64 arg1, UInt64 arg2, UInt64 arg3, UInt64 arg4, byte[] payload);

        ResponsePacket Command(UsbEndpoint endpoint, CommandPacket command);

        void ReadStatus(Action<StatusPacketEventArgs> action);

        void Cleanup();
    }
}
