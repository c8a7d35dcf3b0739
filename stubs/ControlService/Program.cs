// Stand-in: the control service (the program that owns the SuperCPU's USB port and shares it over HTTP) and the
// SuperCPU board, which are not here. It answers what SuperCpu.UsbApi's HttpTransfer sends to 127.0.0.1:2223 from a
// SimulatedSuperCpu with two simulated servos on its CAN bridge.
// Start: mono ControlService.exe
using System;
using System.IO;
using System.Net;
using System.Text;
using Common;
using SuperCpu.UsbApi;

namespace ControlService
{
    static class Program
    {
        static readonly SimulatedSuperCpu superCpu = new SimulatedSuperCpu();
        static bool usbServerStarted;

        static void Main()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:2223/");
            listener.Start();
            Console.WriteLine("Control service stand-in listening on http://127.0.0.1:2223/");

            // One request at a time: the simulated SuperCPU is not shared between threads.
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    var body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);
                    byte[] reply = Answer(context.Request.Url.Query.TrimStart('?').Split('&')[0], body.ToArray());
                    if (reply == null)
                    {
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        context.Response.OutputStream.Write(reply, 0, reply.Length);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(context.Request.Url + ": " + e);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        static byte[] Answer(string command, byte[] body)
        {
            switch (command)
            {
                case "GetProtocolVersion":
                    return Encoding.UTF8.GetBytes("[{\"ProtocolVersion\":\"0\"}]");
                case "Login":
                    return Encoding.UTF8.GetBytes("{\"Error\":\"\",\"ErrorCode\":\"0\"}");
                case "USB_StartServer":
                    // 0: the USB server started now, 1: it was running
                    string code = usbServerStarted ? "1" : "0";
                    usbServerStarted = true;
                    return Encoding.UTF8.GetBytes("{\"Error\":\"\",\"ErrorCode\":\"" + code + "\"}");
                case "USB_DebugCommand":
                    return usbServerStarted
                        ? UsbReply(Conversions.StructureToByteArray(superCpu.Execute(Conversions.ByteArrayToStructure<CommandPacket>(body))))
                        : UsbError(LibusbError.LIBUSB_ERROR_NO_DEVICE);
                case "USB_GetStatus":
                    return usbServerStarted ? UsbReply(Conversions.StructureToByteArray(superCpu.Status())) : UsbError(LibusbError.LIBUSB_ERROR_NO_DEVICE);
                default:
                    return null;
            }
        }

        /// <summary>
        /// A USB reply: a JSON header, the marker "!@#$", then the 512-byte packet.
        /// </summary>
        static byte[] UsbReply(byte[] packet, string error = "", int errorCode = 0)
        {
            var reply = new MemoryStream();
            byte[] header = Encoding.UTF8.GetBytes("{\"Error\":\"" + error + "\",\"ErrorCode\":" + errorCode + ",\"PayloadSize\":" + packet.Length + "}!@#$");
            reply.Write(header, 0, header.Length);
            reply.Write(packet, 0, packet.Length);
            return reply.ToArray();
        }

        static byte[] UsbError(LibusbError error)
        {
            return UsbReply(new byte[UsbApi.PACKET_SZ], error.ToString(), (int)error);
        }
    }
}
