// Stand-in for the Apache Thrift 0.9.3 C# runtime (not served by any registry in a fitting form): the transports
// that 002_Control calls; THttpClient really posts each call over HTTP. Own code, written from those callers.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Thrift.Transport
{
    public class TTransportException : TException
    {
        public TTransportException(string message) : base(message) { }
    }

    /// <summary>Moves the bytes of a protocol; Flush sends what was written.</summary>
    public abstract class TTransport : IDisposable
    {
        public abstract void Open();
        public abstract void Close();
        public abstract int Read(byte[] buf, int off, int len);
        public abstract void Write(byte[] buf, int off, int len);

        public virtual void Flush()
        {
        }

        public int ReadAll(byte[] buf, int off, int len)
        {
            int got = 0;
            while (got < len)
            {
                int ret = Read(buf, off + got, len - got);
                if (ret <= 0)
                    throw new TTransportException("Cannot read, remote side has closed");
                got += ret;
            }
            return got;
        }

        /// <summary>Flushes on a pool thread; EndFlush waits for it and throws what Flush threw.</summary>
        public virtual IAsyncResult BeginFlush(AsyncCallback callback, object state)
        {
            Task flush = Task.Factory.StartNew(s => Flush(), state);
            if (callback != null)
                flush.ContinueWith(t => callback(t));
            return flush;
        }

        public virtual void EndFlush(IAsyncResult asyncResult)
        {
            ((Task)asyncResult).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            Close();
        }
    }

    /// <summary>Client transport over HTTP: each Flush POSTs the bytes written so far, and the reply's body is what
    /// Read returns next.</summary>
    public class THttpClient : TTransport
    {
        readonly Uri uri;
        MemoryStream outputStream = new MemoryStream();
        Stream inputStream;

        public THttpClient(Uri uri)
        {
            this.uri = uri;
        }

        public override void Open()
        {
        }

        public override void Close()
        {
            if (inputStream != null)
                inputStream.Dispose();
            inputStream = null;
        }

        public override int Read(byte[] buf, int off, int len)
        {
            if (inputStream == null)
                throw new TTransportException("No request has been sent");
            return inputStream.Read(buf, off, len);
        }

        public override void Write(byte[] buf, int off, int len)
        {
            outputStream.Write(buf, off, len);
        }

        public override void Flush()
        {
            byte[] data = outputStream.ToArray();
            outputStream = new MemoryStream();
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                request.Method = "POST";
                request.ContentType = "application/x-thrift";
                request.ContentLength = data.Length;
                using (Stream body = request.GetRequestStream())
                    body.Write(data, 0, data.Length);
                MemoryStream reply = new MemoryStream();
                using (WebResponse response = request.GetResponse())
                using (Stream body = response.GetResponseStream())
                    body.CopyTo(reply);
                reply.Position = 0;
                inputStream = reply;
            }
            catch (Exception e) when (e is IOException || e is WebException)
            {
                throw new TTransportException(e.Message);
            }
        }
    }
}
