using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Threading;
using CommonCS;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using Common;

namespace SuperCpu.UsbApi
{
    /// <summary>
    /// JSON header fields that the server sends ahead of each binary USB packet.
    /// </summary>
    class UsbMessageHeader
    {
        /// <summary>
        /// Marks where the UTF-8 JSON header ends and the raw packet bytes begin in every USB
        /// response.
        /// </summary>
        public static readonly byte[] endOfHeaderMarker = TextUtilities.ToBytes(@"!@#$");
        public string Error { get; set; }
        public int ErrorCode { get; set; }
        public int PayloadSize { get; set; }

        /// <summary>
        /// A code of 0 means no error. These defaults remain when parsing fails before the marker
        /// is found, which is why callers check ErrorCode == 0 before substituting their own error.
        /// </summary>
        public UsbMessageHeader()
        {
            this.Error = "";
            this.ErrorCode = 0;
            this.PayloadSize = 0;
        }
    }

    /// <summary>
    /// Start recreates all three channels together and lists them in interfaces so that Start and
    /// Stop can reach each one.
    /// </summary>
    internal class HttpTransfer : ITransfer
    {
        const int protocolVersion = 0;
        private Dispatcher dispatcher;
        private HttpInterface debugInterface;
        private HttpInterface statusInterface;
        private HttpInterface infoGetter;
        private readonly List<HttpInterface> interfaces = new List<HttpInterface>();
        private readonly Action<bool> setHttpConnection;
        private readonly Action<bool> setUsbConnection;

        private bool isConnectedToServer;

        /// <summary>
        /// Returns true only if the login and USB_StartServer exchange completes within 2.5
        /// seconds. The USB state itself is reported separately through setUsbConnected_.
        /// </summary>
        public bool OpenConnection(Action<bool> setUsbConnected_)
        {
            string serverId;

            // This is a rather lame way to try to detect if we're in OOBE or installation mode.
            // If the serverid.txt file is absent, don't attempt to log in.

            ManualResetEvent complete = new ManualResetEvent(false);
            serverId = "";

            try
            {
                serverId = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PELLERIO", "serverid.txt"));

                // Only the arrival of the login reply matters, because its content is ignored; it
                // triggers the USB_StartServer request, and only that request's callback sets
                // complete.
                debugInterface.AddMsgString("Login&username=&password=&serverid=" + serverId, s =>
                {
                    debugInterface.AddMsgString("USB_StartServer", str =>
                    {
                        bool connectedToTMS = true;
                        try
                        {
                            KVS response = JsonConvert.DeserializeObject<KVS>(str);
                            int ErrorCode = int.Parse(response["ErrorCode"]);
                            // Error codes 0 and 1 both count as connected to the server; any other
                            // code counts as not connected.
                            connectedToTMS = ((ErrorCode == 0) || (ErrorCode == 1));
                        }
                        catch (Exception ex)
                        {
                            // A reply that is not JSON, lacks ErrorCode, or has a non-numeric
                            // ErrorCode is treated as not connected.
                            connectedToTMS = false;
                        }

                        // setUsbConnected_ runs later on the dispatcher thread, so OpenConnection
                        // may already have returned when it fires.
                        dispatcher.BeginInvoke(DispatcherPriority.Normal, setUsbConnected_, connectedToTMS);
                        complete.Set();
                    });
                });
            }
            catch (Exception ex)
            {
            }

            // wait up to 2.5 seconds HTTP interface to connect
            Stopwatch watch = new Stopwatch();
            watch.Start();

            // The loop polls in 10 ms slices so that an STA caller keeps pumping window messages
            // while it waits.
            while (watch.ElapsedMilliseconds < 2500)
            {
                if(complete.WaitOne(10))
                {
                    break;
                }
                // only a window's thread has events to pump: on another thread Mono's X11 driver crashes in it
                if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
                    Application.DoEvents();
            }

            // This check is needed because the loop can also end by running out of time without
            // complete being set.
            if (!complete.WaitOne(0))
            {
                // On timeout the pending request on the debug channel is cancelled before failure
                // is reported.
                debugInterface.CancelAsync();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing; the channels are stopped through Cleanup.
        /// </summary>
        public void CloseConnection(Action<bool> setUsbConnected_)
        {
        }

        /// <summary>
        /// Builds the packet with UsbApi.MakeCommand and hands it to the packet-based asynchronous
        /// overload.
        /// </summary>
        public void Command(Action<CommandResponseEventArgs> act, UsbEndpoint endpoint, Command command, UInt64 arg1, UInt64 arg2, UInt64 arg3, UInt64 arg4, byte[] payload)
        {
            CommandPacket cmd;
            cmd = UsbApi.MakeCommand(endpoint, command, arg1, arg2, arg3, arg4, payload);

            Command(act, endpoint, cmd);
        }

        /// <summary>
        /// Sends the packet as POST data to USB_DebugCommand. act receives the response and error
        /// from the channel's callback.
        /// </summary>
        public void Command(Action<CommandResponseEventArgs> act, UsbEndpoint endpoint, CommandPacket command)
        {
            byte[] bcmd = Conversions.StructureToByteArray(command);

            debugInterface.AddPostMsgData("USB_DebugCommand", bcmd, 
                (bytes => {
                        UsbMessageHeader header = new UsbMessageHeader();
                        // This buffer is replaced only when parsing succeeds. Otherwise the
                        // response is built from PACKET_SZ zero bytes.
                        byte[] data = new byte[UsbApi.PACKET_SZ];

                        if (!ParseUsbMessage(ref bytes, ref header, ref data))
                        {
                            cu.Trace("Error parsing HTTP response.");
                            // If the header was parsed, for example when only the payload size was
                            // wrong, the server's own error code is kept.
                            if (header.ErrorCode == 0)
                            {
                                header.ErrorCode = (int)LibusbError.LIBUSB_ERROR_OTHER;
                                header.Error = "Error parsing HTTP response.";
                            }
                        }

                        // Disconnect-type libusb codes mark the USB link as down before the caller
                        // hears about the result.
                        if (header.ErrorCode != 0 && UsbApi.IsDisconnectCode((LibusbError)header.ErrorCode))
                        {
                            setUsbConnection(false);
                        }

                        // byte[] to ResponsePacket
                        ResponsePacket resp = Conversions.ByteArrayToStructure<ResponsePacket>(data);

                        // act is invoked directly on the channel's callback thread, not through
                        // the dispatcher as in ReadStatus.
                        act(new CommandResponseEventArgs(resp, header.ErrorCode, header.Error));
                    })
                );
        }

        public ResponsePacket Command(UsbEndpoint endpoint, Command command, UInt64 arg1, UInt64 arg2, UInt64 arg3, UInt64 arg4, byte[] payload)
        {
            CommandPacket cmd;
            cmd = UsbApi.MakeCommand(endpoint, command, arg1, arg2, arg3, arg4, payload);

            return Command(endpoint, cmd);
        }

        /// <summary>
        /// Blocking form of the command. It returns the parsed ResponsePacket or throws.
        /// </summary>
        public ResponsePacket Command(UsbEndpoint endpoint, CommandPacket command)
        {
            ResponsePacket resp = new ResponsePacket();

            ManualResetEvent complete = new ManualResetEvent(false);
            UsbMessageHeader header = new UsbMessageHeader();
            bool parseError = false;

            byte[] bcmd = Conversions.StructureToByteArray(command);
            byte[] data = new byte[UsbApi.PACKET_SZ];
             
            debugInterface.AddPostMsgData("USB_DebugCommand", bcmd,
                (bytes => {
                    // A failed parse is only recorded here. It is reported after the wait, and
                    // only if the header carried no error code.
                    if (!ParseUsbMessage(ref bytes, ref header, ref data))
                    {
                        parseError = true;
                    }

                    if (header.ErrorCode != 0 && UsbApi.IsDisconnectCode((LibusbError)header.ErrorCode))
                    {
                        setUsbConnection(false);
                    }

                    // byte[] to ResponsePacket
                    resp = Conversions.ByteArrayToStructure<ResponsePacket>(data);

                    complete.Set();
                })
                );

            Stopwatch watch = new Stopwatch();
            watch.Start();

            // The same bounded wait as in OpenConnection, pumping messages only on an STA thread.
            while (watch.ElapsedMilliseconds < 2500)
            {
                if (complete.WaitOne(10))
                {
                    break;
                }
                // only a window's thread has events to pump: on another thread Mono's X11 driver crashes in it
                if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
                    Application.DoEvents();
            }

            if (!complete.WaitOne(0))
            {
                // Checks run in this order: timeout first, then the server's error code, then a
                // parse failure.
                throw new UsbCommException(UsbError.Timeout); 
            }

            if (header.ErrorCode != 0)
            {
                // A nonzero header code wins over a parse failure, so the caller sees the server's
                // error text.
                throw new UsbCommException(UsbError.Error, header.ErrorCode, header.Error); 
            }

            if (parseError)
            {
                throw new Exception("Error parsing HTTP response"); 
            }

            return resp;
        }

        /// <summary>
        /// Requests USB_GetStatus on the status channel. Parse failures get the same
        /// LIBUSB_ERROR_OTHER substitution as commands.
        /// </summary>
        public void ReadStatus(Action<StatusPacketEventArgs> action)
        {
            statusInterface.AddMsgData("USB_GetStatus",
                (bytes => {
                        UsbMessageHeader header = new UsbMessageHeader();
                        byte[] data = new byte[UsbApi.PACKET_SZ];
                        
                        if (!ParseUsbMessage(ref bytes, ref header, ref data))
                        {
                            cu.Trace("Error parsing HTTP response.");
                            if (header.ErrorCode == 0)
                            {
                                header.ErrorCode = (int)LibusbError.LIBUSB_ERROR_OTHER;
                                header.Error = "Error parsing HTTP response.";
                            }
                        }

                        if (header.ErrorCode != 0 && UsbApi.IsDisconnectCode((LibusbError)header.ErrorCode))
                        {
                            setUsbConnection(false);
                        }
                        
                        // byte[] to StatusPacket
                        StatusPacket resp = Conversions.ByteArrayToStructure<StatusPacket>(data);
                        StatusPacketEventArgs args = new StatusPacketEventArgs(resp, header.ErrorCode, header.Error) ;

                        // The action is posted to the dispatcher thread, unlike the asynchronous
                        // command callback.
                        dispatcher.BeginInvoke(DispatcherPriority.Normal, action, args);
                    })
                );
        }

        public void Cleanup()
        {
            Stop();
        }

        /// <summary>
        /// The connection callbacks are stored before Start, because Start creates the channels
        /// that report through OnConnectionStatusChanged.
        /// </summary>
        public HttpTransfer(Dispatcher dispatcher_, Action<bool> setHttpConnection_, Action<bool> setUsbConnection_)
        {
            this.dispatcher = dispatcher_;
            this.setHttpConnection = setHttpConnection_;
            this.setUsbConnection = setUsbConnection_;

            Start();
        }

        /// <summary>
        /// Can be called again. Old channels are disposed and replaced, so debugInterface,
        /// statusInterface and infoGetter always point at the current set.
        /// </summary>
        public void Start()
        {
            HttpInterface.CreateUserToken();

            foreach (HttpInterface i in interfaces)
            {
                i.Dispose();
            }

            interfaces.Clear();
            interfaces.Add(debugInterface = new HttpInterface(this.dispatcher, this.OnConnectionStatusChanged, "127.0.0.1", 2223, null));
            interfaces.Add(statusInterface = new HttpInterface(this.dispatcher, this.OnConnectionStatusChanged, "127.0.0.1", 2223, null));
            interfaces.Add(infoGetter = new HttpInterface(this.dispatcher, this.OnConnectionStatusChanged, "127.0.0.1", 2223, null));

            // Resetting the flag means the next true status from any channel passes the setter's
            // change check and runs OnReconnection again.
            isConnectedToServer = false;

            OnReconnection();
        }

        public void Stop()
        {
            foreach (HttpInterface i in interfaces)
            {
                i.RequestStop();
            }
        }

        public bool IsConnectedToServer
        {
            get { return isConnectedToServer; }
            // A repeated value is ignored. Only a change from false to true triggers
            // OnReconnection, and it fires before the flag is stored.
            set
            {
                if (value == isConnectedToServer)
                {
                    return;
                }
                if (value)
                {
                    OnReconnection();
                }
                isConnectedToServer = value;
            }
        }

        /// <summary>
        /// Sends cmd on the info channel and passes the reply, deserialized as a list of key-value
        /// sets, to act.
        /// </summary>
        private void GetInfo(string cmd, Action<List<KVS>> act)
        {
            infoGetter.AddMsgString(cmd, str => {
                act(JsonConvert.DeserializeObject<List<KVS>>(str));
            });
        }

        /// <summary>
        /// Asks the server for its protocol version. A null or empty reply is skipped; otherwise
        /// ProtocolVersion is read from the first entry.
        /// </summary>
        private void OnReconnection()
        {
            GetInfo("GetProtocolVersion", list => {
                if (list == null)
                {
                    return;
                }

                if(list.Any())
                {
                    list[0].GetInt("ProtocolVersion");
                }
            });
        }

        /// <summary>
        /// All three channels share this handler, so a status report from any one of them sets the
        /// single server flag and is forwarded to setHttpConnection.
        /// </summary>
        private void OnConnectionStatusChanged(bool newStatus)
        {
            IsConnectedToServer = newStatus;
            setHttpConnection(newStatus);
        }

        /// <summary>
        /// Returns true only when a marker exists, the header's PayloadSize equals PACKET_SZ, and
        /// exactly PACKET_SZ bytes follow the marker. hdr is filled whenever the marker is found,
        /// even if a later check fails.
        /// </summary>
        private bool ParseUsbMessage(ref byte[] msg, ref UsbMessageHeader hdr, ref byte[] data)
        {
            var markerIndex = FindEndOfHeader(msg, UsbMessageHeader.endOfHeaderMarker);

            if(markerIndex == -1)
            {
                return false;
            }

            string headerstr = UTF8Encoding.UTF8.GetString(msg, 0, markerIndex);

            KVS kvs = JsonConvert.DeserializeObject<KVS>(headerstr);
            hdr.Error = kvs.GetString("Error");
            hdr.ErrorCode = kvs.GetInt("ErrorCode");
            hdr.PayloadSize = kvs.GetInt("PayloadSize");

            if(hdr.PayloadSize != UsbApi.PACKET_SZ)
            {
                return false;
            }

            // With a 10-byte header, the marker occupies indices 10 to 13 and the payload starts
            // at index 10 + 4 = 14.
            byte[] payload = msg.Skip(markerIndex + UsbMessageHeader.endOfHeaderMarker.Length).ToArray(); 

            if(payload.Length != UsbApi.PACKET_SZ)
            {
                return false;
            }

            // data is replaced only on success, so callers keep their zero buffer on failure.
            data = payload;

            return true;
        }

        /// <summary>
        /// Returns the index where the marker starts, or -1. j counts how many marker bytes have
        /// matched in a row, and a mismatch resets it to 0.
        /// </summary>
        private int FindEndOfHeader(byte[] bytes, byte[] marker)
        {
            int i=0;
            int j=0;

            for(; i < bytes.Length; i++)
            {
                // A full match is reported one byte after it ends: a marker at indices 10 to 13
                // sets j to 4 at i = 13 and returns 14 - 4 = 10 at i = 14. A marker ending on the
                // last byte therefore yields -1.
                if(j == marker.Length)
                {
                    return i - marker.Length;
                }
                else if(bytes[i] == marker[j])
                {
                    j++;
                }
                else
                {
                    j = 0;
                }
            }

            return -1;
        }
    }
}
