// Stands in for the terminal's local sign-in service that the add-in reaches over the named pipe
// "EMLocalService": packages of a 12-byte head (body length, serial id, business) and a UTF-8
// body. It answers GetLoginInfo (business 3) with the EmLoginRoot JSON of the user in its
// settings file (EMLocalService.json beside it, or the file given as first argument), and
// prints the handshake (3001) and the monitor events (4000) it receives.
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using Newtonsoft.Json.Linq;

static class Program
{
    static void Main(string[] args)
    {
        var settings = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EMLocalService.json");
        var user = JObject.Parse(File.ReadAllText(settings));
        Console.WriteLine($"EMLocalService: user {user["username"]}, waiting on pipe EMLocalService");
        while (true)
        {
            using (var pipe = new NamedPipeServerStream("EMLocalService", PipeDirection.InOut, 1))
            {
                pipe.WaitForConnection();
                Console.WriteLine("EMLocalService: add-in connected");
                try { Serve(pipe, user); }
                catch (IOException) { }
                Console.WriteLine("EMLocalService: add-in disconnected");
            }
        }
    }

    static void Serve(Stream pipe, JObject user)
    {
        var head = new byte[12];
        while (Read(pipe, head))
        {
            int serial = BitConverter.ToInt32(head, 4), business = BitConverter.ToInt32(head, 8);
            var body = new byte[BitConverter.ToInt32(head, 0)];
            if (!Read(pipe, body)) return;
            Console.WriteLine($"EMLocalService: {business} {Encoding.UTF8.GetString(body)}");
            if (business == 3)
            {
                var root = new JObject { ["EmloginInfo"] = user.ToString(), ["IsDuringForceAuth"] = false };
                Write(pipe, serial, 3, Encoding.UTF8.GetBytes(root.ToString()));
            }
        }
    }

    static bool Read(Stream pipe, byte[] buffer)
    {
        for (int got = 0, n; got < buffer.Length; got += n)
            if ((n = pipe.Read(buffer, got, buffer.Length - got)) == 0) return false;
        return true;
    }

    static void Write(Stream pipe, int serial, int business, byte[] body)
    {
        var package = new MemoryStream();
        foreach (var v in new[] { body.Length, serial, business }) package.Write(BitConverter.GetBytes(v), 0, 4);
        package.Write(body, 0, body.Length);
        pipe.Write(package.ToArray(), 0, (int)package.Length);
        pipe.Flush();
    }
}
