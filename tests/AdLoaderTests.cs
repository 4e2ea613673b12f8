/*
 * Checks AdLoader against an HttpListener on a free loopback port whose answers come from a lambda
 * per test. One test serves an ad file listing an image URL and a text line for each of two ads,
 * then checks both texts and tells the images apart by width. The other serves an empty ad file
 * and waits until the loader has asked at least ten times. Each test stops the loader and the
 * server in finally, and stopping the server ends the background serving thread.
 */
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
        /// <summary>
        /// A blank PNG of the given size; the tests only use its width to tell which ad image
        /// arrived.
        /// </summary>
        static byte[] Png(int width, int height)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Serves each request on a free loopback port with the body that answer gives for the
        /// server's address and the request path.
        /// </summary>
        static HttpListener Serve(Func<string, string, byte[]> answer, out string url)
        {
            // Port 0 lets the system pick a free port, which is read and released so that
            // HttpListener can claim it; the prefix must end with a slash.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            HttpListener server = new HttpListener();
            server.Prefixes.Add(address);
            server.Start();
            // GetContext blocks for each request until server.Stop makes it throw, and that
            // exception ends the loop.
            Thread serving = new Thread(delegate ()
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = server.GetContext();
                        // The lambda gets the base address so the ad file can point back at this
                        // same server, plus the request path to choose the body.
                        byte[] body = answer(address, context.Request.Url.AbsolutePath);
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped.
                }
            });
            // A background thread cannot keep the test process alive if a listener is left
            // running.
            serving.IsBackground = true;
            serving.Start();
            url = address;
            return server;
        }

        [Fact]
        public void LoadsBothImagesAndTextsFromTheAdFile()
        {
            string url;
            // "/ads.txt" gets four lines: an image URL and a text for each ad. "/one.png" gets a
            // 10x5 PNG, and any other path gets a 20x5 PNG.
            HttpListener server = Serve((address, path) => path == "/ads.txt"
                ? Encoding.ASCII.GetBytes(address + "one.png\r\nFirst ad\r\n" + address + "two.png\r\nSecond ad\r\n")
                : Png(path == "/one.png" ? 10 : 20, 5), out url);

            AdLoader loader = new AdLoader();
            loader.StartLoading(url + "ads.txt");
            try
            {
                // Waits up to ten seconds and fails the test if the flag never turns true.
                Helpers.PumpUntil(() => loader.adsLoaded);
            }
            finally
            {
                loader.StopLoading();
                server.Stop();
            }

            Assert.True(loader.adsLoaded);
            Assert.Equal("First ad", loader.ad1text);
            Assert.Equal("Second ad", loader.ad2text);
            Assert.Equal(10, loader.ad1image.Width);
            Assert.Equal(20, loader.ad2image.Width);
        }

        [Fact]
        public void KeepsAskingWhileTheAdFileHoldsNoAds()
        {
            int asked = 0;
            string url;
            HttpListener server = Serve((address, path) =>
            {
                // Interlocked, because the serving thread increments while the test thread reads
                // the count.
                Interlocked.Increment(ref asked);
                // An empty ad file, which holds no ads, so adsLoaded never becomes true.
                return new byte[0];
            }, out url);

            AdLoader loader = new AdLoader();
            loader.StartLoading(url + "ads.txt");
            try
            {
                // Ten requests within the ten-second limit show the loader asks again instead of
                // giving up after one empty answer.
                Helpers.PumpUntil(() => asked >= 10);
            }
            finally
            {
                loader.StopLoading();
                server.Stop();
            }

            Assert.True(asked >= 10);
        }
    }
}
