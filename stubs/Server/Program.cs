// Stand-in for the FenriZa server, which drives the terminals and can't be had here: it plays a
// script of server messages to each client that connects, and takes the client's image uploads.
// Usage: dotnet run --project stubs/Server -- SCRIPT [PORT] [IMAGEPORT]
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

var script = File.ReadAllLines(args[0]).Where(x => x.Trim().Length > 0).ToList();
var port = args.Length > 1 ? int.Parse(args[1]) : 17178;
var imagePort = args.Length > 2 ? int.Parse(args[2]) : 17179;

// The handshake's answers; the rest is played in order, a screen at a time.
var device = script.First(x => x.StartsWith("DeviceInformation|") || x == "InvalidSubscriptionInformation");
var skin = script.FirstOrDefault(x => x.StartsWith("SkinInformation|"));
var rest = script.Where(x => x != device && x != skin).ToList();

var images = new HttpListener();
images.Prefixes.Add($"http://127.0.0.1:{imagePort}/");
images.Start();
_ = Task.Run(async () =>
{
    while (true)
    {
        var context = await images.GetContextAsync();
        try
        {
            using var body = JsonDocument.Parse(context.Request.InputStream);
            var name = Path.GetFileName(body.RootElement.GetProperty("fileName").GetString());
            var data = Convert.FromBase64String(body.RootElement.GetProperty("fileData").GetString());
            Directory.CreateDirectory("uploads");
            File.WriteAllBytes(Path.Combine("uploads", name), data);
            Console.WriteLine($"saved {name} ({data.Length} bytes)");
            context.Response.StatusCode = 200;
        }
        catch (Exception)
        {
            context.Response.StatusCode = 400;
        }
        context.Response.Close();
    }
});

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"FenriZa server stand-in on 127.0.0.1:{port}, images on 127.0.0.1:{imagePort}");
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => Play(client));
}

void Play(TcpClient client)
{
    using var stream = client.GetStream();
    var next = 0;
    void Send(string message)
    {
        Console.WriteLine($"-> {message}");
        stream.Write([1, .. Encoding.UTF8.GetBytes(message), 2]);
    }

    Console.WriteLine("connected");
    Send("RequestSubscriptionInformation");
    var frame = new List<byte>();
    for (var b = stream.ReadByte(); b >= 0; b = stream.ReadByte())
    {
        if (b == 1)
            continue;
        if (b != 2)
        {
            frame.Add((byte)b);
            continue;
        }
        var message = Encoding.UTF8.GetString(frame.ToArray());
        frame.Clear();
        Console.WriteLine($"<- {message}");
        if (message.StartsWith("SubscriptionInformation|"))
            Send(device);
        else if (message.StartsWith("RequestSkinInformation|") && skin != null)
            Send(skin);
        else if (message.StartsWith("StartProcess|") || message.StartsWith("ScreenLayoutConfirm|"))
        {
            while (next < rest.Count)
            {
                // Whatever the client sent, it gets the next script lines up to and including the
                // next ScreenLayout; the values it returns are only logged, and once the script is
                // used up nothing more is sent.
                Send(rest[next++]);
                if (rest[next - 1].StartsWith("ScreenLayout|"))
                    break;
            }
        }
    }
    Console.WriteLine("disconnected");
}
