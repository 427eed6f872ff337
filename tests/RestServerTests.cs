using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace Barcode2WinPro.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test has its own server, port and list.
    /// </summary>
    public class RestServerTests : IDisposable
    {
        private readonly RestServer server = new();
        private readonly HttpClient client = new();
        private readonly int port;
        private readonly string address;
        private readonly List<string> received = [];

        public RestServerTests()
        {
            // Port 0 makes the OS pick a free port, which is released so the server can bind it.
            TcpListener probe = new(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            address = $"http://127.0.0.1:{port}";
            server.Start(port);
        }

        public void Dispose()
        {
            client.Dispose();
            server.Dispose();
        }

        private void Record(RestServer sender, string path, string content, RestServer.Result result)
        {
            received.Add($"{path} {content}");
            // The status code and text set here become the response's status and body.
            result.statuscode = 201;
            result.res = "Stored";
        }

        [Fact]
        public async Task PostReachesTheHandlerWhoseResultIsAnswered()
        {
            server.RestReceived += Record;

            // The await ends only after the response arrives, so the handler has run by the
            // assertions.
            HttpResponseMessage response = await client.PostAsync(address + "/scan", new StringContent("4006381333931"));

            Assert.Equal(["/scan 4006381333931"], received);
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            Assert.Equal("Stored", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task PingAndFaviconAreAnsweredWithoutTheHandler()
        {
            server.RestReceived += Record;

            HttpResponseMessage ping = await client.GetAsync(address + "/Ping");
            HttpResponseMessage favicon = await client.GetAsync(address + "/favicon.ico");

            Assert.Equal(HttpStatusCode.OK, ping.StatusCode);
            Assert.Equal("Pong", await ping.Content.ReadAsStringAsync());
            Assert.Equal(HttpStatusCode.OK, favicon.StatusCode);
            // The favicon gets 200 with an empty body.
            Assert.Equal("", await favicon.Content.ReadAsStringAsync());
            Assert.Empty(received);
        }

        [Fact]
        public async Task AHandlerThatThrowsIsAnsweredWithAnErrorAndTheServerGoesOn()
        {
            // Any exception from the handler must give 500 and leave the server listening.
            server.RestReceived += (sender, path, content, result) => throw new InvalidOperationException();

            HttpResponseMessage response = await client.PostAsync(address + "/scan", new StringContent("1"));
            HttpResponseMessage ping = await client.GetAsync(address + "/Ping");

            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Equal("Pong", await ping.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task StopEndsListeningAndStartListensAgain()
        {
            server.Stop();

            Assert.False(server.IsListening());

            server.Start(port);

            Assert.Equal("Pong", await client.GetStringAsync(address + "/Ping"));
        }

        private class HandlerForm : Form
        {
            public int HandlerThread;

            public void OnRest(RestServer sender, string path, string content, RestServer.Result result) =>
                HandlerThread = Environment.CurrentManagedThreadId;
        }

        [Fact]
        public async Task HandlerOfAFormRunsOnTheFormsThread()
        {
            HandlerForm form = null;
            int formThread = 0;
            ManualResetEventSlim shown = new();
            Thread ui = new(() =>
            {
                formThread = Environment.CurrentManagedThreadId;
                form = new HandlerForm();
                form.Shown += (s, e) => shown.Set();
                Application.Run(form);
            });
            // Windows Forms needs a single-threaded apartment.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // The form has a window handle once it is shown, which any call onto its thread needs,
            // so the handler is added only then.
            shown.Wait();
            server.RestReceived += form.OnRest;

            await client.PostAsync(address + "/scan", new StringContent("1"));

            // Close has to run on the form's thread; Application.Run then returns and Join waits
            // for it, so HandlerThread is settled.
            form.Invoke(new Action(form.Close));
            ui.Join();
            Assert.Equal(formThread, form.HandlerThread);
        }
    }
}
