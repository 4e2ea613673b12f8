using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace DalroFen.Tests
{
    public class AdLoaderTests
    {
        static byte[] Png(int width, int height)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        [Fact]
        public void LoadsBothImagesAndTextsFromTheAdFile()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            HttpListener server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            Thread serving = new Thread(delegate ()
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = server.GetContext();
                        string path = context.Request.Url.AbsolutePath;
                        byte[] body = path == "/ads.txt"
                            ? Encoding.ASCII.GetBytes(url + "one.png\r\nFirst ad\r\n" + url + "two.png\r\nSecond ad\r\n")
                            : Png(path == "/one.png" ? 10 : 20, 5);
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped.
                }
            });
            serving.IsBackground = true;
            serving.Start();

            AdLoader loader = new AdLoader();
            loader.StartLoading(url + "ads.txt");
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!loader.adsLoaded && DateTime.Now < end)
                Thread.Sleep(10);
            loader.StopLoading();
            server.Stop();

            Assert.True(loader.adsLoaded);
            Assert.Equal("First ad", loader.ad1text);
            Assert.Equal("Second ad", loader.ad2text);
            Assert.Equal(10, loader.ad1image.Width);
            Assert.Equal(20, loader.ad2image.Width);
        }
    }
}
