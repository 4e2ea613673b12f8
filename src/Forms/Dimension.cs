namespace DalroFen.Forms
{
    /// <summary>
    /// Dimension to limit
    /// </summary>
    public enum Dimension
    {
        /// <summary>
        /// NONE is zero, the value an unset Dimension field holds.
        /// </summary>
        NONE = 0,
        WIDTH_OR_HEIGHT,
        WIDTH,
        HEIGHT,
    }
}
