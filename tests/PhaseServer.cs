// The phase server for the title's check: a small HTTP server on this machine that the engine
// stand-in's web request reaches through its host map.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine.Networking;

public sealed class PhaseServer : IDisposable
{
    /// <summary>
    /// Requests for this name are sent to the local listener through the host map, so it must match
    /// the name the title asks for.
    /// </summary>
    const string Host = "phase-server.example";
    readonly HttpListener listener = new HttpListener();
    public string Answer = "{\"phase\":2}";
    public int Requests;

    public PhaseServer()
    {
        int port = FreePort();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // Only one request is awaited at a time, and Serve queues the next one.
        listener.BeginGetContext(Serve, null);
        // The mapping is set after Start, so a request made through it always finds a running
        // listener.
        UnityWebRequest.hostMap[Host] = "http://127.0.0.1:" + port;
    }

    // the server's name points at a port where nothing listens: a network error
    public static void Unreachable()
    {
        UnityWebRequest.hostMap[Host] = "http://127.0.0.1:" + FreePort();
    }

    static int FreePort()
    {
        // Port 0 lets the system choose an unused port. The socket is stopped at once so the port
        // is free to be used elsewhere.
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        int port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        return port;
    }

    void Serve(IAsyncResult result)
    {
        HttpListenerContext context;
        // EndGetContext throws once Dispose has closed the listener, and returning there ends the
        // serve loop.
        try { context = listener.EndGetContext(result); } catch (Exception) { return; }
        Requests++;
        byte[] body = Encoding.UTF8.GetBytes(Answer);
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
        // Serving re-arms itself here. Without this call only the first request would get an
        // answer.
        listener.BeginGetContext(Serve, null);
    }

    public void Dispose()
    {
        listener.Close();
        UnityWebRequest.hostMap.Remove(Host);
    }
}
