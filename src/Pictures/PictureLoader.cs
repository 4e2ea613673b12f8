using System.Collections.Generic;
using System.Threading;

namespace DalroFen.Pictures
{
    /// <summary>
    /// Class to manage asynchronous picture loading
    /// </summary>
    public class PictureLoader
    {
        public delegate void PictureLoaderEventHandler(object source);
        /// <summary>
        /// List of pictures
        /// </summary>
        public List<Picture> pictures = new List<Picture>();
        /// <summary>
        /// Runnable thread
        /// </summary>
        private Thread loader;
        /// <summary>
        /// Number of loaded pictures
        /// </summary>
        public int loaded;
        /// <summary>
        /// Total number of pictures
        /// </summary>
        public int toBeLoaded;
        /// <summary>
        /// If true; all pictures in the list are loaded
        /// </summary>
        public bool finished;
        public event PictureLoaderEventHandler PictureLoaded;

        /// <summary>
        /// Main thread
        /// </summary>
        protected void LoadThread()
        {
            try
            {
                // The total is fixed before the loop, so pictures added to the list afterwards are
                // not counted.
                toBeLoaded = pictures.Count;
                foreach (Picture picture in pictures)
                {
                    picture.Load();
                    // The counter is raised before the event, so a handler can compare loaded with
                    // toBeLoaded to show progress.
                    loaded += 1;
                    PictureLoaded(this);
                }
            }
            catch (ThreadAbortException)
            {
                // Loading was aborted.
            }
            finished = true;
        }

        /// <summary>
        /// Start loading all pictures
        /// </summary>
        public void Start()
        {
            loader = new Thread(LoadThread);
            loader.Start();
        }

        /// <summary>
        /// Stop loading of all pictures
        /// </summary>
        public void Stop()
        {
            // Only aborts a thread that was started and has not yet reported finishing.
            if (loader != null && !finished)
            {
                loader.Abort();
            }
        }
    }
}
