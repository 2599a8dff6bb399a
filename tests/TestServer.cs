/*
 * A one-client loopback server for the tests. The OS chooses its port, and `Settings.Port` is set
 * from `Port`. `Accept` must come before `Send` and `Receive`, because it sets the stream they
 * use. A new `Accept` replaces the previous client, which is how reconnections are taken.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace FenriZa.Tests
{
    /// <summary>
    /// A FenriZa server for the tests: frames are 0x01, the message text, 0x02.
    /// </summary>
    sealed class TestServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS pick a free port, read back through `Port`.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        TcpClient client;
        NetworkStream stream;

        public TestServer()
        {
            listener.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Accept()
        {
            var accepted = listener.AcceptTcpClientAsync();
            // The program gets ten seconds to connect before the test fails.
            Assert.True(accepted.Wait(10000), "the client did not connect");
            // A reconnection closes the old client first.
            client?.Close();
            client = accepted.Result;
            stream = client.GetStream();
            // A stalled read throws after ten seconds instead of hanging the test.
            stream.ReadTimeout = 10000;
        }

        public void Send(string message)
        {
            var frame = new List<byte> { 1 };
            frame.AddRange(Encoding.UTF8.GetBytes(message));
            frame.Add(2);
            stream.Write(frame.ToArray());
        }

        /// <summary>
        /// The next frame's text, or null when the client closed the connection.
        /// </summary>
        public string Receive()
        {
            var bytes = new List<byte>();
            // Reads until byte 2 and drops any byte 1. For example, 01 'H' 'i' 02 gives "Hi".
            for (var b = stream.ReadByte(); b != 2; b = stream.ReadByte())
            {
                // A return of -1 means the client closed the stream.
                if (b < 0)
                    return null;
                if (b != 1)
                    bytes.Add((byte)b);
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        /// <summary>
        /// Closes only the client; the listener stays open for a new login.
        /// </summary>
        public void Close() => client.Close();

        public void Dispose()
        {
            client?.Close();
            listener.Stop();
        }
    }
}
