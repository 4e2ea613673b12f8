/*
 * Fetches two ads on a background thread. The text file at the given URL gives, on its first four
 * lines, an image URL and a caption for each ad, and both images are then downloaded. StartLoading
 * stores the URL and starts the thread, and LoadAds calls Load until both images decode. After
 * that, adsLoaded is true and the public image and text fields hold the result. StopLoading aborts
 * the thread, so StartLoading must have run first.
 */
using System;
using System.Net;
using System.Drawing;
using System.Threading;
using System.IO;
using System.Text;

namespace DalroFen
{
    public class AdLoader
    {
        public Image ad1image;
        public Image ad2image;
        public String ad1text;
        public String ad2text;
        /// <summary>
        /// Only the loader thread sets this true, and only once Load succeeds.
        /// </summary>
        public bool adsLoaded = false;
        private String adFileUrl = null;
        private Thread loader = null;

        public void StartLoading(String url)
        {
            this.adFileUrl = url;
            loader = new Thread(new ThreadStart(LoadAds));
            loader.Start();
        }

        public void StopLoading()
        {
            loader.Abort();
        }

        protected void LoadAds()
        {
            try
            {
                // Retries at once, with no pause, whenever the text file or either image fails;
                // any exception, including the one an abort raises, just ends the thread.
                while (!adsLoaded)
                {
                    adsLoaded = Load(adFileUrl);
                }
            }
            catch (Exception)
            {
            }
        }

        protected bool Load(String url)
        {
            // Cleared first so a failed attempt never leaves an image from an earlier one; the
            // captions are overwritten even if an image then fails.
            ad1image = null;
            ad2image = null;
            String[] txtFile = LoadTxtFileFromWeb(url);
            // A trailing newline yields an empty last line, which counts toward the four; lines
            // after the fourth are ignored.
            if ((txtFile != null) && (txtFile.Length >= 4))
            {
                ad1image = LoadImageFromWeb(txtFile[0]);
                ad1text = txtFile[1];
                ad2image = LoadImageFromWeb(txtFile[2]);
                ad2text = txtFile[3];
                if ((ad1image != null) && (ad2image != null))
                {
                    return true;
                }
            }
            return false;
        }

        private Image LoadImageFromWeb(String url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream stream = response.GetResponseStream();
                // Copied first: the response is closed before decoding, and the image keeps
                // reading from the copy for as long as it lives.
                MemoryStream copy = new MemoryStream();
                stream.CopyTo(copy);
                stream.Close();
                response.Close();
                return Image.FromStream(copy);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private String[] LoadTxtFileFromWeb(String url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream stream = response.GetResponseStream();
                StringBuilder sb = new StringBuilder();
                byte[] buf = new byte[8192];
                int count = 0;

                do{
                    // fill the buffer with data
                    count = stream.Read(buf, 0, buf.Length);

                    // make sure we read some data
                    if (count != 0)
                    {
                        // translate from bytes to ASCII text and continue building the string
                        sb.Append(Encoding.ASCII.GetString(buf, 0, count));
                    }
                }
                while (count > 0); // any more data to read?
                stream.Close();
                response.Close();
                // Splitting "a.png\r\nHi" on '\n' gives "a.png\r" and "Hi"; Trim removes the '\r'
                // at a line end, and the Replace drops any left inside a line.
                String[] txt = sb.ToString().Split('\n');
                for (int i = 0; i < txt.Length; i++)
                {
                    txt[i] = txt[i].Trim();
                    txt[i] = txt[i].Replace("\r", "");
                }
                return txt;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
