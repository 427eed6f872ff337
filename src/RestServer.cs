/*
 * Runs a small HTTP server on one port that answers every request with plain UTF-8 text. Start
 * binds a wildcard prefix and starts a background thread that keeps requesting contexts, waiting
 * for each one to arrive. The callback reads the body, answers /Ping itself, skips favicon
 * requests and otherwise passes the path and body to the RestReceived subscribers, which fill in a
 * shared Result. Subscribers on objects that need thread marshalling are invoked on their own
 * thread. Stop halts the listener and joins the thread, and Dispose also closes the listener.
 */
using System.ComponentModel;
using System.Net;
using System.Text;

namespace Barcode2WinPro
{
    public class RestServer : IDisposable
    {
        /// <summary>
        /// Handlers get the raw URL, the request body and a mutable Result, whose statuscode and
        /// res become the response.
        /// </summary>
        public delegate void RestReceivedEventHandler(RestServer sender, string path, string content, Result result);
        public event RestReceivedEventHandler? RestReceived;

        private readonly HttpListener listener;
        private Thread listenThread;
        private bool disposed;

        public RestServer()
        {
            listener = new HttpListener();
            // Keeps the field non-null until Start replaces it with a fresh thread.
            listenThread = new Thread(startlistener);
        }

        public bool IsListening() => listener.IsListening;

        public void Start(int port)
        {
            if (!listener.IsListening)
            {
                // Clearing the prefixes lets a later Start after Stop bind a different port.
                listener.Prefixes.Clear();
                listener.Prefixes.Add($"http://*:{port}/");
                listener.Start();
                // A finished Thread cannot be started again, so every Start creates a new one.
                listenThread = new Thread(startlistener);
                listenThread.Start();
            }
        }

        public void Stop()
        {
            if (listener.IsListening)
            {
                listener.Stop();
                if (listenThread.IsAlive)
                {
                    listenThread.Join();
                }
            }
        }

        private void startlistener(object? s)
        {
            // The loop ends once Stop makes IsListening false.
            while (listener.IsListening)
            {
                ProcessRequest();
            }
        }

        private void ProcessRequest()
        {
            try
            {
                // Blocks until a request arrives or the listener stops, so the loop doesn't spin
                // issuing accepts.
                listener.BeginGetContext(ListenerCallback, listener).AsyncWaitHandle.WaitOne();
            }
            catch (ObjectDisposedException)
            {
                // Happens when the listener stops while the thread is blocked in waiting.
            }
            catch (HttpListenerException)
            {
                // Similar occurrence while stopping
            }
        }

        private void ListenerCallback(IAsyncResult result)
        {
            if (!listener.IsListening) return;

            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
            }
            catch (ObjectDisposedException)
            {
                // Happens when the listener stops while the thread is blocked in waiting.
                return;
            }
            catch (HttpListenerException)
            {
                // Similar occurrence while stopping
                return;
            }
            // Decoded with the request's declared encoding; a request without a body gives an
            // empty string.
            string strPayload = new StreamReader(context.Request.InputStream,
                                                 context.Request.ContentEncoding)
                                                .ReadToEnd();

            Result res = new();

            // Favicon requests get an empty 200 and never reach the handlers.
            if (context.Request.RawUrl?.ToUpper() == "/FAVICON.ICO")
            {
            }
            else
            {
                // The match is exact and case-sensitive: "/Ping" returns "Pong", while "/ping"
                // goes to the handlers.
                if (context.Request.RawUrl == "/Ping")
                {
                    res.res = "Pong";
                }
                else
                {
                    if (RestReceived != null)
                    {
                        // Each subscriber is called on its own, so one that belongs to a UI object
                        // can be marshalled.
                        Delegate[] delegates = RestReceived.GetInvocationList();
                        // An exception from any handler skips the handlers after it, and every
                        // handler shares the same res, so a later one can overwrite an earlier
                        // one's answer.
                        try
                        {
                            foreach (Delegate handler in delegates)
                            {
                                ISynchronizeInvoke? syncInvoke = handler.Target as ISynchronizeInvoke;
                                // Invoke blocks until the owning thread has run the handler, so
                                // res is filled before the response is written.
                                if (syncInvoke != null && syncInvoke.InvokeRequired)
                                    syncInvoke.Invoke(handler, [this, context.Request.RawUrl, strPayload, res]);
                                else
                                    handler.DynamicInvoke([this, context.Request.RawUrl, strPayload, res]);
                            }
                        }
                        catch (Exception)
                        {
                            // A handler failed: the request is answered with an error.
                            res.statuscode = (int)HttpStatusCode.InternalServerError;
                        }
                    }
                }
            }

            context.Response.AppendHeader("Cache-Control", "no-cache");
            context.Response.AppendHeader("B2WServer", "B2W");

            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.ContentType = "text/plain; charset=utf-8";

            // The status is set before the body is written, because headers go out with the first
            // write.
            context.Response.StatusCode = res.statuscode;
            // An empty res sends only the status and headers, with no body.
            if (!string.IsNullOrEmpty(res.res))
            {
                byte[] buffer = Encoding.UTF8.GetBytes(res.res);
                context.Response.ContentLength64 = buffer.Length;

                Stream output = context.Response.OutputStream;
                output.Write(buffer, 0, buffer.Length);
                output.Flush();
                output.Close();

            }

            context.Response.Close();

        }

        public class Result
        {
            /// <summary>
            /// Starts as 200 OK and stays that way unless a handler or a handler failure changes
            /// it.
            /// </summary>
            public int statuscode;
            public string res;

            public Result()
            {
                statuscode = (int)HttpStatusCode.OK;
                res = string.Empty;
            }

        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing.
            if (!disposed)
            {
                if (disposing)
                {
                    // Cleanup
                    if (listener.IsListening)
                    {
                        listener.Stop();
                    }
                    listener.Close();
                }

                disposed = true;
            }
        }
    }
}
