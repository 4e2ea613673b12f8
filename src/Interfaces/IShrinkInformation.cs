using DalroFen.Forms;

namespace DalroFen.Interfaces
{
    /// <summary>
    /// Interface to use the shrinking feature
    /// </summary>
    public interface IShrinkInformation
    {
        /// <summary>
        /// Selected source files
        /// </summary>
        string[] GetSourceFilenames();
        /// <summary>
        /// Target path
        /// </summary>
        string GetTargetPath();
        /// <summary>
        /// Dimension to limit
        /// </summary>
        Dimension GetDimension();
        /// <summary>
        /// Target size
        /// </summary>
        int GetTargetSize();
        /// <summary>
        /// Quality
        /// </summary>
        int GetQuality();
    }
}
