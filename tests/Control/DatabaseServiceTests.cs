/*
 * Sends calls on a round trip through Thrift. The generated client serializes each call as JSON
 * and posts it to DatabaseHost, whose HttpListener thread feeds the request body to a Processor
 * over StreamTransport and returns its output. The processor calls FakeDatabase through a
 * transparent proxy, which looks up a handler by method name in Answers. Each test therefore sets
 * up only the answers it uses. PartialProcessor drops one method to check how an unknown name is
 * reported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using PELVEBEX;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;
using Xunit;

namespace Tests.Control
{
    /// <summary>Calls go through the generated DatabaseService.Client, as Control makes them (Thrift JSON over HTTP
    /// POST), to the generated Processor, which a small host on 127.0.0.1 runs with the test's database: the real
    /// database service (ulsdb) is another program.</summary>
    public class DatabaseServiceTests
    {
        [Fact]
        public void CallsReachTheDatabaseAndBringBackItsResults()
        {
            var database = new FakeDatabase();
            var powerTables = new Dictionary<int, List<double>>();
            // The quotes and the non-ASCII letter check that strings survive JSON escaping in both
            // directions.
            database.Answers["GetMaterialName"] = args => (int)args[0] == 1234 ? "Acrylic \"cast\" ü" : "?";
            // Arguments arrive in declared order. The list is stored under the first argument, and
            // null stands for the void result.
            database.Answers["StorePowerTable"] = args => { powerTables[(int)args[0]] = (List<double>)args[2]; return null; };
            database.Answers["GetPowerTable"] = args => powerTables[(int)args[0]];
            // Setting RecipeID on the received job and returning it checks that a whole struct
            // travels out and back.
            database.Answers["ApplyRecipeToJob"] = args => { ((PrintSettings)args[1]).RecipeID = (int)args[0]; return args[1]; };
            // The job holds a tab, a map keyed by an enum, a list of structs and a set, so those
            // Thrift types are covered in both directions.
            var job = new PrintSettings
            {
                JobName = "Sign\t2",
                MaterialThicknessInches = 0.125,
                AutomaticProcesses = new Dictionary<AutomaticProcess, AutomaticProcessSettings> { { AutomaticProcess.VectorCut, new AutomaticProcessSettings() } },
                Pens = new List<PenSettings> { new PenSettings { Color = PenColor.Red, Skip = true, EnabledPorts = new THashSet<LaserPort> { LaserPort.One, LaserPort.Three } } },
            };

            using (var host = new DatabaseHost(database))
            {
                var client = new DatabaseService.Client(new TJSONProtocol(new THttpClient(host.Uri)));
                Assert.Equal("Acrylic \"cast\" ü", client.GetMaterialName(1234));
                client.StorePowerTable(7, 12, new List<double> { 0.5, -1.25, 100 });
                Assert.Equal(new List<double> { 0.5, -1.25, 100 }, client.GetPowerTable(7));
                PrintSettings applied = client.ApplyRecipeToJob(12000, job);

                Assert.Equal(12000, applied.RecipeID);
                Assert.Equal("Sign\t2", applied.JobName);
                Assert.Equal(0.125, applied.MaterialThicknessInches);
                Assert.Equal(AutomaticProcess.VectorCut, Assert.Single(applied.AutomaticProcesses).Key);
                PenSettings pen = Assert.Single(applied.Pens);
                Assert.Equal(PenColor.Red, pen.Color);
                Assert.True(pen.Skip);
                Assert.True(pen.EnabledPorts.SetEquals(new[] { LaserPort.One, LaserPort.Three }));
            }
        }

        [Fact]
        public void UnknownMethodAndDatabaseFailureComeBackAsApplicationExceptions()
        {
            var database = new FakeDatabase();
            // This failure reaches the client as a TApplicationException, not as the original
            // exception.
            database.Answers["GetMaterial"] = args => throw new InvalidOperationException("no such material");

            using (var host = new DatabaseHost(database, withoutMethod: "GetStamp"))
            {
                var client = new DatabaseService.Client(new TJSONProtocol(new THttpClient(host.Uri)));
                // With the method removed, the processor answers with an invalid-method exception.
                var unknown = Assert.Throws<TApplicationException>(() => client.GetStamp(3));
                Assert.Equal("Invalid method name: 'GetStamp'", unknown.Message);
                var failed = Assert.Throws<TApplicationException>(() => client.GetMaterial(5));
                // The message, leading space included, is what the processor sends when the
                // handler throws.
                Assert.Equal(" Internal error.", failed.Message);
            }
        }

        /// <summary>The test's database: answers the calls a test sets up and throws for the others.</summary>
        class FakeDatabase : RealProxy
        {
            /// <summary>
            /// Answers are keyed by method name. A call with no entry throws KeyNotFoundException,
            /// which Invoke turns into a failed call like any other.
            /// </summary>
            public readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();

            /// <summary>
            /// The proxy is made for ISync, so its transparent proxy can be cast to that interface.
            /// </summary>
            public FakeDatabase() : base(typeof(DatabaseService.ISync))
            {
            }

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                try
                {
                    // Returns the handler's value with no out arguments and keeps the call's
                    // context.
                    return new ReturnMessage(Answers[call.MethodName](call.Args), null, 0, call.LogicalCallContext, call);
                }
                catch (Exception e)
                {
                    // The handler's exception becomes the call's result, so the processor sees it
                    // as thrown by the interface method.
                    return new ReturnMessage(e, call);
                }
            }
        }

        /// <summary>A processor serving an older service that lacks one method.</summary>
        class PartialProcessor : DatabaseService.Processor
        {
            public PartialProcessor(DatabaseService.ISync iface, string withoutMethod) : base(iface)
            {
                // processMap_ maps method names to handlers, so without this entry the processor
                // treats the name as unknown.
                processMap_.Remove(withoutMethod);
            }
        }

        /// <summary>Serves DatabaseService over HTTP on a free 127.0.0.1 port, as the database host does on 2230.</summary>
        sealed class DatabaseHost : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            volatile bool stopped;
            public readonly Uri Uri;

            public DatabaseHost(FakeDatabase database, string withoutMethod = null)
            {
                // Reuses the free-port helper from HttpInterfaceTests.
                Uri = new Uri("http://127.0.0.1:" + Tests.CommonCS.HttpInterfaceTests.FreePort() + "/");
                listener.Prefixes.Add(Uri.ToString());
                listener.Start();
                // When no method should be missing, an empty name is passed.
                var processor = new PartialProcessor((DatabaseService.ISync)database.GetTransparentProxy(), withoutMethod ?? "");
                new Thread(() => Serve(processor)) { IsBackground = true }.Start();
            }

            void Serve(TProcessor processor)
            {
                // Handles one request at a time until the listener is closed. The exception that
                // follows Dispose ends the loop quietly; exceptions raised while still running are
                // not caught here.
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        // The reply is buffered so its length is known before the response is
                        // written.
                        var reply = new MemoryStream();
                        var protocol = new TJSONProtocol(new StreamTransport(context.Request.InputStream, reply));
                        processor.Process(protocol, protocol);
                        context.Response.ContentType = "application/x-thrift";
                        context.Response.ContentLength64 = reply.Length;
                        context.Response.OutputStream.Write(reply.ToArray(), 0, (int)reply.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception) when (stopped)
                {
                }
            }

            public void Dispose()
            {
                // This is set before the listener is closed, so the exception GetContext then
                // throws is recognized.
                stopped = true;
                listener.Close();
            }
        }

        /// <summary>
        /// Lets the processor read the HTTP request body and write into the reply buffer. Open and
        /// Close do nothing because the host owns both streams.
        /// </summary>
        class StreamTransport : TTransport
        {
            readonly Stream input, output;

            public StreamTransport(Stream input, Stream output)
            {
                this.input = input;
                this.output = output;
            }

            public override void Open() { }
            public override void Close() { }
            public override int Read(byte[] buf, int off, int len) => input.Read(buf, off, len);
            public override void Write(byte[] buf, int off, int len) => output.Write(buf, off, len);
        }
    }
}
