using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace DalroFen.Pictures
{
	internal class PictureResizer
	{
        protected string[] filenames = null;
        protected string targetPath = null;

        /// <summary>
        /// Private, so instances can only be created from inside this class.
        /// </summary>
        private PictureResizer(string[] filenames, string targetPath)
        {
            this.filenames = filenames;
            this.targetPath = targetPath;
        }
	}
}
