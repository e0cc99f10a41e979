using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// An avatar server for the example and the tests: an HTTP listener on a free port of 127.0.0.1
/// that answers every request with the same image bytes.
/// </summary>
public sealed class PngServer : IDisposable
{
    private readonly HttpListener _listener = new HttpListener();
    private int _served;

    public PngServer(byte[] png)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        _listener.Prefixes.Add(Root);
        _listener.Start();
        Task.Run(async () =>
        {
            // Ends when the listener is closed.
            try
            {
                while (true)
                {
                    HttpListenerContext context = await _listener.GetContextAsync();
                    Interlocked.Increment(ref _served);
                    context.Response.OutputStream.Write(png, 0, png.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
            }
        });
    }

    public string Root { get; }

    public int Served
    {
        get { return _served; }
    }

    public void Dispose()
    {
        _listener.Close();
    }
}
