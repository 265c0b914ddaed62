/*
 * Checks that HttpFileUploader.Post sends form fields and a file as a multipart body. A local
 * HttpListener accepts one request on a background task, and Post runs on the test thread. The
 * listener copies the raw body into an HttpContent with the request's Content-Type, parses the
 * parts, and gives back one "name|filename|content" string per part.
 */
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using PhotoMidTier;
using Xunit;

public class HttpFileUploaderTests
{
    [Fact]
    public async Task PostSendsFieldsAndFileAsMultipart()
    {
        // Binding a TcpListener to port 0 lets the system pick a free port; the listener is
        // stopped at once so HttpListener can use that port.
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
        tcp.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/upload/");
        listener.Start();
        var received = Task.Run(async () =>
        {
            var ctx = listener.GetContext();
            // Reads exactly Content-Length bytes. The original Content-Type header is copied
            // because it carries the multipart boundary that ReadAsMultipartAsync needs to split
            // the parts.
            var body = new ByteArrayContent(new BinaryReader(ctx.Request.InputStream).ReadBytes((int)ctx.Request.ContentLength64));
            body.Headers.TryAddWithoutValidation("Content-Type", ctx.Request.ContentType);
            // The response is closed before the parsing starts, so Post on the test thread gets
            // its reply and returns.
            ctx.Response.Close();
            var parts = await body.ReadAsMultipartAsync();
            // Quotes are trimmed from the part name but not from the file name. Plain fields have
            // no file name, which is why their middle slot is empty in the expected strings.
            var seen = await Task.WhenAll(parts.Contents.Select(async p =>
                p.Headers.ContentDisposition.Name.Trim('"') + "|" + p.Headers.ContentDisposition.FileName + "|" + await p.ReadAsStringAsync()));
            return seen;
        });
        string file = Path.Combine(Path.GetTempPath(), "upload-test.jpg");
        File.WriteAllText(file, "photo bytes");
        try
        {
            using (HttpFileUploader.Post("http://127.0.0.1:" + port + "/upload/", "photo", file, "image/jpeg",
                new NameValueCollection { { "caption", "Beach" }, { "album", "2019" } })) { }
            Assert.Equal(new[] { "caption||Beach", "album||2019", "photo|\"upload-test.jpg\"|photo bytes" }, await received);
        }
        finally { listener.Close(); File.Delete(file); }
    }
}
