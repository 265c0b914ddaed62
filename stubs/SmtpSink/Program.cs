// Stand-in for a mail server: SMTP on 127.0.0.1 that accepts every message and writes each one as an .eml file.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SmtpSink
{
    public class Server : IDisposable
    {
        static readonly Encoding Bytes = Encoding.GetEncoding(28591);
        static int count;
        readonly TcpListener listener;
        readonly string dir;

        static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 2525;
            Start(port, args.Length > 1 ? args[1] : "mail");
            Console.WriteLine("SMTP stand-in listening on 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }

        public static IDisposable Start(int port, string dir)
        {
            return new Server(port, dir);
        }

        Server(int port, string dir)
        {
            this.dir = Directory.CreateDirectory(dir).FullName;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); } catch { return; }
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Bytes);
                var writer = new StreamWriter(stream, Bytes) { NewLine = "\r\n", AutoFlush = true };
                writer.WriteLine("220 localhost SMTP stand-in");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var verb = line.Split(' ')[0].ToUpperInvariant();
                    // EHLO gets one plain 250 line that lists no SMTP extensions, and AUTH or
                    // STARTTLS gets 502, so a client that requires either one fails against this
                    // stub, unlike a real server that offers them.
                    if (verb == "EHLO" || verb == "HELO" || verb == "MAIL" || verb == "RCPT" || verb == "RSET" || verb == "NOOP")
                        writer.WriteLine("250 OK");
                    else if (verb == "DATA")
                    {
                        writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                        var message = new StringBuilder();
                        while ((line = reader.ReadLine()) != null && line != ".")
                            message.Append(line.StartsWith(".") ? line.Substring(1) : line).Append("\r\n");
                        if (line == null) return;
                        var name = string.Format("{0:yyyyMMdd-HHmmss}-{1:D4}.eml", DateTime.Now, Interlocked.Increment(ref count));
                        File.WriteAllText(Path.Combine(dir, name), message.ToString(), Bytes);
                        writer.WriteLine("250 OK: queued as " + name);
                    }
                    else if (verb == "QUIT")
                    {
                        writer.WriteLine("221 Bye");
                        return;
                    }
                    else
                        writer.WriteLine("502 Command not implemented");
                }
            }
        }
    }
}
